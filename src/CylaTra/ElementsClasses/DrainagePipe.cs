/*
 * Reads one element of the running MagiCAD document, identified by its handle, into string
 * dictionaries at construction. ParametersSet fetches the inner, outer and nominal diameter and
 * the length as doubles, and derives a surface area from outer diameter and length. It stores each
 * value as text next to a fixed quantity of one. ParametersDuplicate copies that dictionary and
 * adds the type name, product key and system name, and the two public GetParameters methods turn
 * the dictionaries into StringBuilderSOLMEREN text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using MAGICOMSRVLib;

namespace CylaTra.ElementsClasses
{
    public class DrainagePipe
    {
        private string elementHandle;
        public string categorySOLMEREN { get; private set; }
        /// <summary>
        /// Resolved once per instance from the running MagiCAD COM server; creation fails if no
        /// such server is registered.
        /// </summary>
        private MagiCAD mcDoc = System.Runtime.InteropServices.Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;

        public Dictionary<string, string> parametersSet;
        public Dictionary<string, string> parametersDuplicate;
        public DrainagePipe(string elementHandle)
        {
            this.elementHandle = elementHandle;
            this.categorySOLMEREN = "04068";
            this.parametersSet = this.ParametersSet();
            // Depends on parametersSet already being set, since ParametersDuplicate copies it
            // entry by entry.
            this.parametersDuplicate = this.ParametersDuplicate();
        }

        #region Parameter
        private Dictionary<string, string> ParametersSet()
        {
            Dictionary<string, string> dataDictionary = new Dictionary<string, string>();

            double doubleInnerDiameter = 0;
            double doubleOuterDiameter = 0;
            double doubleDiameter = 0;
            double doubleLenght = 0;
            string strMaterial = string.Empty;
            string strDimension = string.Empty;
            string strParametrs = string.Empty;

            int result = mcDoc.getPartAttDouble(elementHandle, "/Part/Diameter/Inner", out doubleInnerDiameter);
            result = mcDoc.getPartAttDouble(elementHandle, "/Part/Diameter/Outer", out doubleOuterDiameter);
            result = mcDoc.getPartAttDouble(elementHandle, "/Part/Diameter", out doubleDiameter);
            result = mcDoc.getPartAttDouble(elementHandle, "/Part/Length", out doubleLenght);

            string name = mcDoc.getPartAttString(elementHandle, "/Part/Product/Type/Name");
            strDimension = mcDoc.getPartAttString(elementHandle, "/Part/Diameter");

            double dblArea = 0;

            // Area stays 0 unless both outer diameter and length are non-zero.
            if ((doubleOuterDiameter != 0) && (doubleLenght != 0))
            {
                // Lateral surface π·D·L scaled down by 1,000,000. For example, outer diameter 110
                // and length 2000 give 691150.4 / 1,000,000 ≈ 0.691.
                dblArea = System.Math.PI * doubleOuterDiameter * doubleLenght / 1000000;
            }

            // double.ToString() follows the current culture, so the decimal separator in these
            // values depends on the machine's settings.
            dataDictionary.Add("Внутренний диаметр", doubleInnerDiameter.ToString());
            dataDictionary.Add("Внешний диаметр", doubleOuterDiameter.ToString());
            dataDictionary.Add("Диаметр", doubleDiameter.ToString());
            dataDictionary.Add("Длина", doubleLenght.ToString());
            dataDictionary.Add("Количество", "1");
            dataDictionary.Add("Площадь", dblArea.ToString());

            return dataDictionary;
        }

        private Dictionary<string, string> ParametersDuplicate()
        {
            var dataDict = new Dictionary<string, string>();
            foreach (var pair in this.parametersSet)
            {
                // The three keys added below must not already be in parametersSet, or
                // Dictionary.Add throws.
                dataDict.Add(pair.Key, pair.Value);
            }

            string name = mcDoc.getPartAttString(elementHandle, "/Part/Product/Type/Name");
            string componentCode = mcDoc.getPartAttString(elementHandle, "/Part/ProductKey");
            var nameSystem = mcDoc.getPartAttString(elementHandle, "/Part/System/Name");

            dataDict.Add("Имя типа", name);
            dataDict.Add("Компонент", componentCode);
            dataDict.Add("Система", nameSystem);

            return dataDict;
        }

        /// <summary>
        /// Writes a newline before each Key=Value pair, so the output starts with a line break.
        /// Returns null if anything throws.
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
        /// Writes only the keys of parametersDuplicate, each after a newline; values are left out.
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
