// Stand-in for the game's settings and stats server: request handling, hostable in-process on a loopback port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer {
    public class Server {
        readonly string settingsPath;
        readonly Dictionary<string, int> counts = new Dictionary<string, int>();
        HttpListener listener;
        public Action<string> log = Console.WriteLine;   // each stats line

        public Server(string settingsPath) { this.settingsPath = settingsPath; }

        // prefix like "http://127.0.0.1:8080/"
        public void Start(string prefix) {
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start(listener);
        }

        public void Stop() { listener.Close(); }

        void Loop(object state) {
            HttpListener l = (HttpListener)state;
            while (true) {
                HttpListenerContext context;
                try { context = l.GetContext(); } catch (Exception) { return; }   // closed
                try { Handle(context); } catch (Exception e) {
                    Console.Error.WriteLine("error " + e.Message);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        // GET /<game>/settings?version=N -> settings text; GET /<game>/stats?event=NAME -> ok; else 404
        void Handle(HttpListenerContext context) {
            HttpListenerRequest request = context.Request;
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            string kind = request.HttpMethod == "GET" && path.Length == 2 ? path[1] : "";
            string name = request.QueryString["event"];
            int status = 200;
            string body;
            if (kind == "settings") {
                body = File.ReadAllText(settingsPath);
            } else if (kind == "stats" && !string.IsNullOrEmpty(name)) {
                int count;
                lock (counts) {
                    counts.TryGetValue(path[0] + "/" + name, out count);
                    counts[path[0] + "/" + name] = ++count;
                }
                log("stats " + path[0] + " " + name + " (count " + count + ")");
                body = "ok";
            } else {
                status = 404;
                body = "not found";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
