/*
 * Describes one model element, given by its handle, as two key–value sets: a short set that holds
 * the heating power read from the MagiCAD document, and a larger copy that adds type name, product
 * key and system for duplicate checks. The constructor builds both sets once. The short set has to
 * exist first because the duplicate set is copied from it. The two Get methods turn the stored
 * dictionaries into text, writing Key=Value lines for the first set and key names only for the
 * second.
 */
using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CylaTra.ElementsClasses
{
    //Duckt Climat Beam
    class DuctClimateBeam
    {
        public string categorySOLMEREN { get; private set; }
        /// <summary>
        /// Handle of the model element; every attribute query in the class passes it as the first
        /// argument, so an instance only ever describes this one element.
        /// </summary>
        string elementHandle;
        /// <summary>
        /// Field initialisers run before the constructor body, so this link to the running MagiCAD
        /// COM object is ready for the queries made during construction. Marshal.GetActiveObject
        /// throws if no such object is registered, and the as cast gives null if the object is of
        /// another type.
        /// </summary>
        MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
        public Dictionary<string, string> parametersSet, parametersDuplicate;
        public DuctClimateBeam(string elementHandle)
        {
            this.elementHandle = elementHandle;
            //Категория для обозначения в ведомости объемов
            this.categorySOLMEREN = "01092";
            // Order matters here: ParametersDuplicate enumerates parametersSet, so swapping these
            // two lines would enumerate a null field and throw.
            parametersSet = this.ParametersSet();
            parametersDuplicate = this.ParametersDuplicate();
        }
        //Устанавливает параметры
        public Dictionary<string, string> ParametersSet()
        {
            StringBuilderSOLMEREN description = new StringBuilderSOLMEREN();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string power = string.Empty;
            string mass = string.Empty;
            // The power attribute is fetched as text and stored unchanged; mass stays the empty
            // string it was given above.
            power = mcDoc.getPartAttString(elementHandle, "/Part/P_Heating/W");

            //Добавление основных параметров
            parameters.Add("Количество", "1");
            parameters.Add("Мощность", power);
            parameters.Add("Масса", mass);

            return parameters;

        }
        //Устанавливает параметры для проверки дубликатов
        public Dictionary<string, string> ParametersDuplicate()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The entries are copied into a new dictionary, so adding the three extra keys leaves
            // parametersSet untouched. Add would throw if parametersSet already held one of those
            // three keys.
            foreach (KeyValuePair<string, string> item in parametersSet)
            {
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
                // A line feed comes before each pair, so the text starts with one; a power of 1200
                // gives "\nКоличество=1\nМощность=1200\nМасса=".
                foreach (var item in parametersSet)
                {
                    description.Append("\n");
                    description.Append(item.Key);
                    description.Append("=");
                    description.Append(item.Value);
                }
                return description;
            }
            catch (Exception)
            {

                // Any exception while building the text gives null rather than a partial result,
                // so callers must handle null.
                return null;
            }
        }
        //Получает параметры для проверки дубликатов
        public StringBuilderSOLMEREN GetParametersDuplicate()
        {
            try
            {
                StringBuilderSOLMEREN description = new StringBuilderSOLMEREN();
                // Only the keys are written, each after a line feed, so the text lists the six
                // names of the duplicate set without their values.
                foreach (var item in parametersDuplicate)
                {
                    description.Append("\n");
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
