/*
 * A small modal settings dialog that holds a single show-message flag, true by default. On load
 * the check box is set from the flag. Apply copies the check box back into the flag before
 * closing, and Cancel closes without touching it. Callers read the result through ShowMessage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TestTray
{
    public class ConfigurationForm : Form
    {
        private System.ComponentModel.IContainer components;

        private CheckBox showMessageCheckBox;
        private Button applyButton;
        private Button cancelButton;

        /// <summary>
        /// Only Apply changes this value, so until the user applies an unchecked box it stays true.
        /// </summary>
        private bool showMessage = true;
        public bool ShowMessage => showMessage;

        public ConfigurationForm()
        {
            InitializeComponent();

            this.Load += Form_Load;
            this.applyButton.Click += applyButton_Click;
            this.cancelButton.Click += cancelButton_Click;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // show message check box
            this.showMessageCheckBox.Checked = this.showMessage;
        }

        private void applyButton_Click(object sender, EventArgs e)
        {
            this.showMessage = this.showMessageCheckBox.Checked;
            // A form shown with ShowDialog is hidden rather than disposed on Close, so the caller
            // can keep the same instance and read ShowMessage afterwards.
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.showMessageCheckBox = new CheckBox();
            this.applyButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // showMessageCheckBox
            // 
            this.showMessageCheckBox.Location = new Point(20, 20);
            this.showMessageCheckBox.Name = "showMessageCheckBox";
            this.showMessageCheckBox.Size = new System.Drawing.Size(130, 30);
            this.showMessageCheckBox.TabIndex = 0;
            this.showMessageCheckBox.Text = "메시지 표시";
            this.showMessageCheckBox.UseVisualStyleBackColor = true;
            // 
            // applyButton
            // 
            this.applyButton.Location = new Point(20, 70);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(100, 30);
            this.applyButton.TabIndex = 1;
            this.applyButton.Text = "Apply";
            this.applyButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new Point(130, 70);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 30);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // ConfigurationForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(254, 121);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.applyButton);
            this.Controls.Add(this.showMessageCheckBox);
            this.Font = new System.Drawing.Font("나눔고딕코딩", 12F);
            this.Name = "ConfigurationForm";
            this.Text = "Configuration";
            this.ResumeLayout(false);
        }
    }
}
