/*
 * Edits one XML document that lives in the session and is turned back into HTML by XSLT on every
 * request. Page_PreLoad loads or creates the document and checks the posted sequence GUID. On a
 * postback it then writes every posted field into the XML through UpdateXml. Page_Load runs one
 * command passed in the hidden boxes txtAdd, txtAddMod, txtAddCol and txtNumRows, while button
 * handlers only set the cmd flags. Page_PreRender acts on those flags (calculate, validate, PDF),
 * renders the body, renews the GUID, saves the XML to the session and fills the info panel.
 * Uploads, upgrades, validation rules and the help callback all work on that same document and on
 * CALSANIXSession.CurrentEngine.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;
using CALSANIX;
using ICSharpCode.SharpZipLib.Zip;
using ContextSensitiveHelp.Pages.UserControls;
using CALSANIX.Engine;
using System.Globalization;
using System.Drawing;

public class Generator : System.Web.UI.Page
    , ICallbackEventHandler
{
    #region Singleton
    private CALSANIXApp App = CALSANIXApp.Instance;
    private string session_lang = string.Empty;
    #endregion
    #region Public members
    /// <summary>
    /// Sentinel that ParseDate returns when neither accepted format matches. Callers compare
    /// against it instead of catching exceptions.
    /// </summary>
    public readonly DateTime UnknownDate = DateTime.MinValue;
    /// <summary>
    /// Application root as an absolute virtual path. It falls back to "/" if the call returns null,
    /// and any doubled slash is collapsed to one.
    /// </summary>
    public string vp = (VirtualPathUtility.ToAbsolute("~") ?? "/").Replace("//", "/");
    public bool PozwalajNaNiezgodnaSume = true;
    /// <summary>
    /// Upload limit checked in btnWyslij_Click. 512000 bytes is reported to the user as 512000
    /// &gt;&gt; 10 = 500 kB.
    /// </summary>
    private const int maxfilesize = 512000; //w bajtach
    #endregion

    #region Suporting event values and handlers
    public const string EVENTTARGET = "__EVENTTARGET";
    public const string EVENTARGUMENT = "__EVENTARGUMENT";
    #endregion

    /// <summary>
    /// Reads the session's current engine on every access. After an upload or upgrade replaces
    /// CALSANIXSession.CurrentEngine, later calls through this property reach the new engine's
    /// methods.
    /// </summary>
    private EngineMethodsBaseClass Methods { get { return CALSANIXSession.CurrentEngine.Methods; } }
    /// <summary>
    /// Form encoding used whenever uploadPanel is not the active section. Page_Load switches to
    /// multipart/form-data only while the upload panel is shown.
    /// </summary>
    private const string APP_URL_ENCODED = "application/x-www-form-urlencoded";
    /// <summary>
    /// Only DownloadModes.Managed is acted on in this class. It makes onZapiszPDF register a PDF
    /// link, and it makes Page_PreRender build the PDF into the session file repository.
    /// </summary>
    public DownloadModes DownloadMode;

    #region Controls
    protected HtmlHead Head1;
    protected HtmlForm form1;
    public ScriptManager ScriptManager1;
    protected UpdatePanel UpdatePanel1;
    public Panel uploadPanel;
    public Label errorLabel;
    public Label descLabel;
    public FileUpload fuPlikXml;
    public Button btnWyslij;
    public Panel PanelBeforeValidation;
    public Label lblErrorBeforeValidation;
    public Panel PanelPartnerzyBrakDanych;
    public Label lblPartnerzyPytanie;
    public Button btnPartnerzyRezygnuj;
    public Button btnPartnerzyNieRezygnuj;
    public Button btnPartnerzyRezygnujAnuluj;
    public Panel PanelInfo;
    public Literal RawXml;
    public TextBox txtAdd;
    public TextBox txtAddMod;
    public TextBox txtAddCol;
    public TextBox txtNumRows;
    public Button btnZapiszSignedXml;
    public Button btnWygeneruj;
    public Button btnSprawdz;
    public Button btnZapiszXml;
    public Button btnCsv;
    public Button btnPodglad;
    public Button btnOtworz;
    public HiddenField hfBlad;
    public HiddenField hfBladObjekt;
    public HiddenField hfObjectRow;
    public HiddenField hfPodglad;
    public HiddenField hfDivPosition;
    public HiddenField hfActiveDiv;
    public HiddenField hfInDiv;
    public HiddenField hfErrorList;
    public HiddenField hfSumaKontrolna;
    public HiddenField hfNazwaPliku;
    public HiddenField hfIsNew;
    public HiddenField hfTimeout;
    public HiddenField hfSequenceID;
    public UpdateProgress UpdateProgress1;
    protected LinkButton NDWBack_LinkButton;
    protected LinkButton NDW_LinkButton;
    public Literal OffFormXml;
    public Literal pubVersion;
    #endregion

    #region External commands
    /// <summary>
    /// Per-request flags set by Page_Load commands, button handlers and Sprawdz, and read in
    /// Page_PreRender. They start false on every request because the page object is created anew
    /// each time.
    /// </summary>
    bool cmdRenderXML = false;
    bool cmdRenderHTML = false;
    bool cmdRenderPDF = false;
    bool cmdRenderCSV = false;
    bool cmdValidate = false;
    bool cmdCalculate = false;
    bool cmdShowValidationError = false;
    #endregion

    #region Xml Document Either Session (true) or Local  (false)
    private XmlDocClass _sessionXml;
    /// <summary>
    /// Dokument wewnętrzny do którego należy przypisać dokument zcały w momencie kiedy chce się przypisać wszystko (tylko do OpenXML jakoś)
    /// </summary>
    public XmlDocClass SessionXml
    {
        get { return _sessionXml; }
        set { _sessionXml = value; }
    }
    /// <summary>
    /// The document worked on during this request. It is loaded in Page_PreLoad and may be replaced
    /// by an upload, an upgrade or the NowyDokument command. Page_PreRender saves it and then sets
    /// it to null, so xmlDoc is null after that point.
    /// </summary>
    private XmlDocClass _xmlDoc = null;
    public XmlDocClass xmlDoc { get { return _xmlDoc; } }
    /// <summary>
    /// Set by _LoadSessionXml so that a second load in the same request throws instead of silently
    /// swapping the instance.
    /// </summary>
    private bool _xmlLoaded = false;
    /// <summary>
    /// Zczyta Xml z sesji i ustawia opcje wewnętrzne w skutek
    /// </summary>
    private void _LoadSessionXml()
    {
        // The session document is loaded once per request. Reloading would replace the object that
        // UpdateXml and the Page_Load commands have already changed, so a second call throws
        // instead.
        if (XmlLoaded)
        {
            throw new Exception("_LoadSessionXml must be called once!");
        }

        // Tells client script that the document already existed. CreateNewSessionXml writes "New"
        // instead.
        hfIsNew.Value = "Old";
        _xmlDoc = XmlDocClass.LoadFromSession(true);
        // Publishing the instance in the session makes engine code that reaches the document
        // through CALSANIXSession work on the same object as this page.
        CALSANIXSession.CurrentXmlDoc = _xmlDoc;
        xmlDoc.RefreshNodeList();
        _xmlLoaded = true;

    }

    public bool XmlLoaded { get { return _xmlLoaded; } }

    /// <summary>
    /// Stwórz nowy obiekt XmlDocumentClass i przypisz do sesji
    /// </summary>
    public void CreateNewSessionXml()
    {
        // Builds an empty document for the engine in CALSANIXSession.CurrentEngine, so that engine
        // must be chosen first, as Page_PreLoad and the upload error path do. The NumerWersji
        // element gets a fresh guid plus the engine version code in rev, which marks each new
        // document separately.
        _xmlDoc = new XmlDocClass(CALSANIXSession.CurrentEngine);
        //write default GUID in <NumerWersji>
        ((XmlElement)_xmlDoc.Wniosek.SelectSingleNode("NumerWersji"))
                                    .SetAttribute("guid", Guid.NewGuid().ToString());

        ((XmlElement)_xmlDoc.Wniosek.SelectSingleNode("NumerWersji"))
                                    .SetAttribute("rev", CALSANIXApp.GetEngineVersionCode());

        CALSANIXSession.CurrentXmlDoc = _xmlDoc;
        xmlDoc.DodajSlowniki();
        hfIsNew.Value = "New";

        //czyszczenie nazwy pliku
        CALSANIXSession.FileName = null;
        // FileName was just set to null, and concatenating null with the extension leaves only the
        // extension. So hfNazwaPliku holds CALSANIXUrlHandler.XmlExt alone until a file name is
        // set.
        hfNazwaPliku.Value = CALSANIXSession.FileName + CALSANIXUrlHandler.XmlExt;

        CALSANIXSession.CurrentEngine.Methods.RemoveFixing(_xmlDoc);
    }

    #endregion

    /// <summary>
    /// True when a GET arrives in an existing session and the stored document is reused rather than
    /// replaced by a new one.
    /// </summary>
    public bool PageRestored = false;
    /// <summary>
    /// Set in Page_PreLoad when the posted hfSequenceID differs from the session's SequenceGUID. It
    /// makes UpdateXml ignore the posted fields and Page_Load return before any command.
    /// Page_PreRender then keeps the GUID, and RegisterDownloadUrl may reuse the last sent file
    /// name.
    /// </summary>
    public bool InvalidRequest = false;
    /// <summary>
    /// Guard for UpdateXml, which may run only once per request.
    /// </summary>
    private bool XmlUpdated = false;
    /// <summary>
    /// True only when the check button path ran in this request. On a clean result
    /// CheckValidationRules then writes "OK" into hfBladObjekt instead of clearing it.
    /// </summary>
    private bool SprawdzWcisniety = false;
    /// <summary>
    /// Document read and written by XmlDocGetInt, XmlDocSetInt and replaceEmptyToZero. It is
    /// separate from xmlDoc and must be assigned by the caller before those methods are used.
    /// </summary>
    public XmlDocClass workXmlDoc;

    /// <summary>
    /// Runs before Page_Load, so the document and the posted field values are already in place when
    /// any command or click handler reads them.
    /// </summary>
    public void Page_PreLoad(object sender, EventArgs e)
    {
        CALSANIX.CALSANIXDebug.LogFile.Append("CALSANIX Page_PreLoad");
        // Makes this page instance reachable through CALSANIXSession.GenerPage for the rest of the
        // request.
        CALSANIXSession.GenerPage = this;

        if (!IsPostBack)
        {
            // The first GET of a new session starts from the default generator with a new
            // document. A GET in an existing session, such as a reload, restores the stored
            // document and logs the restored message.
            if (Session.IsNewSession)
            {
                CALSANIX.CALSANIXDebug.LogFile.Append("New XML");

                // Stores the client's address in the session when the session is first created.
                CALSANIXSession.AuthenticateData = Request.UserHostAddress;

                //Domyślny generator
                CALSANIXSession.CurrentEngine = CALSANIXApp.Instance.DefaultGenerator;

                CreateNewSessionXml();
            }
            else
            {
                _LoadSessionXml();
                PageRestored = true;
                CALSANIXSession.Log.AddMessage(new ErrorMessage(Resource1.ResourceManager.GetString("__PAHE_RESTORED__")));

            }

            // Every GET opens at the title section. Postbacks keep whatever section the client
            // posted in hfActiveDiv.
            hfActiveDiv.Value = "divTableTitle";
        }
        else
        {
            // request checksum

            string recv_session_guid = Request.Form[hfSequenceID.ID] ?? String.Empty;
            // Each response carries a new GUID in hfSequenceID. A post that does not echo the GUID
            // currently in the session, for example a form sent again from an older copy of the
            // page, is flagged invalid. It still loads the document so that the page can render.
            if (recv_session_guid != CALSANIXSession.SequenceGUID)
            {
                InvalidRequest = true;
            }

            // Order matters: the session document must be loaded before UpdateXml copies the
            // posted values into it. Both steps finish before Page_Load runs its command on the
            // updated XML.
            _LoadSessionXml();
            UpdateXml();
        }

        CALSANIX.CALSANIXDebug.LogFile.Append("---END CALSANIX Page_PreLoad");
    }

    #region Context Help

    /// <summary>
    /// Registers a client function CallBackHelp(arg, context). It sends arg to RaiseCallbackEvent
    /// without a full postback, and the string from GetCallbackResult is handed to the client
    /// function JavaScriptCallBackHelp.
    /// </summary>
    public void ContextHelpInit()
    {

        String cbFunc = Page.ClientScript.GetCallbackEventReference(this, "arg", "JavaScriptCallBackHelp", "context");

        String cbScript = String.Format("function CallBackHelp(arg, context) {{ {0}; }} ", cbFunc);

        Page.ClientScript.RegisterClientScriptBlock(GetType(), "CallBackHelp", cbScript, true);


    }

    #endregion

    public void Page_Load(object sender, System.EventArgs e)
    {
        // The panel starts hidden on every request. Page_PreRender shows it again only if
        // something was added to it.
        PanelInfo.Visible = false;

        // The command boxes and action buttons are hidden with inline display:none rather than
        // Visible=false. They are still rendered and posted, so client script can fill and click
        // them.
        txtAdd.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        txtAddCol.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        txtAddMod.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        txtNumRows.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");

        btnWygeneruj.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnOtworz.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnZapiszXml.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnZapiszSignedXml.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnCsv.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnSprawdz.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        btnPodglad.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
        uploadPanel.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");

        // Cleared on every request. Only a command or validation in this request can set the
        // highlighted object again.
        hfBladObjekt.Value = string.Empty;

        // Link visibility follows the session flag, so the state chosen with the NDW link buttons
        // carries over to later requests. Engines with ShowNDWLink off hide both links.
        if (CALSANIXSession.CurrentEngine.ShowNDWLink)
        {
            NDW_LinkButton.Visible = !CALSANIXSession.NDW;
            NDWBack_LinkButton.Visible = CALSANIXSession.NDW;
        }
        else
        {
            NDW_LinkButton.Visible = false;
            NDWBack_LinkButton.Visible = false;
        }

        // Emptied before anything is added, so the panel is rebuilt from scratch by
        // Page_PreRender's inserts.
        PanelInfo.Controls.Clear();
        if (CALSANIXApp.isOffline)
        {
            pubVersion.Text = "&nbsp;wersja publikacji: &nbsp;" + CALSANIXApp.GetEngineVersion();
        }
        CALSANIX.CALSANIXDebug.LogFile.Append("CALSANIX Page_Load");
        ContextHelpInit();

        // Client callbacks also pass through Page_Load. A callback whose parameter does not start
        // with "Help" returns here, before any postback command. Help callbacks continue along the
        // normal path.
        if (Request["__CALLBACKPARAM"] != null && !Request["__CALLBACKPARAM"].StartsWith("Help"))
        {
            return;
        }

        // Session.Timeout is in minutes. It is handed to client script through hfTimeout.
        hfTimeout.Value = Session.Timeout.ToString();

        // For a request flagged in Page_PreLoad no command runs. The page returns to the title
        // section and renders the unchanged document.
        if (InvalidRequest)
        {
            hfActiveDiv.Value = "divTableTitle";
            CALSANIX.CALSANIXDebug.LogFile.Append("---Invalid request END CALSANIX Page_Load");
            return;
        }

        // Falls back to the engine's default section when the client posted no active section.
        if (string.IsNullOrEmpty(hfActiveDiv.Value))
        {
            hfActiveDiv.Value = CALSANIXSession.CurrentEngine.DefaultSection.SectionID;
        }

        if (IsPostBack)
        {
            // The logout target leaves the page through Server.Transfer before any document
            // command is processed.
            if (Request.Form["__EVENTTARGET"] == "logout")
            {
                Server.Transfer("wyloguj.aspx");
                return;
            }

            // Generic attribute setter, used when the event target is txtAdd and txtNumRows holds
            // the word "command". txtAdd is an XPath below the document element, txtAddCol an
            // attribute name and txtAddMod its value. For example,
            // "Wniosek/Beneficjent/CzyPartnerzy", "v", "T" sets v="T" on each match and creates
            // the attribute where it is missing.
            if (Request.Form["__EVENTTARGET"] == "txtAdd" && txtNumRows.Text == "command")
            {
                string document = txtAdd.Text;
                string element = txtAddCol.Text;
                string val = txtAddMod.Text;

                XmlNodeList nl = xmlDoc.DocumentElement.SelectNodes(document);
                foreach (XmlNode node in nl)
                {
                    XmlAttribute xa = node.Attributes[element] ??
                                      node.Attributes.Append(xmlDoc.CreateAttribute(element));

                    xa.Value = val;

                }
                // Only txtNumRows is cleared here. The other boxes are cleared for every postback
                // after the command switch.
                txtNumRows.Text = string.Empty;
            }
            else if (Request.Form["__EVENTTARGET"] == "txtAdd" || txtAddMod.Text.StartsWith("Date") ||
                     Request.Form["__EVENTTARGET"] == "btnSprawdz")
            {
                #region Przetwarzanie ksi info
                // KSI conversion runs on each qualifying postback while the KSI section is active.
                // The first such postback clears the error list on server and client and sets
                // OnKSIPage, which Page_PreRender resets once another section is active.
                if (hfActiveDiv.Value == "divTableKSIFormat")
                {
                    if (CALSANIXSession.OnKSIPage == false)
                    {
                        CALSANIXSession.OnKSIPage = true;
                        xmlDoc.ClearList();
                        hfErrorList.Value = "";
                        ScriptManager.RegisterStartupScript(this, GetType(), "clearInfoWin", "$('hfErrorList').value = '';", true);
                    }
                    CALSANIXSession.CurrentEngine.ksiConverter.convert(xmlDoc);
                }

                #endregion
                // The check button recalculates the whole document before the command switch, so
                // any command in txtAddMod sees the recalculated values.
                if (Request.Form["__EVENTTARGET"] == "btnSprawdz")
                {
                    PrzeliczWniosek();
                }

                // txtAddMod names the command and txtAdd is an XPath below the document element.
                // txtNumRows and txtAddCol carry a count, row number or GUID depending on the
                // case. An unknown name does nothing.
                switch (txtAddMod.Text)
                {
                    case "Row":
                           CALSANIXSession.CurrentEngine.Methods.Row(xmlDoc, txtAdd.Text, txtNumRows.Text);
                        break;

                    case "Usun":
                        // txtNumRows is a 1-based XPath position, and Convert.ToInt32 throws on
                        // non-numeric text. For example, "Wniosek/A/B" with 2 selects
                        // Wniosek/A/B[position()=2], the first B that is second within its parent.
                        // A missing row is simply ignored.
                        int iRow = Convert.ToInt32(txtNumRows.Text);

                        XmlNode xn = xmlDoc.DocumentElement.SelectSingleNode(txtAdd.Text + "[position()=" +
                                                                             iRow.ToString() + "]");
                        if (xn != null)
                        {
                            XmlElement xeParent = (XmlElement)xn.ParentNode;
                            xeParent.RemoveChild(xn);
                        }
                        break;

                    case "UsunGuid":
                        // Removes every node under the txtAdd path whose guid equals txtNumRows.
                        // The list is walked from the end, and every node is removed from the
                        // parent of the first match.
                        string guidUsuwany = txtNumRows.Text;

                        XmlNodeList xnlUsuwany = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@guid='" +
                                                                                    guidUsuwany + "']");
                        if (xnlUsuwany != null && xnlUsuwany.Count > 0)
                        {
                            XmlElement xeOjciec = (XmlElement)xnlUsuwany[0].ParentNode;

                            int ilosc = xnlUsuwany.Count;
                            for (int i = ilosc - 1; i > -1; i--)
                            {
                                if (xnlUsuwany[i] != null)
                                {
                                    xeOjciec.RemoveChild(xnlUsuwany[i]);
                                }
                            }

                            // For detailed-budget categories the same guid is then passed to the
                            // engine's UsunZadanie, after the matching nodes are already gone.
                            if (txtAdd.Text == "Wniosek/SzczegolowyBudzetProjektu/Kategoria")
                            {
                                // pobieranie węzła będącego zadaniem do usunięcia
                                CALSANIXSession.CurrentEngine.Methods.UsunZadanie(xmlDoc, guidUsuwany);
                            }
                        }
                        break;

                    case "UsunGuidPersonel":
                        // Same removal as UsunGuid, but keyed by the guidPersonel attribute, with
                        // no follow-up engine call.
                        string guidUsuwanyPersonel = txtNumRows.Text;

                        XmlNodeList xnlUsuwanyPersonel = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@guidPersonel='" +
                                                                                    guidUsuwanyPersonel + "']");
                        if (xnlUsuwanyPersonel != null && xnlUsuwanyPersonel.Count > 0)
                        {
                            XmlElement xeOjciec = (XmlElement)xnlUsuwanyPersonel[0].ParentNode;

                            int ilosc = xnlUsuwanyPersonel.Count;
                            for (int i = ilosc - 1; i > -1; i--)
                            {
                                if (xnlUsuwanyPersonel[i] != null)
                                {
                                    xeOjciec.RemoveChild(xnlUsuwanyPersonel[i]);
                                }
                            }
                        }
                        break;

                    case "RowHarmonogram":

                        // One new GUID in "N" format (32 hex digits, no dashes) is shared by every
                        // copy made by this command. It is written only where a guid or
                        // guidPersonel attribute already exists.
                        Guid g = Guid.NewGuid();
                        string guid = g.ToString("N");

                        // Copies the first txtNumRows matches of txtAdd. For example, 2 copies the
                        // nodes at index 0 and 1, so at least that many matches must exist.
                        int iRowZadanie = Convert.ToInt32(txtNumRows.Text);
                        XmlNodeList xnlTargetNodes = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text);

                        for (int j = 0; j < iRowZadanie; j++)
                        {
                            XmlNode xn1 = xnlTargetNodes[j].Clone();

                            bool aAttrGuidExists = false;
                            foreach (XmlAttribute attributeNodeOfAAttr in xn1.Attributes)
                            {
                                if (attributeNodeOfAAttr.Name == "guid")
                                {
                                    aAttrGuidExists = true;
                                }
                            }

                            if (aAttrGuidExists)
                            {
                                ((XmlElement)xn1).SetAttribute("guid", guid);
                            }
                            // On the copy, any break value other than "3" becomes "0", down to
                            // three levels below it.
                            if (((XmlElement)xn1).GetAttribute("break") != "3") ((XmlElement)xn1).SetAttribute("break", "0");
                            else if (((XmlElement)xn1).GetAttribute("break") != "3") ((XmlElement)xn1).SetAttribute("break", "1");

                            if (xn1.ChildNodes != null)
                            {
                                foreach (XmlNode childIXnCloned in xn1.ChildNodes)
                                {
                                    bool bothAttrGuidExists = false;
                                    bool bothAttrGuidPersonelExists = false;

                                    foreach (XmlAttribute attributeNodeOfBAttr in childIXnCloned.Attributes)
                                    {
                                        if (attributeNodeOfBAttr.Name == "guid")
                                        {
                                            bothAttrGuidExists = true;
                                        }
                                        if (attributeNodeOfBAttr.Name == "guidPersonel")
                                        {
                                            bothAttrGuidPersonelExists = true;
                                        }
                                    }

                                    if (bothAttrGuidExists)
                                    {
                                        ((XmlElement)childIXnCloned).SetAttribute("guid", guid);
                                    }
                                    if (bothAttrGuidPersonelExists)
                                    {
                                        ((XmlElement)childIXnCloned).SetAttribute("guidPersonel", guid);
                                    }


                                    if (((XmlElement)childIXnCloned).GetAttribute("break") != "3") ((XmlElement)childIXnCloned).SetAttribute("break", "0");

                                    foreach (XmlNode childXnCloned in childIXnCloned.ChildNodes)
                                    {
                                        if (((XmlElement)childXnCloned).GetAttribute("break") != "3") ((XmlElement)childXnCloned).SetAttribute("break", "0");
                                        foreach (XmlNode childChildXnCloned in childXnCloned.ChildNodes)
                                        {
                                            if (((XmlElement)childChildXnCloned).GetAttribute("break") != "3") ((XmlElement)childChildXnCloned).SetAttribute("break", "0");
                                        }
                                    }


                                }
                            }


                            // Each copy goes after whichever txtAdd match carrying add='1' is last
                            // at that moment. The parent is taken from the first txtAdd match.
                            XmlNode parentXmlNode = xmlDoc.DocumentElement.SelectSingleNode(txtAdd.Text).ParentNode;
                            XmlNodeList childXmlNodeList = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@add='1']");
                            XmlNode prevXmlNode = childXmlNodeList[childXmlNodeList.Count - 1];

                            parentXmlNode.InsertAfter(xn1, prevXmlNode);

                        }

                        // Second pass: the source nodes and their descendants, four levels deep,
                        // get break="1", and nodes marked "3" keep that value.
                        // CheckValidationRules only considers nodes without break or with
                        // break="0", so this pass decides which of originals and copies are
                        // validated.
                        for (int j = 0; j < iRowZadanie; j++)
                        {
                            XmlNode xn1 = xnlTargetNodes[j];

                            if (((XmlElement)xn1).GetAttribute("break") != "3")
                                if (((XmlElement)xn1).GetAttribute("break") != "1")
                                    ((XmlElement)xn1).SetAttribute("break", "1");

                            if (xn1.ChildNodes != null)
                            {
                                foreach (XmlNode childIXn1 in xn1.ChildNodes)
                                {
                                    if (((XmlElement)childIXn1).GetAttribute("break") != "3")
                                        if (((XmlElement)childIXn1).GetAttribute("break") != "1")
                                            ((XmlElement)childIXn1).SetAttribute("break", "1");

                                    foreach (XmlNode childXn1 in childIXn1.ChildNodes)
                                    {
                                        if (((XmlElement)childXn1).GetAttribute("break") != "3")
                                            if (((XmlElement)childXn1).GetAttribute("break") != "1")
                                                ((XmlElement)childXn1).SetAttribute("break", "1");

                                        foreach (XmlNode childChildXn1 in childXn1.ChildNodes)
                                        {
                                            if (((XmlElement)childChildXn1).GetAttribute("break") != "3")
                                                if (((XmlElement)childChildXn1).GetAttribute("break") != "1")
                                                    ((XmlElement)childChildXn1).SetAttribute("break", "1");
                                        }

                                    }
                                }
                            }
                        }

                        break;

                    case "Guid":

                        // Clones the txtAdd matches whose guid equals txtAddCol, starting at index
                        // 1. With txtNumRows 3 the second and third matches are copied; with 1 or
                        // less nothing is copied.
                        int iRowKolumna = Convert.ToInt32(txtNumRows.Text);
                        XmlNodeList xnlTargetNodesContent = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@guid='" + txtAddCol.Text + "']");

                        for (int j = 1; j < iRowKolumna; j++)
                        {
                            XmlNode xn1 = xnlTargetNodesContent[j].Clone();

                            ((XmlElement)xn1).SetAttribute("guid", txtAddCol.Text);

                            // On the copy and its children, any val other than "", "0" or "0.00"
                            // is blanked, and break="1" is turned back into "0".
                            if (((XmlElement)xn1).GetAttribute("val") != string.Empty && ((XmlElement)xn1).GetAttribute("val") != "0.00" && ((XmlElement)xn1).GetAttribute("val") != "0") ((XmlElement)xn1).SetAttribute("val", "");

                            if (((XmlElement)xn1).GetAttribute("break") == "1") ((XmlElement)xn1).SetAttribute("break", "0");

                            if (xn1.ChildNodes != null)
                            {
                                foreach (XmlNode childXn1 in xn1.ChildNodes)
                                {
                                    if (((XmlElement)childXn1).GetAttribute("val") != string.Empty && ((XmlElement)childXn1).GetAttribute("val") != "0.00" && ((XmlElement)childXn1).GetAttribute("val") != "0") ((XmlElement)childXn1).SetAttribute("val", "");
                                    if (((XmlElement)childXn1).GetAttribute("break") == "1") ((XmlElement)childXn1).SetAttribute("break", "0");

                                    foreach (XmlNode childChildXn1 in childXn1.ChildNodes)
                                    {
                                        // On the third level a non-zero value is reset by its
                                        // type. An integer like "12" becomes "0". Text that parses
                                        // as a double after its dots become commas becomes "0.00",
                                        // for example "12.50" when "12,50" parses. Anything else
                                        // becomes empty.
                                        if (((XmlElement)childChildXn1).GetAttribute("val") != string.Empty && ((XmlElement)childChildXn1).GetAttribute("val") != "0.00" && ((XmlElement)childChildXn1).GetAttribute("val") != "0")
                                        {
                                            string value = ((XmlElement)childChildXn1).GetAttribute("val");
                                            double d = 0.0;
                                            int iDays = 0;
                                            if (int.TryParse(value, out iDays))
                                            {
                                                ((XmlElement)childChildXn1).SetAttribute("val", "0");
                                            }
                                            else if (double.TryParse(value.Replace('.', ','), out d))
                                            {
                                                ((XmlElement)childChildXn1).SetAttribute("val", "0.00");
                                            }
                                            else
                                            {
                                                ((XmlElement)childChildXn1).SetAttribute("val", "");
                                            }
                                        }
                                        // Ilosc is always set to "0", even when it was empty
                                        // before.
                                        if (childChildXn1.Name == "Ilosc")
                                        { ((XmlElement)childChildXn1).SetAttribute("val", "0"); }

                                        if (((XmlElement)childChildXn1).GetAttribute("break") == "1") ((XmlElement)childChildXn1).SetAttribute("break", "0");

                                        foreach (XmlNode childChildChildXn in childChildXn1.ChildNodes)
                                        {
                                            if (((XmlElement)childChildChildXn).GetAttribute("val") != string.Empty && ((XmlElement)childChildChildXn).GetAttribute("val") != "0.00" && ((XmlElement)childChildChildXn).GetAttribute("val") != "0") ((XmlElement)childChildChildXn).SetAttribute("val", "");
                                            if (((XmlElement)childChildChildXn).GetAttribute("break") == "1") ((XmlElement)childChildChildXn).SetAttribute("break", "0");
                                        }
                                    }
                                }
                            }


                            XmlNode parentXmlNode = xmlDoc.DocumentElement.SelectSingleNode(txtAdd.Text).ParentNode;
                            // Each copy is inserted after the last match that has add='1' and the
                            // same guid, so the first such match must exist.
                            XmlNodeList childXmlNodeList = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@add='1' and @guid='" + txtAddCol.Text + "' ]");
                            XmlNode prevXmlNode = childXmlNodeList[childXmlNodeList.Count - 1];

                            parentXmlNode.InsertAfter(xn1, prevXmlNode);
                        }
                        break;

                    case "GuidHarmonogram":

                        // Delegates to the engine with txtAddCol as the key and an empty second
                        // argument.
                        Methods.AddPhaseToTask(xmlDoc, txtAddCol.Text, string.Empty);
                        break;

                    case "GuidHarmonogramOsoba":

                        // txtNumRows must still be numeric, because it is converted before the
                        // loop runs.
                        int iRowHarmonogramKolumna = Convert.ToInt32(txtNumRows.Text);
                        XmlNodeList xnlTargetNodesContentHarmonogram = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text);

                        // Only the match at index 3, the fourth node selected by txtAdd, is
                        // cloned. Its guidPersonel is set to txtAddCol.
                        for (int j = 3; j < 4; j++)
                        {
                            XmlNode xn1 = xnlTargetNodesContentHarmonogram[j].Clone();

                            ((XmlElement)xn1).SetAttribute("guidPersonel", txtAddCol.Text);

                            if (((XmlElement)xn1).GetAttribute("break") != "3") ((XmlElement)xn1).SetAttribute("break", "0");

                            if (xn1.ChildNodes != null)
                            {
                                foreach (XmlNode childXn1 in xn1.ChildNodes)
                                {
                                    if (((XmlElement)childXn1).GetAttribute("break") != "3") ((XmlElement)childXn1).SetAttribute("break", "0");

                                    foreach (XmlNode childChildXn1 in childXn1.ChildNodes)
                                    {
                                        if (((XmlElement)childChildXn1).GetAttribute("break") != "3") ((XmlElement)childChildXn1).SetAttribute("break", "0");

                                        foreach (XmlNode childChildChildXn in childChildXn1.ChildNodes)
                                        {
                                            if (((XmlElement)childChildChildXn).GetAttribute("break") != "3") ((XmlElement)childChildChildXn).SetAttribute("break", "0");
                                        }
                                    }
                                }
                            }


                            // The insert point is the last txtAdd match with add='1' and this
                            // guidPersonel. The first such match supplies the parent, so at least
                            // one must exist.
                            XmlNode parentXmlNode = xmlDoc.DocumentElement.SelectSingleNode(txtAdd.Text + "[@add='1' and @guidPersonel='" + txtAddCol.Text + "' ]").ParentNode;
                            XmlNodeList childXmlNodeList = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text + "[@add='1' and @guidPersonel='" + txtAddCol.Text + "' ]");
                            XmlNode prevXmlNode = childXmlNodeList[childXmlNodeList.Count - 1];

                            // cloning prev child node can extremaly increase time of procedure
                            XmlElement xn1ParentReplacement = (XmlElement)prevXmlNode.Clone();

                            // The inserted element is a copy of that last node, keeping its name
                            // and attributes. Its content is replaced by the fourth node's content
                            // and its guidPersonel is set again.
                            xn1ParentReplacement.InnerXml = (xn1 as XmlElement).InnerXml;
                            xn1ParentReplacement.SetAttribute("guidPersonel", txtAddCol.Text);

                            parentXmlNode.InsertAfter(xn1ParentReplacement, prevXmlNode);
                        }
                        break;

                    case "Col":

                        // For every row matched by txtAdd, adds a new txtAddCol element with
                        // val="0" right after the row's last existing element of that name. A row
                        // marked break="1" passes that mark on to the new column.
                        XmlNodeList colList = xmlDoc.DocumentElement.SelectNodes(txtAdd.Text);
                        foreach (XmlNode row in colList)
                        {
                            XmlElement col = xmlDoc.CreateElement(txtAddCol.Text);
                            col.SetAttribute("val", "0");
                            if (((XmlElement)row).GetAttribute("break") == "1") col.SetAttribute("break", "1");

                            XmlNodeList cols = row.SelectNodes(txtAddCol.Text);
                            XmlNode prevCol = cols[cols.Count - 1];

                            row.InsertAfter(col, prevCol);
                        }
                        break;

                    case "NowyDokument":
                        // Replaces the document with a new one from the current engine. It also
                        // returns to the title section and clears the error list and the
                        // highlighted object.
                        hfNazwaPliku.Value = string.Empty;

                        CreateNewSessionXml();

                        hfActiveDiv.Value = "divTableTitle";

                        ClearValidationErrorList();

                        hfBladObjekt.Value = string.Empty;

                        CALSANIXSession.CurrentEngine.Methods.RemoveFixing(_xmlDoc);

                        break;
                    case "Date":

                        // Txt values starting with "Date" reach the outer branch whatever the
                        // event target is. This case regenerates the budgets and schedule and then
                        // fills the year headers of the budget.
                        CALSANIXSession.CurrentEngine.Methods.GenerowanieBudzetowIHarmonogramu(xmlDoc);
                        hfBlad.Value = string.Empty;

                        CALSANIXSession.CurrentEngine.Methods.uzupelnijNaglowikiLat_Budzet(xmlDoc);

                        break;

                    case "DatePodglad":

                        // Each Date variant regenerates first and then sets the flags
                        // Page_PreRender acts on. DatePodglad sets HTML output only, DateZapisz
                        // PDF plus validation, DateZapiszXml XML plus validation, and DateEksport
                        // CSV plus validation.
                        CALSANIXSession.CurrentEngine.Methods.GenerowanieBudzetowIHarmonogramu(xmlDoc);

                        cmdRenderHTML = true;

                        hfBladObjekt.Value = string.Empty;
                        hfBlad.Value = string.Empty;

                        hfActiveDiv.Value = "divTableInformacjeOProjekcie";

                        uploadPanel.Visible = false;
                        break;

                    case "DateZapisz":

                        CALSANIXSession.CurrentEngine.Methods.GenerowanieBudzetowIHarmonogramu(xmlDoc);

                        cmdRenderPDF = true;
                        cmdValidate = true;
                        hfBladObjekt.Value = string.Empty;
                        hfBlad.Value = string.Empty;
                        hfActiveDiv.Value = "divTableInformacjeOProjekcie";

                        uploadPanel.Visible = false;
                        break;

                    case "DateZapiszXml":

                        CALSANIXSession.CurrentEngine.Methods.GenerowanieBudzetowIHarmonogramu(xmlDoc);

                        cmdValidate = true;
                        cmdRenderXML = true;
                        hfBladObjekt.Value = string.Empty;
                        hfBlad.Value = string.Empty;
                        hfActiveDiv.Value = "divTableInformacjeOProjekcie";

                        uploadPanel.Visible = false;
                        break;

                    case "DateEksport":

                        CALSANIXSession.CurrentEngine.Methods.GenerowanieBudzetowIHarmonogramu(xmlDoc);

                        cmdValidate = true;
                        cmdRenderCSV = true;
                        hfActiveDiv.Value = "divTableInformacjeOProjekcie";
                        hfBladObjekt.Value = string.Empty;
                        break;

                    case "":
                        // An empty command clears the error list, the highlighted row and the
                        // highlighted object.
                        xmlDoc.ClearList();
                        hfObjectRow.Value = string.Empty;
                        hfBladObjekt.Value = string.Empty;
                        break;

                    case "WyliczanieBudzetu":

                        // Runs the detailed-budget calculation and then przeliczeniaBudzetu, in
                        // that order. WyliczanieSzczegolowegoBudzetu below does the same work.
                        CALSANIXSession.CurrentEngine.Methods.przeliczanieSzczegolowyBudzet(xmlDoc);
                        CALSANIXSession.CurrentEngine.Methods.przeliczeniaBudzetu(xmlDoc);

                        hfBladObjekt.Value = string.Empty;
                        break;

                    case "WyliczanieSzczegolowegoBudzetu":

                        CALSANIXSession.CurrentEngine.Methods.przeliczanieSzczegolowyBudzet(xmlDoc);
                        CALSANIXSession.CurrentEngine.Methods.przeliczeniaBudzetu(xmlDoc);

                        hfBladObjekt.Value = string.Empty;
                        break;

                    case "WyliczanieCharakterystyki":
                        // Only clears the highlight. Project characteristics are already
                        // recalculated by UpdateXml on every valid postback.
                        hfBladObjekt.Value = string.Empty;
                        break;

                    case "AllRows":
                        DodajZadania(xmlDoc);
                        break;

                    default:
                        break;
                }
            }

            // Runs on every postback after the command, so the task numbering reflects rows just
            // added or removed.
            numPodzadania(xmlDoc);

            // The generator is looked up by the document's own version, not by the current engine.
            // A result of -1 ends the request with an exception.
            EngineDefinition xmlEng = CALSANIXApp.Instance.Generators[xmlDoc.WersjaWnioskuVal];
            int syncRet = xmlEng.Methods.SynchroWithDetailedBudget(xmlDoc);
            if (syncRet == -1)
                throw new Exception();

            // Clearing the command boxes keeps a later postback from repeating the same command.
            txtAdd.Text = txtAddMod.Text = txtAddCol.Text = txtNumRows.Text = string.Empty;

            // Multipart encoding is only needed while the file upload panel is the active section.
            if (hfActiveDiv.Value == "uploadPanel")
            {
                Form.Enctype = "multipart/form-data";
                uploadPanel.Visible = true;
                uploadPanel.Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "static");
            }
            else
            {
                Form.Enctype = APP_URL_ENCODED;
                uploadPanel.Visible = false;
            }
        }
        CALSANIX.CALSANIXDebug.LogFile.Append("---END CALSANIX Page_Load");
    }


    public Logger Log { get { return CALSANIXSession.Log; } }

    /// <summary>
    /// Renders the active section. The edit XSLT gets the section id as parameter mode, its output
    /// is parsed again as XML, and every input, select and textarea gets the generic change script.
    /// The markup is returned as a string for a Literal.
    /// </summary>
    public string RenderFormBody()
    {
        CALSANIX.CALSANIXDebug.LogFile.Append("prepare to render");
        xmlDoc.XmlRefreshIds(true);

        XsltArgumentList xsltArgs = CALSANIXSession.CurrentEngine.Methods.GetDefaultArgumentList();
        xsltArgs.AddParam("mode", "", hfActiveDiv.Value);

        XslCompiledTransform xslt = CALSANIXSession.CurrentEngine.xslEdit;

        StringBuilder strRet = new StringBuilder(); // write directly to stringbuffer
        CALSANIX.CALSANIXDebug.LogFile.Append("rendering...");
        using (StringWriter strw = new StringWriter(strRet))
        {

            // Transform failures are logged to the debug file and do not propagate. Out-of-memory
            // errors also reach the user; other errors do so only when CALSANIXApp.isOffline is
            // set.
            try
            {
                CALSANIX.CALSANIXDebug.LogFile.Append("bef xslt...");
                xslt.Transform(xmlDoc, xsltArgs, strw);
                CALSANIX.CALSANIXDebug.LogFile.Append("aft xslt...");
                strw.Close();
            }
            catch (OutOfMemoryException memoryException)
            {
                Log.AddErrorMessage("Za mało pamięci operacyjnej potrzebnej do wyrenderowania strony");
                CALSANIX.CALSANIXDebug.LogFile.Append(memoryException.ToString());
            }
            catch (Exception exception)
            {
                CALSANIX.CALSANIXDebug.LogFile.Append(exception.ToString());

                if (CALSANIXApp.isOffline)
                {
                    Log.AddErrorMessage("Wystąpił problem podczas renderowania. Więcej informacji w pliku " + CALSANIX.CALSANIXDebug.LogFile.logfilename);
                }
            }
        }
        CALSANIX.CALSANIXDebug.LogFile.Append("1 xslt done");
        // Trailing spaces are trimmed. When KSI display is on and the output ends with a quote
        // followed by CR LF, those three characters become one LF, so ...</div>"\r\n becomes
        // ...</div>\n.
        string tmp = strRet.ToString().TrimEnd(' ');
        string epilog = "\"\r\n";
        if (tmp.EndsWith(epilog) && CALSANIXSession.ShowKSI)
        {
            tmp = tmp.Substring(0, tmp.Length - 3) + "\n";
        }

        // The XSLT output must be well-formed XML, because it is parsed again so that the form
        // controls can be patched.
        XmlDocClass doc = new XmlDocClass(tmp, true);
        XmlNodeList curr = doc.SelectNodes("//input|//select|//textarea");
        foreach (XmlElement node in curr)
        {
            if (!node.HasAttribute("onchange"))
            {
                node.Attributes.Append(doc.CreateAttribute("onchange"));
            }
            // The generic script is placed in front of any existing handler, so onchange="foo()"
            // becomes GenericOnChangeScript followed by foo(). A missing attribute is created
            // first so both cases take the same path. onkeyup gets the same prefix, so typing
            // triggers it as well.
            node.SetAttribute("onchange", CALSANIXClientScripts.GenericOnChangeScript + node.GetAttribute("onchange"));
            if (!node.HasAttribute("onkeyup"))
            {
                node.Attributes.Append(doc.CreateAttribute("onkeyup"));
            }

            node.SetAttribute("onkeyup", CALSANIXClientScripts.GenericOnChangeScript + node.GetAttribute("onkeyup"));
        }

        Trace.Write("Rendering finisched");

        CALSANIX.CALSANIXDebug.LogFile.Append("end rendering");
        return doc.InnerXml;
    }

    /// <summary>
    /// Adds the session's pending question, if any, to PanelInfo as a highlighted block with one
    /// button per action.
    /// </summary>
    public void RenderQuestionPanel()
    {
        if (CALSANIXSession.Question != null)
        {
            ControlCollection questionAccessories = PanelInfo.Controls;
            questionAccessories.Add(new LiteralControl("<div style='text-align:center; background-color:#ffe863;'>"));

            Question objQuestion = CALSANIXSession.Question;
            Literal questionWrapper = new Literal();
            questionWrapper.Text = objQuestion.Text;

            PanelInfo.HorizontalAlign = HorizontalAlign.Left;
            PanelInfo.BackColor = Color.AliceBlue;
            questionAccessories.Add(new LiteralControl("<h3>"));
            questionAccessories.Add(questionWrapper);
            questionAccessories.Add(new LiteralControl("</h3><BR/>"));
            foreach (QuestionAction action in objQuestion.actions)
            {
                Button answer = new Button();
                answer.Text = action.Text;
                answer.EnableViewState = false;
                // Each answer runs its action script, then doPost(), and returns false so the
                // browser does not also submit the form. View state is off because the buttons are
                // created again on each render.
                answer.OnClientClick = action.Command + ";  doPost(); return false;";
                answer.Width = 100;
                questionAccessories.Add(answer);
                questionAccessories.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"));
            }
            questionAccessories.Add(new LiteralControl("</div>"));

        }
    }

    public void RenderInfoPanel()
    {
        // Log messages are inserted at index 0, ahead of the question block added just before this
        // call.
        if (!Log.IsEmpty)
            PanelInfo.Controls.AddAt(0, new LiteralControl(CALSANIXSession.Log.PrintMessages()));


    }

    /// <summary>
    /// Validates a copy of the document, so the session document never receives the namespace.
    /// </summary>
    public void ValidateXmlBySchema()
    {
        PGSXmlValidator pv = new PGSXmlValidator();
        XmlSchema schema = CALSANIXSession.CurrentEngine.Schema;
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlDoc.OuterXml);
        // Setting an xmlns attribute in the DOM does not move existing elements into that
        // namespace. Reloading from the serialized text does, so every element is validated in the
        // schema's target namespace.
        doc.DocumentElement.SetAttribute("xmlns", "http://www.w3.org/2000/xmlns/", schema.TargetNamespace);
        doc.LoadXml(doc.OuterXml);

        // Schema errors only go to the session log and do not stop the rest of the request.
        if (!pv.ValidateXml(doc, schema))
        {
            CALSANIXSession.Log.AddMessage(pv.ErrorMessage);
        }
    }

    /// <summary>
    /// Acts on the request's flags in a fixed order: fixing question, section adjustments, schema
    /// check, calculation, validation, body rendering, PDF, question panel, sequence GUID, session
    /// save, info panel.
    /// </summary>
    public void Page_PreRender(object sender, System.EventArgs e)
    {

        CALSANIX.CALSANIXDebug.LogFile.Append("---BEGIN CALSANIX PreRender");
        string msg = "Dokument wymaga następujących poprawek: \n";

        // When isFixNeeded reports true, msg carries the list of changes and a TAK/NIE question is
        // stored in the session. Each answer's script calls ClearQuestion and then Fix or
        // RemoveFixing through InvokeMethod.
        if (CALSANIXSession.CurrentEngine.Methods.isFixNeeded(xmlDoc, ref msg))
        {
            CALSANIXSession.Question = new CALSANIX.Question(msg + "Wykonać poprawki?")
            {
                actions = {
                              new QuestionAction("TAK", "InvokeMethod('ClearQuestion'); InvokeMethod('Fix'); "),
                              new QuestionAction("NIE", "InvokeMethod('ClearQuestion'); InvokeMethod('RemoveFixing'); ")
                          }
            };
        }
        // A registered download switches the page to the title section.
        if (ShowDownloadLink)
        {
            hfActiveDiv.Value = "divTableTitle";
        }

        // Leaving the KSI section ends the KSI state entered in Page_Load and clears the error
        // list on both server and client.
        if (CALSANIXSession.OnKSIPage && hfActiveDiv.Value != "divTableKSIFormat")
        {
            CALSANIXSession.OnKSIPage = false;
            xmlDoc.ClearList();

            ScriptManager.RegisterStartupScript(this, GetType(), "clearInfoWinKSI", "$('hfErrorList').value = '';", true);
        }

        if (CALSANIXApp.UseSchemas.Enabled)
        {
            ValidateXmlBySchema();
        }

        // PDF output implies HTML output.
        cmdRenderHTML |= cmdRenderPDF;

        // Calculation runs before validation, so the rules check recalculated values.
        if (cmdCalculate)
        {
            PrzeliczWniosek();
        }

        bool ksiHasErrors = false;
        if (cmdValidate)
        {
            // Rules run only when BeforeValidation returns Success. ShowPartnerzyPytanie opens
            // PanelPartnerzyBrakDanych instead, and no rules are checked. Without a validation
            // request the error list is emptied and only the checksum indicator is refreshed.
            EngineMethodsBaseClass.BeforeValidationReturnCodes beforeRes = CALSANIXSession.CurrentEngine.Methods.BeforeValidation();

            if (beforeRes == EngineMethodsBaseClass.BeforeValidationReturnCodes.Success)
            {
                CheckValidationRules(xmlDoc);
                // True only in KSI-only display mode when ListaBledow has entries. It adds a red
                // warning next to the download link.
                ksiHasErrors = xmlDoc.onlyKSI && CALSANIXSession.ShowKSI && xmlDoc.DocumentElement.SelectSingleNode("ListaBledow") != null && xmlDoc.DocumentElement.SelectSingleNode("ListaBledow").ChildNodes.Count > 0;
            }
            else if (beforeRes == EngineMethodsBaseClass.BeforeValidationReturnCodes.ShowPartnerzyPytanie)
            {
                PanelPartnerzyBrakDanych.Visible = true;
            }
        }
        else
        {
            // wyczyszczenie błędów
            xmlDoc.ClearList();
            //aktualizacja wskaźnika sumy kontrolnej
            xmlDoc.UpdateCheckSum();
        }

        // During an asynchronous postback the body goes into RawXml; on a full page load it goes
        // into OffFormXml.
        Literal tempXML = ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack ? RawXml : OffFormXml;
        tempXML.Text = RenderFormBody();

        // The PDF is built here, after validation and before _xmlDoc is cleared below, because
        // RenderPDFFile reads _xmlDoc directly.
        if (DownloadMode == DownloadModes.Managed && cmdRenderPDF)
        {
            RenderPDFFile();
        }

        // obsługa pytań

        RenderQuestionPanel();

        // After an invalid request the client receives the same GUID again, so its next post
        // matches. Only valid requests rotate the value.
        if (InvalidRequest == false)
        {
            // on valid request generate new sequence GUID
            // which will be sent with next request
            CALSANIXSession.GenerateNextSequenceGUID();
        }

        hfSequenceID.Value = CALSANIXSession.SequenceGUID;

        // The session copy is written after all changes of the request. _xmlDoc is then dropped,
        // so nothing later in the request may use xmlDoc.
        xmlDoc.SaveSessionXml();
        _xmlDoc = null;
        RenderInfoPanel();

        // The first-load message comes from application settings and is shown only for the request
        // that created the session.
        if (Session.IsNewSession)
        {
            PanelInfo.Controls.AddAt(0, new LiteralControl(CALSANIX.Properties.Settings.Default.FirstLoadMessage));
        }

        if (ShowDownloadLink)
        {
            if (ksiHasErrors)
            {
                PanelInfo.Controls.AddAt(0, new LiteralControl("<br/><font color='red'>Wniosek zawiera błędy. Użyj przycisku Sprawdź aby je wyeliminować.</font>"));
            }
            // The same downloadUrl is used as both the link target and the link text.
            PanelInfo.Controls.AddAt(0, new LiteralControl(string.Format("Kliknij by pobrać plik: <a href='{0}' target='_blank'>{1}</a>", downloadUrl, downloadUrl)));
        }
        if (CALSANIXSession.FileRepository.Files.Count > 0)
        {
            PanelInfo.Controls.AddAt(0, new LiteralControl(CALSANIXSession.FileRepository.PrintFiles()));
        }
        // Every insert above used index 0, so the final order from top to bottom is files,
        // download link, KSI warning, first-load message, log messages, question.
        PanelInfo.Visible = (PanelInfo.Controls.Count > 0);
        // hfErrorList is restored from the session value on every request, so an error list from
        // an earlier check is shown again.
        RenderValidationErrorList();
        // The client looks for an element with id "Focus", reads its value as a control id and
        // focuses that control if it exists.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "SetControlFocus", "<script language='JavaScript'>var fc = document.getElementById('Focus'); if(fc && fc.value.length>0) {var c = document.getElementById(fc.value);if(c) c.focus();}</script>", false);


        CALSANIX.CALSANIXDebug.LogFile.Append("---END CALSANIX PreRender");

    }

    /// <summary>
    /// Requests a validation whose first error also becomes the active section. The rules
    /// themselves run later, in Page_PreRender.
    /// </summary>
    public void Sprawdz()
    {
        cmdShowValidationError = true;
        cmdValidate = true;
        uploadPanel.Visible = false;
    }

    /// <summary>
    /// Accepts exactly "yyyy-MM-dd" or "dd.MM.yyyy" using the current culture. "2021-03-05" and
    /// "05.03.2021" give the same date, while "5.3.2021" returns UnknownDate (DateTime.MinValue).
    /// </summary>
    public DateTime ParseDate(string date)
    {
        DateTime retval;
        if (!DateTime.TryParseExact(date, new string[] { "yyyy-MM-dd", "dd.MM.yyyy" }, null, DateTimeStyles.None, out retval))
        {
            return UnknownDate;
        }
        return retval;
    }

    /// <summary>
    /// Calls a public method of the current engine's methods object by name. The document is the
    /// first argument and the pieces of the '#'-separated Parameters follow as strings.
    /// </summary>
    private void CallClientVisibleMethod(string MethodName, string Parameters)
    {
        Parameters = Parameters.Trim();
        // The last piece of the split is dropped. "a#b#" splits into ["a","b",""] and the call
        // receives (xmlDoc, "a", "b"); an empty string gives [""] and the call receives xmlDoc
        // alone. The method's parameter count must equal the piece count.
        string[] Params = Parameters.Split('#');

        // GetMethod by name finds public methods only and throws when the name is overloaded. An
        // unknown name raises ArgumentException.
        System.Reflection.MethodInfo mi = CALSANIXSession.CurrentEngine.Methods.GetType().GetMethod(MethodName);
        if (mi == null)
            throw new ArgumentException("Brak metody: " + MethodName);
        Object[] Attributes = mi.GetCustomAttributes(typeof(ClientVisibleMethodAttribute), false);

        // Only methods carrying ClientVisibleMethodAttribute, looked up with inherit set to false,
        // may be called. Any other method throws ArgumentException.
        if (Attributes.Length > 0)
        {
            Object[] Args = new Object[Params.Length];
            Args[0] = xmlDoc;
            for (int i = 0; i < Params.Length - 1; i++)
            {
                Args[i + 1] = Params[i];
            }
            mi.Invoke(CALSANIXSession.CurrentEngine.Methods, Args);
        }
        else
        {
            throw new ArgumentException("Metody nie wolno wywoływać zdalnie: " + MethodName);
        }

    }

    /// <summary>
    /// Cache of the parsed request body, filled once per request by ProcessCurrentRequest and read
    /// by UpdateXml.
    /// </summary>
    public NameValueCollection myForm = null;
    /// <summary>
    /// Parses a URL-encoded string into FormCollection, decoding both names and values; pieces
    /// without '=' are skipped. A field named hfPostBackData holds a further encoded form, which is
    /// parsed into the same collection before the field itself is added. For example,
    /// "a=1&amp;hfPostBackData=b%3D2%26c%3D3" yields a=1, b=2, c=3 and
    /// hfPostBackData="b=2&amp;c=3".
    /// </summary>
    private NameValueCollection ProcessRequestBody(string ContentString, NameValueCollection FormCollection)
    {
        if (FormCollection == null)
            FormCollection = new NameValueCollection();
        string[] vars = ContentString.Split('&');
        if (ContentString.Trim() != "")
        {
            for (int i = 0; i < vars.Length; i++)
            {
                string[] pair = vars[i].Split('=');
                if (pair.Length > 1)
                {
                    pair[0] = HttpUtility.UrlDecode(pair[0]);
                    pair[1] = HttpUtility.UrlDecode(pair[1]);
                    if (pair[0] == "hfPostBackData")
                        FormCollection = ProcessRequestBody(pair[1], FormCollection);
                    FormCollection.Add(pair[0], pair[1]);
                }
            }
        }
        return FormCollection;
    }

    private NameValueCollection ProcessCurrentRequest()
    {
        if (myForm == null)
        {
            // Multipart posts (file uploads) are already parsed into Request.Form, so only
            // hfPostBackData is expanded. Other posts are read as raw bytes and decoded with the
            // request's content encoding.
            if (Request.ContentType.ToLower().Contains("multipart"))
            {
                myForm = ProcessRequestBody(Request.Form["hfPostBackData"] ?? "", new NameValueCollection(Request.Form));
            }
            else
            {
                Byte[] arrBytes = Request.BinaryRead(Request.TotalBytes);
                string myFormString = Request.ContentEncoding.GetString(arrBytes);

                myForm = ProcessRequestBody(myFormString, new NameValueCollection());
            }
        }
        return myForm;
    }

    /// <summary>
    /// Copies every posted value into the document according to the key's prefix. It then
    /// recalculates the project characteristics and finally runs the deferred "@" method calls.
    /// </summary>
    private void UpdateXml(XmlDocClass xmlDoc)
    {
        if (XmlUpdated)
        {
            throw new System.Exception("UpdateXml must be called only once!");
        }
        XmlUpdated = true;
        // XmlUpdated is set even for invalid requests, so a second call still throws. None of the
        // posted values are applied.
        if (InvalidRequest)
        {
            return;
        }
        String value = null;
        List<KeyValuePair<string, string>> visibleCommands = new List<KeyValuePair<string, string>>();

        NameValueCollection requestForm = ProcessCurrentRequest();


        try
        {
            value = null;
            // Prefix order matters: "@@" is tested before "@" and "##" before "#". "@@Name" calls
            // a method at once, "@Name" is queued, "$id" sets the element whose id attribute is
            // the whole key, "##xpath" sets every match and "#xpath" only the first. Keys starting
            // with "hf", and all other keys, are ignored.
            foreach (string key in requestForm.AllKeys)
            {
                if (key != null)
                {

                    // NameValueCollection returns a repeated key as one string with the values
                    // joined by commas.
                    value = requestForm[key];


                    if (key.StartsWith("@@"))
                    {
                        CallClientVisibleMethod(key.Substring(2), value);
                    }
                    else if (key.StartsWith("@"))
                    {
                        visibleCommands.Add(new KeyValuePair<string, string>(key.Substring(1), value));
                    }
                    else if (key.StartsWith("$"))
                    {
                        SetValueByID(xmlDoc, key, value);
                    }
                    else if (key.StartsWith("##"))
                    {
                        string path_expr = key.Substring(2);
                        XmlNodeList selectNodes = xmlDoc.DocumentElement.SelectNodes(path_expr);
                        foreach (XmlNode node in selectNodes)
                        {
                            SetNodeValue(node, value);
                        }

                    }
                    else if (key.StartsWith("#"))
                    {
                        string path_expr = key.Substring(1);
                        XmlNode destination = xmlDoc.DocumentElement.SelectSingleNode(path_expr);
                        SetNodeValue(destination, value);
                    }
                    else if (key.StartsWith("hf"))
                    { // hidden field - do nothing
                    }
                }
            }

            CALSANIXSession.CurrentEngine.Methods.Calculate_ProjectCharacteristics(xmlDoc);
        }
        catch (Exception ex)
        {
            // Any failure is logged as a critical error and rethrown, so the request fails rather
            // than rendering a partly updated document.
            Log.AddCriticalError(ex);
            throw ex;
        }


        // Queued "@" commands run after the characteristics calculation, so they see the fully
        // updated document.
        foreach (KeyValuePair<string, string> visibleCommand in visibleCommands)
        {
            CallClientVisibleMethod(visibleCommand.Key, visibleCommand.Value);
        }
    }

    /// <summary>
    /// Stores val in the node's val attribute after normalizing line breaks and, for the listed
    /// amount fields, the number format.
    /// </summary>
    private void SetNodeValue(XmlNode node, string val)
    {
        String name = GetNodeFullName(node);
        // Every CR LF, lone LF or lone CR becomes CR LF by way of a placeholder. So "a\nb\r\nc"
        // becomes "a\r\nb\r\nc" without doubling the pairs that were already there.
        String value = val.Replace("\r\n", "&2~\t").Replace("\n", "&2~\t").Replace("\r", "&2~\t").Replace("&2~\t", "\r\n");

        // These paths come from GetNodeFullName, which stops below the element named Dokumenty.
        // They therefore start at Wniosek.
        if (name == "Wniosek/SzczegolowyBudzetProjektu/Kategoria/Rok/CenaJednostkowa" ||
            name == "Wniosek/SzczegolowyBudzetProjektu/Kategoria/Rok/Lacznie" ||
            name == "Wniosek/SzczegolowyBudzetProjektu/Kategoria/Razem" ||
            name == "Wniosek/SzczegolowyBudzetProjektu/Kategoria/Rok/Suma" ||
            name == "Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria/Rok" ||
            name == "Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria/Ogolem" ||
            name == "Wniosek/BudzetProjektu/KosztNaUczestnika"
            )
        {
            // For amount fields, spaces are removed and commas turned into dots, so "1 234,50" is
            // stored as "1234.50". The parse check swaps the dots back to commas, and text that
            // fails it, such as "abc", is stored as "0.00".
            value = value.Replace(" ", "");
            value = value.Replace(",", ".");
            String val_parseable = value.Replace('.', ',');
            double numVal;
            if (!Double.TryParse(val_parseable, out numVal))
            {
                value = "0.00";
            }
        }

        ((XmlElement)node).SetAttribute("val", value.Trim());

    }

    private void SetValueByID(XmlDocClass xmlDoc, string Key, string val)
    {
        // The key, including its leading "$", is matched against an id attribute anywhere below
        // Wniosek, and the first match receives the value.
        XmlNode destination = xmlDoc.Wniosek.SelectSingleNode(".//*[@id='" + Key + "']");

        SetNodeValue(destination, val);
    }

    private void UpdateXml()
    {
        UpdateXml(xmlDoc);
    }
    /// <summary>
    /// Builds a slash path from the node upward, excluding an ancestor named Dokumenty. A Rok under
    /// Kategoria under SzczegolowyBudzetProjektu under Wniosek under Dokumenty gives
    /// "Wniosek/SzczegolowyBudzetProjektu/Kategoria/Rok".
    /// </summary>
    private string GetNodeFullName(XmlNode node)
    {
        if (node.ParentNode != null && node.ParentNode.Name != "Dokumenty")
            return GetNodeFullName(node.ParentNode) + "/" + node.Name;
        else
            return node.Name;
    }
    /// <summary>
    /// A missing attribute reads as an empty string, which the rule readers treat as "not set".
    /// </summary>
    private string GetNodeAttribute(XmlNode node, string name)
    {
        if (node.Attributes[name] != null)
            return node.Attributes[name].Value;
        else
            return string.Empty;
    }

    private string GetNodeAttribute(XmlNode node, string name, string defaultVal)
    {
        if (node.Attributes[name] != null)
            return node.Attributes[name].Value;
        else
            return defaultVal;
    }

    /// <summary>
    /// Applies the SnTValidation rules from the engine's Walidacje document and appends a Blad
    /// element to ListaBledow for each failing row. ListaBledow must already exist;
    /// CheckValidationRules creates or empties it first.
    /// </summary>
    private void MyValidation(XmlDocClass xmlDoc)

    {
        XmlElement errList = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("ListaBledow");
        XmlDocument xmlWalidacje = CALSANIXSession.CurrentEngine.Walidacje;
        XmlNodeList xmlnl = xmlWalidacje.DocumentElement.SelectNodes("SnTValidation");
        foreach (XmlNode node in xmlnl)
        {
            // When onlyKSI and ShowKSI are both on, only rules whose ksi is non-empty and not
            // "false" apply, for example ksi="true". Otherwise rules with ksi="true" are skipped
            // and all others apply.
            if ((GetNodeAttribute(node, "ksi") != "true" || (xmlDoc.onlyKSI && CALSANIXSession.ShowKSI)) &&
                ((GetNodeAttribute(node, "ksi") != "" && GetNodeAttribute(node, "ksi") != "false") || (xmlDoc.onlyKSI == false || CALSANIXSession.ShowKSI == false)))
            {
                List<XmlNodeList> nodeList = new List<XmlNodeList>();

                // Reads the selectors nodes1 to nodes11, where nodes1 falls back to a plain
                // "nodes". Reading stops at the first empty one, so nodes1 and nodes3 without
                // nodes2 yields one list.
                for (int i = 1; i <= 11; i++)
                {
                    string xpath = GetNodeAttribute(node, "nodes" + i.ToString());
                    if (xpath == String.Empty && i == 1)
                    {
                        xpath = GetNodeAttribute(node, "nodes");
                    }

                    if (xpath == String.Empty) break;
                    nodeList.Add(xmlDoc.DocumentElement.SelectNodes(xpath));
                }

                string rule = GetNodeAttribute(node, "rule");
                string destinationID = GetNodeAttribute(node, "destinationID");
                string fieldDescription = GetNodeAttribute(node, "fieldDescription");
                string field = GetNodeAttribute(node, "field");
                string errorDescription = GetNodeAttribute(node, "errorDescription");
                string inDiv = GetNodeAttribute(node, "inDiv");
                string type = GetNodeAttribute(node, "type");
                string applyWhenExists = GetNodeAttribute(node, "applyWhenExists");

                // applyWhenExists turns a rule on only when its XPath matches something in the
                // document.
                if (applyWhenExists == string.Empty || (xmlDoc.DocumentElement.SelectNodes(applyWhenExists).Count != 0))
                {
                    // Row i is assembled under a temporary root from the i-th node of every list.
                    // A list shorter than the first contributes nothing to that row.
                    XmlElement v = xmlDoc.CreateElement("root");
                    for (int i = 0; i < nodeList[0].Count; i++)
                    {
                        v.RemoveAll();
                        for (int k = 0; k < nodeList.Count; k++)
                        {
                            if (nodeList[k][i] != null)
                                v.AppendChild(nodeList[k][i].Clone());
                        }

                        // dla daty nie sprawdzamy ścieżki bo jest to żmudne, a i tak sprawdzam poniżej czy ktoś coś całkowicie odwalił w ścieżce
                        if (rule == "FormatDaty")
                        {
                            string nodes = GetNodeAttribute(node, "nodes1");
                            string val = xmlDoc.SelectSingleNode("Dokumenty/" + nodes + "/@val").Value;
                            // Two digits, a separator, two digits, a separator, then a year
                            // starting with 19 or 20. "05.03.2021" and "05-03-2021" match, and
                            // "2021-03-05" does not. Only the start is anchored.
                            Regex regex = new Regex(@"^\d\d[\.|-]\d\d[\.|-](19|20)\d\d");
                            if (!regex.IsMatch(val))
                            {
                                XmlElement err = xmlDoc.CreateElement("Blad");
                                errList.AppendChild(err);
                                err.SetAttribute("opisBledu", errorDescription);

                                // The error points at the row node's id when it has one. Otherwise
                                // it uses the rule's field attribute, and failing that the node's
                                // full path.
                                if (((XmlElement)nodeList[0][i]).HasAttribute("id"))
                                {
                                    err.SetAttribute("nazwaObjektu", GetNodeAttribute(nodeList[0][i], "id"));
                                    ExpandRelatedNodes(xmlDoc, GetNodeAttribute(nodeList[0][i], "id"));
                                }
                                else if (field != string.Empty)
                                {
                                    err.SetAttribute("nazwaObjektu", field);
                                }
                                else
                                {
                                    err.SetAttribute("nazwaObjektu", GetNodeFullName(nodeList[0][i]));
                                }
                                err.SetAttribute("pozycja", "");
                                err.SetAttribute("id", "");
                                err.SetAttribute("inDiv", inDiv);
                                err.SetAttribute("opisPola", fieldDescription);
                            }
                        }
                        else if (v.SelectNodes(rule).Count == 0)
                        {
                            // Any other rule is an XPath evaluated against the row's temporary
                            // root, and the row fails when it selects nothing. For example, with
                            // nodes1 selecting X, the rule "X[@val!='']" fails every row whose X
                            // has an empty val.
                            XmlElement err = xmlDoc.CreateElement("Blad");
                            errList.AppendChild(err);
                            err.SetAttribute("opisBledu", errorDescription);
                            if (((XmlElement)nodeList[0][i]).HasAttribute("id"))
                            {
                                err.SetAttribute("nazwaObjektu", GetNodeAttribute(nodeList[0][i], "id"));
                                ExpandRelatedNodes(xmlDoc, GetNodeAttribute(nodeList[0][i], "id"));
                            }
                            else if (field != string.Empty)
                            {
                                err.SetAttribute("nazwaObjektu", field);
                            }
                            else
                            {
                                err.SetAttribute("nazwaObjektu", GetNodeFullName(nodeList[0][i]));
                            }
                            err.SetAttribute("pozycja", "");
                            err.SetAttribute("id", "");
                            err.SetAttribute("inDiv", inDiv);
                            err.SetAttribute("opisPola", fieldDescription);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the existing v attributes on the element with this id and on its ancestors to "1".
    /// Elements that have no v attribute are left unchanged.
    /// </summary>
    private void ExpandRelatedNodes(XmlDocClass xmlDoc, string idval)
    {
        string xpath = string.Format("//*[@id='{0}']/ancestor-or-self::*[@v]/@v", idval);
        XmlNodeList xnl = xmlDoc.SelectNodes(xpath);
        foreach (XmlNode xn in xnl)
        {
            xn.Value = "1";
        }
    }

    /// <summary>
    /// Sets v="1" on every detailed-budget category with a non-empty guid. This runs before the
    /// rules, whether or not any of them fail.
    /// </summary>
    private void rozwinZadania(XmlDocClass xmlDoc)
    {
        XmlNodeList xnlKategoria = xmlDoc.Wniosek.SelectNodes("SzczegolowyBudzetProjektu/Kategoria[(@guid) and string-length(@guid)>0]");
        foreach (XmlNode xnSingle in xnlKategoria)
        {
            XmlElement xeSingle = ((XmlElement)xnSingle);
            xeSingle.SetAttribute("v", "1");
        }
    }

    /// <summary>
    /// Runs both rule sets against doc and writes the results into ListaBledow and the hidden error
    /// fields. It sets Wniosek/Czysty to "1" for a clean document and "0" otherwise, updating the
    /// checksum in both cases.
    /// </summary>
    public void CheckValidationRules(XmlDocClass doc)
    {
        // Numbers only the errors from wal rules, counting up from 0. SnTValidation errors carry
        // an empty id.
        int err_id = 0;
        rozwinZadania(doc);


        // jesli istieje node foo/ListaBledow to usuwamy
        XmlElement xmlErrList = null;
        // An existing ListaBledow is emptied so that no result from an earlier check survives. A
        // missing one is created under the document element.
        if (doc.DocumentElement.SelectNodes("ListaBledow").Count > 0)
        {
            xmlErrList = (XmlElement)doc.DocumentElement.SelectNodes("ListaBledow")[0];
            xmlErrList.RemoveAll();
        }
        else
        {
            xmlErrList = doc.CreateElement("ListaBledow");
            doc.DocumentElement.AppendChild(xmlErrList);
        }

        MyValidation(doc);

        // The wal rules are read from a copy of the engine's rule document.
        XmlDocument xmlWalidacje = (XmlDocument)CALSANIXSession.CurrentEngine.Walidacje.Clone();

        XmlNodeList xmlnl = xmlWalidacje.DocumentElement.SelectNodes("wal");
        foreach (XmlNode node in xmlnl)
        {
            // Each wal rule must carry all ten of these attributes.
            string part1 = node.Attributes["part1"].Value;
            string part2 = node.Attributes["part2"].Value;
            string parent = node.Attributes["parent"].Value;
            string val = node.Attributes["val"].Value;
            string id = node.Attributes["id"].Value;
            string alertBledu = node.Attributes["alertBledu"].Value;
            string alertPoprawnosci = node.Attributes["alertPoprawnosci"].Value;
            string inDiv = node.Attributes["inDiv"].Value;
            string opisPola = node.Attributes["opisPola"].Value;
            string field = node.Attributes["field"].Value;

            // part1 and part2 are lists separated by ';'. Empty entries, such as after a trailing
            // ';', are skipped but still advance size.
            string[] sum1 = part1.Split(';');
            string[] sum2 = part2.Split(';');

            double sum = 0;
            double finalV = 0;

            double valueToCompare = 0;
            int ival_to_compare = 0;
            string val_to_compare_date = string.Empty;
            string nodeContent = string.Empty;

            if (!string.IsNullOrEmpty(val))
            {
                if (!double.TryParse(val.Replace('.', ','), out valueToCompare))
                {
                    valueToCompare = 0;
                }

                if (!int.TryParse(val.Replace('.', ','), out ival_to_compare))
                {
                    ival_to_compare = 0;
                }
            }

            // Only parents with no break, or with break="0", are checked. part1 and part2 use the
            // same filter, so rows marked "1" or "3" take no part.
            XmlNodeList parentNode = doc.DocumentElement.SelectNodes(parent + "[not(@break) or @break='0']");

            foreach (XmlNode pN in parentNode)
            {
                sum = 0;
                finalV = 0;
                nodeContent = string.Empty;

                // A Pozycja child supplies the pozycja value reported with each error for this
                // parent.
                if (pN.SelectNodes("Pozycja").Count > 0)
                {
                    nodeContent = ((XmlElement)pN.SelectSingleNode("Pozycja")).GetAttribute("val");
                }

                int size = 0;

                // FOREACH PART1
                foreach (string forSum1 in sum1)
                {
                    if (!string.IsNullOrEmpty(forSum1))
                    {
                        XmlNodeList xeSum1List = pN.SelectNodes(forSum1 + "[not(@break) or @break='0']");
                        string nodes = string.Empty;
                        if (xeSum1List.Count > 1)
                        {

                            System.Collections.ArrayList arr = new System.Collections.ArrayList();
                            foreach (XmlNode xe in xeSum1List)
                            {
                                arr.Add(xe.Attributes["val"].Value);
                            }

                            double digInArr = 0;
                            foreach (var digit in arr)
                            {
                                digInArr += Convert.ToDouble(((string)digit).Replace('.', ','));
                            }

                            nodes = Convert.ToString(digInArr);


                        }
                        else if (xeSum1List.Count == 1)
                        {
                            string valSum1 = (pN.SelectNodes(forSum1))[0].Attributes["val"].Value;
                            double dblSum1 = 0;

                            if (double.TryParse(valSum1.Replace('.', ','), out dblSum1))
                            {
                                sum = dblSum1;
                            }

                            // val_to_compare_date feeds the checks below. When an entry matches
                            // one node, its raw val is taken, so with part1 "A;B" each matching
                            // once the value of B wins. When the first entry matches several
                            // nodes, their sum as text is taken instead.
                            val_to_compare_date = valSum1;
                            nodes = valSum1;
                        }
                        if (!string.IsNullOrEmpty(nodes))
                        {
                            double digInNodes = 0;

                            if (double.TryParse(nodes.Replace(".", ","), out digInNodes)) { sum += digInNodes; }

                            if (size == 0)
                            {
                                if (nodes.Length > 0)
                                {
                                    val_to_compare_date = nodes;
                                }
                            }
                        }
                        else
                        {
                            val_to_compare_date = nodes;
                        }
                    }

                    size++;
                }

                // FOREACH PART2
                foreach (string forsum2 in sum2)
                {
                    if (!string.IsNullOrEmpty(forsum2))
                    {
                        XmlNodeList xeSum2List = pN.SelectNodes(forsum2 + "[not(@break) or @break='0']");
                        string nodes = string.Empty;
                        if (xeSum2List.Count > 1)
                        {

                            System.Collections.ArrayList arr = new System.Collections.ArrayList();
                            foreach (XmlNode xe in xeSum2List)
                            {
                                arr.Add(xe.Attributes["val"].Value);
                            }

                            double digInArr = 0;
                            foreach (var digit in arr)
                            {
                                digInArr += Convert.ToDouble(((string)digit).Replace('.', ','));
                            }
                            nodes = digInArr.ToString();

                        }
                        else if (xeSum2List.Count == 1)
                        {
                            nodes = (pN.SelectNodes(forsum2))[0].Attributes["val"].Value;
                        }

                        if (!string.IsNullOrEmpty(nodes))
                        {
                            finalV += Convert.ToDouble(nodes.Replace('.', ','));
                        }
                    }
                }

                // Only the war kinds formatDaty, nip and IloscZnakowCzesc3 add errors; any other
                // kind adds nothing.
                switch (node.Attributes["war"].Value)
                {
                    case "formatDaty":
                        DateTime val1;
                        // Exact "dd.MM.yyyy" under the current culture. "05.03.2021" passes, while
                        // "5.3.2021" and an empty value fail.
                        if (DateTime.TryParseExact(val_to_compare_date, "dd.MM.yyyy", null, DateTimeStyles.None, out val1))
                        {
                        }
                        else
                        {
                            XmlElement err = doc.CreateElement("Blad");
                            xmlErrList.AppendChild(err);
                            err.SetAttribute("opisBledu", alertBledu);
                            err.SetAttribute("nazwaObjektu", parent + "/" + part1);
                            err.SetAttribute("pozycja", nodeContent);
                            err.SetAttribute("id", err_id.ToString());
                            err.SetAttribute("inDiv", inDiv);
                            err.SetAttribute("opisPola", opisPola);

                            err_id++;
                        }
                        break;
                    case "nip":
                        // The NIP check runs only when Beneficjent/PolskiNip has val "T". Dashes
                        // are removed first, so "123-456-32-18" is checked as "1234563218".
                        if (((XmlElement)doc.DocumentElement.SelectSingleNode("//Wniosek/Beneficjent/PolskiNip")).GetAttribute("val") == "T")
                        {
                            /* validate only in case when field P.NIP - "Polski NIP" is true */
                            if (Weryfikacja.NIP(val_to_compare_date.Replace("-", "")) == false)
                            {
                                XmlElement err = doc.CreateElement("Blad");
                                xmlErrList.AppendChild(err);
                                err.SetAttribute("opisBledu", alertBledu);
                                err.SetAttribute("nazwaObjektu", parent + "/" + part1);
                                err.SetAttribute("pozycja", nodeContent);
                                err.SetAttribute("id", err_id.ToString());
                                err.SetAttribute("inDiv", inDiv);
                                err.SetAttribute("opisPola", opisPola);
                                err_id++;
                            }
                        }
                        break;

                    case "IloscZnakowCzesc3":

                        // The engine's whole-document check is asked once per parent row. A
                        // failure therefore adds one error per checked parent.
                        if (CALSANIXSession.CurrentEngine.Methods.IloscZnakowCzesc3Check() == false)
                        {
                            XmlElement err = doc.CreateElement("Blad");
                            xmlErrList.AppendChild(err);
                            err.SetAttribute("opisBledu", alertBledu);
                            err.SetAttribute("nazwaObjektu", parent);
                            err.SetAttribute("pozycja", nodeContent);
                            err.SetAttribute("id", err_id.ToString());
                            err.SetAttribute("inDiv", inDiv);
                            err.SetAttribute("opisPola", opisPola);
                            err_id++;
                        }
                        break;
                    default:
                        break;
                }

            }
        }

        if (xmlErrList.ChildNodes != null && xmlErrList.ChildNodes.Count > 0)
        {
            // The first error drives the hidden fields that client script reads: the object to
            // highlight, the text "Pole:" plus the field description, and the section.
            hfBladObjekt.Value = ((XmlElement)xmlErrList.ChildNodes[0]).GetAttribute("nazwaObjektu");
            hfBlad.Value = "Pole:" + ((XmlElement)xmlErrList.ChildNodes[0]).GetAttribute("opisPola") + "<br/>" + ((XmlElement)xmlErrList.ChildNodes[0]).GetAttribute("opisBledu");

            hfInDiv.Value = ((XmlElement)xmlErrList.ChildNodes[0]).GetAttribute("inDiv");
            // Only the check button path moves the page to the first error's section. The save
            // paths keep the section and clear the highlight.
            if (cmdShowValidationError)
            {
                hfActiveDiv.Value = ((XmlElement)xmlErrList.ChildNodes[0]).GetAttribute("inDiv");
            }
            else
            {
                hfBladObjekt.Value = string.Empty;
                hfBlad.Value = string.Empty;
            }
            // This also empties hfSumaKontrolna, so no checksum is shown while errors remain.
            ClearValidationErrorList();

            // The client list is each error's field description followed by "<br/>", in rule
            // order.
            StringBuilder vel = new StringBuilder();
            foreach (XmlNode childErr in xmlErrList.ChildNodes)
            {
                XmlElement xeErr = ((XmlElement)childErr);
                vel.Append(xeErr.GetAttribute("opisPola") + "<br/>");
            }
            SetValidationErrorList(vel.ToString());
            ((XmlElement)doc.DocumentElement.SelectSingleNode("//Wniosek/Czysty")).SetAttribute("val", "0");
            doc.UpdateCheckSum();
        }
        else
        {
            // On a clean result the list becomes "OK". hfBladObjekt reads "OK" only after the
            // check button, and the new checksum is exposed in hfSumaKontrolna.
            if (SprawdzWcisniety)
            {
                hfBladObjekt.Value = "OK";
            }
            else
            {
                hfBladObjekt.Value = string.Empty;
            }
            hfBlad.Value = string.Empty;
            SetValidationErrorList("OK");
            ((XmlElement)doc.DocumentElement.SelectSingleNode("//Wniosek/Czysty")).SetAttribute("val", "1");
            hfSumaKontrolna.Value = doc.UpdateCheckSum();
        }
    }

    /// <summary>
    /// Set through RegisterDownloadUrl; Page_PreRender then adds the link and returns to the title
    /// section.
    /// </summary>
    private bool ShowDownloadLink = false;
    private string downloadUrl = null;
    /// <summary>
    /// On an invalid request a name with the same extension as the last sent file is swapped for
    /// that name. For example, with last "a.pdf", "b.pdf" gives "a.pdf". GetExtension of
    /// "x.xml.zip" is ".zip".
    /// </summary>
    public void RegisterDownloadUrl(string src)
    {
        ShowDownloadLink = true;
        if (InvalidRequest)
        {
            string lastext = Path.GetExtension(src);
            string correctext = Path.GetExtension(CALSANIXSession.lastsentfilename);
            if (lastext == correctext)
                src = CALSANIXSession.lastsentfilename;
            CALSANIXSession.lastsentfilename = src;
        }
        downloadUrl = src;
    }

    protected void btnWygeneruj_Click(object sender, EventArgs e)
    {
        // The save and preview buttons turn off both KSI modes before they run, so their output is
        // the full document.
        xmlDoc.addKSI = false;
        xmlDoc.onlyKSI = false;
        onZapiszPDF();
    }
    /// <summary>
    /// A download is registered only when BeforeValidation returns Success. Validation and
    /// calculation are requested regardless. The PDF link is registered only in Managed download
    /// mode.
    /// </summary>
    public void onZapiszPDF()
    {
        EngineMethodsBaseClass.BeforeValidationReturnCodes beforeRes = CALSANIXSession.CurrentEngine.Methods.BeforeValidation();
        if (beforeRes == EngineMethodsBaseClass.BeforeValidationReturnCodes.Success)
        {
            cmdRenderPDF = true;
            if (DownloadMode == DownloadModes.Managed)
            {
                RegisterDownloadUrl(CALSANIXApp.GetFileName() + CALSANIXUrlHandler.PdfExt);
            }
        }
        //czyszczenie błędów
        cmdValidate = true;
        cmdShowValidationError = false;
        cmdCalculate = true;
        hfBladObjekt.Value = string.Empty;
        hfBlad.Value = string.Empty;

        // zamknięcie panelu podczas ogłoszenia
        uploadPanel.Visible = false;
    }
    protected void btnZapiszXml_Click(object sender, EventArgs e)
    {
        xmlDoc.addKSI = false;
        xmlDoc.onlyKSI = false;
        onZapiszXML();
    }
    /// <summary>
    /// The KSI extension is chosen only while onlyKSI is set. btnZapiszXml_Click clears it first,
    /// so that button always gets the zipped XML name.
    /// </summary>
    public void onZapiszXML()
    {
        EngineMethodsBaseClass.BeforeValidationReturnCodes beforeRes = CALSANIXSession.CurrentEngine.Methods.BeforeValidation();
        if (beforeRes == EngineMethodsBaseClass.BeforeValidationReturnCodes.Success)
        {
            cmdRenderXML = true;
            string name = CALSANIXApp.GetFileName() + ((xmlDoc.onlyKSI) ? CALSANIXUrlHandler.KSIExt : CALSANIXUrlHandler.ZippedXmlExt);
            RegisterDownloadUrl(name);
        }
        cmdValidate = true;
        cmdShowValidationError = false;
        hfBladObjekt.Value = string.Empty;
        hfBlad.Value = string.Empty;
        // zamknięcie panelu podczas ogłoszenia
        uploadPanel.Visible = false;
    }
    protected void btnZapiszSignedXml_Click(object sender, EventArgs e)
    {
        xmlDoc.addKSI = false;
        xmlDoc.onlyKSI = false;
        // Same flow as onZapiszXML, but the download goes through PobierzSignedXML.aspx instead of
        // a file name.
        EngineMethodsBaseClass.BeforeValidationReturnCodes beforeRes = CALSANIXSession.CurrentEngine.Methods.BeforeValidation();
        if (beforeRes == EngineMethodsBaseClass.BeforeValidationReturnCodes.Success)
        {
            cmdRenderXML = true;
            RegisterDownloadUrl("PobierzSignedXML.aspx");
        }

        cmdValidate = true;
        cmdShowValidationError = false;
        hfBladObjekt.Value = string.Empty;
        hfBlad.Value = string.Empty;

        // zamknięcie panelu podczas ogłoszenia
        uploadPanel.Visible = false;
    }

    protected void btnKSI_Click(object sender, EventArgs e)
    {
    }
    protected void btnPodglad_Click(object sender, EventArgs e)
    {
        xmlDoc.addKSI = false;
        xmlDoc.onlyKSI = false;
        EngineMethodsBaseClass.BeforeValidationReturnCodes beforeRes = CALSANIXSession.CurrentEngine.Methods.BeforeValidation();
        if (beforeRes == EngineMethodsBaseClass.BeforeValidationReturnCodes.Success)
        {
            cmdRenderHTML = true;
            // The preview opens Podglad.aspx in a new window through a startup script, and only
            // after BeforeValidation succeeds.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "startup", "window.open('Podglad.aspx');", true);
        }

        cmdValidate = true;
        cmdShowValidationError = false;
        cmdCalculate = true;

        hfBladObjekt.Value = string.Empty;

        // zamknięcie panelu podczas ogłoszenia
        uploadPanel.Visible = false;


    }

    protected void btnCsv_Click(object sender, EventArgs e)
    {
        // CSV export skips BeforeValidation and validation and registers the link at once.
        cmdRenderCSV = true;
        hfBladObjekt.Value = string.Empty;
        RegisterDownloadUrl(CALSANIXApp.GetFileName() + CALSANIXUrlHandler.CsvExt);
    }

    protected void btnSprawdz_Click(object sender, EventArgs e)
    {
        // The check runs in full mode: KSI options off and the KSI page state cleared.
        xmlDoc.onlyKSI = false;
        xmlDoc.addKSI = false;
        CALSANIXSession.OnKSIPage = false;

        onSprawdz();

    }
    public void onSprawdz()
    {
        SprawdzWcisniety = true;
        hfBladObjekt.Value = string.Empty;
        Sprawdz();
    }
    protected void btnOtworz_Click(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Verifies the first Signature element against the key information it carries. A document
    /// without a Signature element is accepted.
    /// </summary>
    private bool VerifyXmlSignature(string xmlContent)
    {
        XmlDocument doc = new XmlDocument();
        // Whitespace is kept as it is, because the signature digest covers the exact text.
        // External resources are not resolved while parsing.
        doc.XmlResolver = null;
        doc.PreserveWhitespace = true;
        doc.LoadXml(xmlContent);
        var signedXml = new System.Security.Cryptography.Xml.SignedXml(doc);
        XmlNodeList nodeList = doc.GetElementsByTagName("Signature");
        if (nodeList.Count > 0)
        {
            signedXml.LoadXml((XmlElement)nodeList[0]);
            return signedXml.CheckSignature();
        }

        return true;
    }
    protected void btnWyslij_Click(object sender, EventArgs e)
    {
        string fname = fuPlikXml.FileName;
        string tempFileName = null;
        bool loaded = false;

        // Size is checked before the file is saved. The message gives kB by integer division, so
        // 600000 bytes shows as 585 kB against a limit of 500 kB.
        if (fuPlikXml.FileBytes.Length > maxfilesize)
        {
            CALSANIXSession.Log.AddMessage(new ErrorMessage(
                "Plik jest zbyt duży (" + (fuPlikXml.FileBytes.Length / 1024) + " kB), upewnij się czy jest to prawidłowy plik wniosku.</BR>\r\n" +
                            "Dopuszczalna wielkość pliku wynosi: " + (maxfilesize >> 10) + " kB </BR>\r\n" +
                            "Aby wczytać ten wniosek prześlij go w postaci spakowanej (.zip)."));
            return;
        }

        if (fuPlikXml.FileBytes.Length > 0)
        {
            tempFileName = CALSANIXApp.GetTempFileName();
            fuPlikXml.SaveAs(tempFileName);
            try
            {
                XmlDocClass doc = null;

                bool xmlfound = false;
                // zczytanie z pliku, który został wysłany - tylko pliki z rozszerzeniem zip
                // nie sprawdzamy czy pierwotnie rozszerzenie nie było niewłaściwe

                bool zipInvalid = false;

                // The upload is first read as a ZIP archive. A plain XML file is not a valid
                // archive, so the ZipException is caught, xmlfound stays false and the file is
                // read as text further down.
                using (ZipInputStream s = new ZipInputStream(File.OpenRead(tempFileName)))
                {
                    try
                    {
                        ZipEntry theEntry;
                        while ((theEntry = s.GetNextEntry()) != null)
                        {
                            string filename = System.IO.Path.GetFileName(theEntry.Name);
                            if (filename.ToLower().EndsWith(CALSANIXUrlHandler.XmlExt))
                            {
                                // leaveOpen is true so that disposing the reader does not close
                                // the archive stream while later entries remain.
                                using (StreamReader reader = new StreamReader(s, Encoding.UTF8, true, 1024, true))
                                {
                                    string val = reader.ReadToEnd();
                                    // An entry that fails to parse is skipped and the next entry
                                    // is tried. A failed signature check ends the upload with a
                                    // message.
                                    try
                                    {
                                        //verify if file was not corrupted during download
                                        bool signatureVerificationResult = VerifyXmlSignature(val);
                                        if (signatureVerificationResult == false)
                                        {
                                            CALSANIXSession.Log.AddMessage(new ErrorMessage("Nie można wczytać wniosku. Niepoprawny rezultat walidacji podpisu cyfrowego."));
                                            return;
                                        }

                                        doc = new XmlDocClass(val);

                                        XmlNodeList SignatureXmlNodeList = doc.GetElementsByTagName("Signature");

                                        if (SignatureXmlNodeList.Count > 0)
                                        {
                                            //clean the neccessary nodes
                                            SignatureXmlNodeList[0].ParentNode.RemoveChild(SignatureXmlNodeList[0]);
                                        }

                                        xmlfound = true;
                                        fname = System.IO.Path.GetFileNameWithoutExtension(fname);
                                        // The first usable XML entry wins and the rest of the
                                        // archive is not read.
                                        break;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    reader.Close();
                                }
                            }
                        }
                    }
                    catch (ZipException)
                    {
                        zipInvalid = false;
                    }
                    s.Close();
                }

                if (!xmlfound)
                {
                    if (zipInvalid)
                    {
                        throw new ArgumentException("Nie znaleziono prawidłowego pliku XML w archiwum ZIP.");
                    }
                }

                if (!xmlfound)
                {
                    string content = File.ReadAllText(tempFileName);
                    // A PDF printout is reported and then rejected by throwing, which the outer
                    // catch turns into a new default document.
                    if (content.StartsWith("%PDF"))
                    {
                        CALSANIXSession.Log.AddMessage(new ErrorMessage("Podany plik jest plikiem PDF - ten plik jest wydrukiem i nie można go edytować.\r\n" +
                            "                            Wskaż prawidłowy plik do edycji (.xml.zip lub .xml lub .zip_pokl)"));
                        throw new InvalidDataException("Podany plik jest plikiem PDF");
                    }
                    //verify if file was not corrupted during download
                    bool signatureVerificationResult = VerifyXmlSignature(content);
                    if (signatureVerificationResult == false)
                    {
                        CALSANIXSession.Log.AddMessage(new ErrorMessage("Nie można wczytać wniosku. Niepoprawny rezultat walidacji podpisu cyfrowego."));
                        return;
                    }
                    doc = new XmlDocClass(content);
                    XmlNodeList SignatureXmlNodeList = doc.GetElementsByTagName("Signature");
                    if (SignatureXmlNodeList.Count > 0)
                    {
                        //clean the neccessary nodes
                        SignatureXmlNodeList[0].ParentNode.RemoveChild(SignatureXmlNodeList[0]);
                    }
                }

                // A document version without a generator leaves the session document unchanged and
                // only logs a message.
                if (CALSANIXApp.Instance.Generators.ContainsKey(doc.WersjaWnioskuVal))
                {
                    var localGenerator = CALSANIXApp.Instance.Generators[doc.WersjaWnioskuVal];
                    localGenerator.Methods.EnableFixing(doc);

                    // Obliczanie hash'u takie jak powinno być
                    string calculatedHash = localGenerator.Methods.ComputeCheckSum(doc);

                    // An upgrade loop is needed when the version's generator names a pending
                    // upgrade, or when the version differs from the application default.
                    if ((localGenerator.PotrzebnyUpgrade != string.Empty)
                        || (doc.WersjaWnioskuVal != CALSANIXApp.Instance.DefaultVersion))
                    {
                        CALSANIXSession.CurrentEngine = CALSANIXApp.Instance.Generators[doc.WersjaWnioskuVal];
                        loaded = true;
                    }

                    // The original version is passed to the engine's LoadXml only when an upgrade
                    // ran; otherwise an empty string is passed.
                    string oldrevisionname = loaded ? doc.WersjaWnioskuVal : string.Empty;

                    _xmlDoc = doc;


                    {
                        // Each pass upgrades by one step through UpgradeXml, which replaces
                        // _xmlDoc. A pass that leaves the version unchanged throws, which stops
                        // the loop from repeating forever.
                        while (loaded)
                        {
                            string versionBeforeUpgrade = doc.WersjaWnioskuVal;
                            UpgradeXml(false);
                            doc = _xmlDoc;
                            if (doc.WersjaWnioskuVal == versionBeforeUpgrade)
                                throw new InvalidDataException("Nie można uaktualnić wniosku z wersji " + versionBeforeUpgrade);
                            localGenerator = CALSANIXApp.Instance.Generators[doc.WersjaWnioskuVal];

                            if (localGenerator.PotrzebnyUpgrade != string.Empty ||
                                doc.WersjaWnioskuVal != CALSANIXApp.Instance.DefaultVersion)
                            {
                                CALSANIXSession.CurrentEngine = CALSANIXApp.Instance.Generators[doc.WersjaWnioskuVal];
                                loaded = true;
                            }
                            else
                            {
                                loaded = false;
                            }
                        }
                        // The session switches to the generator of the final version before the
                        // file name is set, the document cleaned and the engine's LoadXml called.
                        CALSANIXSession.CurrentEngine = CALSANIXApp.Instance.Generators[doc.WersjaWnioskuVal];
                        CALSANIXSession.SetFileName(fname);
                        doc.Clean(true, true);
                        CALSANIXSession.CurrentEngine.Methods.LoadXml(doc, oldrevisionname);

                        //dla walidacji wewnętrznej
                        _xmlDoc = doc;
                    }
                }
                else
                {
                    CALSANIXSession.Log.AddMessage((new ErrorMessage("Nie można wczytać wniosku w wersji: " + doc.WersjaWnioskuVal + ". Brak generatora dla tej wersji")));
                    return;
                }
            }
            catch (Exception)
            {
                // Any exception while reading or upgrading ends with a message and a new document
                // from the default generator.
                CALSANIXSession.Log.AddMessage((new ErrorMessage("Wczytanie pliku nie było możliwe")));
                // the new application is of the default engine, whichever engine the file had set
                CALSANIXSession.CurrentEngine = CALSANIXApp.Instance.DefaultGenerator;
                CreateNewSessionXml();
            }
            finally
            {
                // The temporary copy is deleted on every exit, including the early returns inside
                // the try block. A failed delete is ignored.
                if (tempFileName != null)
                {
                    try
                    {
                        File.Delete(tempFileName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }
    /// <summary>
    /// Moves the document up one version with the current engine's upgrade XSLT. The caller must
    /// first make the document's own generator current, as btnWyslij_Click does. loadXML decides
    /// whether the new engine's LoadXml runs afterwards.
    /// </summary>
    public void UpgradeXml(bool loadXML)
    {
        try
        {
            var oldGenerator = CALSANIXApp.Instance.Generators[xmlDoc.WersjaWnioskuVal];

            string xsltLoc = CALSANIXApp.Instance.GetUpdateFileName(xmlDoc.WersjaWnioskuVal, oldGenerator.PotrzebnyUpgrade);
            string oldVersion = xmlDoc.WersjaWnioskuVal;
            // The update file name is only tested for emptiness here. The transform itself is the
            // engine's compiled xslUpgrade.
            if (xsltLoc != string.Empty)
            {
                XsltArgumentList xslArgs = CALSANIXSession.CurrentEngine.Methods.GetDefaultArgumentList();
                XslCompiledTransform xslt = CALSANIXSession.CurrentEngine.xslUpgrade;
                StringBuilder strRet = new StringBuilder(); // write directly to stringbuffer
                using (StringWriter strw = new CALSANIXApp.StringWriterWithEncoding(strRet, Encoding.UTF8))
                {
                    xslt.Transform(xmlDoc, xslArgs, strw);
                    strw.Close();
                }
                XmlDocClass htmld = new XmlDocClass(strRet.ToString());

                // The upgraded text is kept in CALSANIXSession.XmlString and parsed again. The
                // generator of the new version becomes the current engine and the document's
                // CurrGen.
                CALSANIXSession.XmlString = htmld.InnerXml;
                XmlDocClass doc = new XmlDocClass(CALSANIXSession.XmlString);
                var localGenerator = CALSANIXApp.Instance.Generators[doc.WersjaWnioskuVal];

                CALSANIXSession.CurrentEngine = localGenerator;
                doc.CurrGen = localGenerator;
                doc.RefreshNodeList();
                _xmlDoc = doc;

                // A document produced by the upgrade drops any registered structure watcher and
                // any added dictionaries before its node list is rebuilt.
                if (_xmlDoc.StructureWatcherRegistered)
                    _xmlDoc.UnregisterWatcher();

                if (_xmlDoc.SlownikiDodane)
                    _xmlDoc.UsunSlowniki();

                xmlDoc.RefreshNodeList();

                if (loadXML)
                {
                    CALSANIXSession.CurrentEngine.Methods.LoadXml(xmlDoc, oldVersion);
                }
                _xmlDoc = xmlDoc;
                CALSANIXSession.CurrentEngine.Methods.Upgrade_UzupelnijKategorie(xmlDoc);
            }
            else
            {
                CALSANIXSession.Log.AddErrorMessage(string.Format(@"Nie można uaktualnić wniosku z wersji {0} do wersji {1}. 
                    Brak schematu dla takiego uaktualnienia.", oldVersion, oldGenerator.PotrzebnyUpgrade));
            }
        }
        catch (Exception x)
        {
            // A failed upgrade is logged as critical and replaced by a new document from the
            // current engine. The caller's loop then sees a different version.
            CALSANIXSession.Log.AddMessage(new CriticalErrorMessage(x.ToString()));

            Log.AddMessage("Konwersja pliku nie powiodła się.");
            CreateNewSessionXml();
        }
    }


    private void DodajZadania(XmlDocClass xmlDoc)
    {
        CALSANIXSession.CurrentEngine.Methods.DodajZadania(xmlDoc);

    }

    private void PrzeliczWniosek()
    {
        CALSANIXSession.CurrentEngine.Methods.PrzeliczWniosek(xmlDoc);
    }

    /// <summary>
    /// Stores the answer to the partner question as v="T" on CzyPartnerzy and closes the panel. If
    /// the node is missing, only errorLabel reports the failure.
    /// </summary>
    protected void btnPartnerzyRezygnuj_Click(object sender, EventArgs e)
    {
        try
        {
            // na odnalezieniu Node'a
            XmlElement xe = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("//Wniosek/Beneficjent/CzyPartnerzy");
            // ustawienie atrybutu
            xe.SetAttribute("v", "T");
            // zamknięcie paneli
            PanelPartnerzyBrakDanych.Visible = false;
        }
        catch (Exception)
        {
            errorLabel.Text = "Zapisanie odpowiedzi nie powiodło się";
        }
    }
    protected void btnPartnerzyRezygnujAnuluj_Click(object sender, EventArgs e)
    {
        // zamknięcie paneli
        PanelPartnerzyBrakDanych.Visible = false;
    }
    /// <summary>
    /// Same as btnPartnerzyRezygnuj_Click, but stores v="N".
    /// </summary>
    protected void btnPartnerzyNieRezygnuj_Click(object sender, EventArgs e)
    {
        try
        {
            // na odnalezieniu Node'a
            XmlElement xe = (XmlElement)xmlDoc.DocumentElement.SelectSingleNode("//Wniosek/Beneficjent/CzyPartnerzy");

            // ustawienie atrybutu
            xe.SetAttribute("v", "N");
            // zamknięcie paneli
            PanelPartnerzyBrakDanych.Visible = false;
        }
        catch (Exception)
        {
            errorLabel.Text = "Zapisanie odpowiedzi nie powiodło się";
        }
    }

    /// <summary>
    /// Reads val from workXmlDoc. Empty or non-numeric text gives 0, because TryParse sets the
    /// result to 0 when it fails.
    /// </summary>
    public int XmlDocGetInt(string node)
    {
        string val = ((XmlElement)workXmlDoc.DocumentElement.SelectSingleNode(node)).GetAttribute("val");
        int iVal;
        int.TryParse(val, out iVal);
        return iVal;
    }

    public void XmlDocSetInt(string node, int value)
    {
        ((XmlElement)workXmlDoc.DocumentElement.SelectSingleNode(node)).SetAttribute("val", value.ToString());
    }

    /// <summary>
    /// Writes "0" back whenever the value reads as 0. For example, an empty val becomes "0", while
    /// "5" is left alone.
    /// </summary>
    public void replaceEmptyToZero(string node)
    {
        int val = XmlDocGetInt(node);
        if (val == 0)
        {
            XmlDocSetInt(node, val);
        }
    }

    #region Implementacja IContextSensitiveControl
    /// <summary>
    /// Looks up the Element whose id equals the requested context. It returns "pomoc#" followed by
    /// the element's inner XML, or "not found" when there is no match.
    /// </summary>
    protected string LoadContextHelp(string strContext)
    {
        try
        {
            XmlNode nodeContextHelp = CALSANIXSession.CurrentEngine.PomocKontekstowa.DocumentElement.SelectSingleNode("Element[@id='" + strContext + "']");
            string strRetVal = "not found";
            if (nodeContextHelp != null)
            {

                strRetVal = "pomoc#" + nodeContextHelp.InnerXml; // tylko na potrzebe XmlHttpRequest

            }
            return strRetVal;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public HelpControl objHelpControl;

    #endregion Implementacja IContextSensitiveControl

    #region Implementacja ICallbackEventHandler

    /// <summary>
    /// Set by RaiseCallbackEvent and returned by GetCallbackResult. ASP.NET calls the two in that
    /// order within one callback.
    /// </summary>
    string strCallBackResult;

    public string GetCallbackResult()
    {
        return strCallBackResult;
    }

    public void RaiseCallbackEvent(string strEventArgument)
    {
        try
        {
            // "HelpX" looks up id "X". Any other argument looks up an empty id. An exception is
            // written into the response body.
            if (strEventArgument.StartsWith("Help"))
                strCallBackResult = LoadContextHelp(strEventArgument.Remove(0, 4));
            else
                strCallBackResult = LoadContextHelp(string.Empty);
        }
        catch (Exception ex)
        {
            Response.Write(ex.ToString());
        }
    }

    #endregion Implementacja ICallbackEventHandler

    /// <summary>
    /// Writes consecutive num attributes, starting at 1, on task rows in four parts of the
    /// document. Each list restarts at 1.
    /// </summary>
    public void numPodzadania(XmlDocClass doc)
    {
        // wymagana obsługa na kilku polach "Kategoria", ale przede wszystkim wymagane jest dodanie atrybutu num
        // Kategoria[@csvType]='2'
        //katefgoria wydatku
        int iZadanieIndex = 1;
        // position() counts all Kategoria siblings, not only those with csvType 2. With siblings 1
        // to 5, where 3 and 5 have csvType 2, those two get num 1 and 2.
        XmlNodeList xnlZadanieBudzet = doc.DocumentElement.SelectNodes("//Wniosek/SzczegolowyBudzetProjektu/Kategoria[@csvType='2' and position()>2]");
        foreach (XmlNode xnZadanieBudzet in xnlZadanieBudzet)
        {
            ((XmlElement)xnZadanieBudzet).SetAttribute("num", iZadanieIndex.ToString());
            iZadanieIndex++;
        }
        iZadanieIndex = 1;

        //budżet projektu
        XmlNodeList xnlZadanieBudzetProjektu = doc.DocumentElement.SelectNodes("//Wniosek/BudzetProjektu/KategoriaWydatku/Kategoria[Kategoria/@desc='Zadanie' and position()>1]");
        foreach (XmlNode xnZadanieBudzetProjektu in xnlZadanieBudzetProjektu)
        {
            ((XmlElement)xnZadanieBudzetProjektu).SetAttribute("num", iZadanieIndex.ToString());
            iZadanieIndex++;
        }
        iZadanieIndex = 1;

        //harmonogram
        XmlNodeList xnlZadanieHarmonogram = doc.DocumentElement.SelectNodes("//Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[position()>2]/Etap[position()=1]");
        foreach (XmlNode xnZadanieHarmonogram in xnlZadanieHarmonogram)
        {
            ((XmlElement)xnZadanieHarmonogram).SetAttribute("num", iZadanieIndex.ToString());
            iZadanieIndex++;
        }
        iZadanieIndex = 1;

        // szczegółowy budżet projektu //Wniosek/SzczegolowyBudzetProjektu/Kategoria[Kategoria/@desc='Zadanie']
        XmlNodeList xnlZadanieBudzetSzczegolowy = doc.DocumentElement.SelectNodes("//Wniosek/SzczegolowyBudzetProjektu/Kategoria[Kategoria/@desc='Zadanie' and position()>2]");
        foreach (XmlNode xnZadanieBudzetSzczegolowy in xnlZadanieBudzetSzczegolowy)
        {
            ((XmlElement)xnZadanieBudzetSzczegolowy).SetAttribute("num", iZadanieIndex.ToString());
            iZadanieIndex++;
        }

    }

    /// <summary>
    /// Builds the PDF from a cleaned copy of _xmlDoc, so the session document is left untouched.
    /// The result is added to the session file repository, which Page_PreRender lists in PanelInfo.
    /// </summary>
    public void RenderPDFFile()
    {
        XmlDocClass pdfDoc = _xmlDoc.Clone();

        pdfDoc.Clean(false);
        // Serialized attribute line breaks (&#xD;&#xA;) become the escaped text &lt;br&gt;. After
        // parsing, each line break therefore reads as literal "<br>" text for the PDF stylesheet.
        string sCleanedXMLDoc = pdfDoc.OuterXml.Replace("&#xD;&#xA;", "&lt;br&gt;");

        XsltArgumentList xslArgs = CALSANIXSession.CurrentEngine.Methods.GetDefaultArgumentList();
        XslCompiledTransform xslt = CALSANIXSession.CurrentEngine.xslPDF;

        XmlDocClass htmld = new XmlDocClass(sCleanedXMLDoc);
        StringBuilder strRet = new StringBuilder(); // write directly to stringbuffer
        using (StringWriter strw = new StringWriter(strRet))
        {
            xslt.Transform(htmld, xslArgs, strw);
            strw.Close();
        }
        string htmlstr = strRet.ToString();
        PDFRenderer r = new PDFRenderer(htmlstr);
        byte[] pdfdata = r.RenderPDF();
        string fname = CALSANIXApp.GetFileName() + CALSANIXUrlHandler.PdfExt;
        UsersFile file = new UsersFile(fname, pdfdata);
        CALSANIXSession.FileRepository.AddFile(file);
    }

    /// <summary>
    /// The session keeps the list across requests, and the hidden field passes it to the client on
    /// this response.
    /// </summary>
    internal void SetValidationErrorList(string p)
    {
        CALSANIXSession.ValidationErrorList = p;
        hfErrorList.Value = CALSANIXSession.ValidationErrorList;
    }

    internal void ClearValidationErrorList()
    {
        // Clearing the list also clears the checksum shown to the client.
        hfSumaKontrolna.Value = string.Empty;
        CALSANIXSession.ValidationErrorList = string.Empty;
        hfErrorList.Value = CALSANIXSession.ValidationErrorList;
    }

    /// <summary>
    /// Copies the stored list into hfErrorList on each render, so the list survives requests that
    /// do not validate.
    /// </summary>
    internal void RenderValidationErrorList()
    {
        hfErrorList.Value = CALSANIXSession.ValidationErrorList;
    }

    protected void NDW_LinkButton_Click(object sender, EventArgs e)
    {
        // The flag stays in the session. Page_Load restores link visibility from it on later
        // requests.
        CALSANIXSession.NDW = true;
        NDW_LinkButton.Visible = false;
        NDWBack_LinkButton.Visible = true;
    }

    protected void NDWBack_LinkButton_Click(object sender, EventArgs e)
    {
        CALSANIXSession.NDW = false;
        NDW_LinkButton.Visible = true;
        NDWBack_LinkButton.Visible = false;
    }
}
