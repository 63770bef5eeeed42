/*
 * Gathers the parameters of one MagiCAD drainage part, found by its handle, into two string
 * dictionaries and formats them as text. The constructor fills parametersSet first. It then fills
 * parametersDuplicate, which copies parametersSet and adds the type name and product key, so both
 * dictionaries share the same base entries. GetParametersSOLMEREN writes key=value lines from
 * parametersSet, and GetParametersDuplicate writes only the keys of parametersDuplicate. Both
 * build their text with StringBuilderSOLMEREN, which drops any piece equal to "0".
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
    class DrainageBranch
    {
        private string elementHandle;
        public string categorySOLMEREN { get; private set; }

        /// <summary>
        /// Field initializers run before the constructor body, so this COM object is already in
        /// place when ParametersSet and ParametersDuplicate query it. Marshal.GetActiveObject
        /// throws if no object with this ProgID is running, and construction then fails.
        /// </summary>
        private MAGICOMSRVLib.MagiCAD mcDoc =
        System.Runtime.InteropServices.Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MAGICOMSRVLib.MagiCAD;

        public Dictionary<string, string> parametersSet;
        public Dictionary<string, string> parametersDuplicate;

        public DrainageBranch(string elementHandle)
        {
            this.elementHandle = elementHandle;
            this.categorySOLMEREN = "04069";
            // The order matters: ParametersDuplicate iterates parametersSet, so swapping these two
            // lines would enumerate a null field and throw.
            this.parametersSet = this.ParametersSet();
            this.parametersDuplicate = this.ParametersDuplicate();
        }

        public Dictionary<string, string> ParametersSet()
        {
            var dictParams = new Dictionary<string, string>();

            string perimeter = string.Empty;
            string diameter = string.Empty;
            // Length is kept as the raw string MagiCAD returns, with no rounding.
            string length = mcDoc.getPartAttString(this.elementHandle, "/Part/Length");

            // Only the diameter is stored; the perimeter output is read but not used.
            Lib.GetConnectionSize(mcDoc, this.elementHandle, out perimeter, out diameter);

                dictParams.Add("Количество", "1");
                dictParams.Add("Диаметр", diameter);
                dictParams.Add("Длина", length);

            return dictParams;
        }

        public Dictionary<string, string> ParametersDuplicate()
        {
            var dictParams = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> param in parametersSet)
            {
                // Copying into a new dictionary keeps the Adds below from changing parametersSet.
                dictParams.Add(param.Key, param.Value);
            }
            string nameType = mcDoc.getPartAttString(this.elementHandle, "/Part/Product/Type/Name");
            string mark = mcDoc.getPartAttString(this.elementHandle, "/Part/ProductKey");

            // Dictionary.Add throws on a duplicate key, so these keys must not already be in
            // parametersSet.
            dictParams.Add("Имя типа", nameType);
            dictParams.Add("Компонент", mark);
            return dictParams;
        }

        public StringBuilderSOLMEREN GetParametersSOLMEREN()
        {

            try
            {
                StringBuilderSOLMEREN parametersString = new StringBuilderSOLMEREN();
                foreach (KeyValuePair<string, string> param in parametersSet)
                {
                    // A newline goes before each pair, so the text starts with a newline, e.g.
                    // "\r\nКоличество=1".
                    parametersString.Append(Environment.NewLine);
                    parametersString.Append(param.Key);
                    parametersString.Append("=");
                    // A value of "0" is dropped by StringBuilderSOLMEREN, leaving "Key=" with
                    // nothing after it.
                    parametersString.Append(param.Value);
                }
                return parametersString;
            }
            catch (System.Exception)
            {
                // Any failure gives null instead of partial text, so callers must check for it.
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
                    parametersString.Append(Environment.NewLine);
                    // Only the keys are written here, one per line, with no values.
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
