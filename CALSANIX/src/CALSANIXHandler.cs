/*
 * Page classes that build the user's current document into a downloadable CSV, PDF, signed XML or
 * plain XML file. Each one checks the session with CALSANIXSession.Assert, loads the document with
 * XmlDocClass.LoadFromSession, cleans it and renders the file. The result goes out as an
 * octet-stream attachment whose Content-Disposition carries the URL-encoded name and byte size.
 * Names come from CALSANIXApp.GetFileName plus an extension defined in CALSANIXUrlHandler, which
 * routes download URLs to these pages. The CSV, PDF and plain XML pages also store the result with
 * CALSANIXSession.SaveRenderedFile.
 */
using System;
using System.Web;
using System.Web.UI;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using CALSANIX;

public class PobierzCSV : Page
{
    XmlDocClass xmlDoc;
    protected void Page_Load(object sender, EventArgs e)
    {
        CALSANIXSession.Assert();
        var filename = CALSANIXApp.GetFileName()  + CALSANIXUrlHandler.CsvExt;
        // The session document is loaded and cleaned first; the CSV text itself comes from the
        // current engine's RenderCSV.
        xmlDoc = XmlDocClass.LoadFromSession(false);        
        xmlDoc.Clean(false);
        var csv = CALSANIXSession.CurrentEngine.Methods.RenderCSV();

        // Encoded as Windows-1250, the same code page the PDF path uses.
        byte[] bytes_content = Encoding.GetEncoding("Windows-1250").GetBytes(csv);
        CALSANIXSession.SaveRenderedFile(filename, bytes_content);
       

        Response.Clear();
        Response.AddHeader("Content-Type", "binary/octet-stream");

        Response.AddHeader("Content-Disposition",
    string.Format("attachment; filename={0}; size={1}", Server.UrlEncode(filename), bytes_content.Length));
        // The headers are flushed before the body is written.
        Response.Flush();
        Response.BinaryWrite(bytes_content);
        Response.Flush();
    }
}

public class PobierzPDF : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // docs normalization
        CALSANIXSession.Assert();
        // Clean(false, false) and UpdateCheckSum run before serialising, so the PDF shows the
        // cleaned document together with its checksum.
        XmlDocClass docToRender = XmlDocClass.LoadFromSession(false);
        docToRender.Clean(false,false);
        

        CALSANIXSession.CurrentEngine.Methods.UpdateCheckSum(docToRender);
        
        // upd and src hold CRLF turned into a break entity, and the transform below uses src.
        var upd = docToRender.OuterXml.Replace("&#xD;&#xA;", "&lt;br&gt;"); //windows nl

        // The engine's default argument list is passed to the xslPDF transform.
        var arglist = CALSANIXSession.CurrentEngine.Methods.GetDefaultArgumentList();
        var xslt = CALSANIXSession.CurrentEngine.xslPDF;
        // The edited text is parsed again as a new XmlDocClass, so the transform runs over it and
        // not over docToRender.
        var src = new XmlDocClass( upd );
                        
        var sb = new StringBuilder();
        using (TextWriter tw = new StringWriter(sb))
        {
            // The XSLT writes HTML text into the StringBuilder, and PDFRenderer then converts that
            // text.
            xslt.Transform(src, arglist, tw);
            tw.Close();
        }
        string PDFsource = sb.ToString();
        var renderer = new CALSANIX.PDFRenderer(PDFsource);
        // Blocks until htmldoc has finished.
        var pdf = renderer.RenderPDF();
        var filename = CALSANIXApp.GetFileName()  + CALSANIXUrlHandler.PdfExt;
        CALSANIXSession.SaveRenderedFile(filename, pdf);
        Response.Clear();
        Response.AddHeader("Content-Type", "binary/octet-stream");

        // Content-Length is taken from pdf, the same array written below.
        Response.AddHeader("Content-Length", pdf.Length.ToString());
        Response.AddHeader("Content-Disposition",
    string.Format("attachment; filename={0}; size={1}", Server.UrlEncode(filename), pdf.Length));
        Response.Flush();
        Response.BinaryWrite(pdf);
        Response.Flush();
    }
}

