using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace CylaTra.ElementsClasses
{
    /// <summary>
    /// Класс для элемента сантехкомплектовки "Отопительный прибор"
    /// </summary>
    public class HeatingDevice
    {
        /// <summary>
        /// Код общей классификации строительных ресурсов
        /// </summary>
        public string categorySOLMEREN { get; private set; }

        private string elementHandle;
        public Dictionary<string, string> parametersSet;
        public Dictionary<string, string> parametersDuplicate;

        /// <summary>
        /// Field initializer, evaluated before the constructor body. GetActiveObject throws if
        /// MagiCAD is not running.
        /// </summary>
        MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;


        public HeatingDevice(string elementHandle)
        {
            this.elementHandle = elementHandle;
            this.categorySOLMEREN = "05114";
            // parametersSet has to exist before ParametersDuplicate runs, since that method copies
            // every entry from it.
            this.parametersSet = ParametersSet();
            this.parametersDuplicate = ParametersDuplicate();
        }


        /// <summary>
        /// Метод, подменяющий значения параметров своими значениями для элемента сантехкомплектовки "Отопительный прибор"
        /// </summary>
        public Dictionary<string, string> ParametersSet()
        {

            Dictionary<string, string> parameters = new Dictionary<string, string>();


            double power = 0;
            string perimeter = string.Empty;
            string diameter = string.Empty;

            Lib.GetConnectionSize(mcDoc, elementHandle, out perimeter, out diameter);
            mcDoc.getPartAttDouble(elementHandle, "/Part/P_Heating/W", out power);

            // Power is stored even when it is zero, unlike in Funcoil. ToString uses the current
            // culture, so the decimal separator can vary between machines.
            parameters.Add("Мощность", power.ToString());
            // This element gets no "Количество" entry, unlike the other element classes.
            parameters.Add("Диаметр", diameter);

            string manufacturer = mcDoc.getPartAttString(elementHandle, "/Part/Product/Manufacturer");
            // Because the manufacturer is in parametersSet, it is also part of the SOLMEREN text
            // and of the duplicate-check key list.
            parameters.Add("Производитель", manufacturer);



            return parameters;
        }



        public Dictionary<string, string> ParametersDuplicate()
        {

            Dictionary<string, string> parameters = new Dictionary<string, string>();

            foreach (var key in parametersSet)
            {
                // A key repeated below would make Add throw, so the three extra keys must stay
                // distinct from those set above.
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
                    // Key and value are joined before appending. The text is the same as with
                    // separate appends and starts with a newline.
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
                    // Only keys are listed. Any exception while building returns null.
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
