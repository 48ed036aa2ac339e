/*
 * A text prompt whose state lives in static fields. InputBx stores the prompt and starting text,
 * Load puts them on the controls, and OK saves the typed text and clears bCancel. After a cancel,
 * InputBx returns the starting text it was last given.
 */
using System;
using System.Windows.Forms;

namespace AccessToSDF
{
    public partial class frmInputBox : Form
    {
        public static bool bCancel = true;
        private static string sPrompt;
        private static string sText;

        public frmInputBox()
        {
            InitializeComponent();
        }

        // Gives the prompt and starting text for the next showing, and returns what the last OK left.
        public static string InputBx(string sTitle, string sInput)
        {
            string sStr = sText;

            sPrompt = sTitle;
            sText = sInput;

            return sStr;
        }

        private void frmInputBox_Load(object sender, EventArgs e)
        {
            // Reset on every showing, so Cancel or closing the window leaves it true.
            bCancel = true;
            lblPrompt.Text = sPrompt;
            txtInput.Text = sText;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            sText = txtInput.Text;
            bCancel = false;
            this.Close();
        }
    }
}
