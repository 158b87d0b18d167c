/*
 * Sends the first file in the session's file repository as an attachment, and writes nothing when
 * the repository is empty. The headers are flushed before the content, and Response.End stops the
 * request once the content is written.
 */
using System;
using System.Web;
using System.Web.UI;

public partial class DownloadManager : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CALSANIXSession.Assert();

        if (CALSANIXSession.FileRepository.Files.Count == 0)
            // nie ma plikow
            return;

        var file = CALSANIXSession.FileRepository.Files[0];
        var fileShowName = file.FileName;

        Response.Clear();
        Response.AddHeader("Content-Type", "binary/octet-stream");
        Response.AddHeader("Content-Length", file.FileSize.ToString());
        // UrlPathEncode encodes spaces as %20 rather than plus signs.
        Response.AddHeader("Content-Disposition", 
            string.Format("attachment; filename={0}; size={1}", Server.UrlPathEncode(fileShowName), file.FileSize));
        Response.Flush();
        Response.BinaryWrite(file.GetContent());
        Response.Flush();
        Response.End();
    }
}
