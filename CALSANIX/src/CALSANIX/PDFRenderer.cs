/*
 * Converts an HTML string to PDF bytes by running the external htmldoc program. RenderPDF writes
 * the HTML to a temporary file and starts the tool, which writes the PDF to a second temporary
 * file. It waits for the tool to exit, reads the PDF back, and removes both files in the finally
 * block.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using CALSANIX;
namespace CALSANIX
{
    /// <summary>
    /// Renderer jest jednorazowego uzytku
    /// </summary>
    public class PDFRenderer
    {
        public PDFRenderer(string SourceHTML)
        {
            this.SourceHTML = SourceHTML;

        }

        private string SourceHTML;
        static readonly string htmldocexe = "htmldoc.exe";
        byte[] PDFContent;

      

        public string PathToExe
        {
            get
            {
                // Joins the configured folder with the executable name, and
                // CALSANIXApp.ResolvePhysicalPath turns the result into a physical path.
                var p = Path.Combine(CALSANIX.Properties.Settings.Default.HtmlDocDir, htmldocexe);
                
                return CALSANIXApp.ResolvePhysicalPath(p);
            }
        }

        public byte[] RenderPDF() 
        {
            string outfilename = CALSANIXApp.GetTempFileName() + ".pdf";
            string tempHTMLFile = CALSANIXApp.GetTempFileName() + ".html";

            try
            {
                // The HTML is stored as Windows-1250 to match the --charset cp-1250 argument;
                // characters outside that code page are replaced by the encoder.
                var win1250 = Encoding.GetEncoding("Windows-1250");
                var bytes = win1250.GetBytes(SourceHTML);

                File.WriteAllBytes(tempHTMLFile, bytes);

               

                Process P = new Process();
                P.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                P.StartInfo.FileName = Path.Combine(CALSANIXApp.Instance.htmlDocDir,htmldocexe);
                // The trailing backslash is trimmed because a backslash just before the closing
                // quote would escape that quote under Windows command-line parsing; -f names the
                // output file.
                P.StartInfo.Arguments =    " --datadir \""  +
                    CALSANIXApp.Instance.htmlDocDir.TrimEnd('\\')+

                    "\" --webpage --charset cp-1250 --permissions print,no-annotate,no-copy,no-modify "+
                    " --owner-password OWNER_PASSWORD_PLACEHOLDER " +
                    " -f \"" + outfilename + "\" " +
                    "  " + 
                    " \"" + tempHTMLFile + "\"";
                
                P.Start();
                // Blocks the request thread until the tool exits; the exit code is not checked.
                P.WaitForExit(); // oczekiwanie na wygenerrowanie danych

                P.Close();
                P.Dispose();

                // Reads the output only after the process has exited; if the tool wrote no file
                // this throws, and the finally block still cleans up.
                PDFContent = File.ReadAllBytes(outfilename);

            }
            catch (Exception e) {
                throw e; // na wyższy poziom
            }
            finally {
                // Runs on success and on failure, so neither temporary file is left behind.
                if (File.Exists(tempHTMLFile ))
                    File.Delete(tempHTMLFile);
                if (File.Exists(outfilename))
                    File.Delete(outfilename);
            }
           

            return PDFContent;
        }
    }

   

    
}
