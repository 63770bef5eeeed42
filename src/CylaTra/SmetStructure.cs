/*
 * Builds an estimate structure for the active AutoCAD drawing through a native connector DLL and
 * stores it as a string in an Xrecord under "Сметная структура" in the drawing's named objects
 * dictionary. ToStructure sends the user's selected handles together with the stored structure to
 * SOLMEREN_GET_ESTIMATE_STRUCTURE and saves what it returns. ViewStructure makes the same call
 * with no handles. GetExtDictionaryToProject and SetExtDictionaryToProject read and write that
 * entry, each in its own transaction under its own document lock, so each saved result becomes the
 * input of the next native call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using MAGICOMSRVLib;
using Microsoft.Win32;
using System.Text;


namespace CylaTra
{
    class SmetStructure
    {
        /// <summary>
        /// Takes a semicolon-separated handle list and the previous structure text. It returns
        /// success as a bool and hands back the new text as a pointer to a native Unicode string.
        /// </summary>
        [DllImport("solmeren_kb_connector.dll", CharSet = CharSet.Unicode)]
        extern public static bool SOLMEREN_GET_ESTIMATE_STRUCTURE([MarshalAs(UnmanagedType.LPWStr)] string InputIDs, [MarshalAs(UnmanagedType.LPWStr)] string xml, [MarshalAs(UnmanagedType.SysUInt)] out IntPtr OutputXML);

        [DllImport("solmeren_kb_connector.dll", CharSet = CharSet.Unicode)]
        extern public static bool SOLMEREN_SHOW_SAVE_DIALOG([MarshalAs(UnmanagedType.LPWStr)] out IntPtr OutputP);

        //Подключение к программе MAGiCAD
        MAGICOMSRVLib.MagiCAD mcDoc =
        System.Runtime.InteropServices.Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MAGICOMSRVLib.MagiCAD;

        public static void ToStructure()
        {

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The lock must stay held across the selection, the native call and the dictionary
            // write so that the drawing can be changed from this command.
            using (DocumentLock docLock = doc.LockDocument())
            {

                Database db = doc.Database;
                Editor ed = doc.Editor;

                Editor ed2 = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                string fp = string.Empty;


                StringBuilder handles = new StringBuilder();
                List<string> selectedHandles = new List<string>();

                ObjectId[] objIds;
                try
                {
                    // An empty selection shows a message and ends the command. Any exception from
                    // the selection ends it silently, with nothing stored.
                    objIds = Lib.SelectElementSUser(doc, out selectedHandles);
                    if (selectedHandles.Count == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("Необходимо выбрать объекты", "SOLMEREN");
                        return;
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception) { return; }
                catch (System.Exception) { return; }


                IntPtr outptr = IntPtr.Zero;
                foreach (string op in selectedHandles)
                {
                    // Each handle gets a trailing ";", so handles A1 and B2 become "A1;B2;".
                    handles.Append(op + ";");
                }
                string structureOld = string.Empty;
                // On a drawing with no stored structure this is null, and null is what the native
                // call receives.
                structureOld = GetExtDictionaryToProject(db, "Сметная структура");


                bool r = SOLMEREN_GET_ESTIMATE_STRUCTURE(handles.ToString(), structureOld, out outptr);
                // If the native call reports failure, the stored structure is left untouched.
                if (!r)
                {
                    return;
                }

                string structure = string.Empty;
                // On Windows PtrToStringAuto reads the pointer as a Unicode string, which matches
                // the connector's CharSet.
                structure = Marshal.PtrToStringAuto(outptr);

                bool structureInDb = false;
                if (!string.IsNullOrEmpty(structure))
                {
                    structureInDb = SetExtDictionaryToProject(db, "Сметная структура", structure);
                }
                else
                {
                    // Storing placeholder text instead of an empty string keeps the key in place,
                    // because an empty value would make SetExtDictionaryToProject delete it.
                    structureInDb = SetExtDictionaryToProject(db, "Сметная структура", "Нет сметной структуры для сохранения");
                }
                if (structureInDb)
                {
                    System.Windows.Forms.MessageBox.Show("Структура сохранена", "SOLMEREN");
                }

            }            
        }

        public static void ViewStructure()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {

                Database db = doc.Database;
                Editor ed = doc.Editor;

                string structureOld = GetExtDictionaryToProject(db, "Сметная структура");
                if (string.IsNullOrEmpty(structureOld))
                    System.Windows.Forms.MessageBox.Show("Настройки не заданы", "SOLMEREN");

                string outputXml = string.Empty;
                IntPtr outptr = IntPtr.Zero;

                // With an empty handle list the connector works only from the stored structure.
                bool r = SOLMEREN_GET_ESTIMATE_STRUCTURE(string.Empty, structureOld, out outptr);
                bool structureInDb = false;
                if (!r)
                {
                    return;
                }
                outputXml = Marshal.PtrToStringAuto(outptr);
                if (!string.IsNullOrEmpty(outputXml))
                {
                    structureInDb = SetExtDictionaryToProject(db, "Сметная структура", outputXml);
                }
                else
                {
                    // An empty value makes SetExtDictionaryToProject remove the key, so an empty
                    // result here clears the stored structure.
                    structureInDb = SetExtDictionaryToProject(db, "Сметная структура", string.Empty);
                }
                if (structureInDb)
                {
                    System.Windows.Forms.MessageBox.Show("Структура сохранена", "SOLMEREN");
                }

            }            
        }

        /// <summary>
        /// Returns true on success and false on any exception, including the ArgumentNullException
        /// thrown for an empty key, because the outer catch handles it.
        /// </summary>
        public static bool SetExtDictionaryToProject(Database db, string key, string value)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {
                try
                {
                    if (string.IsNullOrEmpty(key)) throw new System.ArgumentNullException("key");
                    // Открытие транзакции и словаря NamedObject
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        DBDictionary nod = null;
                        try
                        {
                            nod = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary;
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception e)
                        {
                            MessageBox.Show(e.ToString() + " " + e.Message, "1");
                        }
                        catch (System.Exception e)
                        {
                            MessageBox.Show(e.ToString() + " " + e.Message, "2");
                        }

                        //Если обьект есть в словаре и нет данных - обьект удаляется.
                        if (string.IsNullOrEmpty(value))
                        {
                            // Removing a key that is not present still reports success.
                            if (nod.Contains(key))
                                nod.Remove(key);
                            trans.Commit();
                            return true;
                        }

                        //Создаем новую запись
                        var r = new Xrecord();
                        // The whole value is held as one ASCII string item, which is the layout
                        // GetExtDictionaryToProject expects when it reads item 0.
                        r.Data = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataAsciiString, value));
                        // SetAt replaces any existing entry under the same key, so each save
                        // overwrites the previous structure.
                        nod.SetAt(key, r);
                        // The new Xrecord must be registered with the transaction so that Commit
                        // writes it to the database.
                        trans.AddNewlyCreatedDBObject(r, true);

                        trans.Commit();
                        return true;
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {

                    return false;
                }
                catch (System.Exception) { return false; }
            }
        }

        /// <summary>
        /// Reads the value written by SetExtDictionaryToProject. It returns null when the key is
        /// absent, and it throws ArgumentNullException to the caller for an empty key.
        /// </summary>
        public static string GetExtDictionaryToProject(Database db, string key)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock docLock = doc.LockDocument())
            {


                if (string.IsNullOrEmpty(key)) throw new System.ArgumentNullException("key");

                // Открытие транзакции и словаря NamedObject
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    DBDictionary nod = null;
                    try
                    {
                        nod = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary;
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception e)
                    {
                        MessageBox.Show(e.ToString() + " " + e.Message, "1");
                    }
                    catch (System.Exception e)
                    {
                        MessageBox.Show(e.ToString() + " " + e.Message, "2");
                    }

                    // A missing entry returns null. The transaction is not committed, which is
                    // harmless because nothing is changed here.
                    if (!nod.Contains(key)) return null;
                    ObjectId id = nod.GetAt(key);
                    Xrecord x = trans.GetObject(id, OpenMode.ForRead) as Xrecord;

                    // Only the first TypedValue is read and cast to string, which matches the
                    // single-item buffer that the setter writes.
                    return (string)x.Data.AsArray()[0].Value;
                }
            }
        }

    }
}
