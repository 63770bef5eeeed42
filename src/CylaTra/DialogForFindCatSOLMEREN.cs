/*
 * Small dialog that takes a category code typed by the user and, on Найти or Enter, passes it to
 * Lib.FindElementsCatSOLMEREN, then closes.
 */
using System;
using System.Windows.Forms;

namespace CylaTra
{
    /// <summary>
    /// Поиск элементов по категории АВС (система + тип, например 05068)
    /// </summary>
    class DialogForFindCatSOLMEREN : Form
    {
        private Label label1;
        private TextBox textBox1;
        private Button button1;

        public DialogForFindCatSOLMEREN()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The search runs before Close, so the dialog stays open until it returns.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Lib.FindElementsCatSOLMEREN(textBox1.Text);
            Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textBox1 = new TextBox();
            this.button1 = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Text = "Категория АВС (например, 05068):";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 36);
            this.textBox1.Size = new System.Drawing.Size(260, 20);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(197, 70);
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.Text = "Найти";
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // DialogForFindCatSOLMEREN
            // 
            this.AcceptButton = this.button1;
            this.ClientSize = new System.Drawing.Size(284, 105);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Найти элементы";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
