using System;

using System.Windows.Forms;

namespace FIUReporting
{
    /// <summary>
    /// Application registration form
    /// </summary>
    public partial class FrmRegistration : Form
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FrmRegistration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clicking Save Key Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReg_Click(object sender, EventArgs e)
        {
            try
            {
                // A key of only spaces counts as empty. The same trimmed text is what gets
                // registered.
                if (txtReg.Text.Trim() == "")        // Check for empty reg key
                {
                    MessageBox.Show("Please enter valid Registration Key", "Error",       // Prompt the user for empty key
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                ClsRegistration cls = new ClsRegistration();  // instance of registration class
                int intResult = cls.FunPubRegister(txtReg.Text.Trim());           // calling registration method

                // Only 1 closes the form. Any result other than 1, -1 or -2 leaves the form open
                // with no message.
                if (intResult == 1)
                    this.Close();           // Successful registration & close the registration form 
                else if (intResult == -1)        // Un-successful registration
                {
                    MessageBox.Show("Invalid Registration Key", "Error",       // prompt the user for invalid registration key
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (intResult == -2)        // application validity expires
                {
                    MessageBox.Show("Outdated Registration Key", "Error",       // prompt the user about expired registration
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from registration are caught here, so the form stays open and the
                // user can try again.
                MessageBox.Show(ex.Message + " " + ex.StackTrace + " Registration UnSuccessfull", "Error",       // Application exception 
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

    }
}
