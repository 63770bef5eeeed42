// Stand-in for AutoCAD's managed API (Autodesk.AutoCAD.ApplicationServices): the open document and system variables.
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }

        /// <summary>
        /// Открывает чертеж (XML-файл стенда) и делает его активным документом.
        /// </summary>
        public Document Open(string fileName)
        {
            return MdiActiveDocument = new Document(new Database(fileName));
        }
    }

    public class Document
    {
        public Database Database { get; }
        public Editor Editor { get; }

        internal Document(Database database)
        {
            Database = database;
            Editor = new Editor(database);
        }

        /// <summary>
        /// The lock returned here does nothing on Dispose, while AutoCAD's LockDocument holds the
        /// document until the lock is disposed.
        /// </summary>
        public DocumentLock LockDocument()
        {
            return new DocumentLock();
        }

        /// <summary>
        /// Выполняет команды, которые посылает плагин: скрыть выбранные объекты и показать все. Как в AutoCAD,
        /// команда выполняется, только если строка кончается пробелом или переводом строки.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            // Runs the command at once, inside this call, while AutoCAD queues the string and runs
            // it after the current command returns.
            if (!command.EndsWith(" ") && !command.EndsWith("\n"))
                return;
            switch (command.Trim().ToLowerInvariant())
            {
                case "_hideobjects":
                    foreach (ObjectId id in Editor.ImpliedSelection)
                        ((Entity)Database.GetObject(id)).Visible = false;
                    break;
                case "_unhide":
                    foreach (Entity entity in Database.Objects.OfType<Entity>())
                        entity.Visible = true;
                    break;
                default:
                    throw new Runtime.Exception("Неизвестная команда: " + command);
            }
        }
    }

    public class DocumentLock : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class SystemVariableChangedEventArgs : EventArgs
    {
        public string Name { get; }

        public SystemVariableChangedEventArgs(string name)
        {
            Name = name;
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static event EventHandler<SystemVariableChangedEventArgs> SystemVariableChanged;

        /// <summary>
        /// Only raises the event and stores nothing, while AutoCAD sets the variable.
        /// </summary>
        public static void SetSystemVariable(string name, object value)
        {
            SystemVariableChanged?.Invoke(null, new SystemVariableChangedEventArgs(name));
        }
    }
}
