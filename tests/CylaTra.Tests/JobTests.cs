/*
 * Each test drives one plug-in job end to end through Host. It opens a drawing built from parts,
 * sets the selection or the chosen UserVar, and runs the job with its dialogs answered in order.
 * It then checks the drawing, the MagiCAD attributes, the registry or the exported file. The
 * answers given to Host.Run must match the number and order of the dialogs the job shows, or the
 * test fails. The active document, the MagiCAD server, the ribbon and program.xml are shared
 * across tests, so a test that needs a drawing opens its own first.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Windows;
using CylaTra.Duplicate;
using Microsoft.Win32;
using Xunit;

namespace CylaTra.Tests
{
    /// <summary>
    /// Одна проверка на работу (shared/JOBS.md), с первого метода, который выполняется под Mono.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Saved estimate structure with a single Link; {0} takes a part handle, e.g. "1C".
        /// </summary>
        private const string Structure = "<EstimateStructure><EstimateInformation><Item><Links><Link Value=\"{0}\"/></Links></Item></EstimateInformation></EstimateStructure>";

        [Fact]
        public void Start_AddsTheTabOnceAndAgainAfterAWorkspaceChangeOnlyIfMissing()
        {
            Host.Open(Host.Pipe("1A", 50));
            // A fresh ribbon is set before Initialize and before the event, so tabs left by other
            // tests are not counted.
            ComponentManager.Ribbon = new RibbonControl();
            ExampleRibbon plugin = new ExampleRibbon();
            plugin.Initialize();
            ComponentManager.RaiseItemInitialized();
            // Expects exactly one tab with this Id and title once the ribbon event is raised.
            Assert.Single(ComponentManager.Ribbon.Tabs, tab => tab.Id == "SOLMEREN_ID" && tab.Title == "Сметная система АВС");

            // SetSystemVariable only raises SystemVariableChanged. While the tab exists, nothing
            // must be added; after the tabs are cleared, the same signal must bring the tab back.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("WSCURRENT", "Рисование");
            Assert.Single(ComponentManager.Ribbon.Tabs);
            ComponentManager.Ribbon.Tabs.Clear();
            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("WSCURRENT", "Рисование");
            Assert.Single(ComponentManager.Ribbon.Tabs, tab => tab.Id == "SOLMEREN_ID");

            // Смена окружения подписывается на нее не второй раз, а Terminate отписывается.
            FieldInfo changed = typeof(Autodesk.AutoCAD.ApplicationServices.Core.Application).GetField("SystemVariableChanged", BindingFlags.NonPublic | BindingFlags.Static);
            // Reads the event's private backing field by reflection and counts the handlers whose
            // target is this plug-in instance. When nobody is subscribed the field is null, which
            // gives 0.
            Func<int> handlers = () => ((Delegate)changed.GetValue(null))?.GetInvocationList().Count(handler => handler.Target == plugin) ?? 0;
            Assert.Equal(1, handlers());
            plugin.Terminate();
            Assert.Equal(0, handlers());
        }

        [Fact]
        public void RegisterMe_CreatesTheAutoloadKeyThenRewritesItsLoader()
        {
            // Key under HKCU built from the product root key. DeleteSubKeyTree with false does not
            // throw when the key is absent, so the test always starts without it.
            string name = HostApplicationServices.Current.MachineRegistryProductRootKey + @"\Applications\CylaTra";
            string loader = typeof(ExampleRibbon).Assembly.Location;
            Registry.CurrentUser.DeleteSubKeyTree(name, false);
            new ExampleRibbon().RegisterMe();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(name, true))
            {
                // Expects LOADER to be the plug-in assembly path and MANAGED the integer 1. LOADER
                // is then overwritten, so the second RegisterMe must write it again.
                Assert.Equal(loader, key.GetValue("LOADER"));
                Assert.Equal(1, key.GetValue("MANAGED"));
                key.SetValue("LOADER", "старый путь");
            }
            // Реестр Mono отдает имена разделов в нижнем регистре, поэтому здесь раздел создается заново, а не находится.
            new ExampleRibbon().RegisterMe();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(name))
            {
                Assert.Equal(loader, key.GetValue("LOADER"));
            }
        }

        [Fact]
        public void Settings_SaveTheChosenUserVarAndShowItAgain()
        {
            // Index 2 chooses UserVar3, which GetSelectedUserVar is expected to read back with
            // that index and text.
            Host.ChooseUserVar(2);
            Assert.Equal(2, Lib.GetSelectedUserVar(out string userVar));
            Assert.Equal("UserVar3", userVar);
            // Stays -1 unless the answer below runs and reads the preselected index.
            int shown = -1;
            Host.Run(() => new UserVarSetting().ShowDialog(), form =>
            {
                shown = form.Controls.OfType<ComboBox>().Single().SelectedIndex;
                form.Close();
            });
            Assert.Equal(2, shown);
        }

        [Fact]
        public void Assign_CollectsParametersTakesThePropertyOfTheTypeAndClearsUserVars()
        {
            // UserVar1 holds an old value and UserVar3 a note, so the final check shows that
            // ClearAllUserVar empties all four fields.
            Host.Open(Host.Pipe("1A", 50, "<UserVar1>?старое</UserVar1><UserVar3>примечание</UserVar3>"));
            CollectParameters collect = new CollectParameters(Host.MagiCAD, "1A");
            Assert.Contains(Environment.NewLine + "Толщина стенки=3.5" + Environment.NewLine, collect.parameters);
            // Expected area: π · 55 · 1000 / 1 000 000, rounded to 6 places, uses the outer
            // diameter and length from Host.Pipe and gives 0.172788. ToString uses the current
            // culture because the value is compared as text.
            Assert.Equal(Math.Round(Math.PI * 55 * 1000 / 1000000.0, 6).ToString(), collect.parametersForSetDictionary["Площадь"]);
            Assert.Equal("", Host.MagiCAD.getPartAttString("1A", "/Part/Product/PV1"));

            // Each line maps a type name to a property after '='. Труба is expected to yield its
            // full property, and a type absent from the file yields -1.
            File.WriteAllText(Path.Combine(Host.Folder, "solmeren_kb.txt"), "Отвод=?ФССЦ-1\nТруба=?ГЭСН16-02-001-01 RVT_Длина'м\n");
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Assert.Equal(0, ABCKBConnector.SOLMERENForm(serializer.Serialize(new Element { Type = "Труба" }), out string property));
            Assert.Equal("?ГЭСН16-02-001-01 RVT_Длина'м", property);
            Assert.Equal(-1, ABCKBConnector.SOLMERENForm(serializer.Serialize(new Element { Type = "Клапан" }), out property));

            Assert.True(Lib.ClearAllUserVar("1A"));
            Assert.Equal(";;;;", Host.UserVars("1A"));
        }

        [Fact]
        public void Duplicate_CopiesThePropertyToPartsOfTheSameTypeWithEqualCheckedParameters()
        {
            // 1B matches 1A in type and diameter, 1C differs with diameter 65, and 1D has type 69.
            // The property is in UserVar1 of 1A, while ChooseUserVar(1) makes UserVar2 the target.
            Host.Open(Host.Pipe("1A", 50, "<UserVar1>?ГЭСН-1</UserVar1>"), Host.Pipe("1B", 50), Host.Pipe("1C", 65), Host.Part("1D", "5", "69", "<Diameter>50</Diameter>"));
            Host.ChooseUserVar(1);
            Host.Select("1A");
            // Three dialogs in order: the Filter form with Диаметр checked and confirmed, then one
            // answered Yes, then one answered OK.
            Host.Run(() => new CopySOLMEREN().GetElementsForCopy(), form =>
            {
                Filter filter = (Filter)form;
                filter.checkedListBox1.SetItemChecked(filter.checkedListBox1.Items.IndexOf("Диаметр"), true);
                filter.button1.PerformClick();
            }, Host.Press(DialogResult.Yes), Host.Press(DialogResult.OK));
            // Expects the property moved into UserVar2 for 1A and copied there for 1B, with
            // UserVar1 of 1A empty; 1C and 1D stay untouched.
            Assert.Equal(";?ГЭСН-1;;;", Host.UserVars("1A"));
            Assert.Equal(";?ГЭСН-1;;;", Host.UserVars("1B"));
            Assert.Equal(";;;;", Host.UserVars("1C"));
            Assert.Equal(";;;;", Host.UserVars("1D"));

            Host.Select("1C");
            // 1C has no property, so only one OK dialog is expected and nothing changes on 1C or
            // 1B.
            Host.Run(() => new CopySOLMEREN().GetElementsForCopy(), Host.Press(DialogResult.OK));
            Assert.Equal(";;;;", Host.UserVars("1C"));
            Assert.Equal(";?ГЭСН-1;;;", Host.UserVars("1B"));

            // Ошибка при сравнении (у воздуховода 2B нет длины) останавливает дублирование, а не пишет свойство всем.
            Host.Open(Host.Part("2A", "1", "68", "<Shape><ID>0</ID></Shape><Diameter>125</Diameter><Length>1000</Length><UserVar1>?ГЭСН-2</UserVar1>"), Host.Part("2B", "1", "68", "<Shape><ID>0</ID></Shape><Diameter>125</Diameter>"));
            Host.Select("2A");
            // Answer for the Filter form that checks Количество and confirms; reused for both
            // drawings below.
            Action<Form> compareCount = form =>
            {
                Filter filter = (Filter)form;
                filter.checkedListBox1.SetItemChecked(filter.checkedListBox1.Items.IndexOf("Количество"), true);
                filter.button1.PerformClick();
            };
            // Only the filter and one OK are expected here, with no Yes prompt, and 2B must stay
            // empty.
            Host.Run(() => new CopySOLMEREN().GetElementsForCopy(), compareCount, Host.Press(DialogResult.OK));
            Assert.Equal(";;;;", Host.UserVars("2B"));

            // Дублируется свойство АВС (с '?'), а не примечание из другой переменной.
            Host.Open(Host.Part("2A", "1", "68", "<UserVar1>без АВС</UserVar1><UserVar3>?ГЭСН-2</UserVar3>"), Host.Part("2C", "1", "68", "<UserVar1>?ГЭСН-3</UserVar1>"));
            Host.Select("2A");
            // Expects 2C to receive the '?' value from 2A's UserVar3 in UserVar2, while its own
            // UserVar1 value ends up empty.
            Host.Run(() => new CopySOLMEREN().GetElementsForCopy(), compareCount, Host.Press(DialogResult.Yes), Host.Press(DialogResult.OK));
            Assert.Equal(";?ГЭСН-2;;;", Host.UserVars("2C"));
        }

        [Fact]
        public void Delete_ClearsTheUserVarsOfTheSelectedPartsOnly()
        {
            Host.Open(Host.Pipe("1A", 50, "<UserVar1>?А</UserVar1><UserVar2>?Б</UserVar2>"), Host.Pipe("1B", 50, "<UserVar4>?В</UserVar4>"), Host.Pipe("1C", 50, "<UserVar1>?Г</UserVar1>"));
            Host.Select("1A", "1B");
            // One OK answers the job's message, and both selected parts lose all four values.
            Host.Run(SOLMEREN_MCad.DeleteAttributSOLMEREN, Host.Press(DialogResult.OK));
            Assert.Equal(";;;;", Host.UserVars("1A"));
            Assert.Equal(";;;;", Host.UserVars("1B"));
            // 1C is outside the selection, so its UserVar1 remains.
            Assert.Equal("?Г;;;;", Host.UserVars("1C"));

            // Ничего не выбрано: просьба выделить объекты, а не сообщение об удалении.
            string message = null;
            Host.Select();
            Host.Run(SOLMEREN_MCad.DeleteAttributSOLMEREN, form =>
            {
                // Reads the private msgbox_text field by reflection, so this check needs the
                // message form to keep a field with that name.
                message = form.Text + ": " + form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.DialogResult = DialogResult.OK;
            });
            Assert.Equal("SOLMEREN: Необходимо выделить объекты", message);
            Assert.Equal("?Г;;;;", Host.UserVars("1C"));

            // Без открытого чертежа ошибка показывается, а не теряется.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument = null;
            // One OK dialog is expected; if the job threw instead, the exception would pass
            // through Run and fail the test.
            Host.Run(SOLMEREN_MCad.DeleteAttributSOLMEREN, Host.Press(DialogResult.OK));
        }

        [Fact]
        public void Structure_StoresTheSelectedPartsAndViewKeepsThem()
        {
            Host.Open(Host.Pipe("1A", 50), Host.Pipe("1B", 50), Host.Pipe("1C", 50));
            // With nothing selected, one OK dialog is expected and no entry named Сметная
            // структура is stored.
            Host.Run(SmetStructure.ToStructure, Host.Press(DialogResult.OK));
            Assert.Null(SmetStructure.GetExtDictionaryToProject(Host.Document.Database, "Сметная структура"));

            Host.Select("1A", "1B");
            Host.Run(SmetStructure.ToStructure, Host.Press(DialogResult.OK));
            // Expects exactly 1A then 1B, in that order.
            Assert.Equal(new[] { "1A", "1B" }, Lib.GetElementInSmetStructure());
            Host.Run(SmetStructure.ViewStructure, Host.Press(DialogResult.OK));
            // Viewing the structure must leave the stored handles unchanged.
            Assert.Equal(new[] { "1A", "1B" }, Lib.GetElementInSmetStructure());

            // Пустая структура удаляет запись, а не сохраняет пустую строку.
            Assert.True(SmetStructure.SetExtDictionaryToProject(Host.Document.Database, "Сметная структура", string.Empty));
            Assert.Null(SmetStructure.GetExtDictionaryToProject(Host.Document.Database, "Сметная структура"));
        }

        [Fact]
        public void Hide_HidesPartsWithAPropertyOrInTheStructureAndUnhideShowsAll()
        {
            // 1A has a '?' value in UserVar2, 1B a value without '?', and 1C none; only 1C is put
            // in the structure.
            Host.Open(Host.Pipe("1A", 50, "<UserVar2>?ГЭСН-1</UserVar2>"), Host.Pipe("1B", 50, "<UserVar1>без АВС</UserVar1>"), Host.Pipe("1C", 50));
            SmetStructure.SetExtDictionaryToProject(Host.Document.Database, "Сметная структура", string.Format(Structure, "1C"));
            // Called directly rather than through Run because these jobs are expected to show no
            // dialog.
            Hide.HideWithSOLMEREN();
            // Only 1A is expected to be hidden, so a value without '?' does not count.
            Assert.Equal(new[] { "1A" }, Host.Hidden());
            Hide.UnHideWithSOLMEREN();
            Assert.Empty(Host.Hidden());
            Hide.HideSmetStructure();
            Assert.Equal(new[] { "1C" }, Host.Hidden());

            // Структуру, которую нельзя прочитать, плагин называет ошибкой, а не молчит.
            SmetStructure.SetExtDictionaryToProject(Host.Document.Database, "Сметная структура", "Нет сметной структуры для сохранения");
            Host.Run(Hide.HideSmetStructure, Host.Press(DialogResult.OK));
        }

        [Fact]
        public void Export_WritesACodePerPropertyWithParametersFilledAndTheStructure()
        {
            Host.Open(Host.Pipe("19", 50, "<UserVar1>?ГЭСН-3#1</UserVar1>"), Host.Pipe("1A", 50, "<UserVar1>?ГЭСН16-02-001-01 RVT_Длина'м?ФССЦ-1 RVT_Диаметр*</UserVar1>"), Host.Pipe("1B", 50, "<UserVar1>?ГЭСН-2 RVT_Масса'</UserVar1>"), Host.Pipe("1C", 50));
            // The export is expected under TMPDIR, or /tmp when that is unset. Deleting it first
            // lets File.Exists show whether the job wrote it.
            string file = Path.Combine(Environment.GetEnvironmentVariable("TMPDIR") ?? "/tmp", "solmeren.rcfm");
            File.Delete(file);
            // Cancel at the first dialog must leave no file.
            Host.Run(() => new Export().Load(), Host.Press(DialogResult.Cancel));
            Assert.False(File.Exists(file));

            SmetStructure.SetExtDictionaryToProject(Host.Document.Database, "Сметная структура", string.Format(Structure, "1A"));
            // 19 и 1B не выгружаются: вопрос о невыгруженных элементах задается один раз, после всех.
            Host.Run(() => new Export().Load(), Host.Press(DialogResult.Yes), Host.Press(DialogResult.Yes), Host.Press(DialogResult.No), Host.Press(DialogResult.No));
            XDocument export = XDocument.Load(file);
            // Parameters are expected to be filled in while the suffix is kept: RVT_Длина'м
            // becomes 1000'м from the length, and RVT_Диаметр* becomes 50* from the diameter. Only
            // the two codes of 1A are expected, as Item elements with a Code attribute.
            Assert.Equal(new[] { "?ГЭСН16-02-001-01 1000'м", "?ФССЦ-1 50*" }, export.Descendants("Item").Where(i => i.Attribute("Code") != null).Select(i => (string)i.Attribute("Code")));
            // The structure saved above is expected under EstimateInformation, with its single
            // Link to 1A.
            Assert.Equal("1A", (string)export.Root.Element("EstimateInformation").Descendants("Link").Single().Attribute("Value"));

            // Ничего не выбрано: LoadSelect выгружает все элементы и не спрашивает снова.
            File.Delete(file);
            Host.Select();
            Host.Run(() => new Export().LoadSelect(), Host.Press(DialogResult.Yes), Host.Press(DialogResult.No), Host.Press(DialogResult.No));
            Assert.True(File.Exists(file));

            // Код 1B не заполнить (у трубы нет массы): 1B тоже попадает в невыгруженные элементы.
            Host.Select("1A", "1B");
            Host.Run(() => new Export().LoadSelect(), Host.Press(DialogResult.Yes), Host.Press(DialogResult.No), Host.Press(DialogResult.No));

            // Файл, который нельзя записать, и чертеж, который нельзя прочитать, дают сообщение об ошибке.
            File.Delete(file);
            // A directory at the file's path makes writing fail. The finally block removes it even
            // when Run's assertion fails, so File.Delete works on later runs.
            Directory.CreateDirectory(file);
            Host.Select("1A");
            try
            {
                Host.Run(() => new Export().LoadSelect(), Host.Press(DialogResult.Yes), Host.Press(DialogResult.OK));
            }
            finally
            {
                Directory.Delete(file);
            }
            // Without an active document, Load is expected to ask once and then show one error
            // dialog.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument = null;
            Host.Run(() => new Export().Load(), Host.Press(DialogResult.Yes), Host.Press(DialogResult.OK));
        }

        [Fact]
        public void FindCategory_PadsTheSystemAndTypeIds()
        {
            // 1D has neither System nor Type, so its IDs read as empty from the server.
            Host.Open(Host.Part("1A", "5", "68"), Host.Part("1B", "5", "7"), Host.Part("1C", "12", "114"), "<Part Handle=\"1D\"/>");
            // The system ID is padded to 2 digits and the type ID to 3. For example, 5 and 68 give
            // 05068, 5 and 7 give 05007, 12 and 114 give 12114, and missing IDs give 00000.
            Assert.Equal("05068", Lib.GetCatSOLMEREN(Host.MagiCAD, "1A"));
            Assert.Equal("05007", Lib.GetCatSOLMEREN(Host.MagiCAD, "1B"));
            Assert.Equal("12114", Lib.GetCatSOLMEREN(Host.MagiCAD, "1C"));
            Assert.Equal("00000", Lib.GetCatSOLMEREN(Host.MagiCAD, "1D"));
        }
    }
}
