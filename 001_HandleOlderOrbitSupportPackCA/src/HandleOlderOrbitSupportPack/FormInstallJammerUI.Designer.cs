using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

namespace HandleOlderOrbitSupportPack
{
    public partial class FormInstallJammerUI : Form
    {
        //Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        public Label label;
        public ProgressBar progressBar;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormInstallJammerUI));
            this.label = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // label
            // 
            this.label.AutoSize = true;
            this.label.Location = new Point(34, 32);
            this.label.Name = "label";
            this.label.Size = new Size(13, 13);
            this.label.TabIndex = 0;
            this.label.Text = "_";
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(12, 67);
            this.progressBar.MarqueeAnimationSpeed = 1;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(363, 23);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 1;
            // 
            // FormInstallJammerUI
            // 
            this.AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(387, 102);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.label);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormInstallJammerUI";
            this.ShowInTaskbar = false;
            this.Text = "FormInstallJammerUI";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.FormInstallJammerUI_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
