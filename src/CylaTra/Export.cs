/*
 * Exports elements of the active drawing to an XML file whose path comes from a native save
 * dialog. Load drives the flow. It fills the shared elements list, unless LoadAll or LoadSelect
 * has already done so, and confirms the count with the user. It then gets a path and calls
 * CreateXML to write the document skeleton, then LoadDataToXML to add one Item per code found for
 * each element. CreateXML must run first, because it sets the document field and returns the Data
 * node that LoadDataToXML fills. GetValueFromDocument substitutes part parameter values into an
 * element's RVT_ placeholders, and afterwards the exported elements are selected and optionally
 * hidden.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using AutoCadException = Autodesk.AutoCAD.Runtime.Exception;

namespace CylaTra
{
    /// <summary>
    /// Holds the state of one export run; constructing it requires a running MagiCAD instance,
    /// since the constructor binds to it.
    /// </summary>
    class Export
    {
        /// <summary>
        /// Element strings to export, later used as handles for MagiCAD attribute reads and
        /// ObjectId lookup; null until a collector fills it, and Load uses that null to decide
        /// whether to ask the user which set to export.
        /// </summary>
        private List<string> elements;
        private MagiCAD mcDoc;
        /// <summary>
        /// Target file path; CreateXML creates the file here and LoadDataToXML saves over it after
        /// each element.
        /// </summary>
        private string pathXml;
        private Document doc;
        /// <summary>
        /// XML tree created by CreateXML and extended by LoadDataToXML, so both must work on this
        /// same instance.
        /// </summary>
        private XmlDocument document;

        /// <summary>
        /// Native save dialog; on true it writes a pointer to the chosen path into OutputP, which
        /// Load reads with Marshal.PtrToStringAuto, while false is treated as a cancel.
        /// </summary>
        [DllImport("solmeren_kb_connector.dll", EntryPoint = "SOLMEREN_SHOW_SAVE_DIALOG", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern bool SOLMEREN_SHOW_SAVE_DIALOG([MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string a, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.SysUInt)] out IntPtr OutputP);

        /// <summary>
        /// Binds to the running MagiCAD object through the COM running object table;
        /// GetActiveObject throws if none is registered, and the 'as' cast yields null for an
        /// object of another type.
        /// </summary>
        public Export()
        {
            mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
            doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        }

        /// <summary>
        /// Interactive entry point. When elements is still null the user picks Yes for all tagged
        /// elements, No to select in the drawing, or Cancel. When LoadAll or LoadSelect has already
        /// set elements, the question is skipped with DialogResult.None and none of the three
        /// branches runs. Exceptions in the export phase are shown in a message box rather than
        /// rethrown.
        /// </summary>
        public void Load()
        {
            // Filled only in the user-selection branch, where Lib.SelectElementSUser returns the
            // chosen element strings.
            List<string> ids = new List<string>();
            //открываем Dialog окно
            DialogResult exportAll = elements != null ? DialogResult.None : MessageBox.Show("Выгрузить все элементы проекта?", "SOLMEREN", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            //собираем информацию о элементах
            if (exportAll == DialogResult.Yes)
            {
                //все элементы
                try
                {
                    elements = Lib.GetAllElementsWithSOLMEREN();
                }
                catch (AutoCadException ex)
                {
                    // A failure while collecting elements shows the message and ends the command
                    // before any file is created.
                    MessageBox.Show(ex.Message, "SOLMEREN");
                    return;
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message, "SOLMEREN");
                    return;
                }
            }
            else if (exportAll == DialogResult.No)
            {
                //Выбор элементов
                ObjectId[] ObjIds = Lib.SelectElementSUser(doc, out ids);
                // Narrows the user's picks to the elements the collector accepts.
                elements = Lib.GetAllElementsWithSOLMEREN(ids.ToArray());
            }
            else if (exportAll == DialogResult.Cancel)
            {
                return;
            }
            // An empty list stops here with a notice; no dialog or file follows.
            if (elements.Count() == 0)
            {
                MessageBox.Show("Нет элементов с корректно заполненным параметром АВС");
            }
            else
            {
                // Cleared before the dialog so a cancelled or failed dialog leaves no path from an
                // earlier run on this instance.
                pathXml = string.Empty;
                 //выберите путь
                DialogResult confirm = MessageBox.Show("Будет выгружено " + elements.Count().ToString() + " элементов", "SOLMEREN", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                try
                {
                    // Declining the count confirmation returns before any file is touched.
                    if (confirm == DialogResult.No)
                    {
                        return;
                    }
                    IntPtr outputP;
                    bool st = SOLMEREN_SHOW_SAVE_DIALOG("rcfm", out outputP);
                    if (!st)
                    {
                        return;
                    }
                    // PtrToStringAuto reads the native string as Unicode on Windows, matching the
                    // CharSet of the import.
                    pathXml = Marshal.PtrToStringAuto(outputP);

                    // A blank or whitespace-only path ends the run without writing.
                    if (string.IsNullOrEmpty(pathXml) | string.IsNullOrWhiteSpace(pathXml))
                    {
                        return;
                    }

                    //создаем пустыей xml документ
                    XmlNode data =  CreateXML();

                    //выгружаем информацию о всех sid  в файл
                    LoadDataToXML(data);

                    // The active document is read again here instead of using the doc field, so
                    // the selection goes to whichever drawing is active at this point.
                    Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                    Database acCurDb = acDoc.Database;
                    Editor ed = acDoc.Editor;

                    // Converts the exported element strings to ObjectIds and makes them the
                    // implied selection; that selection stays in place whatever the user answers
                    // next.
                    List<ObjectId> selectedids = Lib.GetIdFromHandle(ed, elements);
                    ed.SetImpliedSelection(selectedids.ToArray());

                    DialogResult question = MessageBox.Show("Выгрузка завершена.Скрыть выгруженные элементы?", "SOLMEREN", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    if (question == DialogResult.Yes)
                    {
                        // The selection is set again just before queuing the command so
                        // _hideobjects acts on these objects. The trailing space acts as Enter,
                        // and the command runs only after this method returns.
                        ed.SetImpliedSelection(selectedids.ToArray());
                        acDoc.SendStringToExecute("_hideobjects ", true, false, true);
                    }
                    else
                    {
                        ed.SetImpliedSelection(selectedids.ToArray());
                    }
                }
                catch (AutoCadException ex)
                {
                    // Failures in path retrieval, XML writing or selection are reported here;
                    // since the file is saved per element, a partly written file can remain on
                    // disk.
                    MessageBox.Show(ex.Message, "SOLMEREN");
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message, "SOLMEREN");
                }
            }
        }

        /// <summary>
        /// Collects all tagged elements first, then calls Load, which sees elements already set and
        /// skips the Yes/No/Cancel question.
        /// </summary>
        public void LoadAll()
        {
            try
            {
                //все элементы
                
                elements = Lib.GetAllElementsWithSOLMEREN();
            }
            catch (AutoCadException ex)
            {
                MessageBox.Show(ex.Message, "SOLMEREN");
                return;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "SOLMEREN");
                return;
            }
            Load();
        }

        /// <summary>
        /// Asks the user to pick elements, and a pick of zero objects falls back to every tagged
        /// element. Either way, Load then continues without asking which set to export.
        /// </summary>
        public void LoadSelect()
        {
            try
            {
                List<string> ids;
                ObjectId[] ObjIds = Lib.SelectElementSUser(doc, out ids);
                if (ObjIds.Count() == 0)
                {
                    elements = Lib.GetAllElementsWithSOLMEREN();
                }
                else
                    elements = Lib.GetAllElementsWithSOLMEREN(ids.ToArray());
            }
            catch (AutoCadException ex)
            {
                MessageBox.Show(ex.Message, "SOLMEREN");
                return;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "SOLMEREN");
                return;
            }
            Load();
        }
        
        /// <summary>
        /// Creates or overwrites the file at pathXml with an empty root element and reloads it into
        /// the document field. It then builds the header: a SOLMEREN_Recomposer node with fixed
        /// ProjectName and version, a SourceInformation node, and inside that the Data node that is
        /// returned for items. elements must already be set, since its count goes into
        /// DataListCount.
        /// </summary>
        private XmlNode CreateXML()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;
            Editor acEd = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            string ProjectName = string.Empty;
            string user = string.Empty;
            string comment = string.Empty;

            // A null encoding makes XmlTextWriter write UTF-8, and the writer is closed before the
            // load so the file is complete and no longer held open.
            XmlTextWriter tmp = new XmlTextWriter(pathXml, null);
            tmp.WriteStartDocument();
            tmp.WriteStartElement("SOLMEREN_Recomposer_Document");
            tmp.WriteEndElement();
            tmp.Close();
            tmp.Dispose();

            document = new XmlDocument();
            document.Load(pathXml);

            XmlAttribute pr = document.CreateAttribute("ProjectName");
            XmlAttribute ver = document.CreateAttribute("version");
            pr.Value = "Autodesk MagiCAD";
            ver.Value = "2.00.14";
            XmlNode SOLMEREN_Recomposer = document.CreateElement("SOLMEREN_Recomposer");
            document.DocumentElement.AppendChild(SOLMEREN_Recomposer);
            SOLMEREN_Recomposer.Attributes.Append(pr);
            SOLMEREN_Recomposer.Attributes.Append(ver);

            XmlNode SourceInformation = document.CreateElement("SourceInformation");
            document.DocumentElement.AppendChild(SourceInformation);

            //SMETSTART
            string strDictExt = string.Empty;
            // Reads XML text stored with the project under the given key. When present, only its
            // top-level EstimateInformation children are deep-copied into the export root, after
            // SourceInformation.
            strDictExt = SmetStructure.GetExtDictionaryToProject(acCurDb, "Сметная структура");
            if (!string.IsNullOrEmpty(strDictExt))
            {
                XmlDocument XmlSmetstruct = new XmlDocument();
                XmlSmetstruct.LoadXml(strDictExt);
                XmlNodeList XmlSmetstructList = XmlSmetstruct.DocumentElement.ChildNodes;
                foreach (XmlNode node in XmlSmetstructList)
                {
                    if (node.Name.Equals("EstimateInformation"))
                    {
                        // ImportNode is required because a node owned by another XmlDocument
                        // cannot be appended directly.
                        XmlNode importNode = document.ImportNode(node, true);
                        document.DocumentElement.AppendChild(importNode);
                    }
                }
            }

            XmlNode Data = document.CreateElement("Data");
            SourceInformation.AppendChild(Data);
            XmlAttribute SyncName = document.CreateAttribute("SyncName");
            XmlAttribute DataListCount = document.CreateAttribute("DataListCount");
            XmlAttribute Name = document.CreateAttribute("Name");
            XmlAttribute InputType = document.CreateAttribute("InputType");
            XmlAttribute Source = document.CreateAttribute("Source");
            SyncName.Value = string.Empty;
            // Records how many elements were collected, not how many Items LoadDataToXML writes;
            // these differ when an element yields no code or several.
            DataListCount.Value = elements.Count.ToString();
            Name.Value = "Здание";
            InputType.Value = "8";
            Source.Value = "Name";
            Data.Attributes.Append(Source);
            Data.Attributes.Append(DataListCount);
            Data.Attributes.Append(Name);
            Data.Attributes.Append(InputType);
            Data.Attributes.Append(SyncName);

            return Data;
        }

        /// <summary>
        /// Writes Items for each element into the Data node and saves the file after each element.
        /// For each element it takes the stored index string, fills its RVT_ placeholders through
        /// GetValueFromDocument and splits the result on '?'. Failed elements are listed by name,
        /// and the collected text can be saved through Lib.SaveTextToFile.
        /// </summary>
        private void LoadDataToXML(XmlNode data)
        {
            string json = string.Empty;
            //numb - количество элементов к выгрузке
            int numb = elements.Count();
            //ошибки необходимые для отладки 
            StringBuilder error = new StringBuilder();
            string solmeren = string.Empty;
            string err = string.Empty;
            StringBuilder errElem = new StringBuilder();
            
            //выгрузка
            foreach (string sid in elements)
            {
                try
                {

                    // An index containing '#' is cut at its last '*', so 'A*B#C*D' becomes
                    // 'A*B#C'. With '#' but no '*', LastIndexOf gives -1, Substring throws, and
                    // the element goes to the error list.
                    string solmerenIndex = Lib.GetSOLMERENForElement(sid);
                    if(solmerenIndex.Contains('#'))
                    {
                        int index = solmerenIndex.LastIndexOf('*');
                        solmerenIndex = solmerenIndex.Substring(0, index);
                    }
                    // err is empty on success and a description when placeholders could not be
                    // filled, so appending both leaves only failures in errElem.
                    solmeren = GetValueFromDocument(solmerenIndex, sid, out err);
                    errElem.Append(err);
                    if (!string.IsNullOrEmpty(solmeren))
                    {
                        char delimiter = '?';
                        // Text before the first '?' is skipped and each later piece becomes one
                        // Item: 'x?A1? B2' yields Items with Code '?A1' and '?B2', and a string
                        // with no '?' yields none.
                        string[] abcs = solmeren.Split(delimiter);
                        for (int i = 1; i < abcs.Count(); i++)
                        {
                            XmlAttribute pid = document.CreateAttribute("PID");
                            XmlAttribute guid = document.CreateAttribute("Guid");
                            XmlAttribute code = document.CreateAttribute("Code");
                            XmlAttribute fullname = document.CreateAttribute("FullName");
                            XmlAttribute shortname = document.CreateAttribute("ShortName");
                            XmlAttribute levTypeId = document.CreateAttribute("LevelType");
                            XmlAttribute layerName = document.CreateAttribute("LayerName");
                            XmlAttribute id = document.CreateAttribute("ID");
                            XmlAttribute address = document.CreateAttribute("Address");
                            XmlAttribute matherial = document.CreateAttribute("Matherial");
                            pid.Value = sid;
                            guid.Value = sid;
                            shortname.Value = mcDoc.getPartAttString(sid, "/Part/Product/Type/Name");
                            levTypeId.Value = "5";
                            layerName.Value = "name";
                            id.Value = sid;
                            matherial.Value = "нет материала";

                            // Only Code, FullName, ShortName, LevelType, LayerName and ID end up
                            // on the Item node; FullName joins the part's type and system names
                            // with a space.
                            string type = mcDoc.getPartAttString(sid, "/Part/Type/Name");
                            string systems = mcDoc.getPartAttString(sid, "/Part/System/Name");
                            string storey = mcDoc.getPartAttString(sid, "/Part/Storey/Name");
                            fullname.Value = type + " " + systems;
                            StringBuilder atr = new StringBuilder();
                            XmlNode instanceItem = document.CreateElement("Item");
                            code.Value = "?" + abcs[i].Trim();
                            instanceItem.Attributes.Append(code);
                            instanceItem.Attributes.Append(fullname);
                            instanceItem.Attributes.Append(shortname);
                            instanceItem.Attributes.Append(levTypeId);
                            instanceItem.Attributes.Append(layerName);
                            instanceItem.Attributes.Append(id);
                            data.AppendChild(instanceItem);
                        }
                    }
                    // Saving inside the loop rewrites the whole file once per element, including
                    // elements that produced no Item.
                    document.Save(pathXml);
                }
                catch
                {
                    // Any exception, whether from attribute reads, the cut above, substitution or
                    // the save, records the element name and moves on, so one element cannot stop
                    // the export.
                    errElem.Append("\n" + Lib.GetNameElement(sid));
                    continue;
                }
            }
            // The prompt appears only when some element failed or reported a fill error.
            if (!string.IsNullOrEmpty(errElem.ToString()))
            {
                DialogResult yn = MessageBox.Show("Сохранить информацию о невыгруженных элементах?", "SOLMEREN", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                if (yn == DialogResult.Yes)
                {
                    Lib.SaveTextToFile(errElem.ToString());
                }
            }
        }

        /// <summary>
        /// Составляет SOLMEREN индекс 
        /// </summary>
        /// <param name="val">"Спрятанный" в параметре АВС поиндекс</param>
        /// <param name="h">handle элемента выделенного пользователем</param>
        /// <param name="Err">описание ошибки формирования индекса</param>
        /// <returns>возвращает готовый индекс</returns>
        private string GetValueFromDocument(string val, string h, out string Err)
        {
            string type = mcDoc.getPartAttString(h, "/Part/Type/Name");
            string system = mcDoc.getPartAttString(h, "/Part/System/Name");
            string errText = string.Empty;
            // CollectParameters supplies the part's parameters as 'name=value' lines separated by
            // '\n'.
            CollectParameters collect = new CollectParameters(mcDoc, h);
            string par = collect.parameters;
            //делим значения по значениям параметров
            char ch = '\n';
            string[] attribute = par.Split(ch);
            // Both arrays are indexed like the lines, and entries for skipped lines stay null.
            string[] paramAttribute = new string[attribute.Count()];
            string[] paramValue = new string[attribute.Count()];
            //цикл выполняется пока не переберет все строки с параметрами 
            for (int i =0; i<attribute.Count(); i++)
            {
                //пустую строку пропускаем
                if (string.IsNullOrEmpty(attribute[i]) || string.IsNullOrWhiteSpace(attribute[i]))
                {
                    continue;
                }
                //делим строку на имя параметра(paramAttribute) и его значение(paramValue)
                int index = attribute[i].IndexOf("=");
                // Everything after the first '=' is the value, with dots turned into commas. A
                // nonblank line without '=' gives index -1, so the value is the whole line and
                // Remove(-1) below throws to the caller.
                paramValue[i] = attribute[i].Remove(0, index + 1).Replace(".", ",");
                //если в значении параметра пусто переходим к следующей строке
                if (string.IsNullOrEmpty(paramValue[i]) && string.IsNullOrWhiteSpace(paramValue[i])) continue;
                paramAttribute[i] = attribute[i].Remove(index);
                //перебираем строку SOLMEREN до тех пор, пока не будет найдено вхождение
                
                bool hasParameter = val.Contains("RVT_" + paramAttribute[i] + "'") || val.Contains("RVT_" + paramAttribute[i] + "*")
                    || val.Contains("RVT_" + paramAttribute[i] + ".");
                //если мы перебрали все параметры и ничего не нашли
                if ((i == attribute.Count() - 1) && !hasParameter)
                {
                    //если есть вхождение RVT в контроль
                    if (val.Contains("RVT"))
                    {
                        Err ="\r\n" + type + " " + system + " " + h +" " + val;
                        return string.Empty;
                    }
                    break;
                }
                if (!hasParameter)
                {
                    continue;
                }
                //если значение параметра найденно подставляем его в SOLMEREN строку
                if (!string.IsNullOrEmpty(paramValue[i]))
                {
                    // Example: with val 'RVT_Length*2' and line 'Length=1.5', the value becomes
                    // '1,5' and the '*' form turns val into '1,5*2'. No 'RVT' remains, so the loop
                    // breaks and that string is returned. The final plain Replace covers
                    // occurrences without one of the three suffixes.
                    val = val.Replace("RVT_" + paramAttribute[i] + "'", paramValue[i].Trim() + "'");

                    val = val.Replace("RVT_" + paramAttribute[i] + "*", paramValue[i].Trim() + "*");

                    val = val.Replace("RVT_" + paramAttribute[i] + ".", paramValue[i].Trim() + ".");

                    val = val.Replace("RVT_" + paramAttribute[i], paramValue[i].Trim());
                }
                //если у параметра нет значения то выдаем ошибку 
                else
                {
                    Err = "\r\n\r\n" + type + " " + system + " " + h + " " + val + " отсутствует параметр"  + paramAttribute[i];
                    return string.Empty;
                }

                //если мы перебрали все параметры но не нашли
                if (i == attribute.Count() - 1)
                {
                    //если есть вхождение RVT в контроль
                    if (val.Contains("RVT"))
                    {
                        Err = "\r\n\r\n" + type + " " + system + " " + h + " " + val;
                        return string.Empty;
                    }
                }
                // While placeholders remain the scan continues with the next line; once none
                // remain it stops early.
                if (val.Contains("RVT"))
                {
                    continue;
                }
                break;
            }
            Err = string.Empty;
            //возвращаем готовое значение SOLMEREN
            return val;
        }
    }
}
