/*
 * Exercises the start-up forms through reflection: registration refusing empty and wrong keys, the
 * start screen opening the main window, both logout links returning to a login page, and the menu
 * swapping the extract and report panels. Each test first drains pending messages so that its
 * exact message list only holds its own boxes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FIUReporting.Tests
{
    /// <summary>
    /// Registration, start screen, menu and logout.
    /// </summary>
    public class StartTests
    {
        public StartTests()
        {
            TestSupport.AnswerMessageBoxes();
            TestSupport.TakeMessages();
        }

        private static string RegKeyPath
        {
            // BaseDirectory ends with a separator, so plain concatenation gives a path under it.
            get { return AppDomain.CurrentDomain.BaseDirectory + "Data\\RegKey.xml"; }
        }

        [Theory]
        [InlineData("   ", "Please enter valid Registration Key")]
        [InlineData("not-a-key", "Invalid Registration Key")]
        public void SaveKeyRefusesEmptyAndWrongKeys(string key, string message)
        {
            using (FrmRegistration frm = new FrmRegistration())
            {
                ((TextBox)TestSupport.Field(frm, "txtReg")).Text = key;
                TestSupport.Call(frm, "btnReg_Click", null, EventArgs.Empty);
            }
            // Exactly one box with the given text is expected.
            Assert.Equal(new[] { message }, TestSupport.TakeMessages());
            // A refused key writes no key file and leaves the app unregistered.
            Assert.False(File.Exists(RegKeyPath));
            Assert.False(new ClsRegistration().FunPubIsRegistered());
        }

        [Fact]
        public void StartScreenOpensMainWindowAndEachLogoutLinkReturnsToIt()
        {
            LoginPage login = new LoginPage();
            login.Show();
            TestSupport.Call(login, "btnStart_Click", null, EventArgs.Empty);
            // Exactly one visible main window must exist after Start.
            FrmCreateXml main = Application.OpenForms.OfType<FrmCreateXml>().Single(f => f.Visible);
            Assert.False(login.Visible);

            // Both links are expected to behave the same way.
            foreach (string link in new[] { "LnkLogout_LinkClicked", "linkLabel1_LinkClicked" })
            {
                main.Show();
                // The count is taken before each click, because login pages from earlier rounds
                // stay open. Each click must add exactly one more visible page.
                int shown = Application.OpenForms.OfType<LoginPage>().Count(f => f.Visible);
                TestSupport.Call(main, link, null, null);
                Assert.False(main.Visible);
                Assert.Equal(shown + 1, Application.OpenForms.OfType<LoginPage>().Count(f => f.Visible));
            }
            // The forms are copied to an array first, because disposing a form removes it from
            // OpenForms during the loop.
            foreach (Form frm in Application.OpenForms.Cast<Form>().ToArray())
                frm.Dispose();
        }

        [Fact]
        public void MenuSwitchesBetweenExtractAndReportPanels()
        {
            using (FrmCreateXml frm = new FrmCreateXml())
            {
                frm.Show();
                Panel report = (Panel)TestSupport.Field(frm, "panel2");
                Panel extract = (Panel)TestSupport.Field(frm, "panel3");
                // Both panels occupy the same place, so the menu only changes which one is
                // visible.
                Assert.Equal(extract.Bounds, report.Bounds);
                TestSupport.Call(frm, "iREPORTToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.True(report.Visible && !extract.Visible);
                TestSupport.Call(frm, "extractToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.True(extract.Visible && !report.Visible);
            }
        }
    }
}
