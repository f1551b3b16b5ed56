// Stand-in for the Parse SDK: a saved ParseObject is kept in an in-process store.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        // Every object saved in this process, in the order of their first save.
        public static readonly List<ParseObject> SavedObjects = new List<ParseObject>();

        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ParseObject(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public Task SaveAsync()
        {
            lock (SavedObjects)
            {
                if (!SavedObjects.Contains(this))
                {
                    SavedObjects.Add(this);
                }
            }
            return Task.CompletedTask;
        }
    }

    public class ParseException : Exception
    {
        public enum ErrorCode
        {
            ObjectNotFound = 101
        }

        public ParseException(ErrorCode code, string message) : base(message)
        {
            Code = code;
        }

        public ErrorCode Code { get; private set; }
    }
}
