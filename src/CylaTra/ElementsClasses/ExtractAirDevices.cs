/*
 * Describes one air device from the MagiCAD document by a connection area, supplied by a shared
 * helper, and a count of one. A second dictionary copies that set and adds type name, product key
 * and system for duplicate checks. The constructor fills the parameter set before the duplicate
 * set, which depends on it. The Get methods render the stored dictionaries as Key=Value text or as
 * key names only.
 */
using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CylaTra.ElementsClasses
{
   //Допурск приток ДА
    class ExtractAirDevices
    {
       public string categorySOLMEREN { get; private set; }
        string elementHandle;
        /// <summary>
        /// Set by a field initialiser, so it is available to the queries the constructor triggers.
        /// </summary>
        MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
        public Dictionary<string, string> parametersSet;
        public Dictionary<string, string> parametersDuplicate;
        public ExtractAirDevices(string elementHandle)
        {
            this.elementHandle = elementHandle;
            //Категория для обозначения в ведомости объемов
            this.categorySOLMEREN = "02072";
            // Has to run before the next line, which enumerates the dictionary stored here.
            parametersSet = this.ParametersSet();
            parametersDuplicate = this.ParametersDuplicate();
        }
        //Устанавливает параметры
        public Dictionary<string, string> ParametersSet()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string manufacturer = mcDoc.getPartAttString(elementHandle, "/Part/Product/Manufacturer");
            string area = string.Empty;
            // The area comes from the out argument of Lib.GetConnectionArea and is stored as
            // given.
            Lib.GetConnectionArea(this.mcDoc, elementHandle, out area);
            //Добавление основных параметров
            parameters.Add("Количество", "1");
            parameters.Add("Площадь", area);
            return parameters;

        }
        //Устанавливает параметры для проверки дубликатов
        public Dictionary<string, string> ParametersDuplicate()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in parametersSet)
            {
                // Copying keeps the three keys added below out of parametersSet.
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
        //Получает параметры
        public StringBuilderSOLMEREN GetParametersSOLMEREN()
        {
            try
            {
                StringBuilderSOLMEREN description = new StringBuilderSOLMEREN();
                // Each pair becomes Environment.NewLine plus Key=Value, so the text starts with a
                // line break; any exception gives null.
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
        //Получает параметры для проверки дубликатов
        public StringBuilderSOLMEREN GetParametersDuplicate()
        {
            try
            {
                StringBuilderSOLMEREN description = new StringBuilderSOLMEREN();
                // Writes the five key names of the duplicate set, one per line, with no values.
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
