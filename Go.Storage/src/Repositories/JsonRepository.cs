/*
 * Keeps many named values as one JSON object stored under a single entry of an inner repository.
 * The object is loaded on first use and kept in memory; each Save rewrites the whole object.
 */
using System;
using System.Collections.Generic;
using log4net;
using Newtonsoft.Json;

namespace Go.Storage.Repositories
{
    public class JsonRepository : IRepository
    {
        private readonly string repositoryName;
        private readonly IRepository repository;
        private static readonly ILog Log = LogManager.GetLogger(typeof(JsonRepository));
        private Dictionary<string, string> data;

        public JsonRepository(string repositoryName, IRepository repository)
        {
            this.repositoryName = repositoryName;
            this.repository = repository;
        }

        public string GetStringValue(string name)
        {
            return Data.TryGetValue(name, out var value) ? value : string.Empty;
        }

        public void Save(string name, string value)
        {
            Data[name] = value;
            // Example: saving "a"="1" into an empty store writes {"a":"1"} to the inner repository
            // under repositoryName.
            repository.Save(repositoryName, JsonConvert.SerializeObject(Data));
        }

        /// <summary>
        /// Loaded at most once; later changes made to the inner repository by other code are not
        /// seen.
        /// </summary>
        private Dictionary<string, string> Data => data ?? (data = LoadData());

        private Dictionary<string, string> LoadData()
        {
            try
            {
                // An empty string from the inner repository deserializes to null, so a missing
                // store starts as an empty dictionary.
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(repository.GetStringValue(repositoryName))
                    ?? new Dictionary<string, string>();
            }
            catch (Exception e)
            {
                Log.Warn("Could not deserialize json data", e);
                return new Dictionary<string, string>();
            }
        }
    }
}
