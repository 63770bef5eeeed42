/*
 * Dialog that lets the user pick one of four UserVar fields and saves the choice to program.xml,
 * in the folder of the executing assembly. The constructor preselects the index that
 * Lib.GetSelectedUserVar returns. OK serializes the index and the combo text with XmlSerializer,
 * overwriting the file, and closes the dialog with OK.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace CylaTra
{
    /// <summary>
    /// Настройки: пользовательская переменная MagiCAD, в которую записывается свойство АВС
    /// </summary>
    public class UserVarSetting : Form
    {
        private Label label1;
        private ComboBox comboBoxUserVar;
        private Button buttonOk;

        /// <summary>
        /// Public type with public fields, which XmlSerializer needs in order to write them; the
        /// XML element names follow the field names.
        /// </summary>
        public class iniSettings
        {
            public int indexUserVar;
            public string userVarText;
        }

        public UserVarSetting()
        {
            InitializeComponent();
            string userVarText = string.Empty;
            // An index of -1 leaves nothing selected, and one above 3 makes the setter throw.
            comboBoxUserVar.SelectedIndex = Lib.GetSelectedUserVar(out userVarText);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // CodeBase is a file URI, and LocalPath turns it into a file-system path.
            string path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            path = path + "\\";
            iniSettings settings = new iniSettings();
            settings.indexUserVar = comboBoxUserVar.SelectedIndex;
            // With the DropDownList style, Text is the selected item, so index 2 saves UserVar3.
            settings.userVarText = comboBoxUserVar.Text;
            using (Stream stream = new FileStream(path + "program.xml", FileMode.Create))
            {
                XmlSerializer xsr = new XmlSerializer(typeof(iniSettings));
                xsr.Serialize(stream, settings);
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.comboBoxUserVar = new ComboBox();
            this.buttonOk = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Text = "Параметр для записи свойства АВС:";
            // 
            // comboBoxUserVar
            // 
            this.comboBoxUserVar.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxUserVar.Items.AddRange(new object[] { "UserVar1", "UserVar2", "UserVar3", "UserVar4" });
            this.comboBoxUserVar.Location = new System.Drawing.Point(12, 36);
            this.comboBoxUserVar.Size = new System.Drawing.Size(260, 21);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(197, 70);
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.Text = "OK";
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // UserVarSetting
            // 
            this.ClientSize = new System.Drawing.Size(284, 105);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxUserVar);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Настройки";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
