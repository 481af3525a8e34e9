// Stand-in for the Realm package (Realms): a local database kept as a JSON file in the personal
// folder. Every instance opened on the same file shares one set of live (managed) objects, so a
// change made to them inside a write is kept; a write is saved to the file when it commits and
// read back in a later run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Realms
{
    public class RealmConfiguration
    {
        public ulong SchemaVersion { get; set; }

        internal string DatabaseName { get; } = "default.realm.json";
    }

    /// <summary>
    /// A Realm instance is tied to the thread that opened it and cannot be used after it is
    /// disposed. This stub's instance is only a handle on the shared store, so it works on any
    /// thread and keeps working after Dispose.
    /// </summary>
    public class Realm : IDisposable
    {
        readonly RealmStore _store;

        Realm(RealmStore store)
        {
            _store = store;
        }

        public static Realm GetInstance(RealmConfiguration config)
        {
            // The personal folder ($HOME/Documents on Linux) is made when it is missing.
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), config.DatabaseName);
            return new Realm(RealmStore.Open(path, config.SchemaVersion));
        }

        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (_store)
            {
                // Realm returns live results that update as objects are added or removed. This
                // stub returns a snapshot list taken at the call, so an object added later does
                // not appear in a queryable already obtained.
                return _store.Objects(typeof(T)).Cast<T>().ToList().AsQueryable();
            }
        }

        public void Add(RealmObject obj)
        {
            _store.Add(obj);
        }

        public void Write(Action action)
        {
            using (var transaction = BeginWrite())
            {
                action();
                transaction.Commit();
            }
        }

        public Transaction BeginWrite()
        {
            return new Transaction(_store);
        }

        /// <summary>
        /// Closes this instance. The store keeps no file open between calls, so nothing is held.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Commit saves the changes; disposing ends the write.
    /// </summary>
    public class Transaction : IDisposable
    {
        readonly RealmStore _store;
        bool _finished;

        internal Transaction(RealmStore store)
        {
            _store = store;
            _store.BeginWrite();
        }

        public void Commit()
        {
            if (_finished)
            {
                throw new InvalidOperationException("The transaction has already ended.");
            }
            _finished = true;
            _store.EndWrite(true);
        }

        public void Dispose()
        {
            if (!_finished)
            {
                _finished = true;
                // Here, ending without Commit only skips the save. Changes already made to the
                // live objects stay in memory and are written by the next commit that succeeds.
                // Realm instead rolls such changes back.
                _store.EndWrite(false);
            }
        }
    }

    internal class RealmStore
    {
        static readonly Dictionary<string, RealmStore> Stores = new Dictionary<string, RealmStore>();

        readonly string _path;
        readonly SemaphoreSlim _writeGate = new SemaphoreSlim(1, 1);
        // Rows of classes nobody has asked for yet, as read from the file.
        readonly Dictionary<string, JArray> _unread = new Dictionary<string, JArray>();
        Dictionary<string, List<RealmObject>> _objects = new Dictionary<string, List<RealmObject>>();
        ulong _schemaVersion;
        string _fileStamp;
        bool _inWrite;
        int _writerThread;

        RealmStore(string path)
        {
            _path = path;
        }

        public static RealmStore Open(string path, ulong schemaVersion)
        {
            RealmStore store;
            lock (Stores)
            {
                if (!Stores.TryGetValue(path, out store))
                {
                    store = new RealmStore(path);
                    Stores[path] = store;
                }
            }
            lock (store)
            {
                // Read the file again when it was changed or removed by someone else.
                if (!store._inWrite && (store._fileStamp == null || store._fileStamp != FileStamp(path)))
                {
                    store.Load();
                }
                if (schemaVersion < store._schemaVersion)
                {
                    throw new InvalidOperationException(path + " has schema version " + store._schemaVersion + " and cannot be opened with the older version " + schemaVersion + ".");
                }
                if (schemaVersion > store._schemaVersion)
                {
                    store._schemaVersion = schemaVersion;
                    if (File.Exists(path) && !store._inWrite)
                    {
                        store.Save();
                    }
                }
            }
            return store;
        }

        public List<RealmObject> Objects(Type type)
        {
            if (!_objects.TryGetValue(type.FullName, out List<RealmObject> list))
            {
                list = new List<RealmObject>();
                if (_unread.TryGetValue(type.FullName, out JArray rows))
                {
                    foreach (JObject row in rows)
                    {
                        list.Add(ObjectJson.Read(type, row));
                    }
                }
                _objects[type.FullName] = list;
            }
            return list;
        }

        public void Add(RealmObject obj)
        {
            lock (this)
            {
                if (!_inWrite)
                {
                    throw new InvalidOperationException("Objects can only be added inside a write transaction.");
                }
                var list = Objects(obj.GetType());
                if (!list.Contains(obj))
                {
                    list.Add(obj);
                }
            }
        }

        public void BeginWrite()
        {
            lock (this)
            {
                if (_inWrite && _writerThread == Environment.CurrentManagedThreadId)
                {
                    throw new InvalidOperationException("A write transaction is already in progress on this thread.");
                }
            }
            _writeGate.Wait();
            lock (this)
            {
                _inWrite = true;
                _writerThread = Environment.CurrentManagedThreadId;
            }
        }

        public void EndWrite(bool commit)
        {
            lock (this)
            {
                try
                {
                    if (commit)
                    {
                        Save();
                    }
                }
                finally
                {
                    _inWrite = false;
                    _writerThread = 0;
                    _writeGate.Release();
                }
            }
        }

        void Load()
        {
            _objects = new Dictionary<string, List<RealmObject>>();
            _unread.Clear();
            _schemaVersion = 0;
            if (File.Exists(_path))
            {
                var root = JObject.Parse(File.ReadAllText(_path));
                _schemaVersion = (ulong)root["SchemaVersion"];
                foreach (var entry in ((JObject)root["Objects"]).Properties())
                {
                    _unread[entry.Name] = (JArray)entry.Value;
                }
            }
            _fileStamp = FileStamp(_path);
        }

        void Save()
        {
            var objects = new JObject();
            foreach (var entry in _unread.Where(entry => !_objects.ContainsKey(entry.Key)))
            {
                objects[entry.Key] = entry.Value;
            }
            foreach (var entry in _objects)
            {
                objects[entry.Key] = new JArray(entry.Value.Select(ObjectJson.Write));
            }
            var root = new JObject
            {
                ["SchemaVersion"] = _schemaVersion,
                ["Objects"] = objects
            };

            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            var temporary = _path + ".tmp";
            File.WriteAllText(temporary, root.ToString());
            if (File.Exists(_path))
            {
                File.Replace(temporary, _path, null);
            }
            else
            {
                File.Move(temporary, _path);
            }
            _fileStamp = FileStamp(_path);
        }

        static string FileStamp(string path)
        {
            var info = new FileInfo(path);
            return info.Exists ? info.Length + "@" + info.LastWriteTimeUtc.Ticks : "none";
        }
    }
}
