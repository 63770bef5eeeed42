/*
 * Modal dialog whose label, text box and list box callers fill and read through public fields;
 * OpenDialog shows it and stores the outcome in res.
 */
using System.Windows.Forms;

namespace CylaTra
{
    /// <summary>
    /// Окно со списком АВС и уровнем доверия
    /// </summary>
    class DialogForCollect : Form
    {
        public enum DialogRes
        {
            OK,
            Cancel
        }

        public Label label1;
        public TextBox textBox1;
        public ListBox listBox1;
        public DialogRes res;
        private Button buttonOk;
        private Button buttonCancel;

        public DialogForCollect()
        {
            InitializeComponent();
        }

        public void OpenDialog()
        {
            // Enter gives OK through AcceptButton; Escape, the close box or any other result
            // becomes Cancel.
            res = ShowDialog() == DialogResult.OK ? DialogRes.OK : DialogRes.Cancel;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textBox1 = new TextBox();
            this.listBox1 = new ListBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Size = new System.Drawing.Size(360, 45);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 57);
            this.textBox1.Size = new System.Drawing.Size(360, 20);
            // 
            // listBox1
            // 
            this.listBox1.Location = new System.Drawing.Point(12, 83);
            this.listBox1.Size = new System.Drawing.Size(360, 160);
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(216, 252);
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.Text = "Назначить";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(297, 252);
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.Text = "Отмена";
            // 
            // DialogForCollect
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(384, 287);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Назначить сметное свойство";
            this.ResumeLayout(false);
        }
    }
}
