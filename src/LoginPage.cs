using System;
using System.Linq;
using System.Windows.Forms;

namespace FIUReporting
{
    /// <summary>
    /// Start screen after registration; the logout links of the main window come back to it.
    /// </summary>
    public partial class LoginPage : Form
    {
        public LoginPage()
        {
            InitializeComponent();
            this.FormClosed += ExitWhenNoWindowShown;
        }

        /// <summary>
        /// Hides the start screen and opens the main window.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            this.Hide();
            FrmCreateXml frmCreateXml = new FrmCreateXml();
            frmCreateXml.FormClosed += ExitWhenNoWindowShown;
            frmCreateXml.Show();
        }

        /// <summary>
        /// Hidden windows stay open after a logout, so the program ends when the last window on
        /// screen is closed.
        /// </summary>
        private static void ExitWhenNoWindowShown(object sender, FormClosedEventArgs e)
        {
            if (!Application.OpenForms.Cast<Form>().Any(frm => frm != sender && frm.Visible))
                Application.Exit();
        }
    }
}
