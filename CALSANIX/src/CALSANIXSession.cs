/*
 * Wraps the ASP.NET session and the per-request HttpContext.Items behind static properties.
 * Session-backed values go through Get<T>, so a missing key reads as the type's default, such as
 * false for ShowKSI or null for FileName. CurrentXmlDoc, Log and GenerPage live in
 * HttpContext.Items. CurrentXmlDoc and Log are built on first read in each request, while
 * GenerPage stays null until something sets it. The application's text is held in the session in
 * the packed form made by StringCompressor. Assert checks that a context, a session, an engine and
 * that text are all present.
 */
using System;
using System.Web;
using System.Web.SessionState;
using CALSANIX;
using CALSANIX.Engine;

/// <summary>
/// The state of one user's session, kept in the ASP.NET session; the log and the page belong to
/// the current request only.
/// </summary>
public static class CALSANIXSession
{
    private static HttpSessionState Session
    {
        get { return HttpContext.Current.Session; }
    }

    private static T Get<T>(string key)
    {
        object value = Session[key];
        // A missing key gives default(T), while a stored value of another type makes the cast
        // throw.
        return value == null ? default(T) : (T)value;
    }

    /// <summary>Throws unless the request has a session with an application in it.</summary>
    public static void Assert()
    {
        // The short-circuit order matters: CurrentEngine and XmlString read Session, which would
        // throw if the context or session were null.
        if (HttpContext.Current == null || HttpContext.Current.Session == null || CurrentEngine == null || XmlString == null)
            throw new InvalidOperationException("Sesja wygasła lub nie zawiera wniosku.");
    }

    public static EngineDefinition CurrentEngine
    {
        get { return Get<EngineDefinition>("CurrentEngine"); }
        set { Session["CurrentEngine"] = value; }
    }

    /// <summary>The application this request works on: the page's, else the session's.</summary>
    public static XmlDocClass CurrentXmlDoc
    {
        get
        {
            var doc = (XmlDocClass)HttpContext.Current.Items["CurrentXmlDoc"];
            // The document is cached for the rest of the request, so LoadFromSession runs once,
            // unless it returns null, in which case it runs again on the next read.
            if (doc == null)
                HttpContext.Current.Items["CurrentXmlDoc"] = doc = XmlDocClass.LoadFromSession(false);
            return doc;
        }
        set { HttpContext.Current.Items["CurrentXmlDoc"] = value; }
    }

    /// <summary>The application's text, kept compressed in the session.</summary>
    public static string XmlString
    {
        get
        {
            var packed = Get<string>("XmlString");
            // Each read decodes the whole packed text again, so repeated reads repeat the
            // decompression.
            return packed == null ? null : StringCompressor.Decode(packed);
        }
        // Null is stored as null and never passed to Encode, which would throw on a null string.
        set { Session["XmlString"] = value == null ? null : StringCompressor.Encode(value); }
    }

    public static Logger Log
    {
        get
        {
            var log = (Logger)HttpContext.Current.Items["Log"];
            // A fresh Logger is made per request, so entries do not carry over to the next one.
            if (log == null)
                HttpContext.Current.Items["Log"] = log = new Logger();
            return log;
        }
    }

    public static bool ShowKSI
    {
        get { return Get<bool>("ShowKSI"); }
        set { Session["ShowKSI"] = value; }
    }

    public static bool OnKSIPage
    {
        get { return Get<bool>("OnKSIPage"); }
        set { Session["OnKSIPage"] = value; }
    }

    public static bool NDW
    {
        get { return Get<bool>("NDW"); }
        set { Session["NDW"] = value; }
    }

    public static Question Question
    {
        get { return Get<Question>("Question"); }
        set { Session["Question"] = value; }
    }

    public static Generator GenerPage
    {
        get { return (Generator)HttpContext.Current.Items["GenerPage"]; }
        set { HttpContext.Current.Items["GenerPage"] = value; }
    }

    public static string AuthenticateData
    {
        get { return Get<string>("AuthenticateData"); }
        set { Session["AuthenticateData"] = value; }
    }

    /// <summary>The id the next request must carry back; any other marks it as stale.</summary>
    public static string SequenceGUID
    {
        get { return Get<string>("SequenceGUID"); }
        // The setter is private, so only GenerateNextSequenceGUID can replace the id.
        private set { Session["SequenceGUID"] = value; }
    }

    public static void GenerateNextSequenceGUID()
    {
        SequenceGUID = new CALSANIXGuid().ToString();
    }

    public static string FileName
    {
        get { return Get<string>("FileName"); }
        set { Session["FileName"] = value; }
    }

    public static void SetFileName(string name)
    {
        FileName = name;
    }

    public static string lastsentfilename
    {
        get { return Get<string>("lastsentfilename"); }
        set { Session["lastsentfilename"] = value; }
    }

    public static string ValidationErrorList
    {
        get { return Get<string>("ValidationErrorList"); }
        set { Session["ValidationErrorList"] = value; }
    }

    public static UsersFileRepository FileRepository
    {
        get
        {
            var repository = Get<UsersFileRepository>("FileRepository");
            // Unlike Log, the repository is kept in the session, so the same instance serves every
            // request of that session.
            if (repository == null)
                Session["FileRepository"] = repository = new UsersFileRepository();
            return repository;
        }
    }

    /// <summary>Records the file just rendered for download as the last one sent.</summary>
    public static void SaveRenderedFile(string name, byte[] content)
    {
        lastsentfilename = name;
    }
}
