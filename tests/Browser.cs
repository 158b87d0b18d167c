using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using NUnit.Framework;

/// <summary>Starts the application on the local server once for all tests.</summary>
[SetUpFixture]
public class Web
{
    public static Cassini.Server Server;

    public static string WebRoot
    {
        get { return Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../CALSANIX/src")); }
    }

    /// <summary>
    /// A copy of the web root for a second server: two applications on one folder would share
    /// ASP.NET's compilation folder, and the one stopped first would take it away.
    /// </summary>
    public static string CopyOfWebRoot()
    {
        string source = WebRoot;
        string root = Path.Combine(Path.GetTempPath(), "calsanix-" + Guid.NewGuid().ToString("N"));
        foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(dir.Replace(source, root));
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            File.Copy(file, file.Replace(source, root));
        return root;
    }

    /// <summary>A browser, on the first page, of a second server on a copy of the web root that change alters.</summary>
    public static void OnACopy(Action<string> change, Action<Browser> use)
    {
        string root = CopyOfWebRoot();
        change(root);
        var server = new Cassini.Server(FreePort(), "/", root);
        server.Start();
        try
        {
            var b = new Browser { Root = server.RootUrl };
            b.Get("");
            use(b);
        }
        finally
        {
            server.Stop();
        }
    }

    public static void ReplaceIn(string file, string from, string to)
    {
        File.WriteAllText(file, File.ReadAllText(file).Replace(from, to));
    }

    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    [OneTimeSetUp]
    public void Start()
    {
        Server = new Cassini.Server(FreePort(), "/", WebRoot);
        Server.Start();
    }

    [OneTimeTearDown]
    public void Stop()
    {
        Server.Stop();
    }
}

/// <summary>Sends what a browser sends: the session cookie, the form's hidden fields and the queued changes.</summary>
public class Browser
{
    public readonly CookieContainer Cookies = new CookieContainer();
    public string Root = Web.Server.RootUrl;
    public string Page;

    public string Get(string path)
    {
        return Page = Send(path, null, null);
    }

    /// <summary>Posts the current page as its client script does: changes in hfPostBackData, the event target txtAdd.</summary>
    public string Post(string activeDiv, params string[] changes)
    {
        return Submit(Page, "txtAdd", activeDiv, "", null, changes);
    }

    /// <summary>A toolbar command: txtAddMod (with txtAdd, txtAddCol, txtNumRows) and the event target txtAdd.</summary>
    public string Command(string activeDiv, string command, string path = "", string col = "", string rows = "", params string[] changes)
    {
        return Submit(Page, "txtAdd", activeDiv, command, new[] { "txtAdd=" + path, "txtAddCol=" + col, "txtNumRows=" + rows }, changes);
    }

    /// <summary>Presses the nth button of the view with this text: the command its onclick puts in the hidden text boxes.</summary>
    public string Press(string text, int nth = 0, params string[] changes)
    {
        Match m = Regex.Matches(Page, "<button type=\"button\" onclick=\"\\$\\('txtAddMod'\\).value='([^']*)'; \\$\\('txtAdd'\\).value='([^']*)'; " +
            "\\$\\('txtAddCol'\\).value='([^']*)'; \\$\\('txtNumRows'\\).value='([^']*)'; doPost\\(\\);\">" + Regex.Escape(text) + "</button>")[nth];
        string[] v = m.Groups.Cast<Group>().Skip(1).Select(g => HttpUtility.HtmlDecode(g.Value)).ToArray();
        return Command(Hidden(Page, "hfActiveDiv"), v[0], v[1], v[2], v[3], changes);
    }

    /// <summary>Types a value into the labelled field and leaves it: its onchange queues it and may send a command.</summary>
    public string Change(string label, string value)
    {
        string id = IdOf(Page, label);
        Match command = Regex.Match(Page, "id=\"" + Regex.Escape(id) + "\"[^>]*onchange=\"[^\"]*\\$\\('txtAddMod'\\).value='([^']*)'");
        return Command(Hidden(Page, "hfActiveDiv"), command.Groups[1].Value, changes: new[] { id + "=" + value });
    }

    /// <summary>The ids of the schedule's period boxes, and which are ticked.</summary>
    public static Dictionary<string, bool> Periods(string page)
    {
        return Regex.Matches(page, "<input type=\"checkbox\" class=\"Okres\" id=\"([^\"]*)\" value=\"checked\"( checked=\"checked\")?").Cast<Match>()
            .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Success);
    }

    /// <summary>What the button with this text queues through InvokeMethod: its engine methods, to run once the values are set.</summary>
    public static string[] Invoked(string page, string button)
    {
        string onclick = HttpUtility.HtmlDecode(Regex.Match(page, "value=\"" + button + "\" onclick=\"([^\"]*)\"").Groups[1].Value);
        return Regex.Matches(onclick, "InvokeMethod\\('(\\w+)'\\)").Cast<Match>().Select(m => "@" + m.Groups[1].Value + "=").ToArray();
    }

    /// <summary>Clicks one of the page's buttons.</summary>
    public string Click(string button, params string[] changes)
    {
        return Submit(Page, "", Hidden(Page, "hfActiveDiv"), "", new[] { button + "=x" }, changes);
    }

