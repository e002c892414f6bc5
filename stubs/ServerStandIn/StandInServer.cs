// Stand-in for the vendor's servers (licence, trial, update, remote settings, analytics, newsletter, log and crash
// uploads), which can't be had. One local HTTP listener bound to 127.0.0.1. The licence and trial servers ALWAYS refuse;
// update checks, the installer and remote settings are answered from its own data file (standin-data.json in its data
// folder); every other POST is written to a file under <data folder>/posts and answered 200.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public sealed class StandInServer : IDisposable
    {
        private const string DataFileName = "standin-data.json";
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _dataFolder;
        private int _postCount;

        public StandInServer(int port, string dataFolder)
        {
            _dataFolder = dataFolder;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        /// <summary>
        /// Method and route of every request answered so far, e.g. "POST license/activate".
        /// </summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (_listener.IsListening)
                _listener.Stop();
        }

        public void Dispose()
        {
            Stop();
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var route = request.Url.AbsolutePath.Trim('/');
            string body;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
                body = reader.ReadToEnd();
            Requests.Enqueue(request.HttpMethod + " " + route);
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery);

            var status = 200;
            var type = "application/json";
            byte[] answer;
            try
            {
                switch (route)
                {
                    case "license/activate":
                    case "license/unbind":
                    case "license/check":
                        // The licence server knows no key.
                        status = 403;
                        answer = Text("{\"result\":\"NO_LICENSE\"}");
                        break;
                    case "trial/register":
                    case "trial/validate":
                        status = 403;
                        answer = Text("{\"success\":false,\"data\":null}");
                        break;
                    case "update/check":
                        answer = Text(UpdateAnswer(request).ToString());
                        break;
                    case "update/installer":
                        var installer = Path.Combine(_dataFolder, (string)ReadData()["installerFile"] ?? DataFileName + ".none");
                        type = "application/octet-stream";
                        if (File.Exists(installer))
                        {
                            answer = File.ReadAllBytes(installer);
                        }
                        else
                        {
                            status = 404;
                            answer = Text("No installer");
                        }
                        break;
                    case "settings/remote":
                        answer = Text((ReadData()["remoteSettings"] ?? new JObject()).ToString());
                        break;
                    default:
                        type = "text/plain";
                        if (request.HttpMethod == "POST")
                        {
                            WritePost(route, body);
                            answer = Text("OK");
                        }
                        else
                        {
                            status = 404;
                            answer = Text("Not found");
                        }
                        break;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is Newtonsoft.Json.JsonException)
            {
                status = 500;
                type = "text/plain";
                answer = Text(e.Message);
            }

            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
            catch (HttpListenerException)
            {
                // The caller went away.
            }
        }

        /// <summary>
        /// The data file's update, with "isUpdateAvailable" set when its version is newer than the one asked about.
        /// </summary>
        private JObject UpdateAnswer(HttpListenerRequest request)
        {
            var update = ReadData()["update"] as JObject ?? new JObject();
            Version offered, asked;
            update["isUpdateAvailable"] = Version.TryParse((string)update["version"], out offered)
                                          && Version.TryParse(request.QueryString["version"], out asked)
                                          && offered > asked;
            update["installerUrl"] = "http://" + request.Url.Authority + "/update/installer";
            return update;
        }

        private JObject ReadData()
        {
            var file = Path.Combine(_dataFolder, DataFileName);
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        private void WritePost(string route, string body)
        {
            var folder = Path.Combine(_dataFolder, "posts", route.Replace('/', '_'));
            Directory.CreateDirectory(folder);
            var name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Interlocked.Increment(ref _postCount) + ".txt";
            File.WriteAllText(Path.Combine(folder, name), body);
        }

        private static byte[] Text(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }
    }
}
