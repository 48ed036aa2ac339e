/*
 * A Windows Forms front end that runs DataPortCmd.exe with an Access file path and an SDF file
 * path taken from the form, and keeps its settings and trial state in a config file. Program.Main
 * starts frmMain, whose Load handler reads the config through frmBRANOVELMain.CFGFile_IO into
 * hshCFGItems, fills the controls, and then either records the first run or checks the evaluation
 * period. The path fields feed GetCommandLine for the preview box, while btnExport builds its own
 * cmd line from the same fields. SaveConfig copies the form back into hshCFGItems and writes it on
 * first run, on closing and after registration.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections;
using DradeLor;

namespace AccessToSDF
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls come before any form is created, because
            // SetCompatibleTextRenderingDefault throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }
    }

    public partial class frmMain : Form
    {
        /// <summary>
        /// Holds every setting as a string under the keys "Access File", "SDF File", "Access2007",
        /// "RegDate", "FirstRun", "Left" and "Top".
        /// </summary>
        private Hashtable hshCFGItems = new Hashtable();
        /// <summary>
        /// Folder of the running executable, set in Load; every command line looks for
        /// DataPortCmd.exe here.
        /// </summary>
        private string sPath;

        private string sREGCODE = "<REGISTRATION_CODE>";
        private string sCFGFileName = @"c:\windows\AccessToSDF.cfg";
        private string sProgramName = "Access To SDF";
        private string sVersion = "1.0";

        public frmMain()
        {
            InitializeComponent();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            Process myProc = new Process();
            myProc.EnableRaisingEvents = false;
            myProc.StartInfo.FileName = "cmd";
            string sCommandLine = null;

            // Rejects bad paths before anything is started, so no process is launched for them.
            if (txtAccessFile.Text.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || txtSDFFile.Text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                MessageBox.Show("The Access file or SDF file name contains characters that are not valid in a path.", sProgramName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // "call" keeps cmd from stripping the quotes around the program's path.
            if(chkAccess2007.Checked)
                sCommandLine = "/k call " + '"' + sPath + @"\DataPortCmd.exe" + '"' + " /v /le=a2007 /ld=" + '"' + txtAccessFile.Text + '"' + " /sF=" + '"' + txtSDFFile.Text + '"' + " /ae ";
            else
                sCommandLine = "/k call " + '"' + sPath + @"\DataPortCmd.exe" + '"' + " /v /le=a /ld=" + '"' + txtAccessFile.Text + '"' + " /sF=" + '"' + txtSDFFile.Text + '"' + " /ae ";


            // Example: with sPath C:\Tools, D:\a.accdb, D:\b.sdf and the box checked, cmd gets /k
            // call "C:\Tools\DataPortCmd.exe" /v /le=a2007 /ld="D:\a.accdb" /sF="D:\b.sdf" /ae,
            // and /k keeps the console open to show the output.
            myProc.StartInfo.Arguments = sCommandLine;
            myProc.Start();
            // Disposing frees only this Process object; the started cmd window keeps running.
            myProc.Dispose();
        }

        private void btnSelectAccessFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog OpenFile1 = new OpenFileDialog();

            OpenFile1.Filter = "Access files (*.mdb)|*.mdb|Access 2007 files (*.accdb)|*.accdb|All files (*.*)|*.*";
            // Starts in the folder of the path saved in the config, not the one now in the text
            // box.
            OpenFile1.InitialDirectory = Path.GetDirectoryName(hshCFGItems["Access File"].ToString());
            // FilterIndex is 1-based, so 2 preselects the .accdb filter.
            OpenFile1.FilterIndex = 2;
            OpenFile1.Title = "Select Access File";

            if (OpenFile1.ShowDialog() == DialogResult.OK)
            {
                this.txtAccessFile.Text = OpenFile1.FileName;
                txtCommandLine.Text = GetCommandLine(chkAccess2007.Checked);
            }
        }

        /// <summary>
        /// Builds the preview text shown in txtCommandLine; without the cmd prefix it is what
        /// btnExport runs. Example: unchecked gives "&lt;sPath&gt;\DataPortCmd.exe" /v /le=a
        /// /ld="&lt;access&gt;" /sF="&lt;sdf&gt;" /ae.
        /// </summary>
        private string GetCommandLine(bool bAccess2007)
        {
            string sLine=null;

            sLine = '"' + sPath + @"\DataPortCmd.exe" + '"' + " /v ";

            if (bAccess2007)
                sLine = sLine + "/le=a2007 " ;
            else
                sLine = sLine + "/le=a ";

            sLine = sLine + "/ld=" + '"' + txtAccessFile.Text + '"' + " ";
            sLine = sLine + "/sF=" + '"' + txtSDFFile.Text + '"' + " /ae";

            return sLine;
        }

        /// <summary>
        /// Produces the same text as GetCommandLine for the new check state.
        /// </summary>
        private void chkAccess2007_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkAccess2007.Checked)
                txtCommandLine.Text = '"' + sPath + @"\DataPortCmd.exe" + '"' + " /v /le=a2007 /ld=" + '"' + this.txtAccessFile.Text + '"' + " /sF=" + '"' + this.txtSDFFile.Text + '"' + " /ae";
            else
                txtCommandLine.Text = '"' + sPath + @"\DataPortCmd.exe" + '"' + " /v /le=a /ld=" + '"' + this.txtAccessFile.Text + '"' + " /sF=" + '"' + this.txtSDFFile.Text + '"' + " /ae";
        }

        private void btnSelectSDFFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog SaveFile1 = new SaveFileDialog();

            SaveFile1.Filter = "SDF files (*.sdf)|*.sdf";
            SaveFile1.InitialDirectory = Path.GetDirectoryName(hshCFGItems["SDF File"].ToString());
            SaveFile1.FilterIndex = 2;
            SaveFile1.Title = "Select SDF File";

            if (SaveFile1.ShowDialog() == DialogResult.OK)
            {
                this.txtSDFFile.Text = SaveFile1.FileName;
            }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Must be set before GetCommandLine runs below, or the preview starts with an empty
            // folder.
            sPath = Path.GetDirectoryName(Application.ExecutablePath);
            if (File.Exists(sCFGFileName))
            {
                frmBRANOVELMain.CFGFile_IO(sCFGFileName, hshCFGItems, "read");
            }
            else
            {
                // Defaults used when no config file exists; FirstRun stays unset, so the first-run
                // branch below saves it.
                hshCFGItems["Access File"] = @"C:\AccessToSDF\PDB_DB.accdb";
                hshCFGItems["SDF File"] = @"c:\PDB_DB.sdf";
                hshCFGItems["Access2007"] = "true";
                hshCFGItems["RegDate"] = "";
            }

            txtAccessFile.Text = hshCFGItems["Access File"].ToString();
            txtSDFFile.Text = hshCFGItems["SDF File"].ToString();
            // Setting Checked can raise CheckedChanged, which rewrites the preview; the next line
            // sets it again either way.
            chkAccess2007.Checked = Convert.ToBoolean(hshCFGItems["Access2007"]);
            txtCommandLine.Text = GetCommandLine(chkAccess2007.Checked);

            // A missing FirstRun means a first run: SaveConfig stamps the date, and the trial
            // check starts on the next launch.
            if (hshCFGItems["FirstRun"] == null)
            {
                SaveConfig();
            }
            else
            {
                GetRegInfo();
            }

            // Convert.ToInt32 turns a missing key into 0, placing the form at the top-left corner.
            this.Left = Convert.ToInt32(hshCFGItems["Left"]);
            this.Top = Convert.ToInt32(hshCFGItems["Top"]);
        }

        private void GetRegInfo()
        {
            // An empty RegDate means unregistered; SaveConfig stores FirstRun with
            // DateTime.Now.ToString(), which is parsed back here in the current culture.
            if (hshCFGItems["RegDate"].ToString() == "")
            {
                DateTime  date1 = Convert.ToDateTime(hshCFGItems["FirstRun"]);
                DateTime  date2 = DateTime.Now;
                TimeSpan timeDifferenceSpan = date2 - date1;
                // Example: first run 10 days ago shows "20 days remained."; on day 30 it is still
                // allowed and shows 0.
                if (timeDifferenceSpan.Days > 30)
                {
                    MessageBox.Show("Evaluation period has expired.  Please register " + '"' + sProgramName + " " + sVersion + '"' + "!", "EXPIRED EVALUATION VERSION!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Opens the registration prompt before quitting, so a valid code can still be
                    // entered.
                    registerToolStripMenuItem.PerformClick();
                    Application.Exit();
                }
                else
                {
                    MessageBox.Show((30 - timeDifferenceSpan.Days).ToString() + " days remained.", sProgramName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Text = sProgramName + " " + sVersion + " [TRIAL VERSION]";
                }
            }
            else
                this.Text = sProgramName + " " + sVersion + " [REGISTERED]";
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveConfig();
        }

        private void SaveConfig()
        {
            hshCFGItems["Left"] = Convert.ToString(this.Left);
            hshCFGItems["Top"] = Convert.ToString(this.Top);
            hshCFGItems["Access File"] = txtAccessFile.Text;
            hshCFGItems["SDF File"] = txtSDFFile.Text;
            hshCFGItems["Access2007"] = Convert.ToString(this.chkAccess2007.Checked);
            // FirstRun is written only once, so the trial clock is never reset by later saves.
            if (hshCFGItems["FirstRun"]== null)
                hshCFGItems["FirstRun"] = DateTime.Now.ToString();
            frmBRANOVELMain.CFGFile_IO(sCFGFileName, hshCFGItems, "write");
        }

        private void registerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string sReg;

            sReg = InputBox("Please enter registration code?", "");

            // Cancel or an empty entry leaves without any message.
            if (sReg != null )
            {
                if (sReg == "")
                    return;
            }
            else
                return;

            // A wrong code does nothing; a match saves RegDate and restarts the program so Load
            // shows it as registered.
            if (sReg == sREGCODE)
            {
                MessageBox.Show("Thank you for registering.", "REGISTRATION SUCCESFUL", MessageBoxButtons.OK, MessageBoxIcon.Information);
                hshCFGItems["RegDate"] = (DateTime.Now).ToString();
                SaveConfig();

                Process myProc = new Process();
                myProc.EnableRaisingEvents = false;
                myProc.StartInfo.FileName = Application.ExecutablePath;
                myProc.Start();
                Application.Exit();
            }
        }

        private static string InputBox(string sTitle , string sInput)
        {
            frmInputBox newfrmInputBox = new frmInputBox();

            string sStr = frmInputBox.InputBx(sTitle, sInput);
            newfrmInputBox.ShowDialog();

            // frmInputBox.bCancel is read after the dialog closes; a cancel becomes an empty
            // string, which the caller treats as no entry.
            if (frmInputBox.bCancel)
                sStr = "";
            else
                sStr = frmInputBox.InputBx(sTitle, sInput);

            return sStr;
        }

        private void frmMain_Activated(object sender, EventArgs e)
        {
            // Puts focus on Export each time the window is activated, so Enter runs the export.
            btnExport.Focus();
        }

        private void purchaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process myProc = new Process();
            myProc.EnableRaisingEvents = false;
            // Start hands the address to the shell, which opens it in the default handler.
            myProc.StartInfo.FileName = "www.vendor.example/pocketdb.html";
            myProc.Start();
            
        }
    }
}
