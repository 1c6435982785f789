// Stand-in for the servers the supervisor talks to, which can't be had here: the light installer's
// download server, Sentry, Google's token endpoint and BigQuery, in one HttpListener on port 80.
// It prints a line for each request and keeps each body it takes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public class StubServer
    {
        private const string JwtBearerGrant = "urn:ietf:params:oauth:grant-type:jwt-bearer";
        private static readonly Regex SentryStore = new Regex("^/api/[^/]+/store/$");
        private static readonly Regex InsertAll = new Regex("/projects/[^/]+/datasets/[^/]+/tables/[^/]+/insertAll$");

        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly string servedFolder;
        private readonly string keptFolder;
        private int kept;

        /// <summary>
        /// Serves the files of servedFolder and keeps the bodies in keptFolder.
        /// </summary>
        public StubServer(string servedFolder, string keptFolder)
        {
            this.servedFolder = servedFolder;
            this.keptFolder = Directory.CreateDirectory(keptFolder).FullName;
            listener.Prefixes.Add("http://*:80/");
        }

        public static void Main(string[] args)
        {
            new StubServer(args[0], args[1]).Start();
            Console.WriteLine("Listening on http://localhost:80/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    Handle(listener.GetContext());
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            var status = 404;
            var answer = new JObject();
            try
            {
                if (request.HttpMethod == "GET")
                {
                    var file = Path.Combine(servedFolder, Path.GetFileName(path));
                    status = File.Exists(file) ? Respond(context, 200, File.ReadAllBytes(file)) : 404;
                }
                else
                {
                    var json = JObject.Parse(body);
                    var kind = "";
                    if (SentryStore.IsMatch(path))
                    {
                        kind = "sentry";
                        status = (request.Headers["X-Sentry-Auth"] ?? "").Contains("sentry_key=") ? 200 : 403;
                        answer["id"] = json["event_id"];
                    }
                    else if (path.EndsWith("/token"))
                    {
                        kind = "token";
                        var assertion = ((string)json["assertion"] ?? "").Split('.');
                        status = (string)json["grant_type"] == JwtBearerGrant && assertion.Length == 3 ? 200 : 400;
                        answer["access_token"] = status == 200 ? NewToken() : null;
                        answer["token_type"] = "Bearer";
                        answer["expires_in"] = 3600;
                    }
                    else if (InsertAll.IsMatch(path))
                    {
                        kind = "insertAll";
                        var authorization = request.Headers["Authorization"] ?? "";
                        status = authorization.StartsWith("Bearer ") && IsIssued(authorization.Substring(7)) ? 200 : 401;
                        answer["kind"] = "bigquery#tableDataInsertAllResponse";
                    }

                    if (status == 200)
                    {
                        var name = Interlocked.Increment(ref kept).ToString("000") + "-" + kind + ".json";
                        File.WriteAllText(Path.Combine(keptFolder, name), body);
                    }
                }
            }
            catch (Exception e)
            {
                status = 400;
                Console.WriteLine(e.Message);
            }

            Console.WriteLine(request.HttpMethod + " " + path + " " + status);
            if (request.HttpMethod != "GET" || status != 200)
            {
                Respond(context, status, Encoding.UTF8.GetBytes(status == 200 ? answer.ToString() : ""));
            }
        }

        private string NewToken()
        {
            var token = Guid.NewGuid().ToString("n");
            lock (tokens)
            {
                tokens.Add(token);
            }
            return token;
        }

        private bool IsIssued(string token)
        {
            lock (tokens)
            {
                return tokens.Contains(token);
            }
        }

        private static int Respond(HttpListenerContext context, int status, byte[] content)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(content, 0, content.Length);
            context.Response.Close();
            return status;
        }
    }
}
