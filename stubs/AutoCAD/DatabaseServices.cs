// Stand-in for AutoCAD's managed API (Autodesk.AutoCAD.DatabaseServices): a drawing is an XML file
// <Drawing><Project>…</Project><Part Handle="1A">…</Part>…</Drawing>, each Part an entity.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Win32;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Database
    {
        private readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        private long nextHandle = 1;

        public ObjectId NamedObjectsDictionaryId { get; }
        public TransactionManager TransactionManager { get; }

        internal Database(string fileName)
        {
            foreach (XElement part in XDocument.Load(fileName).Root.Elements("Part"))
                Add(new Entity(), Convert.ToInt64((string)part.Attribute("Handle"), 16));
            NamedObjectsDictionaryId = Add(new DBDictionary(this));
            TransactionManager = new TransactionManager(this);
        }

        internal IEnumerable<DBObject> Objects => objects.Values;

        internal ObjectId Add(DBObject dbObject, long handle)
        {
            dbObject.Handle = new Handle(handle);
            objects[handle] = dbObject;
            nextHandle = Math.Max(nextHandle, handle + 1);
            return dbObject.ObjectId;
        }

        internal ObjectId Add(DBObject dbObject)
        {
            return Add(dbObject, nextHandle);
        }

        internal DBObject GetObject(ObjectId id)
        {
            if (!objects.TryGetValue(id.Handle.Value, out DBObject dbObject))
                throw new Runtime.Exception("eUnknownHandle");
            return dbObject;
        }
    }

    public class TransactionManager
    {
        private readonly Database database;

        internal TransactionManager(Database database)
        {
            this.database = database;
        }

        public Transaction StartTransaction()
        {
            return new Transaction(database);
        }
    }

    public enum OpenMode
    {
        ForRead,
        ForWrite
    }

    public class Transaction : IDisposable
    {
        private readonly Database database;

        internal Transaction(Database database)
        {
            this.database = database;
        }

        /// <summary>
        /// The open mode is ignored in this stub, so an object got ForRead can still be changed,
        /// whereas AutoCAD throws when an object opened for read is modified.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return database.GetObject(id);
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
        }

        /// <summary>
        /// Commit does nothing here and Dispose rolls nothing back, so changes stay even without
        /// Commit; in AutoCAD, disposing an uncommitted transaction aborts it and undoes them.
        /// </summary>
        public void Commit()
        {
        }

        public void Dispose()
        {
        }
    }

    public struct Handle
    {
        public long Value { get; }

        public Handle(long value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString("X");
        }
    }

    public struct ObjectId
    {
        private readonly IntPtr id;

        public ObjectId(IntPtr id)
        {
            this.id = id;
        }

        public Handle Handle => new Handle(id.ToInt64());
    }

    public class DBObject
    {
        public Handle Handle { get; internal set; }
        public ObjectId ObjectId => new ObjectId(new IntPtr(Handle.Value));
    }

    public class Entity : DBObject
    {
        public bool Visible { get; set; } = true;
    }

    public class DBDictionary : DBObject
    {
        private readonly Database database;
        private readonly Dictionary<string, ObjectId> entries = new Dictionary<string, ObjectId>();

        internal DBDictionary(Database database)
        {
            this.database = database;
        }

        public bool Contains(string key)
        {
            return entries.ContainsKey(key);
        }

        public ObjectId SetAt(string key, DBObject newValue)
        {
            return entries[key] = database.Add(newValue);
        }

        public ObjectId GetAt(string key)
        {
            return entries[key];
        }

        public void Remove(string key)
        {
            entries.Remove(key);
        }
    }

    public class Xrecord : DBObject
    {
        public ResultBuffer Data { get; set; }
    }

    public enum DxfCode
    {
        ExtendedDataAsciiString = 1000
    }

    public struct TypedValue
    {
        public short TypeCode { get; }
        public object Value { get; }

        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }
    }

    public class ResultBuffer
    {
        private readonly TypedValue[] values;

        public ResultBuffer(params TypedValue[] values)
        {
            this.values = values;
        }

        public TypedValue[] AsArray()
        {
            return values;
        }
    }

    public class HostApplicationServices
    {
        /// <summary>
        /// Установленный AutoCAD: его ключ продукта с разделом Applications.
        /// </summary>
        public static HostApplicationServices Current { get; } = new HostApplicationServices();

        /// <summary>
        /// This stub gives a fixed key whatever is installed, unlike AutoCAD, which gives the key
        /// of the running product.
        /// </summary>
        public string MachineRegistryProductRootKey => @"Software\Autodesk\AutoCAD\R24.2\ACAD-6101:409";

        private HostApplicationServices()
        {
            Registry.CurrentUser.CreateSubKey(MachineRegistryProductRootKey + @"\Applications").Close();
        }
    }
}
