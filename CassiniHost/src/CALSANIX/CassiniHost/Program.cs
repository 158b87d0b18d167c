using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace CALSANIX.CassiniHost
{
    /// <summary>
    /// Serves the web application on 127.0.0.1 and opens it in the browser; the server runs until
    /// the window is closed. Arguments: [port] [web root].
    /// </summary>
    static class Program
    {
        public const int DefaultPort = 8180;
        internal static AppStateeEnum State;

        [STAThread]
        static void Main(string[] args)
        {
            GlobalExceptionHandler.InitLogFileName();
            GlobalExceptionHandler.InstallExceptionHandler();

            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            string root = args.Length > 1 ? args[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../CALSANIX/src");
            Cassini.Server server = StartServer(port, root);
            try
            {
                OpenBrowser(server.RootUrl);
                Application.Run(new HostForm(server.RootUrl));
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>Starts the server and waits for the start page to answer.</summary>
        internal static Cassini.Server StartServer(int port, string root)
        {
            // the web application reads this to know it runs offline, under this host
            Environment.SetEnvironmentVariable("CALSANIX_OFFLINE", "1");
            var server = new Cassini.Server(port, "/", root);
            server.Start();
            State = AppStateeEnum.Started;
            using (var client = new WebClient())
                client.DownloadString(server.RootUrl);
            State = AppStateeEnum.Inited;
            return server;
        }

        internal static void OpenBrowser(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                GlobalExceptionHandler.LogAppend("browser: " + ex.Message);
            }
        }
    }

    /// <summary>Shows the address; its link opens the browser again.</summary>
    class HostForm : Form
    {
        public HostForm(string url)
        {
            Text = "CALSANIX";
            Width = 420;
            Height = 120;
            var link = new LinkLabel { Text = url, AutoSize = true, Left = 20, Top = 30 };
            link.LinkClicked += (s, e) => Program.OpenBrowser(url);
            Controls.Add(link);
        }
    }
}
