/*
 * Shows a DialogForCollect whose label holds the element's type and system, whose text box holds
 * its product type id, and whose list holds the lines of inf. Returns false only when the dialog
 * ends with Cancel.
 */
using MAGICOMSRVLib;
using System;
using System.Runtime.InteropServices;

namespace CylaTra
{
    class DialogForSet
    {
        /// <summary>
        /// вывод окна с списком АВС и уровнем доверия
        /// </summary>
        /// <param name="handle">Id элемента по БД</param>
        /// <param name="inf">Входная строка из Xml</param>
        public static bool DialogForSetSOLMEREN(string handle, string inf)
        {
            MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
            string type = mcDoc.getPartAttString(handle, "/Part/Type/Name");
            string system = mcDoc.getPartAttString(handle, "/Part/System/Name");
            DialogForCollect dfc = new DialogForCollect();
            string productTypeId = string.Empty;
            string productTypeName = Lib.GetCategorySOLMEREN(mcDoc, handle, out productTypeId);
            dfc.textBox1.Text = productTypeId;
            dfc.label1.Text = $"Назначить свойство АВС элементу\n{type + Environment.NewLine + system}";

            // Each '\n'-separated line of inf becomes one list entry; a trailing newline adds an
            // empty entry.
            string[] s = inf.Split('\n');
            foreach (var item in s)
                dfc.listBox1.Items.Add(item);
            dfc.OpenDialog();
            if (dfc.res == DialogForCollect.DialogRes.Cancel)
            {
                dfc.Close();
                return false;
            }
            return true;
        }
    }
}
