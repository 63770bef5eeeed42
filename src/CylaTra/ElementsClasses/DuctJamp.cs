/*
 * Describes one duct jumper from the MagiCAD document. It records its length, its section type and
 * the sizes of every connection, then builds a second dictionary that adds type name, product key
 * and system for duplicate checks. The constructor builds the parameter set before the duplicate
 * set, which copies it. The shape of connection 0 decides whether all connections are written as
 * diameters or as width by height. The Get methods turn the stored dictionaries into Key=Value
 * text and into a list of key names.
 */
using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CylaTra.ElementsClasses
{
    //Перемычка Дизайн вент.каналов
    class DuctJamp
    {
        public string categorySOLMEREN { get; private set; }
        string elementHandle;
        /// <summary>
        /// Set by a field initialiser, so it exists before the constructor starts its attribute
        /// queries.
        /// </summary>
        MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
        public Dictionary<string, string> parametersSet;
        public Dictionary<string, string> parametersDuplicate;
        public DuctJamp(string elementHandle)
        {
            this.elementHandle = elementHandle;
            //Категория для обозначения в ведомости объемов
            this.categorySOLMEREN = "01082";
            // Has to come before the duplicate set, whose method enumerates this dictionary.
            parametersSet = this.ParametersSet();
            parametersDuplicate = this.ParametersDuplicate();
        }
        //Устанавливает параметры
        public Dictionary<string, string> ParametersSet()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string connectionSize = string.Empty;
            string sectionType = string.Empty;
            double count = 0;
            double length = 0;
            // Length is read as a double and later written with ToString, which uses the current
            // culture; a length of 1500.5 may therefore appear as "1500,5" under a culture that
            // uses a comma.
            mcDoc.getPartAttDouble(elementHandle, "/Part/Length", out length);
            // The number of connections comes back as a double; zero skips the size logic, so
            // section type and size stay empty.
            mcDoc.getPartAttDouble(elementHandle, "Count(/Part/Connection)", out count);
            if (count > 0)
            {
                string shape = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Shape/ID");
                // The shape of the first connection alone picks the format for all of them; an ID
                // other than "0" or "1" leaves both strings empty.
                if (shape == "0")
                {
                    sectionType = "Круглые";
                    for (int i = 0; i < count; i++)
                    {
                        string diameter = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Diameter");
                        // Slashes go only between entries, so two round connections of 250 and 200
                        // give "250/200".
                        if (i == count - 1)
                        {
                            connectionSize += diameter;
                        }
                        else
                            connectionSize = connectionSize + diameter + "/";
                    }
                }
                else if (shape == "1")
                {
                    sectionType = "Прямоугольные";
                    for (int i = 0; i < count; i++)
                    {
                        string width = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Width");
                        string height = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Height");
                        // The final connection is written without a trailing slash, so 500 by 300
                        // and 400 by 300 give "500x300/400x300".
                        if (i == count - 1)
                        {
                            connectionSize = connectionSize + width + "x" + height;
                        }
                        else
                            connectionSize = connectionSize + width + "x" + height + "/";
                    }
                }
            }

            //Добавление основных параметров
            parameters.Add("Тип сечения", sectionType);
            parameters.Add("Длина", length.ToString());
            parameters.Add("Количество", "1");
            parameters.Add("Размер соединения", connectionSize);
            // Surface area is always added as an empty string.
            parameters.Add("Площадь поверхности", string.Empty);
            return parameters;

        }
        //Устанавливает параметры для проверки дубликатов
        public Dictionary<string, string> ParametersDuplicate()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in parametersSet)
            {
                // Copied one by one into a new dictionary, so the three extra keys added below
                // never reach parametersSet.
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
                // Every pair becomes Environment.NewLine plus Key=Value, so the text opens with a
                // line break; any exception yields null.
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
                // Writes the eight key names of the duplicate set, one per line, with no values.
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
