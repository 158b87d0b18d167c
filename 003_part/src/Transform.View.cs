/// <summary>
/// The rest of the compiled edit view: its query data, its early-bound script and the template for
/// Wniosek (c), which draws the menu of sections and the fields of the section named by mode.
/// </summary>
public static partial class Transform {
    // Names: 0 Dokumenty, 1 "", 2 Wniosek, 3 Slowniki, 4 div, 5 desc, 6 num, 7 val, 8 break, 9 type,
    // 10 id, 11 slownik; filters: //Wniosek, //Slowniki; type 0: item*; 39 globals; early-bound
    // namespace http://www.nordevel.pl/gwapokl.
    private static byte[] staticData = new byte[] {
        0, 233, 253, 0, 0, 1, 0, 1, 1, 10, 0, 1, 2, 32, 32, 0, 0, 0, 1, 0, 0, 0, 0, 0,
        1, 1, 8, 116, 101, 120, 116, 47, 120, 109, 108, 0, 0, 0, 1, 1, 0, 0, 0, 0, 12, 0, 0, 0,
        9, 68, 111, 107, 117, 109, 101, 110, 116, 121, 0, 7, 87, 110, 105, 111, 115, 101, 107, 8, 83, 108, 111, 119,
        110, 105, 107, 105, 3, 100, 105, 118, 4, 100, 101, 115, 99, 3, 110, 117, 109, 3, 118, 97, 108, 5, 98, 114,
        101, 97, 107, 4, 116, 121, 112, 101, 2, 105, 100, 7, 115, 108, 111, 119, 110, 105, 107, 0, 0, 0, 0, 2,
        0, 0, 0, 2, 1, 3, 1, 2, 0, 0, 0, 2, 0, 0, 1, 0, 7, 0, 12, 1, 0, 0, 0, 0,
        39, 0, 0, 0, 18, 67, 111, 109, 109, 111, 110, 82, 101, 115, 111, 117, 114, 99, 101, 80, 97, 116, 104, 4,
        109, 111, 100, 101, 42, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115,
        111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 105, 110, 105, 116, 7,
        87, 110, 105, 111, 115, 101, 107, 8, 83, 108, 111, 119, 110, 105, 107, 105, 48, 123, 117, 114, 110, 58, 115, 99,
        104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116,
        45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 48, 48, 123, 117, 114, 110, 58, 115,
        99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108,
        116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 49, 48, 123, 117, 114, 110, 58,
        115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115,
        108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 50, 48, 123, 117, 114, 110,
        58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120,
        115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 51, 48, 123, 117, 114,
        110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58,
        120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 52, 48, 123, 117,
        114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109,
        58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 53, 48, 123,
        117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111,
        109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 54, 48,
        123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99,
        111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 55,
        48, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45,
        99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114,
        56, 48, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116,
        45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101,
        114, 57, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102,
        116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116,
        101, 114, 49, 48, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115,
        111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97,
        116, 116, 101, 114, 49, 49, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114,
        111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114,
        109, 97, 116, 116, 101, 114, 49, 50, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105,
        99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102,
        111, 114, 109, 97, 116, 116, 101, 114, 49, 51, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45,
        109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103,
        125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 49, 52, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97,
        115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98,
        117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 49, 53, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101,
        109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100,
        101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 49, 54, 49, 123, 117, 114, 110, 58, 115, 99,
        104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116,
        45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 49, 55, 49, 123, 117, 114, 110, 58,
        115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115,
        108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 49, 56, 49, 123, 117, 114,
        110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58,
        120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 49, 57, 49, 123,
        117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111,
        109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 50, 48,
        49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45,
        99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114,
        50, 49, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102,
        116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116,
        101, 114, 50, 50, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115,
        111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97,
        116, 116, 101, 114, 50, 51, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114,
        111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114,
        109, 97, 116, 116, 101, 114, 50, 52, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105,
        99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102,
        111, 114, 109, 97, 116, 116, 101, 114, 50, 53, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45,
        109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103,
        125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 50, 54, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97,
        115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98,
        117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 50, 55, 49, 123, 117, 114, 110, 58, 115, 99, 104, 101,
        109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116, 45, 100,
        101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 50, 56, 49, 123, 117, 114, 110, 58, 115, 99,
        104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115, 108, 116,
        45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 50, 57, 49, 123, 117, 114, 110, 58,
        115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58, 120, 115,
        108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 51, 48, 49, 123, 117, 114,
        110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111, 109, 58,
        120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 51, 49, 49, 123,
        117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45, 99, 111,
        109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114, 51, 50,
        49, 123, 117, 114, 110, 58, 115, 99, 104, 101, 109, 97, 115, 45, 109, 105, 99, 114, 111, 115, 111, 102, 116, 45,
        99, 111, 109, 58, 120, 115, 108, 116, 45, 100, 101, 98, 117, 103, 125, 102, 111, 114, 109, 97, 116, 116, 101, 114,
        51, 51, 1, 0, 0, 0, 30, 104, 116, 116, 112, 58, 47, 47, 119, 119, 119, 46, 110, 111, 114, 100, 101, 118,
        101, 108, 46, 112, 108, 47, 103, 119, 97, 112, 111, 107, 108,
    };
    
