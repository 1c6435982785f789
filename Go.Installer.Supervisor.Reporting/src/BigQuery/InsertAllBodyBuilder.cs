/*
 * Assembles the JSON body of a BigQuery insertAll request. Option flags go straight into the root
 * object when they are set. Rows are gathered separately, each wrapped as {"json": ...}, and
 * attached under "rows" only when Build runs.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Go.Installer.Supervisor.Reporting.BigQuery
{
    public class InsertAllBodyBuilder
    {
        private readonly JObject json = new JObject();
        private readonly JArray rows = new JArray();

        internal string Build()
        {
            // Leaves out "rows" when none were added. A second call with rows present adds "rows"
            // again, and JObject rejects a duplicate key.
            if (rows.HasValues) Add("rows", rows);
            return json.ToString();
        }

        internal InsertAllBodyBuilder IgnoreUnknownValues(bool value)
        {
            Add(InsertAllProperties.Body.IgnoreUnknownValues, value);
            return this;
        }

        internal InsertAllBodyBuilder SkipInvalidRows(bool value)
        {
            // Each option can be set only once, because JObject rejects a repeated key in the same
            // way.
            json.Add(InsertAllProperties.Body.SkipInvalidRows, value);
            return this;
        }

        internal InsertAllBodyBuilder AddRow<T>(T value)
        {
            // JObject.FromObject is used, so the value must serialize to a JSON object, not a
            // scalar or array.
            var row = new JProperty("json", JObject.FromObject(value));
            rows.Add(new JObject(row));
            return this;
        }

        internal InsertAllBodyBuilder AddRows<T>(IEnumerable<T> values)
        {
            foreach (var value in values)
            {
                this.AddRow(value);
            }

            return this;
        }

        private void Add(string key, object value)
        {
            json.Add(new JProperty(key, value));
        }
    }
}
