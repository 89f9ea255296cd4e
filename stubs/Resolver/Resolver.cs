// Stand-in for the resolver server that the program asks what a scanned code means. It listens
// on 127.0.0.1, prints one line per request, and answers with the reply stored for the barcode
// (letter case aside) in a registry file: one code a line, a tab, then the reply on one line.
// A code it does not hold gets "[START][END]". The registry is read again for every request.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Resolver
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string registry = args.Length > 0 ? args[0] : "registry.txt";
            string port = args.Length > 1 ? args[1] : "8765";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("resolver: listening on 127.0.0.1:" + port + " with " + registry);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string barcode = context.Request.QueryString["barcode"] ?? "";
                Console.WriteLine("resolver: " + Describe(context.Request.QueryString));
                byte[] reply = Encoding.UTF8.GetBytes(Lookup(registry, barcode));
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        /// <summary>The request's fields that the program sends, in the order it sends them.</summary>
        public static string Describe(System.Collections.Specialized.NameValueCollection query)
        {
            StringBuilder line = new StringBuilder();
            foreach (string key in query.AllKeys)
            {
                if (key == "barcode" || key == "btype" || key == "userid" || key == "version" || key == "appid"
                    || key == "guid" || (key != null && key.StartsWith("mktq")))
                {
                    line.Append(line.Length > 0 ? " " : "").Append(key).Append('=').Append(query[key]);
                }
            }
            return line.ToString();
        }

        public static string Lookup(string registry, string barcode)
        {
            foreach (string line in File.ReadAllLines(registry))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0 && string.Equals(line.Substring(0, tab), barcode, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(tab + 1);
                }
            }
            return "[START][END]";
        }
    }
}
