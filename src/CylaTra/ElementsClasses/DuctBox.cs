/*
 * Reads the height, length, width, type name, product key and system name of one MagiCAD duct box,
 * found by its handle, and exposes them as two string dictionaries and as text. The constructor
 * builds parametersSet from the rounded dimensions plus a quantity of one. It then builds
 * parametersDuplicate as a copy of parametersSet with three name attributes added. The two Get
 * methods format these dictionaries through StringBuilderSOLMEREN, joining the lines with "\n"
 * rather than Environment.NewLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using MAGICOMSRVLib;
using Microsoft.Win32;


namespace CylaTra.ElementsClasses
{
    class DuctBox
    {
        private string elementHandle;
        public string categorySOLMEREN { get; private set; }

        private MAGICOMSRVLib.MagiCAD mcDoc =
        System.Runtime.InteropServices.Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MAGICOMSRVLib.MagiCAD;

        public Dictionary<string, string> parametersSet;
        public Dictionary<string, string> parametersDuplicate;

        /// <summary>
        /// parametersDuplicate depends on parametersSet already being assigned, so the two calls
        /// below must stay in this order.
        /// </summary>
        public DuctBox(string elementHandle)
        {
            this.elementHandle = elementHandle;
            this.categorySOLMEREN = "01066";
            this.parametersSet = this.ParametersSet();
            this.parametersDuplicate = this.ParametersDuplicate();
        }

        public Dictionary<string, string> ParametersSet()
        {
            StringBuilderSOLMEREN build = new StringBuilderSOLMEREN();
            // The local dictionary shadows the field of the same name; the constructor assigns the
            // returned value to the field.
            Dictionary<string, string> parametersSet = new Dictionary<string, string>();

            double height = 0;
            double length = 0;
            double width = 0;

            // Each dimension starts at 0 and is filled through its out parameter.
            mcDoc.getPartAttDouble(this.elementHandle, "/Part/Height", out height);
            mcDoc.getPartAttDouble(this.elementHandle, "/Part/Length", out length);
            mcDoc.getPartAttDouble(this.elementHandle, "/Part/Width", out width);

            // Rounding to 6 places and formatting with the current culture turns 0.1234567 into
            // "0.123457" (or "0,123457" under a comma culture). A zero dimension becomes "0",
            // which the text output later drops.
            parametersSet.Add("Высота", Math.Round(height, 6).ToString());
            parametersSet.Add("Длина", Math.Round(length, 6).ToString());
            parametersSet.Add("Ширина", Math.Round(width, 6).ToString());
            parametersSet.Add("Количество", "1");

            return parametersSet;
        }

        public Dictionary<string, string> ParametersDuplicate()
        {
            var dictParams = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> param in parametersSet)
            {
                // The copy leaves parametersSet unchanged when the name entries are added below.
                dictParams.Add(param.Key, param.Value);
            }
            string nameType = mcDoc.getPartAttString(this.elementHandle, "/Part/Product/Type/Name");
            string mark = mcDoc.getPartAttString(this.elementHandle, "/Part/ProductKey");
            string system = mcDoc.getPartAttString(this.elementHandle, "/Part/System/Name");

            // Add throws if any of these three keys already exists among the dimension keys.
            dictParams.Add("Имя типа", nameType);
            dictParams.Add("Компонент", mark);
            dictParams.Add("Система", system);
            return dictParams;
        }

        public StringBuilderSOLMEREN GetParametersSOLMEREN()
        {

            try
            {
                StringBuilderSOLMEREN parametersString = new StringBuilderSOLMEREN();
                foreach (KeyValuePair<string, string> param in parametersSet)
                {
                    // Each pair is preceded by "\n", so the text looks like
                    // "\nВысота=0.5\nДлина=2".
                    parametersString.Append("\n");
                    parametersString.Append(param.Key);
                    parametersString.Append("=");
                    parametersString.Append(param.Value);
                }
                return parametersString;
            }
            catch (System.Exception)
            {
                // Returns null on any exception, never partial text.
                return null;
            }
        }

        public StringBuilderSOLMEREN GetParametersDuplicate()
        {
            try
            {

                StringBuilderSOLMEREN parametersString = new StringBuilderSOLMEREN();

                foreach (KeyValuePair<string, string> param in parametersDuplicate)
                {
                    // Only the keys are written; values from parametersDuplicate are not included.
                    parametersString.Append("\n");
                    parametersString.Append(param.Key);
                }
                return parametersString;
            }
            catch
            {
                return null;
            }
        }
    }
}