public class PobierzSignedXML : Page
{
    const bool SaveZipped = true; // TRZEBA WYSLAC PLIK ZIPPED dla pewnoci
    protected void Page_Load(object sender, EventArgs e)
    {
        CALSANIXSession.Assert();
        var filename = CALSANIXApp.GetFileName() + CALSANIXUrlHandler.XmlExt ;


        var cspParams = new CspParameters();
        // The RSA key lives in a named CSP key container, so the same key pair is loaded on each
        // request instead of being generated for each file.
        cspParams.KeyContainerName = "XML_DSIG_RSA_KEY";

        var rsa = new RSACryptoServiceProvider(cspParams);

        CALSANIX.XmlDocClass docToSave = XmlDocClass.LoadFromSession(false);
        // Clean(true) runs before the checksum is updated, as in PobierzXML.
        docToSave.Clean(true);

        CALSANIXSession.CurrentEngine.Methods.UpdateCheckSum(docToSave);


        // The content of the cleaned root is rewrapped in a plain Dokumenty root with an XML
        // declaration; the original root's attributes are not carried over.
        var dokWniosek = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
            "<Dokumenty>" +
            docToSave.DocumentElement.InnerXml +
            "</Dokumenty>";


        var signDoc = new XmlDocument();
        // Whitespace is kept exactly as written, so the signed content is the same text that is
        // serialised later.
        signDoc.PreserveWhitespace = true;

        signDoc.Load(new StringReader(dokWniosek));

        // Appends an enveloped Signature element as the last child of the Dokumenty root.
        SignXml(signDoc,rsa);

        // The root's InnerXml now includes the Signature element, so the signature is carried into
        // the output.
        dokWniosek = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
            "<Dokumenty>" +
            signDoc.DocumentElement.InnerXml +
            "</Dokumenty>";



        var bytes_content = Encoding.UTF8.GetBytes(dokWniosek);

        // SaveAsZip receives the .xml name with the bytes; the download name then gets
        // ZippedXmlExt, so a base name X becomes X.xml.zip_pokl.
        bytes_content = CALSANIXApp.SaveAsZip(bytes_content, filename);
        filename = filename + CALSANIXUrlHandler.ZippedXmlExt;
        
        Response.Clear();

        Response.AddHeader("Content-Type", "binary/octet-stream");

        Response.AddHeader("Content-Length", bytes_content.Length.ToString());
        Response.AddHeader("Content-Disposition",
    string.Format("attachment; filename={0}; size={1}", Server.UrlEncode(filename), bytes_content.Length));
        Response.Flush();
        Response.BinaryWrite(bytes_content);
        Response.Flush();
    }

    /// <summary>
    /// Signs the whole document with an enveloped RSA signature and appends the Signature element
    /// to its root. The key, reference and key info are all set before ComputeSignature, which
    /// reads them.
    /// </summary>
    public static void SignXml(XmlDocument Doc, RSA Key)
    {
        // Check arguments.
        if (Doc == null)
            throw new ArgumentException("Doc");
        if (Key == null)
            throw new ArgumentException("Key");

        // Create a SignedXml object.
        SignedXml signedXml = new SignedXml(Doc);

        // Add the key to the SignedXml document.
        signedXml.SigningKey = Key;

        // Create a reference to be signed.
        // puste URI wskazuje na cały dokument, w przypadku wskazania pod-drzewa, wskazujemy element dzieci
        Reference reference = new Reference();
        // An empty URI refers to the whole document that contains the signature.
        reference.Uri = "";


        // Add an enveloped transformation to the reference.
        XmlDsigEnvelopedSignatureTransform env =
            new XmlDsigEnvelopedSignatureTransform();
        // The enveloped transform leaves the Signature element out of the digest, so appending the
        // signature afterwards does not change what was signed.
        reference.AddTransform(env);

        // Add the reference to the SignedXml object.
        signedXml.AddReference(reference);

        // Add the key to the SignedXml XML document.
        KeyInfo keyInfo = new KeyInfo();
        // Embeds the public key values in KeyInfo, so the key travels with the signature.
        keyInfo.AddClause(new RSAKeyValue(Key));

        signedXml.KeyInfo = keyInfo;

        signedXml.ComputeSignature();


        // Append the element to the XML document.
        XmlElement xmlDigitalSignature = signedXml.GetXml();
        // GetXml returns an element belonging to another document; ImportNode makes a copy owned
        // by Doc, which AppendChild requires.
        Doc.DocumentElement.AppendChild(Doc.ImportNode(xmlDigitalSignature, true));
    }

    
}

