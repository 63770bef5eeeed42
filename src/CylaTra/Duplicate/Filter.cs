/*
 * Fixed form exposing a label, a check-on-click list and a Дублировать button as public fields;
 * with no handler wired here, callers fill the list and handle the button.
 */
using System.Windows.Forms;

namespace CylaTra.Duplicate
{
    /// <summary>
    /// Выбор параметров, по которым сравниваются элементы при дублировании свойства АВС
    /// </summary>
    class Filter : Form
    {
        public Label label1;
        public CheckedListBox checkedListBox1;
        public Button button1;

        public Filter()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.checkedListBox1 = new CheckedListBox();
            this.button1 = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Size = new System.Drawing.Size(260, 40);
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.Location = new System.Drawing.Point(12, 52);
            this.checkedListBox1.Size = new System.Drawing.Size(260, 199);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(172, 260);
            this.button1.Size = new System.Drawing.Size(100, 23);
            this.button1.Text = "Дублировать";
            // 
            // Filter
            // 
            this.ClientSize = new System.Drawing.Size(284, 295);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkedListBox1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Дублировать сметное свойство";
            this.ResumeLayout(false);
        }
    }
}
