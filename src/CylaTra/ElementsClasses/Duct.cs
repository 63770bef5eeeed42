/*
 * Builds two name-to-value parameter sets for one duct element in a running MagiCAD session,
 * identified by a handle, and renders them as text. The constructor reads the part's attributes
 * through the MagiCAD COM object and derives perimeter and surface area from the section shape,
 * storing the result in parametersSet. parametersDuplicate then copies that set and adds type,
 * component and system names. GetParametersSOLMEREN and GetParametersDuplicate turn these
 * dictionaries into text and rely on both being filled during construction.
 */
#define TRACE

using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CylaTra.ElementsClasses
{
    public class Duct
    {
        public string categorySOLMEREN { get; private set; }

        private string elementHandle;
        public Dictionary<string, string> parametersSet;
        public Dictionary<string, string> parametersDuplicate;

        /// <summary>
        /// Initialized before the constructor body runs, so every Duct binds to the MagiCAD
        /// instance registered as running. GetActiveObject throws if none is registered, and the as
        /// cast gives null for an object of another type.
        /// </summary>
        MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;


        public Duct(string elementHandle)
        {
            this.elementHandle = elementHandle;
            // The category code is fixed for this class, set once here and read-only from outside.
            this.categorySOLMEREN = "01068";
            // ParametersSet must run before ParametersDuplicate, which iterates parametersSet and
            // would otherwise find it null.
            this.parametersSet = ParametersSet();
            this.parametersDuplicate = ParametersDuplicate();

        }


        /// <summary>
        /// Метод, подменяющий значения параметров своими значениями для элемента самплирования "Воздуховод"
        /// </summary>
        public Dictionary<string, string> ParametersSet()
        {


            StringBuilderSOLMEREN stringBuilderErrors = new StringBuilderSOLMEREN();
            Dictionary<string, string> parameters = new Dictionary<string, string>();


            string diameter = string.Empty;
            string height = mcDoc.getPartAttString(elementHandle, "/Part/Height");
            string perimeter = string.Empty;
            diameter = mcDoc.getPartAttString(elementHandle, "/Part/Diameter");
            string length = mcDoc.getPartAttString(elementHandle, "/Part/Length");
            string width = mcDoc.getPartAttString(elementHandle, "/Part/Width");
            string sectionType = string.Empty;
            string area = string.Empty;

            // The shape ID selects the formula below. With any ID other than "1" or "0", section
            // type, perimeter and area stay empty strings.
            string shapeId = mcDoc.getPartAttString(elementHandle, "/Part/Shape/ID");



            // Сечение прямоугольное
            if (shapeId == "1")
            {
                perimeter = (Math.Round(((Convert.ToDouble(height) + Convert.ToDouble(width)) * 2), 6)).ToString();
                sectionType = "Прямоугольный";
                if (Lib.IsAllStringsNoNullAndDigital(length) &&
                   Lib.IsAllStringsNoNullAndDigital(perimeter))
                {
                    // Area is length times perimeter divided by 1,000,000, so length 2000 with
                    // perimeter 1600 gives 3.2.
                    area = (Math.Round(Convert.ToDouble(length) * Convert.ToDouble(perimeter) / 1000000.0000, 6)).ToString();
                }
            }
            // Сечение круглое
            else if (shapeId == "0")
            {
                sectionType = "Круглый";
                // Round-section area is length times the circumference π·diameter, divided by
                // 1,000,000. Length 1000 and diameter 200 give 0.628319 after rounding to six
                // places.
                area = (Math.Round(Convert.ToDouble(length) * Math.PI * (Convert.ToDouble(diameter)) / 1000000, 6)).ToString();
            }



            if (Lib.IsAllStringsNoNullAndDigital(length))
            {
                // Length is reformatted only when it passes the digit check; otherwise the text is
                // kept as read.
                length = (Math.Round(Convert.ToDouble(length), 6)).ToString();
            }

            // Each key is added once, because Dictionary.Add throws on a repeated key.
            // ParametersDuplicate relies on these keys not overlapping the three it adds.
            parameters.Add("Количество", "1");
            parameters.Add("Высота", height);
            parameters.Add("Ширина", width);
            parameters.Add("Тип сечения", sectionType);
            parameters.Add("Диаметр", diameter);
            parameters.Add("Периметр", perimeter);
            parameters.Add("Толщина", "");
            parameters.Add("Площадь", area);
            parameters.Add("Длина", length);

            return parameters;
        }


        /// <summary>
        /// Copies every entry of parametersSet into a new dictionary, so later changes to one do
        /// not alter the other. It then appends the type name, product key and system name read
        /// from the part.
        /// </summary>
        public Dictionary<string, string> ParametersDuplicate()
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
                // Each entry is written as a newline followed by key=value, so the text starts
                // with a line break and holds one parameter per line. Any exception yields null
                // instead of partial text.
                foreach (var keyValuePair in parametersSet)
                {
                    stringBuilderParameters.Append("\n");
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

                // Only the keys are written, one per line, giving the parameter names including
                // the three extra ones.
                foreach (var keyValuePair in parametersDuplicate)
                {
                    stringBuilderParameters.Append("\n");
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
