// Stand-in for the app's content host and API host (the servers behind the settings bundleBaseUrl,
// baseAppDataUrl, baseVideoUrl and apiBaseUrl). It listens on 127.0.0.1 only and serves two folders:
// - the app-data folder (a StreamingAssets tree with Xml/RsFile.xml, as src/Assets/PostBuildStreamingAssets):
//   GET <any prefix>/<served resource version without dots>/StreamingAssets/<path> returns <app-data>/<path>;
// - the content folder: GET /<path> returns the file <content>/<path>; a folder is sent as a zip of its files,
//   the stand-in's asset bundle format (bundles, media, nv/country/country_<id>.json ...); a bundle under
//   AssetBundles/ that the content folder lacks is the app's in-app bundle of that name (.StandaloneWindows64/Bundles
//   of the app data), so a player without in-app bundles (Android) downloads the same ones.
// API answers, from data files:
// - update/CheckVersion (form resVersion, appVersion): compares them with the served resource version (RsFile's
//   version) and the app version of <content>/update.json, answering in the UpdateReqResultModel shape; the rest of
//   update.json (dbKey, info, config) is passed on, "{server}" in it standing for this server's address;
// - lkk/getPatchInfo: the served patch of <content>/patch.json ({newVersion, file, message}) with its address and size;
// - lkk/register, lkk/validateKey: always refused (keyNotFound); no key is ever made;
// - the licence and account host (newapi/...): it holds no account, so a sign-in is refused as unauthorised (401)
//   and every other request with the error status of an unknown profile (errcode 2).
// How these refuse can be set in <content>/refusal.json: {"signIn": HTTP status of a sign-in, "errcode": the error
// status of the other account requests, "key": an HTTP status that lkk/register and lkk/validateKey answer instead
// of keyNotFound}. A value that would let a request through (a status below 400, an errcode below 1) is not taken.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;