    private static System.Type[] ebTypes = new System.Type[] {
        typeof(System.Xml.Xsl.CompiledQuery.Script1)};
    
    static string a(System.Xml.Xsl.Runtime.XmlQueryRuntime p, System.Xml.XPath.XPathNavigator node, int name) {
        System.Xml.XPath.XPathNavigator attrNav = node.Clone();
        if (attrNav.MoveToAttribute(p.GetAtomizedName(name), p.GetAtomizedName(1))) {
            return attrNav.Value;
        }
        return "";
    }
    
    static void c(System.Xml.Xsl.Runtime.XmlQueryRuntime p, System.Xml.XPath.XPathNavigator node) {
        System.Xml.Xsl.Runtime.XmlQueryOutput output = p.Output;
        System.Xml.Xsl.CompiledQuery.Script1 script = (System.Xml.Xsl.CompiledQuery.Script1)p.GetEarlyBoundObject(0);
        System.Collections.Generic.IList<System.Xml.XPath.XPathItem> modeSeq = mode(p);
        string active = (modeSeq.Count != 0) ? modeSeq[0].Value : "";
        output.WriteStartElementLocalName("div");
        output.WriteNamespaceDeclarationUnchecked("xs", "http://tempuri.org/gwaxslt.xsd");
        output.WriteStartAttributeUnchecked("id");
        output.WriteStringUnchecked("form");
        output.WriteEndAttributeUnchecked();
        output.StartElementContentUnchecked();
        // menu: every section of Wniosek, the active one marked
        output.WriteStartElementUnchecked("div");
        output.WriteStartAttributeUnchecked("id");
        output.WriteStringUnchecked("menu");
        output.WriteEndAttributeUnchecked();
        output.StartElementContentUnchecked();
        System.Xml.XPath.XPathNavigator sectionNav = node.Clone();
        for (bool more = sectionNav.MoveToFirstChild(); more; more = sectionNav.MoveToNext(System.Xml.XPath.XPathNodeType.Element)) {
            string div = a(p, sectionNav, 4);
            if (sectionNav.NodeType != System.Xml.XPath.XPathNodeType.Element || div.Length == 0) {
                continue;
            }
            output.WriteStartElementUnchecked("a");
            output.WriteStartAttributeUnchecked("href");
            output.WriteStringUnchecked("#");
            output.WriteEndAttributeUnchecked();
            output.WriteStartAttributeUnchecked("class");
            output.WriteStringUnchecked(string.Equals(div, active) ? "menu active" : "menu");
            output.WriteEndAttributeUnchecked();
            output.WriteStartAttributeUnchecked("onclick");
            output.WriteStringUnchecked("$('hfActiveDiv').value='" + div + "'; doPost(); return false;");
            output.WriteEndAttributeUnchecked();
            output.StartElementContentUnchecked();
            output.WriteStringUnchecked(a(p, sectionNav, 5));
            output.WriteEndElementUnchecked("a");
        }
        output.WriteEndElementUnchecked("div");
        // the active section: one labelled control for every value element not hidden
        sectionNav = node.Clone();
        for (bool more = sectionNav.MoveToFirstChild(); more; more = sectionNav.MoveToNext(System.Xml.XPath.XPathNodeType.Element)) {
            if (sectionNav.NodeType != System.Xml.XPath.XPathNodeType.Element || !string.Equals(a(p, sectionNav, 4), active) || active.Length == 0) {
                continue;
            }
            output.WriteStartElementUnchecked("div");
            output.WriteStartAttributeUnchecked("id");
            output.WriteStringUnchecked(active);
            output.WriteEndAttributeUnchecked();
            output.WriteStartAttributeUnchecked("class");
            output.WriteStringUnchecked("section");
            output.WriteEndAttributeUnchecked();
            output.StartElementContentUnchecked();
            output.WriteStartElementUnchecked("h2");
            output.StartElementContentUnchecked();
            output.WriteStringUnchecked(a(p, sectionNav, 5));
            output.WriteEndElementUnchecked("h2");
            System.Xml.XPath.XPathNodeIterator fields = sectionNav.SelectDescendants(System.Xml.XPath.XPathNodeType.Element, true);
            while (fields.MoveNext()) {
                System.Xml.XPath.XPathNavigator fieldNav = fields.Current;
                if (!fieldNav.MoveToAttribute(p.GetAtomizedName(7), p.GetAtomizedName(1))) {
                    continue;
                }
                string val = fieldNav.Value;
                fieldNav.MoveToParent();
                if (string.Equals(a(p, fieldNav, 8), "1")) {
                    continue;
                }
                string type = a(p, fieldNav, 9);
                string id = a(p, fieldNav, 10);
                string label = a(p, fieldNav, 5);
                output.WriteStartElementUnchecked("div");
                output.WriteStartAttributeUnchecked("class");
                output.WriteStringUnchecked("field");
                output.WriteEndAttributeUnchecked();
                output.StartElementContentUnchecked();
                output.WriteStartElementUnchecked("label");
                output.WriteStartAttributeUnchecked("for");
                output.WriteStringUnchecked(id);
                output.WriteEndAttributeUnchecked();
                output.WriteStartAttributeUnchecked("onclick");
                output.WriteStringUnchecked("CallBackHelp('Help" + fieldNav.LocalName + "', '');");
                output.WriteEndAttributeUnchecked();
                output.StartElementContentUnchecked();
                output.WriteStringUnchecked(((label.Length != 0) ? label : fieldNav.LocalName) + " " + a(p, fieldNav, 6));
                output.WriteEndElementUnchecked("label");
                string dictionary = a(p, fieldNav, 11);
                if (string.Equals(type, "tn")) {
                    d(p, new System.Xml.XPath.XPathNavigator[] { fieldNav.Clone() }, "");
                }
                else if (string.Equals(type, "check")) {
                    e(p, new System.Xml.XPath.XPathNavigator[] { fieldNav.Clone() }, "", "");
                }
                else if (string.Equals(type, "kwota") || string.Equals(type, "kwotaRO")) {
                    output.WriteRaw(script.renderMoneyTextbox(id, val, 80.0, string.Equals(type, "kwotaRO")));
                }
                else if (dictionary.Length != 0) {
                    System.Collections.Generic.IList<System.Xml.XPath.XPathNavigator> dictionaries = Slowniki(p);
                    System.Xml.XPath.XPathNodeIterator items = (dictionaries.Count != 0)
                        ? dictionaries[0].Select(dictionary + "/*")
                        : fieldNav.SelectChildren(System.Xml.XPath.XPathNodeType.Element);
                    output.WriteRaw(script.renderListbox(id, val, items));
                }
                else {
                    output.WriteStartElementUnchecked(string.Equals(type, "tekst") ? "textarea" : "input");
                    output.WriteStartAttributeUnchecked("id");
                    output.WriteStringUnchecked(id);
                    output.WriteEndAttributeUnchecked();
                    output.WriteStartAttributeUnchecked("name");
                    output.WriteStringUnchecked(id);
                    output.WriteEndAttributeUnchecked();
                    if (string.Equals(type, "tekst")) {
                        output.WriteStartAttributeUnchecked("rows");
                        output.WriteStringUnchecked("4");
                        output.WriteEndAttributeUnchecked();
                        output.StartElementContentUnchecked();
                        output.WriteStringUnchecked(val);
                        output.WriteEndElementUnchecked("textarea");
                    }
                    else {
                        output.WriteStartAttributeUnchecked("maxlength");
                        output.WriteStringUnchecked(System.Xml.XmlConvert.ToString(maxLength(p)));
                        output.WriteEndAttributeUnchecked();
                        output.WriteStartAttributeUnchecked("type");
                        output.WriteStringUnchecked("text");
                        output.WriteEndAttributeUnchecked();
                        output.WriteStartAttributeUnchecked("value");
                        output.WriteStringUnchecked(val);
                        output.WriteEndAttributeUnchecked();
                        output.StartElementContentUnchecked();
                        output.WriteEndElementUnchecked("input");
                    }
                }
                output.WriteEndElementUnchecked("div");
            }
            output.WriteRaw(System.Convert.ToString(script.renderXPathPoint("Wniosek/" + sectionNav.LocalName)));
            output.WriteEndElementUnchecked("div");
        }
        output.WriteEndElement();
    }
}
