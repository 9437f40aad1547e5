/*
 * Drives the tray program's context and its configuration form on the test thread. Each test
 * queues its clicks with a one-shot WinForms timer and then enters a message loop, which the
 * queued click ends. Private fields are reached by reflection and controls by their names, so
 * renaming any of them breaks these tests.
 */
namespace Tests
{
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using TestTray;
    using Xunit;

    public class TrayTests
    {
        [Fact]
        public void ExitHidesTheIconAndEndsTheProgram()
        {
            MainApplicationContext context = new MainApplicationContext();
            // notifyIcon is private, so reflection reads it from the context.
            NotifyIcon notifyIcon = (NotifyIcon)typeof(MainApplicationContext).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(context);
            Assert.True(notifyIcon.Visible);
            // Menu order matters, because Exit is taken by index 1 below.
            Assert.Equal(new[] { "Configuration", "Exit" }, notifyIcon.ContextMenu.MenuItems.Cast<MenuItem>().Select(menuItem => menuItem.Text));

            // Returns once Exit ends the program's message loop.
            RunInMessageLoop(() => notifyIcon.ContextMenu.MenuItems[1].PerformClick());
            Application.Run(context);

            Assert.False(notifyIcon.Visible);
        }

        [Fact]
        public void ApplyKeepsTheBoxAndCancelDropsIt()
        {
            ConfigurationForm configurationForm = new ConfigurationForm();
            Assert.True(configurationForm.ShowMessage);

            // Unchecking and then applying must store false.
            ShowDialogAndClick(configurationForm, false, "applyButton");
            Assert.False(configurationForm.ShowMessage);

            // Checking and then cancelling must leave the stored false unchanged.
            ShowDialogAndClick(configurationForm, true, "cancelButton");
            Assert.False(configurationForm.ShowMessage);
        }

        private static void ShowDialogAndClick(ConfigurationForm configurationForm, bool check, string buttonName)
        {
            RunInMessageLoop(() =>
            {
                ((CheckBox)configurationForm.Controls["showMessageCheckBox"]).Checked = check;
                ((Button)configurationForm.Controls[buttonName]).PerformClick();
            });
            // ShowDialog blocks in its own message loop, where the queued timer fires. The test
            // relies on the clicked button closing the form to return.
            configurationForm.ShowDialog();
        }

        /// <summary>
        /// Runs the action once, from the message loop that the caller starts next.
        /// </summary>
        private static void RunInMessageLoop(System.Action action)
        {
            // A WinForms timer ticks on the thread's message loop, so nothing runs until
            // Application.Run or ShowDialog starts one.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Stopped before acting, so a slow action or a nested loop cannot trigger a second
                // tick.
                timer.Stop();
                action();
            };
            timer.Start();
        }
    }
}