public sealed class ContentServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public string ContentDir { get; }
    public string AppDataDir { get; }
    public string Url { get; private set; }
    // Every request as "METHOD /path", in the order they came.
    public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

    public ContentServer(string contentDir, string appDataDir)
    {
        ContentDir = Path.GetFullPath(contentDir);
        AppDataDir = Path.GetFullPath(appDataDir);
    }

    // Starts listening on the port (0: a free one) and serves on a background task.
    public ContentServer Start(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Url = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        Task.Run(Serve);
        return this;
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Answer(context));
        }
    }

    void Answer(HttpListenerContext context)
    {
        var path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimEnd('/');
        Requests.Enqueue(context.Request.HttpMethod + " " + path);
        var response = context.Response;
        try
        {
            var (status, body, type) = Route(path, ReadForm(context.Request));
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
        catch (Exception e)
        {
            response.StatusCode = 500;
            var body = Encoding.UTF8.GetBytes(e.Message);
            response.OutputStream.Write(body, 0, body.Length);
        }
        finally { response.Close(); }
    }

    (int, byte[], string) Route(string path, Dictionary<string, string> form)
    {
        switch (path)
        {
            case "/update/CheckVersion": return Json(CheckVersion(form));
            case "/lkk/getPatchInfo": return Json(PatchInfo());
            case "/lkk/register":
            case "/lkk/validateKey":
                var keyStatus = Refusal("key", 200, 400);
                if (keyStatus != 200) return (keyStatus, Array.Empty<byte>(), "text/plain");
                return Json(new JsonObject { ["success"] = false, ["keyState"] = "keyNotFound", ["message"] = "key not found" });
            case "/newapi/site/login": return (Refusal("signIn", 401, 400), Array.Empty<byte>(), "text/plain");
        }
        if (path.StartsWith("/newapi/", StringComparison.Ordinal))
        {
            var status = new JsonObject { ["status"] = new JsonArray(new JsonObject { ["errcode"] = Refusal("errcode", 2, 1), ["msg"] = "" }) };
            return Json(new JsonObject { ["data"] = status.ToJsonString() });
        }
        var marker = path.IndexOf("/StreamingAssets/", StringComparison.Ordinal);
        if (marker > 0)
        {
            var version = path.Substring(0, marker);
            version = version.Substring(version.LastIndexOf('/') + 1);
            if (version != ServedResVersion().Replace(".", "")) return NotFound();
            return FileOrFolder(AppDataDir, path.Substring(marker + "/StreamingAssets/".Length));
        }
        var content = FileOrFolder(ContentDir, path.TrimStart('/'));
        if (content.Item1 != 404 || !path.StartsWith("/AssetBundles/", StringComparison.Ordinal)) return content;
        // A bundle the content folder does not hold is one the app ships in-app: the folder <name>.dat of the app
        // data's .StandaloneWindows64/Bundles, under a top folder of that name, which names the bundle.
        var name = path.Substring(path.LastIndexOf('/') + 1) + ".dat";
        var inApp = Path.Combine(AppDataDir, ".StandaloneWindows64", "Bundles", name);
        return Directory.Exists(inApp) ? Zip(inApp, name + "/") : content;
    }

    JsonObject CheckVersion(Dictionary<string, string> form)
    {
        var served = ReadJson("update.json") ?? new JsonObject();
        var resVersion = ServedResVersion();
        var appVersion = (string)served["appVersion"] ?? "1.0.0";
        form.TryGetValue("resVersion", out var postedRes);
        form.TryGetValue("appVersion", out var postedApp);
        served["resVersion"] = resVersion;
        served["appVersion"] = appVersion;
        served["resUpdateAvaible"] = IsGreater(resVersion, postedRes ?? "0");
        served["appUpdateAvaible"] = IsGreater(appVersion, postedApp ?? "0");
        served["resXmlPath"] = "";
        served["isFail"] = false;
        return served;
    }

    JsonObject PatchInfo()
    {
        var patch = ReadJson("patch.json");
        if (patch == null) return new JsonObject();
        var file = (string)patch["file"];
        var local = Path.Combine(ContentDir, file);
        return new JsonObject
        {
            ["installUrl"] = Url + "/" + file,
            ["newVersion"] = (string)patch["newVersion"],
            ["message"] = (string)patch["message"],
            ["fileSize"] = File.Exists(local) ? new FileInfo(local).Length : 0
        };
    }

    // The value of refusal.json's field, or the fallback where it is missing or below the least that refuses.
    int Refusal(string field, int fallback, int least)
    {
        var value = (int?)ReadJson("refusal.json")?[field] ?? fallback;
        return value >= least ? value : fallback;
    }

    string ServedResVersion() =>
        XDocument.Load(Path.Combine(AppDataDir, "Xml", "RsFile.xml")).Root.Attribute("version").Value;

    // Dot-separated parts compared as numbers, a missing part counting as 0.
    static bool IsGreater(string a, string b)
    {
        var x = a.Split('.');
        var y = b.Split('.');
        for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
        {
            long p = i < x.Length && long.TryParse(x[i], out var px) ? px : 0;
            long q = i < y.Length && long.TryParse(y[i], out var qy) ? qy : 0;
            if (p != q) return p > q;
        }
        return false;
    }

    JsonObject ReadJson(string name)
    {
        var file = Path.Combine(ContentDir, name);
        if (!File.Exists(file)) return null;
        return JsonNode.Parse(File.ReadAllText(file).Replace("{server}", Url)).AsObject();
    }

    static (int, byte[], string) FileOrFolder(string root, string relative)
    {
        var full = Path.GetFullPath(Path.Combine(root, relative));
        if (!full.StartsWith(root, StringComparison.Ordinal)) return NotFound();
        if (File.Exists(full)) return (200, File.ReadAllBytes(full), "application/octet-stream");
        return Directory.Exists(full) ? Zip(full, "") : NotFound();
    }

    static (int, byte[], string) Zip(string folder, string top)
    {
        var zip = new MemoryStream();
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                archive.CreateEntryFromFile(file, top + Path.GetRelativePath(folder, file).Replace('\\', '/'));
        return (200, zip.ToArray(), "application/zip");
    }

    static (int, byte[], string) NotFound() => (404, Encoding.UTF8.GetBytes("not found"), "text/plain");

    static (int, byte[], string) Json(JsonObject o) => (200, Encoding.UTF8.GetBytes(o.ToJsonString()), "application/json");

    static Dictionary<string, string> ReadForm(HttpListenerRequest request)
    {
        var form = new Dictionary<string, string>();
        if (!request.HasEntityBody) return form;
        string body;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var kv = pair.Split('=', 2);
            form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
        }
        return form;
    }

    public void Dispose()
    {
        if (listener.IsListening) listener.Stop();
        listener.Close();
    }
}
