using System.IO;
using System.Net;
using CALSANIX.CassiniHost;
using NUnit.Framework;

public class HostTests
{
    [Test]
    public void TheHostServesTheFormAsAnOfflinePublication()
    {
        int port = Web.FreePort();
        Cassini.Server server = Program.StartServer(port, Web.CopyOfWebRoot());
        try
        {
            Assert.AreEqual(AppStateeEnum.Inited, Program.State);
            Assert.AreEqual("http://127.0.0.1:" + port + "/", server.RootUrl);
            string page = new WebClient().DownloadString(server.RootUrl);
            StringAssert.Contains("<div id=\"divTableTitle\" class=\"section\">", page);
            StringAssert.Contains("wersja publikacji: &nbsp;3.2", page);
        }
        finally
        {
            server.Stop();
        }
    }
}
