// Stand-in for the e-form repository server that 002_DORLERIOeFormNetUtility talks to (an outside server).
// HTTP on 127.0.0.1:<port>, the routes 002 builds; what is posted is kept in memory, seeded from data.json.
// Every route but the form list (category/getList/allCategoryAndForm) answers 403 without a session.
// Usage: mono eFormServer.exe <port> [data.json]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace eFormServer
{
    public class Program
    {
        static Dictionary<string, string> users;                                  // userId → password
        static readonly Dictionary<string, string> sessions = new Dictionary<string, string>(); // session id → userId
        static List<JObject> categories;
        static readonly Dictionary<string, List<JObject>> records = new Dictionary<string, List<JObject>>(); // form, external, pageTemplate: one entry a version
        static JToken actions;
        static long nextId;

        public static void Main(string[] args)
        {
            var data = (JObject)Parse(File.ReadAllText(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")));
            users = data["users"].ToDictionary(u => (string)u["userId"], u => (string)u["password"]);
            categories = data["categories"].Cast<JObject>().ToList();
            foreach (var kind in new[] { "form", "external", "pageTemplate" })
                records[kind] = (data[kind] ?? new JArray()).Cast<JObject>().ToList();
            actions = data["actions"];
            nextId = categories.Select(c => (long)c["formCategoryId"]).Concat(records.Values.SelectMany(l => l).Select(r => (long)r["formId"])).DefaultIfEmpty(0).Max() + 1;

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("eFormServer listening on http://127.0.0.1:" + args[0] + "/");
            while (true)
                Serve(listener.GetContext());
        }

        static void Serve(HttpListenerContext ctx)
        {
            int status = 200;
            string body;
            try
            {
                string path = ctx.Request.Url.AbsolutePath.Trim('/');
                NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                string session = Regex.Match(ctx.Request.Headers["Cookie"] ?? "", @"EFORMSESSION=(\w+)").Groups[1].Value;
                if (path == "auth/login")
                    body = Login(ctx.Response, form["userId"], form["password"]);
                // the form list is open to the viewer, which keeps no session (QUAVOVEX.Sign's form tree)
                else if (!sessions.TryGetValue(session, out string user) && path != "category/getList/allCategoryAndForm")
                {
                    status = 403;
                    body = "";
                }
                else
                    body = Route(path, Parameter(form), user, session);
            }
            catch (Exception e)
            {
                status = 500;
                body = e.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (ObjectDisposedException)
            {
                // Mono's listener has already answered this request itself (e.g. 411 to a POST without a length)
            }
        }

        static string Login(HttpListenerResponse response, string userId, string password)
        {
            if (userId == null || !users.TryGetValue(userId, out string known) || known != password)
                return Auth(false);
            string session = Guid.NewGuid().ToString("N");
            sessions[session] = userId;
            response.AppendHeader("Set-Cookie", "EFORMSESSION=" + session + "; Path=/");
            return Auth(true);
        }

        static string Auth(bool authenticated)
        {
            return "{\"authentication\":" + (authenticated ? "true" : "false") + "}";
        }

        // The DTO posted as parameter=<JSON> (its "__type" hint dropped), or the plain form fields.
        static JObject Parameter(NameValueCollection form)
        {
            if (form["parameter"] != null)
            {
                var dto = (JObject)Parse(form["parameter"]);
                dto.Remove("__type");
                return dto;
            }
            var fields = new JObject();
            foreach (string key in form.AllKeys.Where(k => k != null))
                fields[key] = form[key];
            return fields;
        }

        static string Route(string path, JObject p, string user, string session)
        {
            switch (path)
            {
                case "auth/is":
                    return Auth(true);
                case "auth/logout":
                    sessions.Remove(session);
                    return Auth(false);
                case "auth/getList/action":
                    return Write(new JObject { ["userId"] = p["userId"], ["actions"] = actions });
                case "eForm25/get/formId":
                    return Write(new JObject { ["formId"] = nextId++ });
                case "category/new":
                    var siblings = categories.Where(c => (long)c["parentFormCategoryId"] == (long)p["parentFormCategoryId"]);
                    p["formCategoryId"] = (nextId++).ToString();
                    if ((bool)p["insertLast"])
                        p["seq"] = siblings.Select(c => (long)c["seq"]).DefaultIfEmpty(0).Max() + 1;
                    Stamp(p, user, true);
                    categories.Add(p);
                    return Write(p);
                case "category/update":
                    int at = categories.FindIndex(c => (string)c["formCategoryId"] == (string)p["formCategoryId"]);
                    if (at < 0)
                        return "null";
                    p["createDate"] = categories[at]["createDate"];
                    p["createUserId"] = categories[at]["createUserId"];
                    Stamp(p, user, false);
                    categories[at] = p;
                    return Write(p);
                case "category/getList/allCategoryAndForm":
                    var items = categories.Select(c => Item(p, "category", (long)c["formCategoryId"], c["formCategoryCode"], c["formCategoryName"], (long)c["parentFormCategoryId"], (long)c["seq"]))
                        .Concat(Latest(records["form"]).Select(f => Item(p, "form", (long)f["formId"], (string)f["formVersion"], f["formName"], (long)f["formCategoryId"], 0)));
                    return Write(new JArray(items));
            }
            var m = Regex.Match(path, "^eForm25/(form|external|pageTemplate)/(.+)$");
            if (!m.Success)
                throw new ArgumentException("no route " + path);
            return Record(records[m.Groups[1].Value], m.Groups[2].Value, p, user);
        }

        // The calls on forms, external controls and page templates, each kept as one entry a version.
        static string Record(List<JObject> list, string method, JObject p, string user)
        {
            long id = (long?)p["formId"] ?? 0;
            int version = (int?)p["formVersion"] ?? 0;
            var versions = list.Where(r => (long)r["formId"] == id).OrderBy(r => (int)r["formVersion"]).ToList();
            JObject found = version > 0 ? versions.FirstOrDefault(r => (int)r["formVersion"] == version) : versions.LastOrDefault();
            switch (method)
            {
                case "get":
                    return Write(found);
                case "get/recent":
                    return Write(versions.LastOrDefault());
                case "new":
                    if (versions.Count > 0)
                        throw new InvalidOperationException("form " + id + " already exists");
                    p["formId"] = id > 0 ? id : nextId++;
                    p["formVersion"] = 1;
                    return Add(list, p, user);
                case "new/version":
                    if (versions.Count == 0)
                        throw new InvalidOperationException("no form " + id);
                    p["formVersion"] = (int)versions.Last()["formVersion"] + 1;
                    return Add(list, p, user);
                case "update/formData":
                    return Update(found, p, user, "formData", "commitComment", "compressionYN");
                case "update/publication":
                    return Update(found, p, user, "publicationYN", "publicationStartDate", "publicationEndDate");
                case "update/use":
                    return Update(found, p, user, "useYN");
                case "getList/allVersion":
                    return Write(new JArray(versions));
                case "getList/all":
                    return Write(new JArray(Latest(list)));
            }
            throw new ArgumentException("no route " + method);
        }

        static string Add(List<JObject> list, JObject p, string user)
        {
            Stamp(p, user, true);
            list.Add(p);
            return Write(p);
        }

        static string Update(JObject found, JObject p, string user, params string[] fields)
        {
            if (found == null)
                return "null";
            foreach (string field in fields)
                found[field] = p[field];
            Stamp(found, user, false);
            return Write(found);
        }

        static IEnumerable<JObject> Latest(List<JObject> list)
        {
            return list.GroupBy(r => (long)r["formId"]).Select(g => g.OrderBy(r => (int)r["formVersion"]).Last());
        }

        static JObject Item(JObject request, string type, long id, JToken code, JToken name, long parent, long seq)
        {
            return new JObject { ["productId"] = request["productId"], ["itemType"] = type, ["itemId"] = id, ["itemCode"] = code, ["itemName"] = name, ["parentItemId"] = parent, ["seq"] = seq };
        }

        static void Stamp(JObject o, string user, bool created)
        {
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (created)
            {
                o["createDate"] = now;
                o["createUserId"] = user;
            }
            o["updateDate"] = now;
            o["updateUserId"] = user;
        }

        static JToken Parse(string json)
        {
            return JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });
        }

        static string Write(JToken token)
        {
            return token == null ? "null" : token.ToString(Formatting.None);
        }
    }
}
