/*
 * Describes one supply-air duct element from the MagiCAD document through its first connection. A
 * round connection gives a diameter, and a rectangular one gives a perimeter computed from width
 * and height. These go into a dictionary together with a count of one. A second dictionary copies
 * it and adds type name, product key and system for duplicate checks. The constructor builds both
 * in that order, and the Get methods render them as text.
 */
using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CylaTra.ElementsClasses
{
    /// <summary>
    /// Each instance reads its values once, in the constructor; later changes in the document do
    /// not reach the stored dictionaries.
    /// </summary>
    class DuctSupplyAir
    {
        public string categorySOLMEREN { get; private set; }
        string elementHandle;
        /// <summary>
        /// Set by a field initialiser, so it exists before the constructor queries the document.
        /// </summary>
        MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
        public Dictionary<string, string> parametersSet, parametersDuplicate;
        public DuctSupplyAir(string elementHandle)
        {
            this.elementHandle = elementHandle;
            //Категория для обозначения в ведомости объемов
            this.categorySOLMEREN = "01083";
            // Needs to come first, because the duplicate set is built by copying this dictionary.
            parametersSet = this.ParametersSet();
            parametersDuplicate = this.ParametersDuplicate();
        }
        //Устанавливает параметры
        public Dictionary<string, string> ParametersSet()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string perimetrString = string.Empty;
            double perimetr = 0;
            string diameter = string.Empty;
            double intermediateDiameter = 0;
            string shape = string.Empty;
            double connectionCount = 0;
            double lengthDuctTrunk = 0;
            mcDoc.getPartAttDouble(elementHandle, "/Part/Length", out lengthDuctTrunk);
            mcDoc.getPartAttDouble(elementHandle, "Count(/Part/Connection)", out connectionCount);
           // With no connections, perimeter and diameter both stay zero and end up as empty
           // strings.
           if (connectionCount>0)
            {
               // Only connection 0 is used for shape and size, even when the element has more
               // connections.
               shape = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Shape/ID");
                
                        // A round connection fills only the diameter, so the perimeter stays zero.
                        if (shape=="0")
                        {
                            //получит диаметр промежуточного элемета
                        mcDoc.getPartAttDouble(elementHandle, "/Part/Connection[0]/DuctSize/Diameter", out intermediateDiameter);
                      }
                else if (shape == "1")
                {
                    string width = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Width");
                    string height = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Height");
                    // Both strings must pass the Lib check before the perimeter is computed;
                    // otherwise it stays zero.
                    if (Lib.IsAllStringsNoNull( width,height))
                    {
                        // The perimeter is twice the sum of the sides, so 400 by 200 gives 1200.
                        // Convert.ToInt32 accepts only integer text: a value such as "400.5"
                        // throws FormatException, and nothing here catches it.
                        perimetr = (Convert.ToInt32(width) + Convert.ToInt32(height)) * 2;
                    }
                }

            }
            // Zero stands for "not determined" and leaves the string empty. A round duct therefore
            // shows an empty perimeter and, for example, a diameter of "125".
            if (perimetr!=0)
            {
                perimetrString = Math.Round(perimetr, 6).ToString();
            }
            // A diameter is rounded to six decimals before being stored, so 125 is written as
            // "125".
            if (intermediateDiameter!=0)
            {
                diameter = Math.Round(intermediateDiameter, 6).ToString();
            }
          
                
            //Добавление основных параметров
            parameters.Add("Количество", "1");
            parameters.Add("Периметр", perimetrString);
            parameters.Add("Диаметр", diameter);
            return parameters;

        }
        //Устанавливает параметры для проверки дубликатов
        public Dictionary<string, string> ParametersDuplicate()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in parametersSet)
            {
                // Copied into a fresh dictionary so that the three keys added below stay out of
                // parametersSet.
                parameters.Add(item.Key, item.Value);
            }
            string typeName = mcDoc.getPartAttString(elementHandle, "/Part/Product/Type/Name");
            string component = mcDoc.getPartAttString(elementHandle, "/Part/ProductKey");
            string system = mcDoc.getPartAttString(elementHandle, "/Part/System/Name");
            //Добавление дополнительных параметров
            parameters.Add("Имя типа", typeName);
            parameters.Add("Компонент", component);
            parameters.Add("Система", system);
            return parameters;

        }
        public StringBuilderSOLMEREN GetParametersSOLMEREN()
        {
            try
            {
                StringBuilderSOLMEREN description = new StringBuilderSOLMEREN();
                // Each pair follows Environment.NewLine, so the text starts with a line break; any
                // exception yields null.
                foreach (var item in parametersSet)
                {
                    description.Append(Environment.NewLine);
                    description.Append(item.Key);
                    description.Append("=");
                    description.Append(item.Value);
                }
                return description;
            }
            catch (Exception)
            {

                return null;
            }
        }
        public StringBuilderSOLMEREN GetParametersDuplicate()
        {
            try
            {
                StringBuilderSOLMEREN description = new StringBuilderSOLMEREN();
                // Writes only the six key names, one per line.
                foreach (var item in parametersDuplicate)
                {
                    description.Append(Environment.NewLine);
                    description.Append(item.Key);
                }
                return description;
            }
            catch
            {

                return null;
            }
        }
    }

}
