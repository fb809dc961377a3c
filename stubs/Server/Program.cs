// Stand-in for the servers that the code names by fixed addresses (user centre, map, QR, phone area,
// file store). It is not any of them: one small program on this machine, reached as an HTTP proxy
// (http_proxy=http://127.0.0.1:PORT), that routes by the request's path. The user centre is a plain
// sign-in stand-in: it holds no VIP card unless a test's own call adds one to Cards.
using Models.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace Server
{
    /// <summary>
    /// Start loads map.json and segments.txt into static tables, creates the file folder, and
    /// starts a background thread that accepts connections and queues each request to the thread
    /// pool. Handle runs all routing under one lock, so the in-memory users, mailed codes, cards
    /// and contacts are touched by one request at a time. Non-POST requests go to file serving, the
    /// upload path takes SOAP, the PhoneArea paths take JSON, and other POSTs are parsed as forms
    /// for the user centre, map or QR routes. JSON replies from these form routes that have no
    /// token yet are stamped with userid, time and token. All of this state lasts only as long as
    /// the process.
    /// </summary>
    public class StandIn
    {
        /// <summary>Mailed codes by e-mail: what validcode "sends".</summary>
        public static readonly Dictionary<string, string> Mail = new Dictionary<string, string>();
        /// <summary>VIP cards that can be activated; empty unless a test adds one.</summary>
        public static readonly HashSet<string> Cards = new HashSet<string>();
        /// <summary>Bytes each user may store.</summary>
        public const long Quota = 100L * 1024 * 1024;

        static readonly List<UserViewModel> Users = new List<UserViewModel>();
        static readonly Dictionary<int, JArray> Contacts = new Dictionary<int, JArray>();
        static readonly object Gate = new object();
        static readonly Random Rnd = new Random();
        static JArray _places;
        static Dictionary<string, string[]> _segments;
        static string _folder;

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8099;
            string folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files");
            Start(port, folder);
            Console.WriteLine("stand-in listening on port " + port + ", files in " + folder);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string folder)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            _places = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(dir, "map.json")))["places"];
            _segments = File.ReadAllLines(Path.Combine(dir, "segments.txt")).Where(l => l.Trim() != "" && !l.StartsWith("#"))
                .Select(l => l.Split(' ')).ToDictionary(p => p[0]);
            _folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(_folder);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var resp = ctx.Response;
            try
            {
                string path = req.Url.AbsolutePath;
                string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
                Console.WriteLine(req.HttpMethod + " " + req.Url);
                lock (Gate)
                {
                    if (req.HttpMethod != "POST")
                        ServeFile(req, resp, path);
                    else if (path.EndsWith("/FileUpload.asmx"))
                        Write(resp, "text/xml; charset=utf-8", Soap(XDocument.Parse(body)));
                    else if (path.StartsWith("/api/PhoneArea/"))
                        Write(resp, "application/json", PhoneArea(path.Substring(15), JObject.Parse(body)));
                    else
                    {
                        var form = HttpUtility.ParseQueryString(body);
                        JObject reply;
                        if (path == "/member/index.php/Client") reply = UserCentre(form);
                        else if (path == "/member5/public/index.php/api/map/map") reply = Map(form);
                        else if (path.StartsWith("/code/")) reply = Qr(path.Substring(6), form);
                        else { resp.StatusCode = 404; resp.Close(); return; }
                        if (reply["token"] == null)
                            Stamp(reply, form["id"], form["token"]);
                        Write(resp, "application/json", reply.ToString(Formatting.None));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                resp.StatusCode = 500;
                resp.Close();
            }
        }

        static void Write(HttpListenerResponse resp, string type, string text)
        {
            byte[] bs = Encoding.UTF8.GetBytes(text);
            resp.ContentType = type;
            resp.ContentLength64 = bs.Length;
            resp.OutputStream.Write(bs, 0, bs.Length);
            resp.Close();
        }

        static JObject Reply(int code, string msg, object data = null, long total = 0)
        {
            return new JObject { ["code"] = code, ["msg"] = msg, ["total"] = total, ["data"] = data == null ? null : JToken.FromObject(data) };
        }

        /// <summary>Every reply carries userid, time and token: the request's token, or a new one.</summary>
        static void Stamp(JObject reply, string userid, string token)
        {
            int id;
            int.TryParse(userid, out id);
            reply["userid"] = id;
            reply["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            reply["token"] = TokenFor(token);
        }

        static string TokenFor(string token)
        {
            return string.IsNullOrEmpty(token) ? Guid.NewGuid().ToString("N") : token;
        }

        static JObject UserCentre(NameValueCollection f)
        {
            string email = f["email"];
            switch (f["type"])
            {
                case "validcode":
                    string code = Rnd.Next(0, 1000000).ToString("D6");
                    Mail[email] = code;
                    Console.WriteLine("mail to " + email + ": code " + code);
                    return Reply(0, "验证码已发送");
                case "QueryUnique":
                    return Users.Any(u => u.username == f["username"] || u.phone == f["username"]) ? Reply(1, "用户名已存在") : Reply(0, "");
                case "register":
                    if (!CheckCode(email, f["code"])) return Reply(1, "验证码不正确");
                    if (Users.Any(u => u.email == email)) return Reply(1, "该邮箱已注册");
                    Users.Add(new UserViewModel { id = Users.Count + 1, username = email, email = email, phone = f["phone"], password = f["password"], create_time = DateTime.Now, status = 1 });
                    return Reply(0, "注册成功");
                case "login":
                    var user = Users.FirstOrDefault(u => (u.email == f["username"] || u.phone == f["username"]) && u.password == f["password"]);
                    if (user == null) return Reply(1, "用户名或密码错误");
                    user.token = Guid.NewGuid().ToString("N");
                    var reply = Reply(0, "登录成功", user);
                    Stamp(reply, user.id + "", user.token);
                    return reply;
                case "forget":
                    var found = Users.FirstOrDefault(u => u.email == email);
                    if (found == null) return Reply(1, "该邮箱未注册");
                    if (!CheckCode(email, f["code"])) return Reply(1, "验证码不正确");
                    found.password = f["password"];
                    return Reply(0, "密码已重置");
                case "card":
                    var vip = Users.FirstOrDefault(u => u.id + "" == f["id"]);
                    if (vip == null) return Reply(1, "用户不存在");
                    if (!Cards.Remove(f["cardpwd"] ?? "")) return Reply(1, "卡密无效");
                    vip.vip = 1;
                    vip.vip_add_time = DateTime.Now;
                    vip.vip_end_time = DateTime.Now.AddYears(1);
                    return Reply(0, "激活成功");
                case "PhoneInsert":
                    int owner;
                    if (!int.TryParse(f["id"], out owner) || Users.All(u => u.id != owner)) return Reply(1, "用户不存在");
                    var list = JArray.Parse(f["list"] ?? "[]");
                    Contacts[owner] = list;
                    return Reply(0, "上传成功", list.Count + "");
                default:
                    return Reply(1, "未知的请求类型");
            }
        }

        static bool CheckCode(string email, string code)
        {
            string sent;
            if (email == null || !Mail.TryGetValue(email, out sent) || sent != code)
                return false;
            Mail.Remove(email);
            return true;
        }

        static JObject Map(NameValueCollection f)
        {
            string city = f["city"] ?? "", key = f["keywords"] ?? "";
            int type, size, page;
            int.TryParse(f["type"], out type);
            if (!int.TryParse(f["list"], out size) || size <= 0) size = 50;
            if (!int.TryParse(f["p"], out page) || page <= 0) page = 1;
            var hits = _places.Cast<JObject>().Where(p =>
                (type == 0 || (int)p["platform"] == type)
                && (city == "" || (string)p["city"] == city)
                && (key == "" || new[] { "shop_name", "types", "address" }.Any(n => ((string)p[n]).Contains(key)))).ToList();
            var data = hits.Skip((page - 1) * size).Take(size).Select(p =>
            {
                var r = (JObject)p.DeepClone();
                r.Remove("platform");
                r["ss_keyword"] = key;
                return r;
            });
            return Reply(0, "", new JArray(data), hits.Count);
        }

        static JObject Qr(string op, NameValueCollection f)
        {
            switch (op)
            {
                case "qrcreate/qrcode64_create.php":
                    return QrImage(f["body"], f["size"], f["margin"], f["far"]);
                case "qrcreate/qrcode64_vcard.php":
                    return QrImage("BEGIN:VCARD\nVERSION:3.0\nN:" + f["lname"] + ";" + f["fname"] + "\nFN:" + f["lname"] + f["fname"]
                        + "\nTEL:" + f["tel"] + "\nORG:" + f["org"] + "\nTITLE:" + f["position"] + "\nEMAIL:" + f["email"] + "\nEND:VCARD", null, null, null);
                case "qrcreate/qrcode64_upload.php":
                    return QrImage(f["filename"], null, null, null);
                case "qrreader/qrReader.php":
                    byte[] image;
                    if (!string.IsNullOrEmpty(f["image"]))
                        image = Convert.FromBase64String(f["image"].Substring(f["image"].IndexOf(',') + 1));
                    else
                    {
                        // Only a file that this stand-in stores can be read; nothing is fetched from elsewhere.
                        string file = StoredFile(new Uri(f["url"] ?? "http://none/").AbsolutePath);
                        if (!File.Exists(file)) return Reply(1, "无法读取图片");
                        image = File.ReadAllBytes(file);
                    }
                    Result result;
                    using (var bmp = new Bitmap(new MemoryStream(image)))
                        result = new BarcodeReader { Options = { TryHarder = true, PossibleFormats = new[] { BarcodeFormat.QR_CODE } } }.Decode(bmp);
                    return result == null ? Reply(1, "没有识别到二维码") : Reply(0, "", result.Text);
                default:
                    return Reply(1, "未知的请求");
            }
        }

        static JObject QrImage(string text, string size, string margin, string level)
        {
            if (string.IsNullOrEmpty(text)) return Reply(1, "内容不能为空");
            int px, m;
            if (!int.TryParse(size, out px) || px <= 0) px = 8;
            if (!int.TryParse(margin, out m) || m < 0) m = 2;
            var options = new QrCodeEncodingOptions { CharacterSet = "UTF-8", Margin = m };
            switch ((level ?? "L").ToUpper())
            {
                case "M": options.ErrorCorrection = ErrorCorrectionLevel.M; break;
                case "Q": options.ErrorCorrection = ErrorCorrectionLevel.Q; break;
                case "H": options.ErrorCorrection = ErrorCorrectionLevel.H; break;
                default: options.ErrorCorrection = ErrorCorrectionLevel.L; break;
            }
            var writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = options };
            // size is pixels per module: the matrix at its smallest gives the module count.
            options.Width = options.Height = writer.Encode(text).Width * px;
            using (var bmp = writer.Write(text))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                return Reply(0, "", "data:image/png;base64," + Convert.ToBase64String(ms.ToArray()));
            }
        }

        static string PhoneArea(string op, JObject p)
        {
            JObject reply;
            Func<string, JObject> area = num =>
            {
                string[] s;
                if (num == null || num.Length < 7 || !_segments.TryGetValue(num.Substring(0, 7), out s)) return null;
                return new JObject { ["Number"] = num, ["Province"] = s[1], ["City"] = s[2], ["Isp"] = s[3] };
            };
            switch (op)
            {
                case "PhoneAreaByNumber":
                    var one = area((string)p["Number"]);
                    reply = one == null ? Reply(1, "没有找到该号码的归属地") : Reply(0, "", one);
                    break;
                case "PhoneAreasByNumbers":
                    var many = (p["NumberList"] as JArray ?? new JArray()).Select(n => area((string)n)).Where(a => a != null).ToList();
                    reply = Reply(0, "", new JArray(many), many.Count);
                    break;
                case "GetNumberSegments":
                    Func<string, string, bool> match = (want, have) => string.IsNullOrEmpty(want) || want == have;
                    var segs = _segments.Values.Where(s => match((string)p["Province"], s[1]) && match((string)p["City"], s[2]) && match((string)p["Isp"], s[3]))
                        .Select(s => area(s[0])).ToList();
                    reply = Reply(0, "", new JArray(segs), segs.Count);
                    break;
                default:
                    reply = Reply(1, "未知的请求");
                    break;
            }
            Stamp(reply, (string)p["userid"], (string)p["token"]);
            return reply.ToString(Formatting.None);
        }

        static string StoredFile(string name)
        {
            return Path.Combine(_folder, Uri.UnescapeDataString(name).Replace('\\', '/').TrimStart('/'));
        }

        static long UserBytes(string userid)
        {
            var dir = new DirectoryInfo(StoredFile("files/" + userid));
            return dir.Exists ? dir.GetFiles("*", SearchOption.AllDirectories).Sum(x => x.Length) : 0;
        }

        /// <summary>SOAP 1.1, document/literal, namespace http://tempuri.org/: CanUpload, SaveFile, DeleteFile.</summary>
        static string Soap(XDocument doc)
        {
            XNamespace t = "http://tempuri.org/", env = "http://schemas.xmlsoap.org/soap/envelope/",
                xsi = "http://www.w3.org/2001/XMLSchema-instance", xsd = "http://www.w3.org/2001/XMLSchema";
            var op = doc.Descendants(env + "Body").Elements().First();
            var model = op.Elements().First();
            Func<string, string> field = n => (string)model.Element(t + n) ?? "";
            string userid = field("userid"), name = field("FileName");
            int code = 0;
            string msg = "", tag = null;
            object data;
            switch (op.Name.LocalName)
            {
                case "CanUpload":
                    long used = UserBytes(userid), want = long.Parse(field("TotalSize"));
                    data = used + want <= Quota;
                    if (!(bool)data)
                        tag = "存储空间不足：已用 " + used + " 字节，再存 " + want + " 字节将超过上限 " + Quota + " 字节";
                    break;
                case "SaveFile":
                    if (name == "")
                        name = "files\\" + userid + "\\" + Guid.NewGuid().ToString("N") + field("Extension");
                    string file = StoredFile(name);
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    byte[] bytes = Convert.FromBase64String(field("Bytes"));
                    using (var fs = new FileStream(file, FileMode.Append))
                        fs.Write(bytes, 0, bytes.Length);
                    data = name;
                    break;
                case "DeleteFile":
                    data = File.Exists(StoredFile(name));
                    if ((bool)data)
                        File.Delete(StoredFile(name));
                    else
                    {
                        code = 1;
                        msg = "文件不存在";
                    }
                    break;
                default:
                    throw new InvalidOperationException(op.Name.LocalName);
            }
            var result = new XElement(t + (op.Name.LocalName + "Result"),
                new XElement(t + "userid", userid == "" ? "0" : userid),
                new XElement(t + "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds()),
                new XElement(t + "token", TokenFor(field("token"))),
                new XElement(t + "code", code),
                new XElement(t + "msg", msg),
                tag == null ? null : new XElement(t + "Tag", new XAttribute(xsi + "type", "xsd:string"), tag),
                new XElement(t + "data", data));
            return new XDocument(new XElement(env + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", env), new XAttribute(XNamespace.Xmlns + "xsi", xsi), new XAttribute(XNamespace.Xmlns + "xsd", xsd),
                new XElement(env + "Body", new XElement(t + (op.Name.LocalName + "Response"), result)))).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>GET and HEAD of a stored file, with Range (206) for the ranged download.</summary>
        static void ServeFile(HttpListenerRequest req, HttpListenerResponse resp, string path)
        {
            string file = StoredFile(path);
            if (!File.Exists(file))
            {
                resp.StatusCode = 404;
                resp.Close();
                return;
            }
            byte[] all = File.ReadAllBytes(file);
            long start = 0, end = all.Length - 1;
            string range = req.Headers["Range"];
            if (range != null && range.StartsWith("bytes="))
            {
                string[] r = range.Substring(6).Split('-');
                start = long.Parse(r[0]);
                if (r[1] != "") end = Math.Min(end, long.Parse(r[1]));
                resp.StatusCode = 206;
                resp.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + all.Length);
            }
            resp.ContentType = "application/octet-stream";
            resp.ContentLength64 = Math.Max(0, end - start + 1);
            if (req.HttpMethod == "GET")
                resp.OutputStream.Write(all, (int)start, (int)resp.ContentLength64);
            resp.Close();
        }
    }
}
