/*
 * Commands that set and remove the АВС value on MagiCAD parts in the active AutoCAD drawing.
 * SetAttributSOLMEREN takes one element, gathers its write parameters through CollectParameters
 * and JsonSOLMEREN, and lets the user choose a value in ABCKBConnector.SOLMERENForm. When a value
 * is chosen, it clears the UserVar slots and then writes to the configured slot.
 * DeleteAttributSOLMEREN empties UserVar1–4 on each selected element via
 * DelSOLMERENFromOneElement, then selects either the failures or all processed elements.
 * SetAttributSOLMEREN1 only reads a value stored in the project and shows it.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using MAGICOMSRVLib;
using Autodesk.AutoCAD.ApplicationServices;

namespace CylaTra
{
    /// <summary>
    /// Holds only static members, so no state carries over between commands.
    /// </summary>
    internal class SOLMEREN_MCad
    {
        //информация по выбранному объекту
        
        /// <summary>
        /// Двухступенчатое назначение комплекса работ
        /// </summary>
        /// <param name="vall">Выделить для записи</param>
        public static void SetAttributSOLMEREN1(string vall)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                try
                {
                    // Reads the text stored under the key длина through SmetStructure while the
                    // document lock is held, and shows it. If that throws, the exception message
                    // is shown instead.
                    string r = CylaTra.SmetStructure.GetExtDictionaryToProject(db, "длина");
                    System.Windows.Forms.MessageBox.Show(r, "прочитать хранилище");
                    return;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "прочитать хранилище");
                    return;
                }
            }
        }
        /// <summary>
        /// Works in two guarded layers. The inner try reports failures during lookup, the dialog
        /// and writing. The outer catch covers getting the COM object and the document.
        /// </summary>
        public static void SetAttributSOLMEREN(string vall)
        {
            // Получили объекты
            try
            {
                // Throws if the MagiCAD COM server is not running; the outer catch turns that into
                // a message box.
                MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
                Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
                Autodesk.AutoCAD.EditorInput.Editor oEditor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                // Ask the user to select an entity for properties
                string elementHandle = string.Empty;
                Autodesk.AutoCAD.DatabaseServices.ObjectId objectId = new Autodesk.AutoCAD.DatabaseServices.ObjectId();
                List<string> handles = new List<string>();
                try
                {
                    // Same rule as in CopySOLMEREN: several selected elements abort, one is used,
                    // and none triggers a new single pick through SelectElemUser.
                    var objID = Lib.SelectElementSUser(doc, out handles);
                    if (handles.Count > 1)
                    {
                        System.Windows.Forms.MessageBox.Show("Необходимо выделить один объект", "SOLMEREN");
                        return;
                    }
                    else if (handles.Count == 1)
                    {
                        objectId = objID[0];
                        elementHandle = handles.First();
                    }
                    else
                        objectId = Lib.SelectElemUser(doc, out elementHandle);

                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Необходимо выделить один объект", "SOLMEREN");
                    return;
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Необходимо выделить один объект", "SOLMEREN");
                    return;
                }

                string elementType = mcDoc.getPartAttString(elementHandle, "/Part/Type/Name");
                string elSystem = mcDoc.getPartAttString(elementHandle, "/Part/System/Name");
                string elementIdType = mcDoc.getPartAttString(elementHandle, "/Part/Type/ID");
                string elementIdSystem = mcDoc.getPartAttString(elementHandle, "/Part/System/ID");
                string elementIdCategory = mcDoc.getPartAttString(elementHandle, "/Part/Product/Type/Name");
                try
                {
                    string userVar = string.Empty;
                    string SOLMEREN = string.Empty;
                    // A return of -1 or an empty name means no target slot is configured, so the
                    // command stops before any lookup or dialog.
                    int isSOLMERENVarSelected = Lib.GetSelectedUserVar(out userVar);
                    if (string.IsNullOrEmpty(userVar) || isSOLMERENVarSelected == -1)
                    {
                        System.Windows.Forms.MessageBox.Show("Необходимо  в наcтройках выбрать параметр для записи свойства АВС");
                        return;
                    }
                    SOLMEREN = Lib.GetSOLMERENForElement(elementHandle);
                    string parameterName = "/Part/" + userVar;
                    // Built after the user-variable check, so an unconfigured setup stops before
                    // the parameter lookup runs.
                    var collect = new CollectParameters(mcDoc, elementHandle);
                    //получить выборку по элементам
                    string par = string.Empty;
                    // Falls back to Количество=1 when the collected text is empty, matching what
                    // CollectParameters.Default produces.
                    if (!string.IsNullOrEmpty(collect.parameters))
                        par = collect.parameters;
                    else
                    {
                        par = "Количество=1";
                    }
                    string json = string.Empty;
                    string SOLMERENNew = string.Empty;
                    int IsSet = -1;

                    JsonSOLMEREN js = new JsonSOLMEREN();
                    // An empty result ends the command silently, before any dialog is shown or
                    // anything is written.
                    json = js.GetJson(elementHandle, collect.parametersForSetDictionary);
                    if (string.IsNullOrEmpty(json))
                    {
                        return;
                    }
                    else
                    {
                        string head = $"Имя типа={elementType},{elSystem},{elementIdCategory}" + "\n" + $"{par}" + "\n" + $"Тип структуры=0" + "\n" + $"{SOLMEREN}";
                        IsSet = ABCKBConnector.SOLMERENForm(json, out SOLMERENNew);
                        if (IsSet != -1)//это условие проверяет-выбрал пользователь или нет АВС из базы. если была выбрана АВС - она запишется, иначе- нет.
                        {
                            // The new value is written only when Lib.ClearAllUserVar returns true.
                            // On false, nothing is written and the user is told why.
                            if (Lib.ClearAllUserVar(elementHandle))
                                mcDoc.setPartAtt(elementHandle, parameterName, SOLMERENNew);
                            else
                                System.Windows.Forms.MessageBox.Show("Назначение параметра АВС отменено из-за невозможности очистить уже существующий параметр.");
                        }
                        // The element is reselected whether or not a value was written, so the
                        // user sees which element the command acted on.
                        using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                        {

                            // objectId comes from whichever selection path supplied the handle.
                            ed.SetImpliedSelection(new Autodesk.AutoCAD.DatabaseServices.ObjectId[] { objectId });
                            trans.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    return;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Exception");
            }
        }

        /// <summary>
        /// удаление АВС у выделенного элемента
        /// </summary>
        public static void DeleteAttributSOLMEREN()
        {
            try
            {
                // Получили объекты
                MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
                Autodesk.AutoCAD.EditorInput.Editor oEditor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                // Ask the user to select an entity
                //формирование списка выбранных
                List<string> handles = new List<string>();
                List<string> handlesErr = new List<string>();
                try
                {
                    // Unlike the set command, any number of elements is accepted; an empty
                    // selection ends the command.
                    var objID = Lib.SelectElementSUser(doc, out handles);
                    if (handles.Count == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("Необходимо выделить объекты", "SOLMEREN");
                        return;
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Необходимо выделить объекты", "SOLMEREN");
                    return;
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Необходимо выделить объекты", "SOLMEREN");
                    return;
                }

                //работа с каждым элементом из массива

                foreach (var item in handles)
                {
                    // Each element gets its own try, so one failure does not stop the rest; failed
                    // handles are collected in handlesErr.
                    try
                    {
                        DelSOLMERENFromOneElement(mcDoc, item);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception)
                    {
                        handlesErr.Add(item);
                    }
                    catch (Exception)
                    {
                        handlesErr.Add(item);
                    }
                }

                // If anything failed, only the failed elements are left selected for inspection;
                // otherwise all processed elements are selected.
                if (handlesErr.Count() != 0)
                {
                    System.Windows.Forms.MessageBox.Show("Свойство АВС было удалено не у всех элементов");
                    //формирование для выделения ошибочных
                    var objID = Lib.GetIdFromHandle(ed, handlesErr);
                    // выделение ошибочных
                    ed.SetImpliedSelection(objID.ToArray());
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Свойство АВС удалено у выбранных элементов");
                    var objID = Lib.GetIdFromHandle(ed, handles);
                    ed.SetImpliedSelection(objID.ToArray());
                }

            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Exception");
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Exception");
            }
        }


        /// <summary>
        /// удаление параметра АВС у объекта   
        /// </summary>
        /// <param name="mcDoc">magicad</param>
        /// <param name="handle">id БД</param>
        private static void DelSOLMERENFromOneElement(MagiCAD mcDoc, string handle)
        {
            string UserVarDigit = string.Empty;
            // Empties every non-empty slot from UserVar1 to UserVar4 whatever its text, whereas
            // CopySOLMEREN clears only slots starting with '?'. An exception from getPartAtt or
            // setPartAtt propagates to DeleteAttributSOLMEREN, which records the handle as failed;
            // slots already cleared stay cleared.
            for (int i = 1; i <= 4; i++)
            {
                string UserVar = "/Part/UserVar" + i.ToString();
                mcDoc.getPartAtt(handle, UserVar, out UserVarDigit);
                if (string.IsNullOrEmpty(UserVarDigit))
                    continue;
                else
                    mcDoc.setPartAtt(handle, UserVar, string.Empty);
            }
        }
    }
}
