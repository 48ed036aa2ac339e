/*
 * Runs the real program through its entry point and checks what its forms and message boxes show
 * and what it saves to the config file. Each test starts in a fresh temp folder and may seed the
 * config with WriteConfig. It then hands Run a list of form type names, each paired with an
 * action. Run fires those actions in order from a timer as each named form comes to the top. Saved
 * items are read back with the same CFGFile_IO reader.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AccessToSDF;
using DradeLor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class frmMainTests
{
    /// <summary>
    /// Every test reads and writes this one fixed file, so tests must not run side by side.
    /// </summary>
    private string sCFGFileName = @"c:\windows\AccessToSDF.cfg";
    private string sDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    /// <summary>
    /// The test host's folder, used to build the expected export command line.
    /// </summary>
    private string sPath = Path.GetDirectoryName(Application.ExecutablePath);

    public frmMainTests()
    {
        Directory.CreateDirectory(sDir);
        // Relative paths the program uses resolve into this test's own empty folder.
        Directory.SetCurrentDirectory(sDir);
    }

    // Starts the program as Program.Main does; each step waits for its form to be on top, then acts on it.
    private static void Run(params (string sForm, Action<Form> step)[] steps)
    {
        // iStep is the next step to fire; iTicks counts ticks since the last step fired.
        int iStep = 0, iTicks = 0;
        Exception exStep = null;
        // A Forms timer ticks on the UI thread, inside whichever message loop is running,
        // including a modal dialog's loop.
        Timer tmrSteps = new Timer();
        tmrSteps.Interval = 100;
        tmrSteps.Tick += delegate
        {
            // The last opened form is taken as the one on top, for example a message box over
            // frmMain.
            Form frmTop = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
            // About 10 seconds with no step firing (100 ticks of 100 ms), or a failed step, closes
            // the top form on each tick until the program exits.
            if (++iTicks > 100 || exStep != null)
            {
                if (frmTop != null)
                    frmTop.Close();
            }
            else if (iStep < steps.Length && frmTop != null && frmTop.Visible && frmTop.GetType().Name == steps[iStep].sForm)
            {
                // Advanced before the step runs, so the next tick cannot fire the same step on the
                // same form again.
                Action<Form> step = steps[iStep++].step;
                iTicks = 0;
                // Posted rather than called, so a step that opens a modal dialog blocks outside
                // the tick handler while the timer keeps ticking.
                frmTop.BeginInvoke((MethodInvoker)delegate
                {
                    try
                    {
                        step(frmTop);
                    }
                    catch (Exception ex)
                    {
                        // Held until Main returns, then rethrown on the test thread.
                        exStep = ex;
                    }
                });
            }
        };
        tmrSteps.Start();
        // Blocks until the program's last form closes; null stands for a Main with no parameters.
        typeof(frmMain).Assembly.EntryPoint.Invoke(null, null);
        tmrSteps.Stop();
        if (exStep != null)
            throw exStep;
        // Fails when the program ended before every listed form appeared.
        Assert.Equal(steps.Length, iStep);
    }

    private static string GetMessage(Form frmBox)
    {
        // Reads the message box text from a non-public field found by name.
        return (string)frmBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frmBox);
    }

    private static Control GetControl(Form frm, string sName)
    {
        // Looks only at direct children of the form and gives null for an unknown name.
        return frm.Controls[sName];
    }

    private static void Click(Form frm, string sMenu, string sMenuItem)
    {
        ((ToolStripMenuItem)((MenuStrip)frm.Controls["menuStrip1"]).Items[sMenu]).DropDownItems[sMenuItem].PerformClick();
    }

    private void WriteConfig(string sFirstRun, string sRegDate)
    {
        Hashtable hshItems = new Hashtable();
        // The folder "a" lets the file-selection test check where the dialog starts.
        hshItems["Access File"] = Path.Combine(sDir, "a", "old.accdb");
        hshItems["SDF File"] = Path.Combine(sDir, "old.sdf");
        hshItems["Access2007"] = "False";
        hshItems["RegDate"] = sRegDate;
        hshItems["FirstRun"] = sFirstRun;
        hshItems["Left"] = "40";
        hshItems["Top"] = "50";
        frmBRANOVELMain.CFGFile_IO(sCFGFileName, hshItems, "write");
    }

    private Hashtable GetSavedItems()
    {
        Hashtable hshItems = new Hashtable();
        frmBRANOVELMain.CFGFile_IO(sCFGFileName, hshItems, "read");
        return hshItems;
    }

    [Fact]
    public void FirstStartShowsDefaultsAndWritesConfig()
    {
        Run(("frmMain", f =>
        {
            Assert.Equal(@"C:\AccessToSDF\PDB_DB.accdb", GetControl(f, "txtAccessFile").Text);
            Assert.Equal(@"c:\PDB_DB.sdf", GetControl(f, "txtSDFFile").Text);
            Assert.True(((CheckBox)GetControl(f, "chkAccess2007")).Checked);
            Assert.Equal(@"""" + sPath + @"\DataPortCmd.exe"" /v /le=a2007 /ld=""C:\AccessToSDF\PDB_DB.accdb"" /sF=""c:\PDB_DB.sdf"" /ae", GetControl(f, "txtCommandLine").Text);
            Assert.NotNull(GetSavedItems()["FirstRun"]);
            f.Close();
        }));
    }

    [Fact]
    public void LaterStartRestoresSavedItems()
    {
        // FirstRun set to now makes the program show one message box before frmMain, which is
        // closed unread.
        WriteConfig(DateTime.Now.ToString(), "");
        Run(("MessageBoxForm", f => f.Close()), ("frmMain", f =>
        {
            Assert.Equal(Path.Combine(sDir, "a", "old.accdb"), GetControl(f, "txtAccessFile").Text);
            Assert.Equal(Path.Combine(sDir, "old.sdf"), GetControl(f, "txtSDFFile").Text);
            Assert.False(((CheckBox)GetControl(f, "chkAccess2007")).Checked);
            Assert.Equal(40, f.Left);
            Assert.Equal(50, f.Top);
            f.Close();
        }));
    }

    [Fact]
    public void TrialCountsDaysExpiresAndKnowsRegistered()
    {
        WriteConfig(DateTime.Now.AddDays(-10).ToString(), "");
        Run(("MessageBoxForm", f =>
        {
            // Ten days into the trial leaves 20, so the trial is 30 days long.
            Assert.Equal("20 days remained.", GetMessage(f));
            f.Close();
        }), ("frmMain", f =>
        {
            Assert.Equal("Access To SDF 1.0 [TRIAL VERSION]", f.Text);
            f.Close();
        }));

        WriteConfig(DateTime.Now.AddDays(-31).ToString(), "");
        Run(("MessageBoxForm", f =>
        {
            Assert.StartsWith("Evaluation period has expired.", GetMessage(f));
            // After expiry, the code prompt replaces frmMain; closing it ends the program.
            f.Close();
        }), ("frmInputBox", f => f.Close()));

        // A non-empty RegDate skips the trial message box entirely.
        WriteConfig(DateTime.Now.AddDays(-31).ToString(), DateTime.Now.ToString());
        Run(("frmMain", f =>
        {
            Assert.Equal("Access To SDF 1.0 [REGISTERED]", f.Text);
            f.Close();
        }));
    }

    [Fact]
    public void RegisterTakesNoEmptyCancelledOrWrongCode()
    {
        // Three rounds: OK with an empty box, Cancel, then a wrong code.
        Run(("frmMain", f => Click(f, "helpToolStripMenuItem", "registerToolStripMenuItem")), ("frmInputBox", f => ((Button)GetControl(f, "btnOK")).PerformClick()),
            ("frmMain", f => Click(f, "helpToolStripMenuItem", "registerToolStripMenuItem")), ("frmInputBox", f => ((Button)GetControl(f, "btnCancel")).PerformClick()),
            ("frmMain", f => Click(f, "helpToolStripMenuItem", "registerToolStripMenuItem")), ("frmInputBox", f =>
            {
                Assert.Equal("Please enter registration code?", GetControl(f, "lblPrompt").Text);
                GetControl(f, "txtInput").Text = "WRONG-CODE";
                ((Button)GetControl(f, "btnOK")).PerformClick();
            }), ("frmMain", f => f.Close()));
        // The value written by the program's save on exit must stay empty after all three
        // attempts.
        Assert.Equal("", GetSavedItems()["RegDate"]);
    }

    [Fact]
    public void SelectAccessFileStartsInSavedFolderAndFillsPreview()
    {
        WriteConfig(DateTime.Now.ToString(), "");
        Directory.CreateDirectory(Path.Combine(sDir, "a"));
        // An empty file is enough, since the dialog only has to find it.
        File.WriteAllText(Path.Combine(sDir, "a", "new.accdb"), "");
        Run(("MessageBoxForm", f => f.Close()), ("frmMain", f => ((Button)GetControl(f, "btnSelectAccessFile")).PerformClick()), ("DialogForm", f =>
        {
            // Only the bare name is typed, so this passes only if the dialog opened in the saved
            // folder "a".
            f.ActiveControl.Text = "new.accdb";
            ((Button)f.AcceptButton).PerformClick();
        }), ("frmMain", f =>
        {
            Assert.Equal(Path.Combine(sDir, "a", "new.accdb"), GetControl(f, "txtAccessFile").Text);
            Assert.Contains("/ld=\"" + Path.Combine(sDir, "a", "new.accdb") + "\"", GetControl(f, "txtCommandLine").Text);
            f.Close();
        }));
    }

    [Fact]
    public void SelectSDFFileFillsSDFBox()
    {
        Run(("frmMain", f => ((Button)GetControl(f, "btnSelectSDFFile")).PerformClick()), ("DialogForm", f =>
        {
            f.ActiveControl.Text = Path.Combine(sDir, "new.sdf");
            ((Button)f.AcceptButton).PerformClick();
        }), ("frmMain", f =>
        {
            Assert.Equal(Path.Combine(sDir, "new.sdf"), GetControl(f, "txtSDFFile").Text);
            f.Close();
        }));
    }

    [Fact]
    public void Access2007BoxSwitchesPreview()
    {
        Run(("frmMain", f =>
        {
            ((CheckBox)GetControl(f, "chkAccess2007")).Checked = false;
            // Unchecked gives "/le=a" and checked gives "/le=a2007" in the preview.
            Assert.Contains(" /le=a /ld=", GetControl(f, "txtCommandLine").Text);
            ((CheckBox)GetControl(f, "chkAccess2007")).Checked = true;
            Assert.Contains(" /le=a2007 /ld=", GetControl(f, "txtCommandLine").Text);
            f.Close();
        }));
    }

    [Fact]
    public void ExitAndClosingSaveConfig()
    {
        Action<Form> setItems = f =>
        {
            f.Left = 70;
            f.Top = 80;
            GetControl(f, "txtAccessFile").Text = "x.accdb";
            GetControl(f, "txtSDFFile").Text = "x.sdf";
            ((CheckBox)GetControl(f, "chkAccess2007")).Checked = false;
        };
        Run(("frmMain", f =>
        {
            setItems(f);
            Click(f, "fileToolStripMenuItem", "exitToolStripMenuItem");
        }));
        Hashtable hshItems = GetSavedItems();
        // The menu Exit path must save all five edited items as text.
        Assert.Equal(new object[] { "70", "80", "x.accdb", "x.sdf", "False" },
            new[] { hshItems["Left"], hshItems["Top"], hshItems["Access File"], hshItems["SDF File"], hshItems["Access2007"] });

        // Deleted so that the second run's file comes only from closing the window.
        File.Delete(sCFGFileName);
        Run(("frmMain", f =>
        {
            setItems(f);
            f.Close();
        }));
        Assert.Equal("x.sdf", GetSavedItems()["SDF File"]);
    }

    [Fact]
    public void ExportWritesSDFFileFromAccessFile()
    {
        string sSDFFile = Path.Combine(sDir, "db.sdf");
        File.WriteAllText(Path.Combine(sDir, "db.accdb"), "ACCESS DATA");
        Run(("frmMain", f =>
        {
            GetControl(f, "txtAccessFile").Text = Path.Combine(sDir, "db.accdb");
            GetControl(f, "txtSDFFile").Text = sSDFFile;
            ((Button)GetControl(f, "btnExport")).PerformClick();
            f.Close();
        }));
        // Export may finish after the form has closed, so the test polls for up to 10 seconds.
        for (int i = 0; i < 100 && !File.Exists(sSDFFile); i++)
            System.Threading.Thread.Sleep(100);
        // The test expects the exported file to have the same content as the source file.
        Assert.Equal("ACCESS DATA", File.ReadAllText(sSDFFile));

        // Installed in a folder whose path holds spaces; the file names are the saved ones.
        string sInstallPath = Directory.CreateDirectory(Path.Combine(sDir, "Program Files")).FullName;
        File.Delete(sSDFFile);
        Run(("MessageBoxForm", f => f.Close()), ("frmMain", f =>
        {
            // Points the program at a folder with a space in its path, so the export command line
            // must quote it.
            typeof(frmMain).GetField("sPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, sInstallPath);
            ((Button)GetControl(f, "btnExport")).PerformClick();
            f.Close();
        }));
        for (int i = 0; i < 100 && !File.Exists(sSDFFile); i++)
            System.Threading.Thread.Sleep(100);
        Assert.Equal("ACCESS DATA", File.ReadAllText(sSDFFile));
    }

    [Fact]
    public void PurchaseOpensPurchasePage()
    {
        Run(("frmMain", f =>
        {
            // Passes if opening the purchase page throws nothing.
            Click(f, "helpToolStripMenuItem", "purchaseToolStripMenuItem");
            f.Close();
        }));
    }
}
