// Stand-in for the company's servers, which are not here: one small HTTP server bound to
// 127.0.0.1. It serves the update files and the web application's pages from a folder, the
// print-settings service under /print/ (rows kept per MAC while it runs, paper types from
// printtypes.json), the HTML-to-PDF service (the renderer is not rebuilt: it answers a generated
// PDF naming the page and the parameters it was given, as it does for /pdf/...), and the picture
// upload (/upload?path=..., files stored under the upload folder).
// Usage: mono StubServer.exe <port> <folder> [upload folder]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace StubServer
{
    public static class Server
    {
        static string root;
        static string uploads;
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
        static readonly List<Dictionary<string, object>> PrintSets = new List<Dictionary<string, object>>();
        static int nextId = 1;

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            root = Path.GetFullPath(args[1]);
            uploads = Path.GetFullPath(args.Length > 2 ? args[2] : "uploads");
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("serving " + root + " on 127.0.0.1:" + port + ", uploads into " + uploads);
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
            HttpListenerRequest request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery);
            if (path.StartsWith("/print/"))
            {
                Send(context.Response, Json.Serialize(PrintService(path.Substring(7), request.QueryString)), "application/json; charset=utf-8");
            }
            else if (path.EndsWith("/station/createpdf/downloadpdf/init.do") || path.StartsWith("/pdf/"))
            {
                Send(context.Response, Pdf(request.Url.PathAndQuery.Split('?', '&').Select(Uri.UnescapeDataString)), "application/pdf");
            }
            else if (path == "/upload")
            {
                Send(context.Response, Json.Serialize(new { status = Upload(request) }), "application/json");
            }
            else
            {
                string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
                if (!file.StartsWith(root) || !File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                Send(context.Response, File.ReadAllBytes(file), file.EndsWith(".html") ? "text/html; charset=utf-8" : "application/octet-stream");
            }
        }

        /// <summary>
        /// The print-settings service: lists are comma-separated, one entry per printer.
        /// </summary>
        static object PrintService(string action, System.Collections.Specialized.NameValueCollection q)
        {
            Func<string, string[]> list = name => (q[name] ?? "").Split(',');
            switch (action)
            {
                case "printtypelist.do":
                    return Json.DeserializeObject(File.ReadAllText(Path.Combine(root, "..", "printtypes.json")));
                case "printsetlist.do":
                    // A machine with no printer configured gets no list (null), as the real service answers.
                    List<Dictionary<string, object>> rows = PrintSets.Where(r => (string)r["mac"] == q["mac"]).ToList();
                    return new { success = "100", printSets = rows.Count > 0 ? rows : null };
                case "insertprintset.do":
                    string[] names = list("printName");
                    for (int i = 0; i < names.Length; i++)
                    {
                        PrintSets.Add(new Dictionary<string, object>
                        {
                            { "id", (nextId++).ToString() }, { "mac", q["mac"] }, { "computerName", q["computerName"] },
                            { "printName", names[i] }, { "dictionaryID", list("dictionaryID")[i] }, { "margins", list("margins")[i] },
                            { "rotate", int.Parse(list("rotate")[i]) }, { "direction", int.Parse(list("direction")[i]) },
                            { "createTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }
                        });
                    }
                    return new { success = "100" };
                case "updateprintset.do":
                    string[] ids = list("id");
                    for (int i = 0; i < ids.Length; i++)
                    {
                        Dictionary<string, object> row = PrintSets.FirstOrDefault(r => (string)r["id"] == ids[i]);
                        if (row == null)
                            return new { success = "200" };
                        row["dictionaryID"] = list("dictionaryID")[i];
                        row["margins"] = list("margins")[i];
                        row["rotate"] = int.Parse(list("rotate")[i]);
                        row["direction"] = int.Parse(list("direction")[i]);
                        row["updateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    return new { success = "100" };
                case "deleteprintset.do":
                    return new { success = PrintSets.RemoveAll(r => (string)r["id"] == q["id"]) > 0 ? "100" : "200" };
            }
            return new { success = "404" };
        }

        /// <summary>
        /// A one-page PDF whose lines are the given texts.
        /// </summary>
        static byte[] Pdf(IEnumerable<string> lines)
        {
            StringBuilder text = new StringBuilder("BT /F1 11 Tf 40 800 Td 14 TL");
            foreach (string line in lines)
                text.Append(" (" + line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '");
            text.Append(" ET");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + Encoding.ASCII.GetByteCount(text.ToString()) + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int xref = Encoding.ASCII.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10") + " 00000 n \n");
            pdf.Append("trailer\n<< /Size " + (objects.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>
        /// Stores the posted file under the upload folder, at ?path=: the file of a
        /// multipart/form-data post, or a raw body (Mono's WebClient sends one for the method
        /// "post"), named by the time it came.
        /// </summary>
        static string Upload(HttpListenerRequest request)
        {
            string folder = Path.GetFullPath(Path.Combine(uploads, request.QueryString["path"] ?? ""));
            if (!folder.StartsWith(uploads))
                return "refused";
            byte[] body;
            using (MemoryStream memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            string name = DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg";
            if ((request.ContentType ?? "").StartsWith("multipart/form-data"))
            {
                string head = Encoding.UTF8.GetString(body, 0, Math.Min(body.Length, 2048));
                string boundary = "\r\n" + head.Substring(0, head.IndexOf("\r\n"));
                name = Path.GetFileName(head.Split(new[] { "filename=\"" }, StringSplitOptions.None)[1].Split('"')[0].Replace('\\', '/'));
                int start = head.IndexOf("\r\n\r\n") + 4;
                body = body.Skip(start).Take(Find(body, Encoding.UTF8.GetBytes(boundary), start) - start).ToArray();
            }
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, name), body);
            Console.WriteLine("stored " + Path.Combine(folder, name));
            return "ok";
        }

        static int Find(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return data.Length;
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
