/*
 * Starts the CassiniHost executable under mono on a free port with a copy of the web root. It
 * polls the root page up to 120 times, half a second apart after each failed request, until the
 * host answers. It then checks for the form's title section and publication version 3.2. The
 * finally block kills the host if it is still running, so a failed assertion does not leave the
 * process behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using NUnit.Framework;

public class HostTests
{
    [Test]
    public void TheHostServesTheFormAsAnOfflinePublication()
    {
        int port = Web.FreePort();
        string exe = Path.Combine(TestContext.CurrentContext.TestDirectory, "../../CassiniHost/bin/Debug/net48/CassiniHost.exe");
        var host = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " \"" + Web.CopyOfWebRoot() + "\"") { UseShellExecute = false });
        try
        {
            string page = null;
            // The loop also stops if the host exits early, so a crashed host fails at the null
            // check instead of waiting out every retry.
            for (int i = 0; page == null && i < 120 && !host.HasExited; i++)
            {
                try
                {
                    page = new WebClient().DownloadString("http://127.0.0.1:" + port + "/");
                }
                catch (WebException)
                {
                    Thread.Sleep(500);
                }
            }
            Assert.IsNotNull(page, "the host answers on its port");
            StringAssert.Contains("<div id=\"divTableTitle\" class=\"section\">", page);
            StringAssert.Contains("wersja publikacji: &nbsp;3.2", page);
        }
        finally
        {
            if (!host.HasExited)
                host.Kill();
        }
    }
}
