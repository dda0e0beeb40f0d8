// Stand-in for the company's servers, which are not here: one small HTTP server bound to
// 127.0.0.1 that serves the update files and the web application's pages from a folder.
// Usage: mono StubServer.exe <port> <folder>
using System;
using System.IO;
using System.Net;
using System.Text;

namespace StubServer
{
    public static class Server
    {
        static string root;

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            root = Path.GetFullPath(args[1]);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("serving " + root + " on 127.0.0.1:" + port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        static void Handle(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
            string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
            if (!file.StartsWith(root) || !File.Exists(file))
            {
                context.Response.StatusCode = 404;
                return;
            }
            Send(context.Response, File.ReadAllBytes(file), file.EndsWith(".html") ? "text/html; charset=utf-8" : "application/octet-stream");
        }

        static void Send(HttpListenerResponse response, byte[] body, string contentType)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        static void Send(HttpListenerResponse response, string text, string contentType)
        {
            Send(response, Encoding.UTF8.GetBytes(text), contentType);
        }
    }
}
