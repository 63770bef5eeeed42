// Stand-in for AutoCAD's managed API (Autodesk.AutoCAD.EditorInput): the command line is the console.
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        private readonly Database database;

        internal Editor(Database database)
        {
            this.database = database;
        }

        /// <summary>
        /// Набор предварительного выбора (PICKFIRST).
        /// </summary>
        internal ObjectId[] ImpliedSelection { get; private set; } = new ObjectId[0];

        public void SetImpliedSelection(ObjectId[] selectedObjects)
        {
            ImpliedSelection = selectedObjects;
        }

        public PromptSelectionResult GetSelection()
        {
            if (ImpliedSelection.Length > 0)
                return new PromptSelectionResult(new SelectionSet(ImpliedSelection));
            ObjectId[] ids = ReadHandles("Выберите объекты (дескрипторы через пробел): ");
            return new PromptSelectionResult(ids.Length == 0 ? null : new SelectionSet(ids));
        }

        /// <summary>
        /// Has no Status, and an empty answer gives a default ObjectId; AutoCAD's
        /// PromptEntityResult reports a status such as Cancel.
        /// </summary>
        public PromptEntityResult GetEntity(string message)
        {
            return new PromptEntityResult(ReadHandles(message + ": ").FirstOrDefault());
        }

        public PromptSelectionResult SelectAll()
        {
            return new PromptSelectionResult(new SelectionSet(database.Objects.OfType<Entity>().Select(e => e.ObjectId).ToArray()));
        }

        /// <summary>
        /// Appends a newline, while AutoCAD's WriteMessage prints the text exactly as given.
        /// </summary>
        public void WriteMessage(string message)
        {
            Console.WriteLine(message);
        }

        private static ObjectId[] ReadHandles(string prompt)
        {
            Console.Write(prompt);
            string answer = Console.ReadLine() ?? string.Empty;
            return answer.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(h => new ObjectId(new IntPtr(Convert.ToInt64(h, 16)))).ToArray();
        }
    }

    public class SelectionSet
    {
        private readonly ObjectId[] ids;

        internal SelectionSet(ObjectId[] ids)
        {
            this.ids = ids;
        }

        public ObjectId[] GetObjectIds()
        {
            return ids;
        }
    }

    public enum PromptStatus
    {
        OK,
        Cancel
    }

    public class PromptSelectionResult
    {
        /// <summary>
        /// Пустой ответ в командной строке — отмененный запрос: набора нет.
        /// </summary>
        public PromptStatus Status => Value == null ? PromptStatus.Cancel : PromptStatus.OK;
        public SelectionSet Value { get; }

        internal PromptSelectionResult(SelectionSet value)
        {
            Value = value;
        }
    }

    public class PromptEntityResult
    {
        public ObjectId ObjectId { get; }

        internal PromptEntityResult(ObjectId objectId)
        {
            ObjectId = objectId;
        }
    }
}
