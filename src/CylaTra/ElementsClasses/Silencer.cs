/*
 * Reads one element with duct connections from the running MagiCAD document, identified by its
 * handle, into string dictionaries at construction. ParametersSet checks all connections. Round
 * connections yield a diameter and rectangular ones a width x height section size, each kept only
 * if every connection matches and blanked otherwise. ParametersDuplicate copies that result and
 * adds the type name, product key and system name, and the GetParameters methods write both as
 * StringBuilderSOLMEREN text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using MAGICOMSRVLib;

namespace CylaTra.ElementsClasses
{
    public class Silencer
    {
        private string elementHandle;
        public string categorySOLMEREN { get; private set; }
        /// <summary>
        /// Taken from the MagiCAD COM instance running when the object is created.
        /// </summary>
        private MagiCAD mcDoc = System.Runtime.InteropServices.Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;

        public Dictionary<string, string> parametersSet;
        public Dictionary<string, string> parametersDuplicate;

        public Silencer(string elementHandle)
        {
            this.elementHandle = elementHandle;
            this.categorySOLMEREN = "01078";
            this.parametersSet = this.ParametersSet();
            // ParametersDuplicate copies parametersSet, so this call must stay second.
            this.parametersDuplicate = this.ParametersDuplicate();
        }

        #region Parameter
        public Dictionary<string, string> ParametersSet()
        {
            Dictionary<string, string> dataDictionary = new Dictionary<string, string>();
            string strDiameter = string.Empty;
            string strSizeDimension = string.Empty;
            string strArea = string.Empty;

            double dblConnectionCount = 0;
            // Read as a double, and the loops compare the int index to it, so a count of 2 checks
            // only connection 1.
            mcDoc.getPartAttDouble(elementHandle, "Count(/Part/Connection)", out dblConnectionCount);
            if (dblConnectionCount > 0)
            {
                string strShapeID = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Shape/ID");
                // The shape of connection 0 picks the branch. Any ID besides "0" and "1" leaves
                // both sizes empty.
                if (strShapeID == "0")
                {
                    // Connection 0's diameter is the reference that every later connection is
                    // compared with.
                    strDiameter = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Diameter");

                    // A diameter that differs from connection 0's clears the result and stops the
                    // loop.
                    for (int i = 1; i < dblConnectionCount; i++)
                    {
                        string strFollowingDiameter = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Diameter");
                        if (strFollowingDiameter == strDiameter)
                        {
                            continue;
                        }
                        else
                        {
                            strDiameter = string.Empty;
                            break;
                        }
                    }
                }
                else if (strShapeID == "1")
                {
                    string strWidth = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Width");
                    string strHeight = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Height");
                    if (Lib.IsAllStringsNoNull(strWidth, strHeight))
                    {
                        // Width "500" and height "300" give "500x300".
                        strSizeDimension = strWidth + "x" + strHeight;
                    }
                    // Sizes are compared as text, so 500x300 and 300x500 count as different and
                    // clear the result. Connections that fail the check are skipped.
                    for (int i = 1; i < dblConnectionCount; i++)
                    {
                        string strFollowingWidth = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Width");
                        string strFollowingHeight = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Height");
                        if (Lib.IsAllStringsNoNull(strFollowingWidth, strFollowingHeight))
                        {
                            string strFollowingSizeDimension = strFollowingWidth + "x" + strFollowingHeight;
                            if (strFollowingSizeDimension == strSizeDimension)
                            {
                                continue;
                            }
                            else
                            {
                                strSizeDimension = string.Empty;
                                strArea = string.Empty;
                                break;
                            }
                        }
                    }
                }
            }
            dataDictionary.Add("Количество", "1");
            dataDictionary.Add("Диаметр", strDiameter);
            // At most one of Диаметр and Размер сечения is non-empty, depending on the shape of
            // connection 0.
            dataDictionary.Add("Размер сечения", strSizeDimension);
            return dataDictionary;
        }

        public Dictionary<string, string> ParametersDuplicate()
        {
            var dataDict = new Dictionary<string, string>();
            // The three keys added below must not already be present, or Dictionary.Add throws.
            foreach (var pair in this.parametersSet)
            {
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
        /// Each entry is written after a newline as Key=Value; any exception returns null.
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
        /// Writes only the keys, one per new line; returns null on an exception.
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
