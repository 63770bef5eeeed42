/*
 * Gathers geometric parameters for one pipe element in a running MagiCAD session into a dictionary
 * and formats them as text. The constructor reads inner, outer and nominal diameters and length as
 * numbers. It finds wall thickness in the project's pipe series by matching the series name to the
 * product type name and the size name to the diameter, then computes outer surface area.
 * ParametersDuplicate copies that set and adds type, component and system names. The two Get
 * methods render either dictionary as newline-separated text, or null on any exception.
 */
using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace CylaTra.ElementsClasses
{
    /// <summary>
    /// Класс для элемента трубопроводы "Труба"
    /// </summary>
    public class Pipe
    {
        public string categorySOLMEREN { get; private set; }

        private string elementHandle;
        public Dictionary<string, string> parametersSet;
        public Dictionary<string, string> parametersDuplicate;


        /// <summary>
        /// Set before the constructor body, binding to the MagiCAD instance registered as running.
        /// Marshal.GetActiveObject throws when none is registered.
        /// </summary>
        MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;


        public Pipe(string elementHandle)
        {
            this.elementHandle = elementHandle;
            // Fixed category code for this class, read-only from outside.
            this.categorySOLMEREN = "05068";
            // Order matters here because ParametersDuplicate reads parametersSet, which must
            // already hold the computed values.
            this.parametersSet = ParametersSet();
            this.parametersDuplicate = ParametersDuplicate();
        }



        /// <summary>
        /// Метод, подменяющий значения параметров своими значениями для элемента сантехкомплектовки "Труба"
        /// </summary>
        private Dictionary<string, string> ParametersSet()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            double indiameter = 0;
            double outdiameter = 0;
            double diameter = 0;
            double length = 0;
            string wallThickness = string.Empty;
            string serName = string.Empty;
            string serUv1 = string.Empty;
            string serNameData = string.Empty;
            double serSizeCount = 0;
            double serCount = 0;
            int result = mcDoc.getPartAttDouble(elementHandle, "/Part/Diameter/Inner", out indiameter);
            result = mcDoc.getPartAttDouble(elementHandle, "/Part/Diameter/Outer", out outdiameter);
            result = mcDoc.getPartAttDouble(elementHandle, "/Part/Diameter", out diameter);
            result = mcDoc.getPartAttDouble(elementHandle, "/Part/Length", out length);

            // The series count comes back as a double and is truncated to int for the loop bound.
            // A count of 0 skips the lookup and leaves wall thickness empty.
            mcDoc.getPartAttDouble(elementHandle, "Count(/Project/Piping/PipeSerie)", out serCount);
            string productName = mcDoc.getPartAttString(elementHandle, "/Part/Product/Type/Name");


            // Series paths use indexes from 0 to count − 1, so i = 2 reads
            // /Project/Piping/PipeSerie[2]/Name.
            for (int i = 0; i < (int)serCount; i++)
            {
                string pathName = "/Project/Piping/PipeSerie[";
                string i_String = i.ToString();
                string endPathName = "]";

                string pathToDestination = pathName + i_String + endPathName + "/Name";
                mcDoc.getPartAtt(elementHandle, pathToDestination, out serNameData);

                // Sizes are searched only in a series whose name exactly equals the part's product
                // type name, compared case-sensitively.
                if (serNameData.Equals(productName))
                {
                    pathToDestination = "Count(" + pathName + i_String + endPathName + "/Size)";

                    mcDoc.getPartAttDouble(elementHandle, pathToDestination, out serSizeCount);

                    for (int j = 0; j < (int)serSizeCount; j++)
                    {
                        pathToDestination = pathName + i_String + endPathName + "/Size[" + j.ToString() + "]/Name";
                        mcDoc.getPartAtt(elementHandle, pathToDestination, out serName);

                        // Size names are compared with diameter.ToString(), which formats with the
                        // current culture. A diameter of 20 matches a size named "20" but not
                        // "20.0".
                        if (serName.Equals(diameter.ToString()))
                        {
                            pathToDestination = pathName + i_String + endPathName + "/Size[" + j.ToString() + "]/UV1";
                            mcDoc.getPartAtt(elementHandle, pathToDestination, out serUv1);
                            if (!string.IsNullOrEmpty(serUv1))
                            {
                                // Wall thickness is the text after the last 'x' in UV1, so
                                // "25x2.3" yields "2.3"; a UV1 without 'x' is taken whole. The
                                // loops do not stop at a match, so a later matching size
                                // overwrites an earlier one.
                                wallThickness = serUv1.Split('x').Last();
                            }
                        }
                    }
                }
            }

            double space = 0;

            // Area is π times outer diameter times length, divided by 1,000,000, and stays 0 if
            // either value is 0. Outer diameter 25 and length 3000 give 0.235619 after rounding.
            if (outdiameter != 0 && length != 0)
            {
                space = Math.PI * outdiameter * length / 1000000.0;
            }


            parameters.Add("Внутренний диаметр", Math.Round(indiameter, 6).ToString());
            parameters.Add("Внешний диаметр", Math.Round(outdiameter, 6).ToString());
            // Unlike the other numbers, the nominal diameter is stored unrounded.
            parameters.Add("Диаметр", diameter.ToString());
            parameters.Add("Длина", Math.Round(length, 6).ToString());
            parameters.Add("Толщина стенки", wallThickness);
            parameters.Add("Количество", "1");
            parameters.Add("Площадь", Math.Round(space, 6).ToString());

            return parameters;
        }

        /// <summary>
        /// Builds a separate dictionary holding every entry of parametersSet plus type name,
        /// product key and system name. These three keys are not among the set's own keys, so
        /// Dictionary.Add does not throw.
        /// </summary>
        private Dictionary<string, string> ParametersDuplicate()
        {

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            foreach (var key in parametersSet)
            {
                parameters.Add(key.Key, key.Value);
            }

            string nameType = mcDoc.getPartAttString(elementHandle, "/Part/Product/Type/Name");
            string productKey = mcDoc.getPartAttString(elementHandle, "/Part/ProductKey");
            string nameSystem = mcDoc.getPartAttString(elementHandle, "/Part/System/Name");

            parameters.Add("Имя типа", nameType);
            parameters.Add("Компонент", productKey);
            parameters.Add("Система", nameSystem);

            return parameters;
        }


        public StringBuilderSOLMEREN GetParametersSOLMEREN()
        {
            try
            {
                StringBuilderSOLMEREN stringBuilderParameters = new StringBuilderSOLMEREN();
                foreach (var keyValuePair in parametersSet)
                {
                    // Environment.NewLine precedes each key=value pair, so the text begins with a
                    // line break and holds one parameter per line.
                    stringBuilderParameters.Append(Environment.NewLine);
                    stringBuilderParameters.Append(keyValuePair.Key + "=" + keyValuePair.Value);
                }
                return stringBuilderParameters;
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
                StringBuilderSOLMEREN stringBuilderParameters = new StringBuilderSOLMEREN();

                foreach (var keyValuePair in parametersDuplicate)
                {
                    // Writes parameter names only, without values, one per line.
                    stringBuilderParameters.Append(Environment.NewLine);
                    stringBuilderParameters.Append(keyValuePair.Key);
                }


                return stringBuilderParameters;
            }
            catch
            {
                return null;
            }
        }


    }
}
