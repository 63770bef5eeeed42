/*
 * Builds a JSON description of one MagiCAD part. Element, Attribut and MaterialEl define the shape
 * that JavaScriptSerializer writes, with property names as the JSON keys. GetJson fills an Element
 * from the part's attributes, its stored index string and the non-empty entries of the caller's
 * parameter table, each paired with a unit from Lib.GetUnit.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using MAGICOMSRVLib;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using System.Windows;


namespace CylaTra
{
    /// <summary>
    /// ID is always written as an empty string, and Attributes stays null when no parameter has a
    /// value.
    /// </summary>
    internal class Element
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string ID { get; set; }
        public MaterialEl Material { get; set; }
        public Attribut[] Attributes{ get; set; }
        public string EstimateProperties { get; set; }
    }
    
    internal class Attribut
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
    }

    internal class MaterialEl
    {
        public string Name { get; set; }
        public string ID { get; set; }
    }
    public class JsonSOLMEREN
    {
        /// <summary>
        /// Метод возвращает json объект
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="parametersTable"></param>
        /// <returns></returns>
        public string GetJson(string handle, Dictionary<string,string> parametersTable)
        {
            try
            {
                MagiCAD document = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;

                string solmeren = Lib.GetSOLMERENForElement(handle);
                string matherial = string.Empty;
                // A null index string is written as an empty EstimateProperties rather than null.
                if (string.IsNullOrEmpty(solmeren))
                {
                    solmeren = string.Empty;
                }
                Element element = new Element();
                element.Name = Lib.GetNameElement(handle);
                element.Material = new MaterialEl()
                {
                    Name = document.getPartAttString(handle, "/Part/Product/Material"),
                    ID = document.getPartAttString(handle, "/Part/Product/Material/Type/ID")
                };
                element.EstimateProperties = solmeren;
                element.ID = string.Empty;
                element.Type = document.getPartAttString(handle, "/Part/Type/Name");
                Dictionary<string, string> additionalData = new Dictionary<string, string>();
                // Only entries with non-empty values become attributes: {Length: '100', Flow: ''}
                // gives a single Attribut for Length.
                foreach (var item in parametersTable)
                {
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        additionalData.Add(item.Key, item.Value);
                    }
                }
                int length = additionalData.Count();
                if (length != 0)
                {
                    element.Attributes = new Attribut[length];
                    // Attributes follow the enumeration order of additionalData, since ElementAt
                    // walks the dictionary for each index.
                    for (int i = 0; i < length; i++)
                    {
                        string value = additionalData.ElementAt(i).Value;
                        string name = additionalData.ElementAt(i).Key;
                        element.Attributes[i] = new Attribut() {
                            Name = name,
                            Value = value,
                            Unit = Lib.GetUnit(name)
                        };
                    }
                }
                var js = new JavaScriptSerializer();
                var message = js.Serialize(element);
                return message;
            }
            catch (System.Exception er)
            {
                MessageBox.Show(er.Message);
                return null;
            }
        }
    }
}
