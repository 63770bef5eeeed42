/*
 * Test helpers that build drawings as XML, open them as the active document with the MagiCAD
 * server over the same file, set the implied selection, read back visibility and UserVar values,
 * and answer the dialogs a job shows. Select, Hidden, UserVars and MagiCAD all act on whatever
 * Open last made active, so Open must come first. Run polls the open forms on a WinForms timer
 * while the job runs on the same thread, so answers fire from inside the job's modal dialog loops.
 * All this state is static, and the assembly attribute runs tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using MAGICOMSRVLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CylaTra.Tests
{
    /// <summary>
    /// Играет роль AutoCAD и MagiCAD: открывает чертеж в стендах и отвечает на окна плагина.
    /// </summary>
    static class Host
    {
        /// <summary>
        /// Project section written into every drawing: one pipe series with a size named 50 that
        /// carries a UV1 value.
        /// </summary>
        public const string Project = "<Project><Piping><PipeSerie><Name>Сталь</Name><Size><Name>50</Name><UV1>57x3.5</UV1></Size></PipeSerie></Piping></Project>";

        /// <summary>
        /// Folder of the assembly that holds Lib; the tests write input files such as
        /// solmeren_kb.txt there.
        /// </summary>
        public static string Folder => Path.GetDirectoryName(typeof(Lib).Assembly.Location);

        // Не встраивать: Mono встроил бы Marshal.GetActiveObject в проверку до того, как Host.Open подменит его.
        public static MagiCAD MagiCAD { [MethodImpl(MethodImplOptions.NoInlining)] get => (MagiCAD)Marshal.GetActiveObject("MagiComSrv.MagiCAD"); }

        public static Document Document => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        /// <summary>
        /// Part("1A", "5", "68") gives a part with handle 1A, System/ID 5 and Type/ID 68, and inner
        /// is appended as raw XML as the part's last children.
        /// </summary>
        public static string Part(string handle, string system, string type, string inner = "")
        {
            return $"<Part Handle=\"{handle}\"><System><ID>{system}</ID><Name>Система {system}</Name></System><Type><ID>{type}</ID><Name>Труба</Name></Type>{inner}</Part>";
        }

        public static string Pipe(string handle, int diameter, string userVar = "", string system = "5")
        {
            // A type-68 part with ProductKey PK plus the diameter, inner 45, outer 55 and length
            // 1000. The userVar argument is raw XML such as "<UserVar1>?А</UserVar1>", and system
            // defaults to 5.
            return Part(handle, system, "68", $"<Product><Type><Name>Сталь</Name></Type></Product><ProductKey>PK{diameter}</ProductKey><Diameter>{diameter}<Inner>45</Inner><Outer>55</Outer></Diameter><Length>1000</Length>{userVar}");
        }

        /// <summary>
        /// Открывает чертеж как активный документ и запускает над ним MagiCAD.
        /// </summary>
        public static Document Open(params string[] parts)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<Drawing>" + Project + string.Concat(parts) + "</Drawing>");
            // Empties standard input so that any console prompt gets end of input instead of
            // waiting; Editor.GetSelection without an implied selection then returns a cancelled
            // result.
            Console.SetIn(new StringReader(string.Empty));
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Open(path);
            MagiCADServer.Start(path);
            return document;
        }

        public static void Select(params string[] handles)
        {
            // Handles are parsed as hexadecimal, as in the editor's prompt, and Select() with no
            // handles sets an empty selection.
            Document.Editor.SetImpliedSelection(handles.Select(h => new ObjectId(new IntPtr(Convert.ToInt64(h, 16)))).ToArray());
        }

        public static IEnumerable<string> Hidden()
        {
            using (Transaction transaction = Document.Database.TransactionManager.StartTransaction())
            {
                // The list is built with ToList inside the using block, so every GetObject call
                // runs before the transaction is disposed.
                return Document.Editor.SelectAll().Value.GetObjectIds()
                    .Where(id => !((Entity)transaction.GetObject(id, OpenMode.ForRead)).Visible)
                    .Select(id => id.Handle.ToString()).ToList();
            }
        }

        public static string UserVars(string handle)
        {
            // Puts a ';' after each of UserVar1 to UserVar4, and a missing field reads as empty. A
            // part with no values gives ";;;;", and one with only UserVar2=X gives ";X;;;".
            return string.Concat(Enumerable.Range(1, 4).Select(i => MagiCAD.getPartAttString(handle, "/Part/UserVar" + i) + ";"));
        }

        public static Action<Form> Press(DialogResult result)
        {
            // Setting DialogResult on a modal form closes it with that result.
            return form => form.DialogResult = result;
        }

        /// <summary>
        /// Выполняет работу и отвечает на ее окна по очереди; лишнее окно закрывается, и проверка не проходит.
        /// </summary>
        public static void Run(Action job, params Action<Form>[] answers)
        {
            int shown = 0;
            Form last = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Copies OpenForms before taking the last, most recently opened form. The form
                // answered last is skipped on later ticks, so each dialog gets exactly one answer.
                Form form = new List<Form>(System.Windows.Forms.Application.OpenForms.Cast<Form>()).LastOrDefault();
                if (form == null || form == last)
                    return;
                last = form;
                // Answers are used strictly in the order the dialogs appear. A dialog beyond them
                // is closed but still counted, which makes the final assertion fail.
                if (shown < answers.Length)
                    answers[shown](form);
                else
                    form.Close();
                shown++;
            };
            timer.Start();
            try
            {
                job();
            }
            finally
            {
                // Disposed even when the job throws, so no ticks reach the next test.
                timer.Dispose();
            }
            // Fewer dialogs than answers fail here too: with two answers and one dialog, shown is
            // 1.
            Assert.Equal(answers.Length, shown);
        }

        /// <summary>
        /// Настройки: выбрать пользовательскую переменную для свойства АВС.
        /// </summary>
        public static void ChooseUserVar(int index)
        {
            // Single throws unless the dialog holds exactly one ComboBox and one Button. Index 0
            // to 3 maps to UserVar1 to UserVar4, and the click saves the choice and closes the
            // dialog.
            Run(() => new UserVarSetting().ShowDialog(), form =>
            {
                form.Controls.OfType<ComboBox>().Single().SelectedIndex = index;
                form.Controls.OfType<Button>().Single().PerformClick();
            });
        }
    }
}
