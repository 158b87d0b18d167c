// Stand-in for the Cassini local web server that the desktop host starts: it serves a web root
// through System.Web.Hosting on 127.0.0.1, handing every request (verb, headers, body) to ASP.NET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Cassini
{
    public class Server
    {
        private readonly int port;
        private readonly string virtualPath;
        private readonly string physicalPath;
        private Host host;

        public Server(int port, string virtualPath, string physicalPath)
        {
            this.port = port;
            this.virtualPath = virtualPath;
            this.physicalPath = Path.GetFullPath(physicalPath);
        }

        public string RootUrl
        {
            get { return "http://127.0.0.1:" + port + virtualPath.TrimEnd('/') + "/"; }
        }

        public void Start()
        {
            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), virtualPath, physicalPath);
            host.Start(port);
        }

        public void Stop()
        {
            if (host != null)
                host.Stop();
            host = null;
        }
    }

    /// <summary>Lives in the application's domain and runs the listener loop there.</summary>
    public class Host : MarshalByRefObject
    {
        private HttpListener listener;

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => HttpRuntime.ProcessRequest(new Request(context)));
            }
        }
    }

    internal class Request : SimpleWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly string page;
        private readonly byte[] body;
        private readonly MemoryStream response = new MemoryStream();
        private long contentLength = -1;

        public Request(HttpListenerContext context)
            : base(PageOf(context), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            this.context = context;
            page = PageOf(context);
            using (var ms = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
        }

        private static string PageOf(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            string app = HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/');
            path = path.Substring(Math.Min(app.Length, path.Length)).TrimStart('/');
            // a folder answers with its default page
            return (path.Length == 0 || path.EndsWith("/")) ? path + "Default.aspx" : path;
        }

        public override string GetHttpVerbName() { return context.Request.HttpMethod; }
        // HTTP/1.0 keeps ASP.NET from chunking a body that this server sends whole.
        public override string GetHttpVersion() { return "HTTP/1.0"; }
        public override string GetRawUrl() { return context.Request.RawUrl; }
        // the whole path names the file: a page in a folder has no path info
        public override string GetUriPath() { return HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/" + page; }
        public override string GetFilePath() { return GetUriPath(); }
        public override string GetPathInfo() { return string.Empty; }
        public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, page.Replace('/', Path.DirectorySeparatorChar)); }
        public override string GetRemoteAddress() { return context.Request.RemoteEndPoint.Address.ToString(); }
        public override int GetRemotePort() { return context.Request.RemoteEndPoint.Port; }
        public override string GetLocalAddress() { return context.Request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return context.Request.LocalEndPoint.Port; }

        public override string GetKnownRequestHeader(int index)
        {
            return context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var headers = new List<string[]>();
            foreach (string name in context.Request.Headers.AllKeys)
                if (GetKnownRequestHeaderIndex(name) < 0)
                    headers.Add(new[] { name, context.Request.Headers[name] });
            return headers.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return body; }
        public override int GetPreloadedEntityBodyLength() { return body.Length; }
        public override int GetTotalEntityBodyLength() { return body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            context.Response.StatusCode = statusCode;
            context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "content-length":
                    // a length the page declares ends the body there, as a client would read it
                    contentLength = long.Parse(value);
                    return;
                case "transfer-encoding":
                case "connection":
                case "keep-alive":
                    return; // the listener sets these from the buffered body
                case "content-type":
                    context.Response.ContentType = value;
                    return;
                default:
                    context.Response.AppendHeader(name, value);
                    return;
            }
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            response.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(buffer, 0, buffer.Length);
                response.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// This stub writes nothing on a flush, because the whole response is buffered and sent
        /// once in EndOfRequest. Cassini instead writes the headers and the body gathered so far to
        /// the connection on each flush. As a result, output that a page flushes early reaches the
        /// client here only when the request ends.
        /// </summary>
        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            try
            {
                long length = contentLength >= 0 && contentLength < response.Length ? contentLength : response.Length;
                context.Response.ContentLength64 = length;
                context.Response.OutputStream.Write(response.GetBuffer(), 0, (int)length);
                context.Response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }
    }
}
