/*
 * Runs the program as a tray icon with no main window. The icon's context menu offers
 * Configuration and Exit. One ConfigurationForm is created up front and kept for the context's
 * lifetime, so its flag survives between openings. Double-clicking the icon reads that flag to
 * decide whether to show a message box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TestTray
{
    public class MainApplicationContext : ApplicationContext
    {
        private System.Windows.Forms.MenuItem configurationMenuItem;
        private System.Windows.Forms.MenuItem exitMenuItem;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private ConfigurationForm configurationForm;

        public MainApplicationContext()
        {
            this.configurationMenuItem = new System.Windows.Forms.MenuItem();
            this.configurationMenuItem.Name = "configurationMenuItem";
            this.configurationMenuItem.Text = "Configuration";

            this.exitMenuItem = new System.Windows.Forms.MenuItem();
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Text = "Exit";

            this.notifyIcon = new System.Windows.Forms.NotifyIcon();
            // 파일 시스템에서 설정을 하면 설정 파일 경로에 종속된다.
            this.notifyIcon.Icon = Properties.Resources.tray;

            this.notifyIcon.ContextMenu = new ContextMenu(new MenuItem[] { 
                configurationMenuItem, exitMenuItem
            });
            // Without this the icon and its menu never appear.
            this.notifyIcon.Visible = true;

            // Built once and reused by both handlers, so a value applied in the dialog is still
            // there when the icon is later double-clicked.
            this.configurationForm = new ConfigurationForm();

            this.configurationMenuItem.Click += configurationMenuItem_Click;
            this.exitMenuItem.Click += exitMenuItem_Click;
            this.notifyIcon.DoubleClick += notifyIcon_DoubleClick;
        }

        private void configurationMenuItem_Click(object sender, EventArgs e)
        {
            // If the dialog is already open, bring it forward instead of calling ShowDialog again
            // on a form that is visible.
            if (this.configurationForm.Visible == true)
            {
                this.configurationForm.Focus();
                return;
            }
            this.configurationForm.ShowDialog();
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            // Hiding the icon first keeps it from lingering in the notification area after the
            // process ends.
            this.notifyIcon.Visible = false;
            Application.Exit();
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            // This reflects the last applied setting and starts as true, so the message appears
            // until the user unchecks the box and clicks Apply.
            if (this.configurationForm.ShowMessage == true)
            {
                MessageBox.Show("Hello World", "Information",
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

    }
}
