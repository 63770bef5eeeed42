/*
 * Describes one heating unit from the MagiCAD document by its heating power, its diameter from a
 * shared connection helper, an empty mass and a count of one. The power entry appears only when
 * the power is non-zero. A second dictionary copies this set and adds type name, product key and
 * system for duplicate checks. The constructor builds both in that order, and the Get methods
 * render them as text.
 */
using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CylaTra.ElementsClasses
{
    //Нагреватели электр ВК 01/19
    class Funcoil
    {
        public string categorySOLMEREN { get; private set; }
        string elementHandle;
        /// <summary>
        /// Created before the constructor body, so the helper call and attribute queries can use
        /// it.
        /// </summary>
        MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
        public Dictionary<string, string> parametersSet, parametersDuplicate;
        public Funcoil(string elementHandle)
        {
            this.elementHandle = elementHandle;
            //Категория для обозначения в ведомости объемов
            this.categorySOLMEREN = "05055";
            // Must come before the duplicate set, which copies this dictionary.
            parametersSet = this.ParametersSet();
            parametersDuplicate = this.ParametersDuplicate();
        }
        //Устанавливает параметры
        public Dictionary<string, string> ParametersSet()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string diameter = string.Empty;
            string perimetr = string.Empty;
            string mass = string.Empty;
            double power = 0;
            
            
            // Only the diameter from this call is stored.
            Lib.GetConnectionSize(mcDoc, elementHandle,out perimetr, out diameter);
            // Power is read as a double through the out argument.
            mcDoc.getPartAttDouble(elementHandle, "/Part/P_Heating/W", out power);

            //Добавление основных параметров
            if (power!=0)
            {
                parameters.Add("Мощность", power.ToString());
            }
            parameters.Add("Диаметр", diameter);
            parameters.Add("Количество", "1");
            // Mass is always added as an empty string.
            parameters.Add("Масса", mass);
            return parameters;

        }
        //Устанавливает параметры для проверки дубликатов
        public Dictionary<string, string> ParametersDuplicate()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> item in parametersSet)
            {
                // The copy keeps parametersSet free of the three keys added below.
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
                // Each pair is written after Environment.NewLine, so the text starts with a line
                // break and holds three or four lines; any exception yields null.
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
                // Lists six or seven key names, depending on whether the power entry was added.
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
