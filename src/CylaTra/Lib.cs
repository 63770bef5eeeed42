/*
 * Static helpers that connect the AutoCAD editor with the MagiCAD COM object. Entity picks become
 * handle strings, and handle strings go back to ObjectIds by scanning a SelectAll result. Methods
 * that need the COM object attach to the running instance with Marshal.GetActiveObject, then read
 * or write part attributes by path strings such as /Part/UserVar1 to /Part/UserVar4. A user
 * variable whose text starts with '?' marks a part as carrying a SOLMEREN value. Other helpers
 * build zero-padded category codes, derive a duct diameter, perimeter or area only when every
 * connection agrees, read program.xml, collect linked handles from the project's estimate
 * structure, save text, convert bitmaps and map parameter names to units.
 */
using Autodesk.AutoCAD.DatabaseServices;
using MAGICOMSRVLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using System.IO;
using System.Reflection;
using System.Xml;
using Autodesk.AutoCAD.ApplicationServices.Core;

using System.Windows;
using System.Reflection.Emit;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CylaTra
{
    /// <summary>
    /// Holds only static helpers apart from two instance fields; each static method gets what it
    /// needs (document, editor, COM object) from its arguments or the running application on every
    /// call.
    /// </summary>
    class Lib
    {
        private string pathXml = null;

        /// <summary>
        /// Directory of the executing assembly, found by turning the CodeBase URI into a local
        /// path; the static methods below repeat this derivation inline because static code cannot
        /// read an instance field.
        /// </summary>
        private string PathXML = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);

		/// <summary>
		/// Asks the user for a target path and writes the text as one line; nothing is written when
		/// the dialog is cancelled.
		/// </summary>
		public static void SaveTextToFile(string text)
		{
			System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
			saveDialog.Filter = "Текстовый файл|*.txt";
			saveDialog.Title = "Сохранить информацию..";
			saveDialog.ShowDialog();
			string path = saveDialog.FileName;
			// A cancelled dialog leaves FileName empty, so the method returns before any file is
			// created; the whitespace test already covers the empty case.
			if (string.IsNullOrEmpty(path) | string.IsNullOrWhiteSpace(path)) return;
			// FileMode.Create truncates an existing file, so a chosen file is overwritten rather
			// than appended to.
			System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create);
			// Encoding.UTF8 makes the writer emit a byte order mark before the text.
			System.IO.StreamWriter mStreamWriter = new System.IO.StreamWriter(fs, System.Text.Encoding.UTF8);
			mStreamWriter.WriteLine(text);
			// Closing the writer flushes its buffer into the stream; the stream is closed
			// afterwards as well.
			mStreamWriter.Close();
			fs.Close();
			fs.Dispose();
		}

		/// <summary>
		/// Returns the user-variable index stored in program.xml beside the assembly, with its text
		/// in userVarText; when the file is absent the result is -1 and the text is empty.
		/// </summary>
		public static int GetSelectedUserVar(out string userVarText)
        {
            string path = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            // A trailing separator is added so the file name can be concatenated directly.
            path = path + "\\";
            int uservarInt = -1;
            userVarText = string.Empty;
            if (System.IO.File.Exists(path + "program.xml"))
            {
                using (System.IO.Stream stream = new FileStream(path + "program.xml", FileMode.Open))
                {
                    // The file must match the UserVarSetting.iniSettings layout; a deserialization
                    // failure is not caught here and reaches the caller.
                    System.Xml.Serialization.XmlSerializer xsr = new System.Xml.Serialization.XmlSerializer(typeof(UserVarSetting.iniSettings));

                    UserVarSetting.iniSettings settings = (UserVarSetting.iniSettings)xsr.Deserialize(stream);

                    uservarInt = settings.indexUserVar;
                    userVarText = settings.userVarText;
                }
            }
            return uservarInt;
        }


        /// <summary>
        /// Prompts for one entity and returns its ObjectId, with its handle as a hex string in
        /// handle. The prompt uses the active document's editor while the lookup uses doc's
        /// database, so doc is expected to be the active document.
        /// </summary>
        public static ObjectId SelectElemUser(Document doc, out string handle)
        {
            Database acCurDb = doc.Database;
            Editor editor = doc.Editor;
            Editor acEd = Application.DocumentManager.MdiActiveDocument.Editor;

            //налаживаем выбор элементов из AutoCad
            ObjectId idSelectElement = new ObjectId();
            handle = String.Empty;

            //запрос на выбор элемента
            PromptEntityResult per = acEd.GetEntity("Выберите элемент");
            // The prompt status is not examined before the id is used.
            idSelectElement = per.ObjectId;

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                // The object is opened read-only just to read its Handle; committing ends the
                // transaction without changes.
                Handle handleSelect = acTrans.GetObject(idSelectElement, OpenMode.ForRead).Handle;
                handle = handleSelect.ToString();
                acTrans.Commit();
            }

            return idSelectElement;
        }

        /// <summary>
        /// Prompts for a selection and returns the ids with their handle strings in the same order,
        /// so handleList[i] belongs to the i-th id.
        /// </summary>
        public static ObjectId[] SelectElementSUser(Document doc, out List<string> handleList)
        {
            //налаживаем выбор элементов из AutoCad
            Database acCurDb = doc.Database;
            Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptSelectionResult pr = editor.GetSelection();
            // Any status other than OK, such as a cancelled prompt, yields an empty array and
            // therefore an empty handle list.
            ObjectId[] idSelectElements = pr.Status == PromptStatus.OK ? pr.Value.GetObjectIds() : new ObjectId[0];
            handleList = new List<string>();

            for (int i = 0; i < idSelectElements.Count(); i++)
            {
                // A separate read-only transaction is opened for each id; every one only reads the
                // handle.
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    Handle handleSelect = acTrans.GetObject(idSelectElements[i], OpenMode.ForRead).Handle;
                    handleList.Add(handleSelect.ToString());
                    acTrans.Commit();
                }
            }

            return idSelectElements;
        }

        /// <summary>
        /// Builds a category code from the part's system ID padded to two digits and type ID padded
        /// to three. For system "5" and type "42", categorySOLMEREN becomes "05042" and the return
        /// value is a newline, the system name, '*', the element name, a space and "05042".
        /// </summary>
        public static string GetCategorySOLMEREN(MagiCAD mcDoc, string handle, out string categorySOLMEREN)
        {
            string nameElement = mcDoc.getPartAttString(handle, "/Part/Type/Name");
            string nameSystem = mcDoc.getPartAttString(handle, "/Part/System/Name");

            string numberType = mcDoc.getPartAttString(handle, "/Part/Type/ID");
            string numberSystem = mcDoc.getPartAttString(handle, "/Part/System/ID");

            // A missing system ID becomes "00"; a non-numeric one makes Convert.ToInt32 throw a
            // FormatException to the caller.
            if( String.IsNullOrEmpty (numberSystem) )
            {
                numberSystem = "00";
            }
            else
            {
                int num = Convert.ToInt32 (numberSystem);
                // Only values below 10 are padded; values of 10 or more keep their original text,
                // so "123" stays three digits and lengthens the code.
                if ( num < 10)
                {
                    numberSystem = "0" + num.ToString();
                }
            }

            // A missing type ID becomes "000"; for example, "7" becomes "007", "42" becomes "042"
            // and "305" is kept as is.
            if (String.IsNullOrEmpty(numberType))
            {
                numberType = "000";
            }
            else
            {
                int num = Convert.ToInt32(numberType);
                if (9 < num && num < 100)
                {
                    numberType = "0" + num.ToString();
                }
                else if (num < 10)
                {
                    numberType = "00" + num.ToString();
                }
            }

            categorySOLMEREN = numberSystem + numberType;

            return '\n' + nameSystem + '*' + nameElement + ' ' + numberSystem + numberType;
        }

        /// <summary>
        /// Asks the COM object for every part and returns their handles. The result string is
        /// space-separated, so an empty result gives a one-element array holding an empty string.
        /// </summary>
        public static string[] GetAllElements(MagiCAD mcDoc)
        {
            string xmlAllElementsFilter = "<SelectPart><Method> ALL </Method> </SelectPart>";
            string handles = string.Empty;
            mcDoc.selectPart(xmlAllElementsFilter, out handles);

            return handles.Split(' ');
        }

        /// <summary>
        /// Получить все элементы, для которых существует хотябы 1 переменная рунетом
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllElementsWithSOLMEREN()
        {
            // Scans every part in the drawing and keeps the handles whose first non-empty user
            // variable among UserVar1 to UserVar4 that starts with '?' is found; each handle is
            // added at most once because of the break.
            MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor editor = acDoc.Editor;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            string[] handles = GetAllElements(mcDoc);
            List<string> resultHandle = new List<string>();

            foreach (string name in handles)
            {
                try
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        string username = String.Empty;
                        string varName = "/Part/UserVar" + i.ToString();
                        mcDoc.getPartAtt(name, varName, out username);
                        // Empty variables are skipped, so a part with UserVar1 empty and UserVar3
                        // "?12" is still found on the third pass.
                        if (String.IsNullOrEmpty(username)) continue;
                        if (username.First() == '?')
                        {
                            resultHandle.Add(name);
                            break;
                        }
                    }
                }
                catch (Exception ex){}
            }

            return resultHandle;
        }

        /// <summary>
        /// Фильтр для переданного списка (для быстрого выполнения)
        /// </summary>
        /// <param name="handles"></param>
        /// <returns></returns>
        public static List<string> GetAllElementsWithSOLMEREN(string[] handles)
        {
            MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor editor = acDoc.Editor;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            List<string> resultHandle = new List<string>();

            foreach (string name in handles)
            {
                try
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        string username = String.Empty;
                        string varName = "/Part/UserVar" + i.ToString();
                        mcDoc.getPartAtt(name, varName, out username);
                        if (String.IsNullOrEmpty(username)) continue;
                        if (username.First() == '?')
                        {
                            resultHandle.Add(name);
                            break;
                        }
                    }
                }
                catch (Exception ex) { }
            }

            return resultHandle;
        }


        /// <summary>
        /// Returns the first user variable, from UserVar1 to UserVar4, whose text starts with '?',
        /// including that '?' character; it returns null when none matches or when reading fails.
        /// </summary>
        public static string GetSOLMERENForElement(string handle)
        {
            MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor editor = acDoc.Editor;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            try
            {
                
                    for (int i = 1; i <= 4; i++)
                    {
                        string username = String.Empty;
                        string varName = "/Part/UserVar" + i.ToString();
                        mcDoc.getPartAtt(handle, varName, out username);
                        if (String.IsNullOrEmpty(username)) continue;
                        if (username.First() == '?')
                        {
                            return username;
                        }
                    }
                    return null;            
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Removes duplicates while keeping the order of first occurrence; each item is checked
        /// against the result with a linear Contains, so the cost grows with the square of the list
        /// length.
        /// </summary>
        public static List<string> distinct(List<string> list)
        {
            List<string> result = new List<string>();
            foreach(string item in list)
            {
                if (!result.Contains(item))
                {
                    result.Add(item);
                }
            }
            return result;
        }


        /// <summary>
        /// Finds the id whose handle string matches by scanning every entity from SelectAll. The
        /// comparison is exact and case-sensitive against Handle.ToString, the same format produced
        /// by the selection helpers above.
        /// </summary>
        public static ObjectId GetIdFromHandle(Editor editor, string handle)
        {
            PromptSelectionResult res = editor.SelectAll();
            SelectionSet ss = res.Value;
            foreach (ObjectId objId in ss.GetObjectIds())
                if (objId.Handle.ToString() == handle)
                    return objId;
            // An ObjectId built from IntPtr(-1) is returned as the not-found result, so callers
            // must compare against that value.
            return new ObjectId(new IntPtr(-1));
        }

        /// <summary>
        /// Resolves many handles with one SelectAll; the result follows the input order, but
        /// handles with no match are dropped, so its indices need not line up with the input.
        /// </summary>
        public static List<ObjectId> GetIdFromHandle(Editor editor, List<string> handle)
        {
            List<ObjectId> result = new List<ObjectId>();
            PromptSelectionResult res = editor.SelectAll();
            SelectionSet ss = res.Value;
            foreach (string item in handle)
            {
                // GetObjectIds is called again for each handle, and the inner loop stops at the
                // first match.
                foreach (ObjectId objId in ss.GetObjectIds())
                {
                    if (objId.Handle.ToString() == item)
                    {
                        result.Add(objId);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Frees the GDI bitmap handle that GetImage creates.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Converts a GDI+ bitmap into a WPF BitmapSource. GetHbitmap creates a new GDI object
        /// owned by the caller, so it is deleted once CreateBitmapSourceFromHBitmap has built the
        /// WPF image from it.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource GetImage(System.Drawing.Bitmap br)
        {
            IntPtr hBitmap = br.GetHbitmap();
            BitmapSource image = Imaging.CreateBitmapSourceFromHBitmap(
                                   hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                                   BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            return image;
        }

        /// <summary>
        /// Все строки не должны быть равны NULL
        /// </summary>
        /// <param name="strings"></param>
        /// <returns></returns>
        public static bool IsAllStringsNoNull(params string[] strings)
        {
            foreach (string tempStr in strings)
            {
                if (string.IsNullOrEmpty(tempStr)) return false;
                if (tempStr == "0") return false;
            }
            return true;
        }
        /// <summary>
        /// Все строки должны быть не Null и состоять из цифр
        /// </summary>
        /// <param name="strings"></param>
        /// <returns></returns>
        public static bool IsAllStringsNoNullAndDigital(params string[] strings)
        {
            foreach (string tempStr in strings)
            {
                if (string.IsNullOrEmpty(tempStr)) return false;
                if (tempStr == "0") return false;
                if (!isTextDigital(tempStr)) return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects only letters, so strings such as "12.5", "-3" or " " are accepted even though
        /// they are not all digits; null or empty returns false.
        /// </summary>
        public static bool isTextDigital(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            foreach (char charItem in text)
            {
                if (char.IsLetter(charItem))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets every non-empty user variable from UserVar1 to UserVar4 of the part to an empty
        /// string. It stops with false at the first non-zero result from setPartAtt, leaving any
        /// variables already cleared in that state, and also returns false on any exception.
        /// </summary>
        public static bool ClearAllUserVar(string handle)
        {
            MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor editor = acDoc.Editor;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            try
            {
                string username = string.Empty;
                for (int i = 1; i <= 4; i++)
                {
                    string varName = "/Part/UserVar" + i.ToString();
                    mcDoc.getPartAtt(handle, varName, out username);
                    if (String.IsNullOrEmpty(username)) continue;
                    int varInt = mcDoc.setPartAtt(handle, varName, string.Empty);
                    if (varInt != 0) return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Selects in the editor every part whose computed category code equals cat; errors, such
        /// as a non-numeric ID, are shown in a message box.
        /// </summary>
        public static void FindElementsCatSOLMEREN(string cat)
        {
            MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor editor = acDoc.Editor;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            try
            {
                 // The filter is lazy: Count() and ToList() below each run it again, so the
                 // category is computed twice for every part.
                 IEnumerable<string> found
                    = GetAllElements(mcDoc).Where(h => GetCatSOLMEREN(mcDoc, h) == cat);
                // After the message, execution continues and an empty implied selection is set.
                if (found.Count() == 0)
                {
                    MessageBox.Show("Не найдены элементы с заданной категорией АВС");
                }
 
                List<ObjectId> list = GetIdFromHandle(editor, found.ToList());
                editor.SetImpliedSelection(list.ToArray());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns only the five-character (or longer) category code, dropping the display string
        /// built by GetCategorySOLMEREN.
        /// </summary>
        public static string GetCatSOLMEREN(MagiCAD mcDoc, string handle)
        {
            string filterResult = string.Empty;
            GetCategorySOLMEREN(mcDoc, handle, out filterResult);
            return filterResult;
        }

        /// <summary>
        /// Получить диаметр элемента
        /// </summary>
        /// <param name="mcDoc"></param>
        /// <param name="elementHandle"></param>
        public static void GetConnectionSize(MagiCAD mcDoc, string elementHandle, out string perimeter, out string diameter)
        {
            diameter = string.Empty;
            perimeter = string.Empty;

            double connectionCount = 0;
            mcDoc.getPartAttDouble(elementHandle, "Count(/Part/Connection)", out connectionCount);

            if (connectionCount > 0)
            {
                string shapeID = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Shape/ID");
                // For a round duct, a differing diameter on any later connection clears the
                // result; the values are compared as strings.
                if (shapeID == "0")
                {
                    diameter = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Diameter");

                    for (int i = 1; i < connectionCount; i++)
                    {
                        string diameterNext = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Diameter");
                        if (diameterNext == diameter) continue;
                        diameter = string.Empty;
                        break;
                    }
                }
                else if(shapeID == "1")
                {
                    string width = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Width");
                    string height = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Height");
                    if (Lib.IsAllStringsNoNull(width, height))
                    {
                        // The perimeter is 2 × (width + height); for example, 300 by 200 gives
                        // "1000". A width or height that is not an integer makes Convert.ToInt32
                        // throw.
                        perimeter = ((Convert.ToInt32(width) + Convert.ToInt32(height)) * 2).ToString();
                    }

                    for (int i = 1; i < connectionCount; i++)
                    {
                        string widthNext = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Width");
                        string heightNext = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Height");
                        // A later connection whose width or height is missing or "0" is skipped.
                        // If the first connection failed this test, the perimeter is empty, so any
                        // valid later connection mismatches and keeps it empty.
                        if (Lib.IsAllStringsNoNull(widthNext, heightNext))
                        {
                            string nextPS = ((Convert.ToInt32(widthNext) + Convert.ToInt32(heightNext)) * 2).ToString();
                            if (nextPS == perimeter) continue;
                            perimeter = string.Empty;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes one cross-section area shared by all connections, as a string; mismatching
        /// connections, an unknown shape or no connections give an empty string.
        /// </summary>
        public static void GetConnectionArea(MagiCAD mcDoc, string elementHandle, out string area)
        {
            area = string.Empty;

            double diameter = 0;
            double diameterNext = 0;
            double connectionCount = 0;

            mcDoc.getPartAttDouble(elementHandle, "Count(/Part/Connection)", out connectionCount);

            if (connectionCount > 0)
            {
                string shapeID = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Shape/ID");
                if (shapeID == "0")
                {
                    mcDoc.getPartAttDouble(elementHandle, "/Part/Connection[0]/DuctSize/Diameter", out diameter);

                    for (int i = 1; i < connectionCount; i++)
                    {
                        mcDoc.getPartAttDouble(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Diameter", out diameterNext);
                        // A diameter that differs from the first one resets it to 0, which also
                        // blocks the area below; a true zero diameter is treated the same way.
                        if (diameterNext == diameter) continue;
                        diameter = 0;
                        break;
                    }
                    if (diameter != 0)
                    {
                        // The area is d²π/4 divided by 1000000; for d = 200 this gives 31415.93 /
                        // 1000000, about 0.0314.
                        area = ((diameter * diameter * Math.PI / 4) / 1000000).ToString();
                    }
                }
                else if(shapeID == "1")
                {
                    string width = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Width");
                    string height = mcDoc.getPartAttString(elementHandle, "/Part/Connection[0]/DuctSize/Height");
                    if (Lib.IsAllStringsNoNull(width, height))
                    {
                        // The rectangular area is width × height divided by 1000000; for 500 by
                        // 400 it is 0.2.
                        area = ((Convert.ToDouble(width) * Convert.ToDouble(height)) / 1000000).ToString();
                    }

                    for (int i = 1; i < connectionCount; i++)
                    {
                        string widthNext = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Width");
                        string heightNext = mcDoc.getPartAttString(elementHandle, "/Part/Connection[" + i + "]/DuctSize/Height");
                        MessageBox.Show(widthNext + "***" + heightNext, i.ToString());
                        if (Lib.IsAllStringsNoNull(widthNext, heightNext))
                        {
                            string nextarea = ((Convert.ToDouble(widthNext) * Convert.ToDouble(heightNext)) / 1000000).ToString();
                            // The areas are compared as formatted strings, so they must format
                            // identically under the current culture to count as equal.
                            if (nextarea == area) continue;
                            area = string.Empty;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the type name followed by the system name, the reverse of the order used in the
        /// GetCategorySOLMEREN display string.
        /// </summary>
        public static string GetNameElement(string elementHandle)
        {
            MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
            string nameElement = mcDoc.getPartAttString(elementHandle, "/Part/Type/Name");
            string nameSystem = mcDoc.getPartAttString(elementHandle, "/Part/System/Name");

            return nameElement + ' ' + nameSystem;
        }

        /// <summary>
        /// Maps a parameter name to its unit label: length-like names to millimetres, then area,
        /// mass, pressure, power, count and volume. An unknown name returns an empty string.
        /// </summary>
        public static string GetUnit(string parameter)
        {
            string unit = string.Empty;
            switch (parameter)
            {
                case "Диаметр":
                case "Внутренний диаметр":
                case "Внешний диаметр":
                case "Периметр":
                case "Длина":
                case "Ширина":
                case "Высота":
                case "Толщина стенки":
                case "Толщина":
                    unit = "мм";
                    break;
                case "Площадь":
                    unit = "м2";
                    break;
                case "Масса":
                    unit = "кг";
                    break;
                case "Давление":
                    unit = "Па";
                    break;
                case "Мощность":
                    unit = "Вт";
                    break;
                case "Количество":
                    unit = "шт";
                    break;
                case "Объем":
                    unit = "м3";
                    break;
            }
            return unit;
        }

        /// <summary>
        /// Получить все элементы из сметной структуры проекта-ресурса
        /// </summary>
        /// <returns></returns>
        public static List<string> GetElementInSmetStructure()
        {
            string pathTempXPR = null;
            string path = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            // The temporary file sits next to the assembly and is deleted in the finally block on
            // every exit path.
            pathTempXPR = path + "/tempSOLMEREN.rcfr";

            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database acCurDb = acDoc.Database;
                Editor acEd = acDoc.Editor;

                if (!File.Exists(pathTempXPR))
                {
                    FileStream fs = File.Create(pathTempXPR);
                    fs.Close();
                }

                string ExtensionDataXml = string.Empty;
                XmlTextWriter textWriter = new XmlTextWriter(pathTempXPR, null);
                textWriter.WriteStartDocument();
                textWriter.WriteStartElement("SOLMEREN_Recomposer_Document");
                textWriter.WriteEndElement();
                textWriter.Close();
                textWriter.Dispose();

                // The appended nodes exist only in this in-memory document, which is not saved
                // back before the file is deleted.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(pathTempXPR);
                XmlAttribute nameAttribute = xmlDoc.CreateAttribute("ProjectName");

                XmlAttribute versionAttribute = xmlDoc.CreateAttribute("version");

                XmlNode root = xmlDoc.CreateElement("SOLMEREN_Recomposer");
                xmlDoc.DocumentElement.AppendChild(root);
                root.Attributes.Append(nameAttribute);
                root.Attributes.Append(versionAttribute);

                XmlNode sourceInformation = xmlDoc.CreateElement("SourceInformation");
                xmlDoc.DocumentElement.AppendChild(sourceInformation);

                List<string> tempHandles = new List<string>();

                string dictionaryEstimateDXF = string.Empty;

                // Reads the XML text stored in the project's extension dictionary under the
                // estimate-structure key; a null or empty result skips straight to the count
                // check.
                dictionaryEstimateDXF = SmetStructure.GetExtDictionaryToProject(acCurDb, "Сметная структура");

                if (!String.IsNullOrEmpty(dictionaryEstimateDXF))
                {
                    XmlDocument dataConstructs = new XmlDocument();
                    dataConstructs.LoadXml(dictionaryEstimateDXF);

                    XmlNodeList estimateList = dataConstructs.DocumentElement.ChildNodes;
                    // Only the first EstimateInformation child of the root is used.
                    var tempEstimateInformation = estimateList.Cast<XmlNode>().Where(node => node.Name.Equals("EstimateInformation"));
                    if (tempEstimateInformation.Count() != 0 )
                    {
                        // Enumerating an XmlNode yields its child nodes, so this picks the Item
                        // children of that element.
                        var items = tempEstimateInformation.First().Cast<XmlNode>().Where(node => node.Name.Equals("Item"));
                        foreach (var itemNode in items)
                        {
                            var link = itemNode.ChildNodes.Cast<XmlNode>().Where(node => node.Name.Equals("Links"));
                            // Items without a Links child contribute nothing.
                            if(link.Count() == 0) continue;

                            foreach (var itemChild in link.First().ChildNodes)
                            {
                                try
                                {
                                    // A child without a Value attribute, or a non-element child,
                                    // throws a NullReferenceException that is caught, so that
                                    // entry is skipped; duplicate values are kept.
                                    string linkValue = (itemChild as XmlNode).Attributes.GetNamedItem("Value").Value;
                                    tempHandles.Add(linkValue);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                    }

                    
                }

                // An empty result is reported as null rather than an empty list, so callers must
                // check for null.
                if (tempHandles.Count() == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Элементы, отнесенные к сметной структуре, не найдены.", "SOLMEREN");
                    return null;
                }
                else
                {
                    return tempHandles;
                }

                
            }
            catch (Exception exp)
            {
                System.Windows.Forms.MessageBox.Show(exp.Message, "SOLMEREN");
                return null;
            }
            finally
            {
                if (File.Exists(pathTempXPR)) File.Delete(pathTempXPR);
            }
        }


    }
}
