using System;
using System.Windows.Forms;

namespace FIUReporting
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application. The start screen opens only once the
        /// registration check passes; an unregistered start shows the registration form first.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ClsRegistration clsRegistration = new ClsRegistration();
            if (!clsRegistration.FunPubIsRegistered())
            {
                Application.Run(new FrmRegistration());
                if (!clsRegistration.FunPubIsRegistered())
                    return;
            }
            Application.Run(new LoginPage());
        }
    }
}
