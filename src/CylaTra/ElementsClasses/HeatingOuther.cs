/*
 * Reads one element of the running MagiCAD document, identified by its handle, into string
 * dictionaries at construction. ParametersSet takes the connection diameter from
 * Lib.GetConnectionSize along with a fixed quantity of one. ParametersDuplicate copies that
 * dictionary and adds the type name, product key and system name. The GetParameters methods turn
 * the dictionaries into StringBuilderSOLMEREN text, either with values or with keys only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using MAGICOMSRVLib;
namespace CylaTra.ElementsClasses
{
    /// <summary>
    /// Has no access modifier, so it is internal.
    /// </summary>
    class HeatingOuther
    {
        private string elementHandle;
        public string categorySOLMEREN { get; private set; }
        /// <summary>
        /// Obtained from the running MagiCAD COM instance; creation fails if none is registered.
        /// </summary>
        private MagiCAD mcDoc = System.Runtime.InteropServices.Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;

        public Dictionary<string, string> parametersSet;
        public Dictionary<string, string> parametersDuplicate;
        public HeatingOuther(string elementHandle)
        {
            this.elementHandle = elementHandle;
            // Ten category codes kept in one comma-separated string.
            this.categorySOLMEREN = "05080,05115,05069,05104,05109,05121,05118,05122,05074,07117";
            this.parametersSet = this.ParametersSet();
            // Must run after parametersSet is filled, because ParametersDuplicate copies it.
            this.parametersDuplicate = this.ParametersDuplicate();
        }

        #region Parameter
        public Dictionary<string, string> ParametersSet()
        {
            Dictionary<string, string> dataDictionary = new Dictionary<string, string>();

            string strPerimetr = string.Empty;
            string strDiameter = string.Empty;

            // The perimeter out value is not used; only the diameter is stored.
            Lib.GetConnectionSize(mcDoc, elementHandle, out strPerimetr, out strDiameter);

            dataDictionary.Add("Диаметр", strDiameter);
            dataDictionary.Add("Количество", "1");
            return dataDictionary;
        }

        public Dictionary<string, string> ParametersDuplicate()
        {
            var dataDict = new Dictionary<string, string>();
            foreach (var pair in this.parametersSet)
            {
                dataDict.Add(pair.Key, pair.Value);
            }
            // These three keys must not already exist in the copied dictionary, since
            // Dictionary.Add throws on duplicates.
            string name = mcDoc.getPartAttString(elementHandle, "/Part/Product/Type/Name");
            string componentCode = mcDoc.getPartAttString(elementHandle, "/Part/ProductKey");
            var nameSystem = mcDoc.getPartAttString(elementHandle, "/Part/System/Name");
            dataDict.Add("Имя типа", name);
            dataDict.Add("Компонент", componentCode);
            dataDict.Add("Система", nameSystem);

            return dataDict;
        }

        /// <summary>
        /// Each entry starts on a new line as Key=Value, so the text begins with a line break.
        /// Returns null on any exception.
        /// </summary>
        public StringBuilderSOLMEREN GetParametersSOLMEREN()
        {
            try
            {
                StringBuilderSOLMEREN parametersString = new StringBuilderSOLMEREN();
                foreach (var parameter in this.parametersSet)
                {
                    parametersString.Append(Environment.NewLine);
                    parametersString.Append(parameter.Key);
                    parametersString.Append("=");
                    parametersString.Append(parameter.Value);
                }
                return parametersString;

            }
            catch (System.Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Writes keys only, one per new line; returns null on an exception.
        /// </summary>
        public StringBuilderSOLMEREN GetParametersDuplicate()
        {
            try
            {
                StringBuilderSOLMEREN parametersString = new StringBuilderSOLMEREN();
                foreach (var parameter in this.parametersDuplicate)
                {
                    parametersString.Append(Environment.NewLine);
                    parametersString.Append(parameter.Key);
                }
                return parametersString;

            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