    public string Submit(string page, string eventTarget, string activeDiv, string command, string[] fields, params string[] changes)
    {
        // every hidden field of the page goes back, as a browser sends it
        var form = Regex.Matches(page, "<input type=\"hidden\" (?:name|id)=\"([^\"]*)\"[^>]*?(?: value=\"([^\"]*)\")? />").Cast<Match>()
            .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => HttpUtility.HtmlDecode(g.First().Groups[2].Value));
        form["__EVENTTARGET"] = eventTarget;
        form["hfActiveDiv"] = activeDiv;
        form["txtAdd"] = form["txtAddCol"] = form["txtNumRows"] = "";
        form["txtAddMod"] = command;
        form["hfPostBackData"] = string.Join("&", changes.Select(c => Encode(c.Substring(0, c.IndexOf('='))) + "=" + Encode(c.Substring(c.IndexOf('=') + 1))));
        foreach (string field in fields ?? new string[0])
            form[field.Substring(0, field.IndexOf('='))] = field.Substring(field.IndexOf('=') + 1);
        return Page = Send("generator.aspx", "application/x-www-form-urlencoded",
            Encoding.UTF8.GetBytes(string.Join("&", form.Select(f => Encode(f.Key) + "=" + Encode(f.Value)))));
    }

    /// <summary>Sends a file through the upload panel (Otwórz, then Wyślij), as a multipart form.</summary>
    public string Upload(string fileName, byte[] content)
    {
        Post("uploadPanel");
        const string boundary = "----calsanix";
        var body = new MemoryStream();
        var fields = new Dictionary<string, string>
        {
            { "__EVENTTARGET", "" }, { "__EVENTARGUMENT", "" }, { "__VIEWSTATE", Hidden(Page, "__VIEWSTATE") },
            { "hfSequenceID", Hidden(Page, "hfSequenceID") }, { "hfActiveDiv", "uploadPanel" }, { "btnWyslij", "Wyślij" }
        };
        foreach (var f in fields)
            Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
        Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"fuPlikXml\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
        body.Write(content, 0, content.Length);
        Write(body, "\r\n--" + boundary + "--\r\n");
        return Page = Send("generator.aspx", "multipart/form-data; boundary=" + boundary, body.ToArray());
    }

    static void Write(Stream s, string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        s.Write(bytes, 0, bytes.Length);
    }

    public static string Encode(string s)
    {
        return HttpUtility.UrlEncode(s);
    }

    public static string Hidden(string page, string name)
    {
        return HttpUtility.HtmlDecode(Regex.Match(page, "id=\"" + name + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value);
    }

    public byte[] Download(string path)
    {
        Send(path, null, null);
        return LastBody;
    }

    /// <summary>The text of a zip's only entry, and its name.</summary>
    public static string Unzip(byte[] zip, out string entryName)
    {
        using (var s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new MemoryStream(zip)))
        {
            entryName = s.GetNextEntry().Name;
            string text = new StreamReader(s, Encoding.UTF8).ReadToEnd();
            Assert.IsNull(s.GetNextEntry(), "one entry");
            return text;
        }
    }

    /// <summary>The application as Zapisz XML saves it.</summary>
    public System.Xml.XmlDocument SavedXml()
    {
        Click("btnZapiszXml");
        string entry;
        var doc = new System.Xml.XmlDocument();
        doc.LoadXml(Unzip(Download(DownloadLink(Page)), out entry));
        return doc;
    }

    /// <summary>The address of the download link that the info panel offers.</summary>
    public static string DownloadLink(string page)
    {
        return Regex.Match(page, "Kliknij by pobrać plik: <a href='([^']*)'").Groups[1].Value;
    }

    /// <summary>What the info panel shows, "" when it is hidden.</summary>
    public static string Info(string page)
    {
        int start = page.IndexOf("<div id=\"PanelInfo\"");
        return start < 0 ? "" : page.Substring(start, page.IndexOf("</div>", start) - start);
    }

    /// <summary>The id of the control that a label names.</summary>
    public static string IdOf(string page, string label)
    {
        return Regex.Match(page, "<label for=\"([^\"]*)\"[^>]*>" + Regex.Escape(label) + " ").Groups[1].Value;
    }

    public string Send(string path, string contentType, byte[] body)
    {
        var request = (HttpWebRequest)WebRequest.Create(Root + path);
        request.CookieContainer = Cookies;
        if (body != null)
        {
            request.Method = "POST";
            request.ContentType = contentType;
            using (var s = request.GetRequestStream())
                s.Write(body, 0, body.Length);
        }
        try
        {
            using (var response = (HttpWebResponse)request.GetResponse())
                return Read(response);
        }
        catch (WebException e) when (e.Response != null)
        {
            return Read((HttpWebResponse)e.Response);
        }
    }

    public byte[] LastBody;
    public WebHeaderCollection LastHeaders;

    string Read(HttpWebResponse response)
    {
        LastHeaders = response.Headers;
        using (var ms = new MemoryStream())
        {
            response.GetResponseStream().CopyTo(ms);
            LastBody = ms.ToArray();
            return Encoding.UTF8.GetString(LastBody);
        }
    }
}
