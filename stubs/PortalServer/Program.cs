// A stand-in for the trade portal's sign-in (POST /api-login), bound to 127.0.0.1, so that the
// app can sign in on this machine; the users are those of users.txt.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace PortalServer
{
    public static class Portal
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 1 && args[0] == "--port" ? int.Parse(args[1]) : 5080;
            Start(port, Path.Combine(AppContext.BaseDirectory, "users.txt"), Console.Out);
            Console.WriteLine("portal listening on http://127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// Answers on its own thread until the listener is stopped; each request and its answer is
        /// written to the log.
        /// </summary>
        public static HttpListener Start(int port, string usersFile, TextWriter log)
        {
            var users = File.ReadAllLines(usersFile).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(u => u.Length == 3).ToList();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    var (status, answer) = Answer(context.Request.HttpMethod, context.Request.Url.AbsolutePath, body, users.Select(u => (u[0], u[1], u[2])).ToArray());
                    lock (log)
                    {
                        log.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body + " -> " + status + " " + answer);
                        log.Flush();
                    }
                    context.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes);
                    context.Response.Close();
                }
            });
            return listener;
        }

        /// <summary>
        /// A pair that matches a user gives 200 with the user's id; a wrong pair 401; a body that
        /// is not the app's JSON 400.
        /// </summary>
        static (int, string) Answer(string method, string path, string body, (string Name, string Password, string Id)[] users)
        {
            if (method != "POST" || path != "/api-login")
            {
                return (404, "");
            }
            string name, password;
            try
            {
                var json = JsonDocument.Parse(body).RootElement;
                name = json.GetProperty("username").GetString();
                password = json.GetProperty("password").GetString();
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is System.Collections.Generic.KeyNotFoundException)
            {
                return (400, "");
            }
            var user = users.FirstOrDefault(u => u.Name == name && u.Password == password);
            return user.Id == null ? (401, "") : (200, JsonSerializer.Serialize(new { UserId = user.Id }));
        }
    }
}
