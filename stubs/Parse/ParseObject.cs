// Stands in for the Parse backend client: objects are read from local JSON files, <dir>/<className>/<objectId>.json
// holding {"key": value}, where <dir> is the environment variable GAME_PARSE_DIR. No setting, folder or file: the
// query's task ends with a null object.
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
    public class ParseObject
    {
        private readonly JObject data;

        internal ParseObject(JObject data)
        {
            this.data = data;
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        public T Get<T>(string key)
        {
            return data[key].ToObject<T>();
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        private readonly string className;

        internal ParseQuery(string className)
        {
            this.className = className;
        }

        public Task<T> GetAsync(string objectId)
        {
            var dir = Environment.GetEnvironmentVariable("GAME_PARSE_DIR");
            var path = dir == null ? null : Path.Combine(dir, className, objectId + ".json");
            if (path == null || !File.Exists(path))
                return Task.FromResult<T>(null);
            return Task.FromResult((T)new ParseObject(JObject.Parse(File.ReadAllText(path))));
        }
    }
}
