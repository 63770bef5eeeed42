/*
 * Describes one duct part, such as a branch or a drop, from the MagiCAD document. It records
 * section type, an empty thickness and a connection size, then builds a second dictionary that
 * adds type name, product key and system for duplicate checks. The connection size prefers the
 * part's diameter and falls back to width by height. If neither is available, that key is left out
 * of both dictionaries. The constructor fills the parameter set first, since the duplicate set
 * copies it, and the Get methods render both as text.
 */
using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CylaTra.ElementsClasses
{
   //Part отвод круглых каналов,Спуск ОБ Дизайн вент.каналов
    class DuctSpart
    {
        public string categorySOLMEREN { get; private set; }
        string elementHandle;
        /// <summary>
        /// Initialised before the constructor runs, so its queries can use it.
        /// </summary>
        MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
         public Dictionary<string, string> parametersSet,parametersDuplicate;
        public DuctSpart(string elementHandle)
        {
            this.elementHandle = elementHandle;
            //Категория для обозначения в ведомости объемов
            this.categorySOLMEREN = "01090,01089";
            // Has to run first, because ParametersDuplicate enumerates parametersSet.
            parametersSet = this.ParametersSet();
            parametersDuplicate = this.ParametersDuplicate();
        }
        //Устанавливает параметры
        public Dictionary<string, string> ParametersSet()
        {
            StringBuilderSOLMEREN description = new StringBuilderSOLMEREN();
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string height = mcDoc.getPartAttString(elementHandle, "/Part/Height");
            string connectionSize = string.Empty;
            string diameter = mcDoc.getPartAttString(elementHandle, "/Part/Diameter");
            string length = mcDoc.getPartAttString(elementHandle, "/Part/Length");
            string width = mcDoc.getPartAttString(elementHandle, "/Part/Width");
            // The rectangular size is built only when the Lib check accepts both strings; a width
            // of 300 and a height of 150 give "300x150".
            if (Lib.IsAllStringsNoNull(width, height))
            {
                connectionSize = width + "x" + height;
            }
            string sectionType = string.Empty;
            string area = string.Empty;
            // Shape is read from the part itself; "1" means rectangular, "0" means round, and any
            // other ID leaves the section type empty.
            string shape = mcDoc.getPartAttString(elementHandle, "/Part/Shape/ID");
            if (shape == "1")
            {
                sectionType = "Прямоугольный";
            }
            else if (shape == "0")
            {
                sectionType = "Круглый";
            }


            //Добавление основных параметров
            parameters.Add("Тип сечения", sectionType);
            parameters.Add("Толщина", string.Empty);
            parameters.Add("Количество", "1");
            // Diameter takes priority, so "160" is stored even if width and height also exist.
            // When both sources are empty the key is never added, leaving three entries here and
            // six in the duplicate set.
            if (!string.IsNullOrEmpty(diameter))
            {
                parameters.Add("Размер соединения", diameter);
            }
            else
            {
                if (!string.IsNullOrEmpty( connectionSize))
                {
                    parameters.Add("Размер соединения", connectionSize);
                }
            }
            return parameters;

        }
        //Устанавливает параметры для проверки дубликатов
        public Dictionary<string, string> ParametersDuplicate()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in parametersSet)
            {
                // The copy stops the three keys added below from appearing in parametersSet.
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
                // Each pair is written as Key=Value after a line feed, so the text starts with
                // one; any exception gives null.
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

                return null;
            }
        }
        public StringBuilderSOLMEREN GetParametersDuplicate()
        {
            try
            {
                StringBuilderSOLMEREN description = new StringBuilderSOLMEREN();
                // Only the key names are written, so the output has six or seven lines depending
                // on whether the connection size was found.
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
