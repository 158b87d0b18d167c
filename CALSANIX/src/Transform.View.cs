/// <summary>
/// The rest of the compiled edit view: its query data, its early-bound script and the template for
/// Wniosek (WniosekTemplate), which draws the menu of sections and the tables and fields of the section named by mode.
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
    
    /// <summary>
    /// Slot 0 holds Script1; WniosekTemplate fetches it with GetEarlyBoundObject(0), so the order
    /// here must match.
    /// </summary>
    private static System.Type[] ebTypes = new System.Type[] {
        typeof(System.Xml.Xsl.CompiledQuery.Script1)};
    
    /// <summary>
    /// Reads an attribute in the empty namespace (name index 1), given the index of its name in the
    /// runtime's name table. It returns an empty string, never null, when the attribute is absent,
    /// so callers test Length or compare with empty.
    /// </summary>
    static string AttributeValue(System.Xml.Xsl.Runtime.XmlQueryRuntime p, System.Xml.XPath.XPathNavigator node, int name) {
        // Works on a clone, so the caller's navigator stays on its element.
        System.Xml.XPath.XPathNavigator attrNav = node.Clone();
        if (attrNav.MoveToAttribute(p.GetAtomizedName(name), p.GetAtomizedName(1))) {
            return attrNav.Value;
        }
        return "";
    }
    
    /// <summary>
    /// The unchecked writers skip well-formedness checks, so this must follow
    /// WriteStartElementUnchecked and precede StartElementContentUnchecked.
    /// </summary>
    static void Attribute(System.Xml.Xsl.Runtime.XmlQueryOutput output, string name, string value) {
        output.WriteStartAttributeUnchecked(name);
        output.WriteStringUnchecked(value);
        output.WriteEndAttributeUnchecked();
    }
    
    /// <summary>A button that sends a command of the page through its hidden text boxes.</summary>
    static void Command(System.Xml.Xsl.Runtime.XmlQueryOutput output, string text, string command, string path, string col, string rows) {
        // Type button keeps the button from submitting the form by itself. The click stores the
        // command, path, column and row values in four hidden boxes, then calls doPost.
        output.WriteStartElementUnchecked("button");
        Attribute(output, "type", "button");
        // Example: Command(output, "Przelicz", "WyliczanieBudzetu", "", "", "") sets txtAddMod to
        // WyliczanieBudzetu and leaves txtAdd, txtAddCol and txtNumRows empty before posting.
        Attribute(output, "onclick", "$('txtAddMod').value='" + command + "'; $('txtAdd').value='" + path + "'; $('txtAddCol').value='" + col + "'; $('txtNumRows').value='" + rows + "'; doPost();");
        // Ends the attribute part; no attribute may be written after this.
        output.StartElementContentUnchecked();
        output.WriteStringUnchecked(text);
        output.WriteEndElementUnchecked("button");
    }
    
    /// <summary>The control of one value element (fieldNav), after its label when label is set; text alone in a header row.</summary>
    static void Control(System.Xml.Xsl.Runtime.XmlQueryRuntime p, System.Xml.Xsl.CompiledQuery.Script1 script, System.Xml.XPath.XPathNavigator fieldNav, bool label, bool header) {
        // All four attributes are read up front, and absent ones come back empty, so later tests
        // never meet null.
        System.Xml.Xsl.Runtime.XmlQueryOutput output = p.Output;
        string val = AttributeValue(p, fieldNav, 7);
        string type = AttributeValue(p, fieldNav, 9);
        string id = AttributeValue(p, fieldNav, 10);
        string desc = AttributeValue(p, fieldNav, 5);
        // In a header row the value is shown as plain text in a span, classed by the element's
        // name, with no control and no label.
        if (header) {
            output.WriteStartElementUnchecked("span");
            Attribute(output, "class", fieldNav.LocalName);
            output.StartElementContentUnchecked();
            output.WriteStringUnchecked(val);
            output.WriteEndElementUnchecked("span");
            return;
        }
        // The label's for attribute points at the control's id. Clicking it asks for help named
        // Help plus the element's local name.
        if (label) {
            output.WriteStartElementUnchecked("label");
            Attribute(output, "for", id);
            Attribute(output, "onclick", "CallBackHelp('Help" + fieldNav.LocalName + "', '');");
            output.StartElementContentUnchecked();
            // The label is desc, or the local name when desc is empty, then a space and the num
            // attribute. Example: an Okres element with no desc and num 3 reads "Okres 3".
            output.WriteStringUnchecked(((desc.Length != 0) ? desc : fieldNav.LocalName) + " " + AttributeValue(p, fieldNav, 6));
            output.WriteEndElementUnchecked("label");
        }
        string dictionary = AttributeValue(p, fieldNav, 11);
        // Tests run in this order, so tn and check win over the Okres name, Okres over the kwota
        // types, the kwota types over a dictionary, and a dictionary over the plain text box.
        if (string.Equals(type, "tn")) {
            // The helper takes a sequence, so the element goes in as a one-item array holding a
            // clone.
            YesNoRadios(p, new System.Xml.XPath.XPathNavigator[] { fieldNav.Clone() }, "");
        }
        else if (string.Equals(type, "check")) {
            CheckBox(p, new System.Xml.XPath.XPathNavigator[] { fieldNav.Clone() }, "", "");
        }
        else if (string.Equals(fieldNav.LocalName, "Okres")) {
            // a period of a task's schedule row: its box stores checked / unchecked
            output.WriteStartElementUnchecked("input");
            Attribute(output, "type", "checkbox");
            Attribute(output, "class", "Okres");
            Attribute(output, "id", id);
            Attribute(output, "value", "checked");
            // Only the exact value checked ticks the box; anything else, empty included, leaves it
            // clear.
            if (string.Equals(val, "checked")) {
                Attribute(output, "checked", "checked");
            }
            output.StartElementContentUnchecked();
            output.WriteEndElementUnchecked("input");
        }
        else if (string.Equals(type, "kwota") || string.Equals(type, "kwotaRO")) {
            // Money boxes are 80.0 wide, and the last argument is true only for kwotaRO.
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
            // Type tekst becomes a four-row textarea with the value as its content; every other
            // type becomes a one-line text input.
            output.WriteStartElementUnchecked(string.Equals(type, "tekst") ? "textarea" : "input");
            Attribute(output, "id", id);
            Attribute(output, "name", id);
            if (string.Equals(type, "tekst")) {
                Attribute(output, "rows", "4");
                output.StartElementContentUnchecked();
                output.WriteStringUnchecked(val);
                output.WriteEndElementUnchecked("textarea");
            }
            else {
                // maxlength comes from the maxLength parameter and is formatted by XmlConvert, so
                // it never depends on the request's culture.
                Attribute(output, "maxlength", System.Xml.XmlConvert.ToString(maxLength(p)));
                Attribute(output, "type", "text");
                Attribute(output, "value", val);
                // Only the DataOd and DataDo fields post as soon as they change, with the command
                // Date.
                if (string.Equals(fieldNav.LocalName, "DataOd") || string.Equals(fieldNav.LocalName, "DataDo")) {
                    // a changed period lays out the schedule and the budgets anew
                    Attribute(output, "onchange", "$('txtAddMod').value='Date'; doPost();");
                }
                // An input has no content; this closes it right after its attributes.
                output.StartElementContentUnchecked();
                output.WriteEndElementUnchecked("input");
            }
        }
    }
    
    /// <summary>
    /// The schedule's Etap rows and both budgets' Kategoria rows as a table: a Rok (or other child)
    /// a cell holding its values in document order, a header row (one of no task) as text, with
    /// the commands of a task, a phase and a section. Rows and values whose break is 1, values whose break is 3
    /// (the template year every new Rok is copied from) and cells left empty are not drawn.
    /// </summary>
    static void Table(System.Xml.Xsl.Runtime.XmlQueryRuntime p, System.Xml.Xsl.CompiledQuery.Script1 script, System.Xml.XPath.XPathNavigator section) {
        // The task commands below all target the detailed budget's Kategoria rows, whatever
        // section is being drawn.
        System.Xml.Xsl.Runtime.XmlQueryOutput output = p.Output;
        const string detailedBudget = "Wniosek/SzczegolowyBudzetProjektu/Kategoria";
        // Rows are schedule Etaps and the Kategoria elements directly under the section or under
        // its KategoriaWydatku children, taken in document order.
        System.Xml.XPath.XPathNodeIterator rows = section.Select("Harmonogram/EtapHarmonogramu/Etap|Kategoria|KategoriaWydatku/Kategoria");
        // Count works on a clone and leaves the iterator before its first row. A section with no
        // rows gets no table at all, not even an empty one.
        if (rows.Count == 0) {
            return;
        }
        output.WriteStartElementUnchecked("table");
        output.StartElementContentUnchecked();
        while (rows.MoveNext()) {
            // Cloned because row is moved onto attributes and children below.
            System.Xml.XPath.XPathNavigator row = rows.Current.Clone();
            System.Xml.XPath.XPathNavigator owner = row.Clone();
            // An Etap's guid and break sit on its EtapHarmonogramu parent, so the parent is the
            // owner; any other row owns itself.
            if (string.Equals(row.LocalName, "Etap")) {
                owner.MoveToParent();
            }
            // A break of 1 on either the row or its owner hides the whole row.
            if (string.Equals(AttributeValue(p, row, 8), "1") || string.Equals(AttributeValue(p, owner, 8), "1")) {
                continue;
            }
            // A row whose owner has no guid is a header: it shows text and gets no task commands.
            string guid = owner.GetAttribute("guid", "");
            bool header = guid.Length == 0;
            output.WriteStartElementUnchecked("tr");
            output.StartElementContentUnchecked();
            output.WriteStartElementUnchecked("td");
            output.StartElementContentUnchecked();
            // A row with a val shows it: as text in a header, or as a labelled control otherwise.
            // MoveToParent returns from the attribute to the row.
            if (row.MoveToAttribute(p.GetAtomizedName(7), p.GetAtomizedName(1))) {
                row.MoveToParent();
                if (header) {
                    output.WriteStringUnchecked(AttributeValue(p, row, 7));
                }
                else {
                    Control(p, script, row, true, false);
                }
            }
            else {
                // A row without a val shows its desc when it is a header and its num otherwise.
                output.WriteStringUnchecked(header ? AttributeValue(p, row, 5) : AttributeValue(p, row, 6));
            }
            // The first Etap of a task offers adding a phase, with the task's guid as the column.
            // Every later Etap offers removing itself by position.
            if (!header && string.Equals(row.LocalName, "Etap")) {
                // count() returns a double, hence the double cast. Example: an Etap with two
                // earlier Etap siblings gets position 3 and sends "3" as the row count.
                int position = (int)(double)row.Evaluate("count(preceding-sibling::Etap)+1");
                if (position == 1) {
                    Command(output, "Dodaj etap", "GuidHarmonogram", "", guid, "");
                }
                else {
                    Command(output, "Usuń etap", "Usun", "Wniosek/HarmonogramRealizacjiProjektu/Harmonogram/EtapHarmonogramu[@guid=\"" + guid + "\"]/Etap", "", System.Xml.XmlConvert.ToString(position));
                }
            }
            // csvType is read on the row, not its owner. A value of 2 adds both task commands:
            // UsunGuid sends the guid as the row value, and Guid sends it as the column with "2"
            // as the row value.
            if (string.Equals(row.GetAttribute("csvType", ""), "2")) {
                Command(output, "Usuń zadanie", "UsunGuid", detailedBudget, "", guid);
                Command(output, "Dodaj pozycję", "Guid", detailedBudget, guid, "2");
            }
            output.WriteEndElementUnchecked("td");
            // The empty cell is added only for Kategoria headers, not for schedule headers.
            if (header && string.Equals(row.LocalName, "Kategoria")) {
                // over the task's name: a budget's header holds only the years
                output.WriteStartElementUnchecked("td");
                output.StartElementContentUnchecked();
                output.WriteEndElementUnchecked("td");
            }
            // Each child element of the row gives at most one cell. This moves row onto its
            // children, and nothing after the loop reads row again.
            for (bool more = row.MoveToFirstChild(); more; more = row.MoveToNext(System.Xml.XPath.XPathNodeType.Element)) {
                // MoveToFirstChild can land on text; MoveToNext(Element) then skips straight to
                // elements.
                if (row.NodeType != System.Xml.XPath.XPathNodeType.Element) {
                    continue;
                }
                bool cell = false;
                // The true argument includes the child itself, so a child with its own val becomes
                // a cell with a single control.
                System.Xml.XPath.XPathNodeIterator values = row.SelectDescendants(System.Xml.XPath.XPathNodeType.Element, true);
                while (values.MoveNext()) {
                    System.Xml.XPath.XPathNavigator value = values.Current;
                    // The navigator goes to val and back to its element. Values with a break of 1
                    // or 3 are skipped, and so is a descendant without a val.
                    if (value.MoveToAttribute(p.GetAtomizedName(7), p.GetAtomizedName(1)) && value.MoveToParent() && !string.Equals(AttributeValue(p, value, 8), "1") && !string.Equals(AttributeValue(p, value, 8), "3")) {
                        // The cell opens only on the first value drawn, so a child with nothing to
                        // draw adds no td. Rows can therefore end up with different numbers of
                        // cells.
                        if (!cell) {
                            output.WriteStartElementUnchecked("td");
                            output.StartElementContentUnchecked();
                            cell = true;
                        }
                        // A value gets a label only when it has a desc. In a header every value
                        // comes out as plain text.
                        Control(p, script, value, AttributeValue(p, value, 5).Length != 0, header);
                    }
                }
                if (cell) {
                    output.WriteEndElementUnchecked("td");
                }
            }
            output.WriteEndElementUnchecked("tr");
        }
        output.WriteEndElementUnchecked("table");
    }
    
    static void WniosekTemplate(System.Xml.Xsl.Runtime.XmlQueryRuntime p, System.Xml.XPath.XPathNavigator node) {
        System.Xml.Xsl.Runtime.XmlQueryOutput output = p.Output;
        // Slot 0 of the early-bound objects, matching the first entry of ebTypes.
        System.Xml.Xsl.CompiledQuery.Script1 script = (System.Xml.Xsl.CompiledQuery.Script1)p.GetEarlyBoundObject(0);
        System.Collections.Generic.IList<System.Xml.XPath.XPathItem> modeSeq = mode(p);
        // The active section is the first item of the mode parameter, or empty when mode is empty.
        string active = (modeSeq.Count != 0) ? modeSeq[0].Value : "";
        // The outer div uses the checked writer, which is why the matching WriteEndElement at the
        // end is checked too.
        output.WriteStartElementLocalName("div");
        output.WriteNamespaceDeclarationUnchecked("xs", "http://tempuri.org/gwaxslt.xsd");
        Attribute(output, "id", "form");
        output.StartElementContentUnchecked();
        // menu: every section of Wniosek, the active one marked
        output.WriteStartElementUnchecked("div");
        Attribute(output, "id", "menu");
        output.StartElementContentUnchecked();
        System.Xml.XPath.XPathNavigator sectionNav = node.Clone();
        // First pass: one menu link per child element of Wniosek that has a div attribute;
        // children without one are left out of the menu.
        for (bool more = sectionNav.MoveToFirstChild(); more; more = sectionNav.MoveToNext(System.Xml.XPath.XPathNodeType.Element)) {
            string div = AttributeValue(p, sectionNav, 4);
            if (sectionNav.NodeType != System.Xml.XPath.XPathNodeType.Element || div.Length == 0) {
                continue;
            }
            output.WriteStartElementUnchecked("a");
            Attribute(output, "href", "#");
            // Only the child whose div equals mode is marked active.
            Attribute(output, "class", string.Equals(div, active) ? "menu active" : "menu");
            // The click stores the section's div in hfActiveDiv and posts. Returning false stops
            // the browser from following the # link.
            Attribute(output, "onclick", "$('hfActiveDiv').value='" + div + "'; doPost(); return false;");
            output.StartElementContentUnchecked();
            output.WriteStringUnchecked(AttributeValue(p, sectionNav, 5));
            output.WriteEndElementUnchecked("a");
        }
        output.WriteEndElementUnchecked("div");
        // the active section: its table, then one labelled control for every other value element not hidden
        System.Xml.XPath.XPathExpression inTable = System.Xml.XPath.XPathExpression.Compile("Harmonogram//*|SzczegolowyBudzetProjektu//*|KategoriaWydatku//*");
        sectionNav = node.Clone();
        for (bool more = sectionNav.MoveToFirstChild(); more; more = sectionNav.MoveToNext(System.Xml.XPath.XPathNodeType.Element)) {
            // Second pass: only the child whose div equals mode is drawn. An empty mode draws no
            // section, so only the menu shows.
            if (sectionNav.NodeType != System.Xml.XPath.XPathNodeType.Element || !string.Equals(AttributeValue(p, sectionNav, 4), active) || active.Length == 0) {
                continue;
            }
            output.WriteStartElementUnchecked("div");
            Attribute(output, "id", active);
            Attribute(output, "class", "section");
            output.StartElementContentUnchecked();
            output.WriteStartElementUnchecked("h2");
            output.StartElementContentUnchecked();
            output.WriteStringUnchecked(AttributeValue(p, sectionNav, 5));
            output.WriteEndElementUnchecked("h2");
            // The table comes first, so the separate fields follow it inside the section.
            Table(p, script, sectionNav);
            // The true argument includes the section element itself, so a section with a val gets
            // a field too.
            System.Xml.XPath.XPathNodeIterator fields = sectionNav.SelectDescendants(System.Xml.XPath.XPathNodeType.Element, true);
            while (fields.MoveNext()) {
                System.Xml.XPath.XPathNavigator fieldNav = fields.Current;
                if (!fieldNav.MoveToAttribute(p.GetAtomizedName(7), p.GetAtomizedName(1))) {
                    continue;
                }
                fieldNav.MoveToParent();
                // Values with a break of 1, or inside the table areas matched above, get no
                // separate field.
                if (string.Equals(AttributeValue(p, fieldNav, 8), "1") || fieldNav.Matches(inTable)) {
                    continue;
                }
                output.WriteStartElementUnchecked("div");
                Attribute(output, "class", "field");
                output.StartElementContentUnchecked();
                Control(p, script, fieldNav, true, false);
                output.WriteEndElementUnchecked("div");
            }
            // Extra command buttons are chosen by the section's element name: adding a task and
            // recalculating for the detailed budget, and recalculating for the budget.
            if (string.Equals(sectionNav.LocalName, "SzczegolowyBudzetProjektu")) {
                Command(output, "Dodaj zadanie", "AllRows", "", "", "");
                Command(output, "Przelicz", "WyliczanieSzczegolowegoBudzetu", "", "", "");
            }
            else if (string.Equals(sectionNav.LocalName, "BudzetProjektu")) {
                Command(output, "Przelicz", "WyliczanieBudzetu", "", "", "");
            }
            // Script1 returns markup for the path "Wniosek/" plus the section's name. It is
            // converted to a string and written unescaped.
            output.WriteRaw(System.Convert.ToString(script.renderXPathPoint("Wniosek/" + sectionNav.LocalName)));
            output.WriteEndElementUnchecked("div");
        }
        // Closes the outer form div opened with the checked writer.
        output.WriteEndElement();
    }
}
