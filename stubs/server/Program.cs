// Stand-in for the account and catalogue server that Zalralix.Data (ImgDBConnection, Product,
// ProxySetup, ModulePackage) and the front end talk to. It is not that server: a small HttpListener
// on http://localhost:8642/ that answers the POST logic/ protocol from the products of
// catalogue.txt and from the accounts it creates and keeps in an accounts file. It also stands in
// for sign-in and billing: an account it created logs in, a purchase is never paid, no account
// holds a subscription, and GET_PRODUCT_KEY always refuses, so no module key is ever made.
// Thumbnails and images are blank, a package is a blank file of the product's size, and the
// printable paddles PDF has one blank page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace ServerStandIn
{
    class Account
    {
        public string Uid, Name, Email, PassHash, Salt;
        public int Type;
        public Dictionary<string, string> Owned = new Dictionary<string, string>(); // product -> date acquired
        public List<string> Machines = new List<string>();
    }

    static class Program
    {
        const string Base = "http://localhost:8642/";
        const int MaxMachines = 3;
        static readonly string[] Escaped = { "\\", "\0", "\n", "\r", "'", "\"", "\x1a" };
        static readonly string[] Escapes = { "\\\\", "\\0", "\\n", "\\r", "\\'", "\\\"", "\\x1a" };

        static List<Dictionary<string, string>> products = new List<Dictionary<string, string>>();
        static List<string[]> authors = new List<string[]>();
        static List<Account> accounts = new List<Account>();
        static string accountsFile;

        static void Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            accountsFile = args.Length > 0 ? args[0] : Path.Combine(dir, "accounts.txt");
            ReadCatalogue(args.Length > 1 ? args[1] : Path.Combine(dir, "catalogue.txt"));
            ReadAccounts();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(Base);
            listener.Start();
            Console.WriteLine("Server stand-in listening on " + Base);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        static void ReadCatalogue(string file)
        {
            Dictionary<string, string> product = null;
            foreach (string raw in File.ReadAllLines(file).Concat(new[] { "" }))
            {
                string line = raw.Trim();
                if (line.StartsWith("#"))
                    continue;
                if (line.Length == 0)
                {
                    if (product != null)
                        products.Add(product);
                    product = null;
                    continue;
                }
                int colon = line.IndexOf(':');
                string key = line.Substring(0, colon), value = line.Substring(colon + 1).Trim();
                if (key == "author" && product == null)
                    authors.Add(value.Split('|').Select(s => s.Trim()).ToArray());
                else
                    (product = product ?? new Dictionary<string, string>())[key] = value;
            }
        }

        static void ReadAccounts()
        {
            if (!File.Exists(accountsFile))
                return;
            foreach (string line in File.ReadAllLines(accountsFile).Where(l => l.Length > 0))
            {
                string[] f = line.Split('\t');
                Account a = new Account { Uid = f[0], Name = Unescape(f[1]), Email = f[2], PassHash = f[3], Salt = f[4], Type = int.Parse(f[5]) };
                foreach (string owned in f[6].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    a.Owned[owned.Split('=')[0]] = owned.Split('=')[1];
                a.Machines.AddRange(f[7].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                accounts.Add(a);
            }
        }

        static void WriteAccounts()
        {
            File.WriteAllLines(accountsFile, accounts.Select(a => string.Join("\t", a.Uid, Escape(a.Name), a.Email, a.PassHash, a.Salt,
                a.Type.ToString(), string.Join(",", a.Owned.Select(o => o.Key + "=" + o.Value)), string.Join(",", a.Machines))));
        }

        static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = "/" + request.Url.AbsolutePath.TrimStart('/');
            Dictionary<string, string> query = Form(request.Url.Query.TrimStart('?'), false);
            Product(query.ContainsKey("target") ? query["target"] : null, out string targetName);
            string body = request.HasEntityBody ? new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd() : "";

            if (path == "/logic/" && request.HttpMethod == "POST")
                Reply(context, Logic(Form(body, true)), "text/plain");
            else if (path == "/" && request.HttpMethod == "POST")
                Reply(context, Store(Form(body, false)), "text/html");
            else if (path == "/proxy.php")
                Reply(context, "proxy_success", "text/plain");
            else if (path.StartsWith("/product/thumb/") || path.StartsWith("/product/image/"))
                ImageReply(context, Path.GetFileNameWithoutExtension(path));
            else if (path.StartsWith("/product/package/"))
                PackageReply(context, Path.GetFileNameWithoutExtension(path), query.ContainsKey("user") ? query["user"] : null);
            else if (targetName != null && path == "/product/lesson/Lesson.php5")
                Reply(context, Page("Lesson: " + targetName), "text/html");
            else if (targetName != null && path == "/product/worksheet/worksheet.php5")
                Reply(context, Page("Worksheet: " + targetName), "text/html");
            else if (targetName != null && path == "/product/video/Video.html")
                Reply(context, Page("Video: " + targetName), "text/html");
            else if (path == "/product/markers.pdf")
                Reply(context, PaddlesPdf(), "application/pdf");
            else if (path == "/privacy.php")
                Reply(context, Page("Privacy: accounts hold a name, an email address, a password hash and the products taken."), "text/html");
            else
                context.Response.StatusCode = 404;
        }

        /// <summary>Reads k=v&amp;k=v; the logic protocol also backslash-escapes each key and value.</summary>
        static Dictionary<string, string> Form(string body, bool backslashEscaped)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                form[backslashEscaped ? Unescape(key) : key] = backslashEscaped ? Unescape(value) : value;
            }
            return form;
        }

        static string Escape(string s)
        {
            for (int i = 0; i < Escaped.Length; i++)
                s = s.Replace(Escaped[i], Escapes[i]);
            return s;
        }

        static string Unescape(string s)
        {
            for (int i = Escaped.Length - 1; i >= 0; i--)
                s = s.Replace(Escapes[i], Escaped[i]);
            return s;
        }

        /// <summary>One reply field: backslash-escaped, with '%' percent-encoded for the client's unescape.</summary>
        static string Field(string s)
        {
            return Escape(s).Replace("%", "%25");
        }

        static string Fields(params string[] fields)
        {
            return fields.Length == 0 ? "" : string.Concat(fields.Select(f => Field(f) + "\0"));
        }

        static string Base64(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(Field(s)));
        }

        static Dictionary<string, string> Product(string id, out string name)
        {
            Dictionary<string, string> p = products.FirstOrDefault(x => x["id"] == id);
            name = p == null ? null : p["name"];
            return p;
        }

        static Account ByEmail(string email)
        {
            return accounts.FirstOrDefault(a => a.Email == email);
        }

        /// <summary>The account of this email, or of this uid, whose password hash matches.</summary>
        static Account Authorised(Dictionary<string, string> f)
        {
            Account a = f.ContainsKey("email") ? ByEmail(f["email"]) : accounts.FirstOrDefault(x => x.Uid == Get(f, "uid"));
            return a != null && a.PassHash == Get(f, "password") ? a : null;
        }

        static string Get(Dictionary<string, string> f, string key)
        {
            return f.ContainsKey(key) ? f[key] : null;
        }

        static bool Owns(string uid, string productId)
        {
            Account a = accounts.FirstOrDefault(x => x.Uid == uid);
            return a != null && productId != null && a.Owned.ContainsKey(productId);
        }

        static string Logic(Dictionary<string, string> f)
        {
            Account a;
            string name;
            Dictionary<string, string> p = Product(Get(f, "productID"), out name);
            switch (Get(f, "command"))
            {
                case "USER_EMAIL_EXISTS":
                    return Fields(ByEmail(Get(f, "email")) != null ? "1" : "0");
                case "ADD_USER":
                    if (ByEmail(Get(f, "email")) != null || new[] { "uid", "name", "email", "passhash", "salt" }.Any(k => string.IsNullOrEmpty(Get(f, k))))
                        return Fields("0");
                    accounts.Add(new Account { Uid = f["uid"], Name = f["name"], Email = f["email"], PassHash = f["passhash"], Salt = f["salt"] });
                    WriteAccounts();
                    return Fields("1");
                case "USER_EXISTS":
                    return Fields(Authorised(f) != null ? "1" : "0");
                case "REPORT_ERROR":
                    string id = Guid.NewGuid().ToString();
                    File.AppendAllText(accountsFile + ".errors", id + "\t" + Escape(Get(f, "error") ?? "") + "\n");
                    return Fields(id);
                case "RECOVER_SALT":
                    a = ByEmail(Get(f, "email"));
                    return a == null ? "" : Fields(a.Salt);
                case "RECOVER_IDENT":
                    a = Authorised(f);
                    return a == null || Get(f, "usertype") != a.Type.ToString() ? "" : Fields(a.Uid, a.Name, a.Type.ToString());
                case "PRIVATE_USER_VALIDATE":
                    a = ByEmail(Get(f, "email"));
                    if (a == null || string.IsNullOrEmpty(Get(f, "uid")))
                        return Fields("0");
                    if (!a.Machines.Contains(f["uid"]))
                    {
                        if (a.Machines.Count >= MaxMachines)
                            return Fields("7");
                        a.Machines.Add(f["uid"]);
                        WriteAccounts();
                    }
                    return Fields("1");
                case "RECOVER_UID":
                    a = Authorised(f);
                    return a == null ? "" : Fields(a.Uid);
                case "RECOVER_TYPE":
                    a = Authorised(f);
                    return a == null ? "" : Fields(a.Type.ToString());
                case "RECOVER_NAME":
                    a = Authorised(f);
                    return a == null ? "" : Fields(a.Name);
                case "RECOVER_USER_SUBSCRIPTION":
                    return Fields("0");
                case "USER_PRODUCTS":
                    a = Authorised(f);
                    return a == null ? "" : Fields(a.Owned.SelectMany(o => new[] { o.Key, o.Value }).ToArray());
                case "SERVER_WEB_ADDR":
                    return Fields(Base);
                case "GET_PRODUCT_URL":
                    return p != null && p["type"] != "-1" && Owns(Get(f, "uid"), p["id"])
                        ? Fields(Base + "product/package/" + p["id"] + ".mod?user=" + f["uid"]) : "";
                case "GET_AUTHORS":
                    return Fields(authors.SelectMany(x => x).ToArray());
                case "GET_PRODUCT_JSON":
                    return p == null ? "" : Fields("{" + string.Join(",", p.Where(kv => kv.Key != "language")
                        .Select(kv => "\"" + kv.Key + "\":\"" + kv.Value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")) + "}");
                case "GET_PRODUCT":
                    return p == null ? "" : Fields(new[] { "name", "summary", "description", "catMajor", "catMinor", "owner", "type",
                        "restriction", "price", "version", "author", "date", "minVersion" }.Select(k => p[k]).ToArray());
                case "ALL_PRODUCT_DETAILS":
                    return Fields(new[] { "lang_data:" }
                        .Concat(products.SelectMany(x => new[] { "id", "name", "summary", "description", "catMinor", "catMajor" }.Select(k => Base64(x[k]))))
                        .Concat(new[] { "detail_data:" })
                        .Concat(products.SelectMany(x => new[] { "id", "version", "owner", "type", "restriction", "price", "author", "date", "minVersion" }.Select(k => Base64(x[k]))))
                        .ToArray());
                case "GET_PRODUCT_KEY":
                    // The licence part: always refused.
                    return "";
                case "GET_LANGUAGE_FILE":
                    return p != null && Owns(Get(f, "uid"), p["id"]) && p["language"].Length > 0
                        ? Convert.ToBase64String(Encoding.UTF8.GetBytes(p["language"])) : "";
                case "GET_VIDEO_PRODUCTS":
                    return Flagged("video");
                case "GET_LESSON_PRODUCTS":
                    return Flagged("lesson");
                case "GET_WORKSHEET_PRODUCTS":
                    return Flagged("worksheet");
                case "ADD_ALL_MODULES_TO_USER":
                    // Only for subscribers, and no account holds a subscription.
                    return Fields("0");
                default:
                    return "";
            }
        }

        static string Flagged(string flag)
        {
            return Fields(products.Where(x => x[flag] == "1").Select(x => x["id"]).ToArray());
        }

        /// <summary>
        /// The store page: a free product's download adds it to the account; a purchase is never paid.
        /// </summary>
        static string Store(Dictionary<string, string> f)
        {
            string name;
            Dictionary<string, string> p = Product(Get(f, "product"), out name);
            Account a = accounts.FirstOrDefault(x => x.Uid == Get(f, "user"));
            if (p == null || a == null)
                return Page("Log in and choose a product to continue.");
            if (Get(f, "method") == "purchase" || decimal.Parse(p["price"], CultureInfo.InvariantCulture) > 0)
                return Page(name + ": payment could not be taken, so the product was not added.");
            if (!a.Owned.ContainsKey(p["id"]))
            {
                a.Owned[p["id"]] = DateTime.UtcNow.ToString("yyyy-MM-dd");
                WriteAccounts();
            }
            return Page(name + " has been added to your modules.");
        }

        static string Page(string text)
        {
            return "<html><body bgcolor=#444444><p>" + WebUtility.HtmlEncode(text) + "</p></body></html>";
        }

        static void Reply(HttpListenerContext context, string text, string type)
        {
            Reply(context, Encoding.UTF8.GetBytes(text), type);
        }

        static void Reply(HttpListenerContext context, byte[] data, string type)
        {
            context.Response.ContentType = type;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        static void ImageReply(HttpListenerContext context, string id)
        {
            string name;
            if (Product(id, out name) == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            using (Bitmap blank = new Bitmap(128, 112))
            using (MemoryStream jpeg = new MemoryStream())
            {
                blank.Save(jpeg, ImageFormat.Jpeg);
                Reply(context, jpeg.ToArray(), "image/jpeg");
            }
        }

        /// <summary>The printable paddles: a valid PDF of one blank A4 page, a placeholder for the paddle sheets.</summary>
        static byte[] PaddlesPdf()
        {
            string[] objects = { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Count 1 /Kids [3 0 R] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] >>" };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            StringBuilder xref = new StringBuilder("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Length; i++)
            {
                xref.Append(pdf.Length.ToString("D10") + " 00000 n \n");
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            xref.Append("trailer\n<< /Size " + (objects.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + pdf.Length + "\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.Append(xref).ToString());
        }

        static void PackageReply(HttpListenerContext context, string id, string user)
        {
            string name;
            Dictionary<string, string> p = Product(id, out name);
            if (p == null || !Owns(user, id))
            {
                context.Response.StatusCode = 403;
                return;
            }
            Reply(context, new byte[int.Parse(p["size"])], "application/octet-stream");
        }
    }
}