public class PobierzXML : Page
{
    const bool SaveZipped = true; // TRZEBA WYSLAC PLIK ZIPPED dla pewnoci
    protected void Page_Load(object sender, EventArgs e)
    {
        CALSANIXSession.Assert();
        // The name has no extension yet; one is added below depending on the kind of output.
        var filename = CALSANIXApp.GetFileName() ;

        CALSANIX.XmlDocClass docToSave = XmlDocClass.LoadFromSession(false);
        docToSave.Clean(true);

        CALSANIXSession.CurrentEngine.Methods.UpdateCheckSum(docToSave);

        // The KSIInfo node is removed from Wniosek unless both addKSI and ShowKSI are true.
        if ((!docToSave.addKSI) || !(CALSANIXSession.ShowKSI))
        {
            var ksinode = docToSave.Wniosek.SelectSingleNode("KSIInfo");
            if (ksinode != null)
                docToSave.Wniosek.RemoveChild(ksinode);
        }

        XmlDocument inDoc = docToSave;

        // In KSI-only mode, getPureKSI supplies the content, and the root gets a namespace
        // declaration, the engine's local system id and the creation time in sortable format.
        bool ksionly = docToSave.onlyKSI;
        // tylko KSI - pobieramy czyste _ksi i modyfikujemy parametry..
        var rootCaption = "<Dokumenty>";

        if (ksionly)
        {
            inDoc = docToSave.getPureKSI();
            filename += CALSANIXUrlHandler.KSIExt;

            rootCaption =
                @"<Dokumenty xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" "
                + @"idSystemuLokalnego=""" + CALSANIXSession.CurrentEngine.KSIIDSystemuLokalnego + @""" "
                + @"dataUtworzenia=""" + DateTime.Now.ToLocalTime().ToString("s") + @""">";
        }
       

       

        var dokWniosek = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
            rootCaption +
            inDoc.DocumentElement.InnerXml +
            "</Dokumenty>";

        var bytes_content = Encoding.UTF8.GetBytes(dokWniosek);
        // Only the full document is zipped. For a base name X, the zip receives X.xml and the
        // download is named X.zip_pokl, while KSI-only output goes out unzipped as X_ksi.xml.
        if (!ksionly)
        {
            bytes_content = CALSANIXApp.SaveAsZip(bytes_content, filename + CALSANIXUrlHandler.XmlExt);

            filename = filename + CALSANIXUrlHandler.ZippedXmlExt;
        }
       

        // The stored copy keeps the download name.
        CALSANIXSession.SaveRenderedFile(filename, bytes_content);

        Response.Clear();

        Response.AddHeader("Content-Type", "binary/octet-stream");

        Response.AddHeader("Content-Length", bytes_content.Length.ToString());
        Response.AddHeader("Content-Disposition",
    string.Format("attachment; filename={0}; size={1}", Server.UrlEncode(filename), bytes_content.Length));
        Response.Flush();
        Response.BinaryWrite(bytes_content);
        Response.Flush();

    }
}
