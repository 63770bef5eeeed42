/*
 * Copies an АВС value from one chosen element to other elements that share its MagiCAD type and
 * system. GetElementsForCopy takes a single element, finds the UserVar1–4 slot whose text starts
 * with '?', and collects same-type, same-system parts through selectPart. FromFilter then shows a
 * Filter form listing that element's comparison parameters. Button1_Click stores the checked ones
 * in the parameters field and sets FormCloseByButton, and SelectElementsByParameters narrows the
 * handles field. After confirmation, the value is written to the configured user variable on each
 * remaining element, and the successful ones are selected in the drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MAGICOMSRVLib;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CylaTra.Duplicate;

namespace CylaTra
{
    /// <summary>
    /// класс для копирования свойства АВС
    /// </summary>
    class CopySOLMEREN
    {
        /// <summary>
        /// Set only by Button1_Click. FromFilter reads it after ShowDialog returns, to tell the
        /// button apart from closing the window any other way.
        /// </summary>
        private bool FormCloseByButton;
        /// <summary>
        /// Shared between FromFilter, which fills and shows the form, and Button1_Click, which
        /// reads its checked items.
        /// </summary>
        private Filter formDuplicate;
        /// <summary>
        /// Checked comparison lines; SelectElementsByParameters uses each one as a dictionary key.
        /// </summary>
        private List<string> parameters;
        /// <summary>
        /// First holds every same-type handle from selectPart, then is replaced by the filtered
        /// list. Its final length is the count shown in the confirmation, and its contents are the
        /// elements that get written.
        /// </summary>
        private string[] handles;
        /// <summary>
        /// Handle of the source element; SelectElementsByParameters compares every candidate
        /// against it.
        /// </summary>
        private string handle;
        /// <summary>
        /// Obtained when the object is created, so a CopySOLMEREN can only be built while the
        /// MagiCAD COM server is running; otherwise construction throws.
        /// </summary>
        private MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;

        /// <summary>
        /// получение выделенных элементов
        /// </summary>
        public void GetElementsForCopy()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            Editor oEditor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            // Запрос выделенного элемента для получения типа арматуры
            string UserVarDigit = string.Empty;
            //формирование Id наименования
            ObjectId objectId = new ObjectId();
            List<string> selectedHandles = new List<string>();
            try
            {
                // More than one selected element aborts. Exactly one is used as it is. None falls
                // back to SelectElemUser for a fresh pick.
                var objID = Lib.SelectElementSUser(doc, out selectedHandles);
                if (selectedHandles.Count > 1)
                {
                    MessageBox.Show("Необходимо выделить один объект", "SOLMEREN");
                    return;
                }
                else if (selectedHandles.Count == 1)
                {
                    objectId = objID[0];
                    handle = selectedHandles.First();
                }
                else
                    objectId = Lib.SelectElemUser(doc, out handle);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                MessageBox.Show("Необходимо выделить один объект", "SOLMEREN");
                return;
            }
            catch (Exception)
            {
                MessageBox.Show("Необходимо выделить один объект", "SOLMEREN");
                return;
            }
            // проверка наличия АВС у выбранного элемента
            for (int i = 1; i <= 4; i++)
            {
                // The loop stops at the first slot whose text begins with '?'. If no slot does,
                // UserVarDigit keeps the text of UserVar4, which the check below rejects. For
                // example, slots empty, empty, ?12 stop at the third slot with ?12.
                string UserVar = "/Part/UserVar" + i.ToString();
                mcDoc.getPartAtt(handle, UserVar, out UserVarDigit);
                if (string.IsNullOrEmpty(UserVarDigit) || UserVarDigit.First() != '?')
                    continue;
                else
                {
                    break;
                }
            }
            //проверка
            if (string.IsNullOrEmpty(UserVarDigit) || UserVarDigit.First() != '?')
            {
                System.Windows.Forms.MessageBox.Show("У выбранного элемента не заполнено свойство АВС");
            }

            else
            {
                //построение и выполнение выборки
                string elementIdType = mcDoc.getPartAttString(handle, "/Part/Type/ID");
                string elementIdSystem = mcDoc.getPartAttString(handle, "/Part/System/ID");
                string param = "<SelectPart><Method> ALL</Method><Filter> <Part><System><ID>" + elementIdSystem + "</ID></System><Type><ID>" + elementIdType + "</ID></Type></Part></Filter></SelectPart>";
                string outputParam = string.Empty;
                mcDoc.selectPart(param, out outputParam); //получаем выборку однотипных элементов
                // outputParam is a space-separated handle list; an empty result splits into a
                // single empty string.
                handles = outputParam.Split(' ');
                if (!FromFilter(handle))
                {
                    return;
                }
                List<string> handlesForSelection = new List<string>();
                DialogResult dialogResult = MessageBox.Show("Установить значение АВС для " + handles.Count().ToString() + " элементов?", "SOLMEREN",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.No)
                {
                    return;
                }
                //вычисление нужного UserVarDigit
                string userVar = string.Empty;
                // A return of -1 or an empty name means no target user variable is configured, and
                // nothing is written.
                int isSOLMERENVarSelected = Lib.GetSelectedUserVar(out userVar);
                if (string.IsNullOrEmpty(userVar) || isSOLMERENVarSelected == -1)
                {
                    MessageBox.Show("Необходимо  в наcтройках выбрать параметр для записи свойства АВС");
                }
                else
                {
                    string parameterName = "/Part/" + userVar;
                    int totalSetSOLMEREN = 0;
                    StringBuilder NotCopy = new StringBuilder();
                    // For each element, every UserVar slot starting with '?' is emptied first.
                    // Then the source value goes into the configured slot, so earlier '?' values
                    // do not remain beside the new one.
                    foreach (var article in handles)
                    {
                        try
                        {
                            for (int i = 1; i <= 4; i++)
                            {
                                string articleUserVarDigit = string.Empty;
                                string articleUserVar = "/Part/UserVar" + i.ToString();
                                mcDoc.getPartAtt(article, articleUserVar, out articleUserVarDigit);
                                if (string.IsNullOrEmpty(articleUserVarDigit))
                                {
                                    continue;

                                }
                                if (articleUserVarDigit.First() == '?')
                                {
                                    mcDoc.setPartAtt(article, articleUserVar, string.Empty);
                                }
                            }
                            mcDoc.setPartAtt(article, parameterName, UserVarDigit);
                            handlesForSelection.Add(article);
                            totalSetSOLMEREN++;

                        }
                        catch (Exception)
                        {
                            // A failure on one element is recorded by handle and the loop
                            // continues. The text of NotCopy is what the user can save to a file.
                            NotCopy.AppendLine(article);
                        }
                    }
                    if (NotCopy.Length == 0)
                        System.Windows.Forms.MessageBox.Show("Установлено значение АВС для " + totalSetSOLMEREN.ToString() + " элементов.");
                    else
                    {
                        DialogResult saveResult = MessageBox.Show("Установлено значение АВС для " + totalSetSOLMEREN.ToString() + " элементов. Некоторым элементом не удалось назначить свойство. Сохранить информацию в файл?", "SOLMEREN",
                                                       MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (saveResult == DialogResult.Yes)
                        {
                            Lib.SaveTextToFile(NotCopy.ToString());
                        }
                    }

                    //выделить
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        // Only handles that were written successfully are selected, so failed
                        // elements stay out of the implied selection.
                        var arrayId = Lib.GetIdFromHandle(oEditor, handlesForSelection).ToArray();
                        ed.SetImpliedSelection(arrayId);
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        ///формирование окна выбора критериев поиска
        /// </summary>
        /// <param name="handle">id элемента по БД</param>
        /// <returns></returns>
        private bool FromFilter(string handle)
        {
            try
            {
                MagiCAD mcDoc = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
                formDuplicate = new Filter();
                //получаем параметры для сравнения
                CollectParameters par = new CollectParameters(mcDoc, handle);
                string parms = par.parametersFilter;
                string env = Environment.NewLine;
                string elementSystem = mcDoc.getPartAttString(handle, "/Part/System/Name");
                formDuplicate.label1.Text = "Параметры, необходимые для сравнения" + "\n" + elementSystem;
                //парсим на строки
                foreach (var str in parms.Split(env.ToCharArray()))
                {
                    // Splitting on both \r and \n leaves empty pieces between them; for example,
                    // "a=1\r\nb=2" gives a=1, an empty piece, then b=2. Empty pieces are skipped
                    // so only real lines become checkboxes.
                    if (string.IsNullOrEmpty(str))
                        continue;
                    formDuplicate.checkedListBox1.Items.Add(str);
                }
                formDuplicate.button1.Click += Button1_Click;
                // ShowDialog blocks until the form closes, so when execution resumes Button1_Click
                // has already set FormCloseByButton and parameters.
                formDuplicate.ShowDialog();
                // если форма закрыта нажатием на кнопку в форме - сбор параметров продолжится-иначе-оставить
                if (!FormCloseByButton)
                {
                    return false;
                }
                //выбираем элементы с заполненными параметрами
                handles = SelectElementsByParameters().ToArray();
                return true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return false;
            }


        }
        /// <summary>
        /// событие нажатия клавиши в окне выбора Критериев поиска
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button1_Click(object sender, EventArgs e)
        {
            // The flag is set so FromFilter proceeds. With nothing checked, parameters is empty
            // and SelectElementsByParameters keeps every handle.
            FormCloseByButton = true;
            List<string> param = new List<string>();
            for (int i = 0; i < formDuplicate.checkedListBox1.CheckedItems.Count; i++)
            {
                param.Add(formDuplicate.checkedListBox1.CheckedItems[i].ToString());
            }
            parameters = param;
            formDuplicate.Close();
        }
        /// <summary>
        /// Метод для выборки элементов по их соответсвию критериям поиска
        /// </summary>
        /// <returns></returns>
        private List<string> SelectElementsByParameters()
        {
            // Starts from every candidate and only removes. A candidate is dropped when it has a
            // non-empty value for a checked key that differs from the source's value.
            List<string> selectedElements = new List<string>(handles);
            //получаем параметры для сравнения
            CollectParameters baseElement = new CollectParameters(mcDoc, handle);
            foreach (var key in parameters)
            {
                string value1 = string.Empty;
                // TryGetValue leaves value1 null when the source lacks the key. In that case every
                // candidate with a non-empty value for that key is removed.
                baseElement.parametersDictionary.TryGetValue(key, out value1);
                foreach (var elementHandle in handles)
                {
                    // A CollectParameters is built for every candidate once per checked key, so
                    // the work grows with the number of keys times the number of candidates.
                    CollectParameters checkedElement = new CollectParameters(mcDoc, elementHandle);
                    var dict = checkedElement.parametersDictionary;
                    string value2 = string.Empty;
                    dict.TryGetValue(key, out value2);
                    // A candidate with no value for this key is kept, so missing data never
                    // excludes it.
                    if (string.IsNullOrEmpty(value2))
                        continue;
                    if (value1 == value2)
                        continue;
                    else
                    {
                        selectedElements.Remove(elementHandle);
                    }
                }
            }
            return selectedElements;
        }

    }
}
