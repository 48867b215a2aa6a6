/*
 * Modal progress window whose closing can be blocked: while AllowToClose is false, the FormClosing
 * handler cancels every close request, including the user's.
 */
using System;
using System.Windows.Forms;

namespace HandleOlderOrbitSupportPack
{
    public partial class FormInstallJammerUI : Form
    {
        public bool AllowToClose = true;

        public FormInstallJammerUI()
        {
            this.InitializeComponent();
        }

        private void FormInstallJammerUI_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            e.Cancel = !this.AllowToClose;
        }
    }
}
