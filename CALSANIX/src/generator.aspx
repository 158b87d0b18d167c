<%@ Page Language="C#" Inherits="Generator" EnableEventValidation="false" ValidateRequest="false" %>
<%@ Register TagPrefix="csh" TagName="HelpControl" Src="~/ContextSensitiveHelp/Pages/UserControls/HelpControl.ascx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
  <meta charset="utf-8" />
  <title>Wniosek</title>
  <script type="text/javascript" src="superscript.axd"></script>
  <style type="text/css">
    body { font-family: sans-serif; font-size: 13px; }
    #toolbar input { margin-right: 4px; }
    #menu a { display: inline-block; padding: 3px 8px; margin: 2px; background: #dde; text-decoration: none; }
    #menu a.active { background: #99c; color: #fff; }
    .field { margin: 4px 0; }
    .field label { display: inline-block; width: 260px; vertical-align: top; }
    td { border: 1px solid #ccd; white-space: nowrap; }
    td input[type=text] { width: 60px; }
    .Okres { display: inline-block; width: 22px; margin: 0; text-align: center; }
  </style>
</head>
<body>
<form id="form1" runat="server">
  <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="false" />
  <input type="hidden" id="hfPostBackData" name="hfPostBackData" value="" />
  <div id="toolbar">
    <input type="button" value="Nowy" onclick="$('txtAddMod').value='NowyDokument'; doPost();" />
    <input type="button" value="Otwórz" onclick="$('hfActiveDiv').value='uploadPanel'; doPost();" />
    <input type="button" value="Sprawdź" onclick="packToSend(); $('btnSprawdz').click();" />
    <input type="button" value="Zapisz XML" onclick="packToSend(); $('btnZapiszXml').click();" />
    <input type="button" value="Zapisz podpisany XML" onclick="packToSend(); $('btnZapiszSignedXml').click();" />
    <input type="button" value="CSV" onclick="packToSend(); $('btnCsv').click();" />
    <input type="button" value="PDF" onclick="packToSend(); $('btnWygeneruj').click();" />
    <input type="button" value="Podgląd" onclick="packToSend(); $('btnPodglad').click();" />
    <% if (CALSANIXSession.ShowKSI) { %>
    <input type="button" value="Eksport KSI" onclick="InvokeMethod('ZapiszKSI'); doPost();" />
    <a href="Pages/KSIPomoc.aspx" target="_blank">Pomoc KSI</a>
    <% } %>
    <a href="#" onclick="__doPostBack('logout',''); return false;">Wyloguj</a>
    <asp:LinkButton ID="NDW_LinkButton" runat="server" OnClick="NDW_LinkButton_Click">NDW</asp:LinkButton>
    <asp:LinkButton ID="NDWBack_LinkButton" runat="server" OnClick="NDWBack_LinkButton_Click">Powrót</asp:LinkButton>
    <asp:Literal ID="pubVersion" runat="server" />
  </div>
  <asp:Button ID="btnSprawdz" runat="server" Text="Sprawdź" OnClick="btnSprawdz_Click" />
  <asp:Button ID="btnZapiszXml" runat="server" Text="Zapisz XML" OnClick="btnZapiszXml_Click" />
  <asp:Button ID="btnZapiszSignedXml" runat="server" Text="Zapisz podpisany XML" OnClick="btnZapiszSignedXml_Click" />
  <asp:Button ID="btnCsv" runat="server" Text="CSV" OnClick="btnCsv_Click" />
  <asp:Button ID="btnWygeneruj" runat="server" Text="PDF" OnClick="btnWygeneruj_Click" />
  <asp:Button ID="btnPodglad" runat="server" Text="Podgląd" OnClick="btnPodglad_Click" />
  <asp:Button ID="btnOtworz" runat="server" Text="Otwórz" OnClick="btnOtworz_Click" />
  <asp:TextBox ID="txtAdd" runat="server" />
  <asp:TextBox ID="txtAddMod" runat="server" />
  <asp:TextBox ID="txtAddCol" runat="server" />
  <asp:TextBox ID="txtNumRows" runat="server" />
  <asp:UpdatePanel ID="UpdatePanel1" runat="server">
    <ContentTemplate>
      <asp:Panel ID="PanelInfo" runat="server" />
      <asp:Panel ID="uploadPanel" runat="server" Visible="false">
        <asp:Label ID="descLabel" runat="server" Text="Wskaż plik wniosku (.zip_pokl, .zip, .xml):" />
        <asp:FileUpload ID="fuPlikXml" runat="server" />
        <asp:Button ID="btnWyslij" runat="server" Text="Wyślij" OnClick="btnWyslij_Click" />
        <asp:Label ID="errorLabel" runat="server" />
      </asp:Panel>
      <asp:Panel ID="PanelBeforeValidation" runat="server" Visible="false">
        <asp:Label ID="lblErrorBeforeValidation" runat="server" />
      </asp:Panel>
      <asp:Panel ID="PanelPartnerzyBrakDanych" runat="server" Visible="false">
        <asp:Label ID="lblPartnerzyPytanie" runat="server" Text="Nie podano danych partnerów. Czy projekt jest realizowany bez partnerów?" />
        <asp:Button ID="btnPartnerzyRezygnuj" runat="server" Text="Tak, bez partnerów" OnClick="btnPartnerzyRezygnuj_Click" />
        <asp:Button ID="btnPartnerzyNieRezygnuj" runat="server" Text="Nie, uzupełnię dane" OnClick="btnPartnerzyNieRezygnuj_Click" />
        <asp:Button ID="btnPartnerzyRezygnujAnuluj" runat="server" Text="Anuluj" OnClick="btnPartnerzyRezygnujAnuluj_Click" />
      </asp:Panel>
      <asp:HiddenField ID="hfBlad" runat="server" />
      <asp:HiddenField ID="hfBladObjekt" runat="server" />
      <asp:HiddenField ID="hfObjectRow" runat="server" />
      <asp:HiddenField ID="hfPodglad" runat="server" />
      <asp:HiddenField ID="hfDivPosition" runat="server" />
      <asp:HiddenField ID="hfActiveDiv" runat="server" />
      <asp:HiddenField ID="hfInDiv" runat="server" />
      <asp:HiddenField ID="hfErrorList" runat="server" />
      <asp:HiddenField ID="hfSumaKontrolna" runat="server" />
      <asp:HiddenField ID="hfNazwaPliku" runat="server" />
      <asp:HiddenField ID="hfIsNew" runat="server" />
      <asp:HiddenField ID="hfTimeout" runat="server" />
      <asp:HiddenField ID="hfSequenceID" runat="server" />
      <asp:Literal ID="RawXml" runat="server" EnableViewState="false" />
    </ContentTemplate>
  </asp:UpdatePanel>
  <asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1">
    <ProgressTemplate>Proszę czekać...</ProgressTemplate>
  </asp:UpdateProgress>
  <div id="infoWin" style="display: none; background: #ffe; border: 1px solid #cc9; padding: 4px;"></div>
  <div id="formBody"><asp:Literal ID="OffFormXml" runat="server" EnableViewState="false" /></div>
  <div id="contextHelp"></div>
  <csh:HelpControl ID="objHelpControl" runat="server" />
</form>
</body>
</html>
