[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml.Xsl.XslCompiledTransform", "2.0.0.0")]
public static partial class Transform {
    static System.Xml.XPath.XPathNavigator SyncToNavigator(System.Xml.XPath.XPathNavigator navigatorToChange, System.Xml.XPath.XPathNavigator navigatorToMatch) {
        if ((null != navigatorToChange) && navigatorToChange.MoveTo(navigatorToMatch)) {
            return navigatorToChange;
        }
        else {
            return navigatorToMatch.Clone();
        }
    }
    
    static void Execute(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        Root(p);
    }
    
    static void Root(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        System.Xml.Xsl.Runtime.XmlQueryOutput output = p.Output;
        output.WriteStartRoot();
        if ((p.XsltFunctions.CheckScriptNamespace("http://www.nordevel.pl/gwapokl") == 0)) {
            ApplyTemplates(p, p.ExternalContext.DefaultDataSource);
        }
        output.WriteEndRoot();
    }
    
    static void YesNoRadios(System.Xml.Xsl.Runtime.XmlQueryRuntime p, System.Collections.Generic.IList<System.Xml.XPath.XPathNavigator> node, string onclick) {
        System.Xml.XPath.XPathNavigator yesIdNav = null, yesNameNav = null, yesValueNav = null, noIdNav = null, noNameNav = null, noValueNav = null;
        System.Xml.Xsl.Runtime.XmlQueryOutput output = p.Output;
        output.WriteStartElementLocalName("div");
        output.WriteNamespaceDeclarationUnchecked("xs", "http://tempuri.org/gwaxslt.xsd");
        output.StartElementContentUnchecked();
        output.WriteStartElementUnchecked("input");
        output.WriteStartAttributeUnchecked("id");
        output.WriteStringUnchecked("T");
        {
            string temp = "";
            int yesIdPos = -1;
            System.Xml.XPath.XPathNavigator yesIdItem;
            while ((++yesIdPos < node.Count)) {
                yesIdItem = node[yesIdPos];
                yesIdNav = SyncToNavigator(yesIdNav, yesIdItem);
                if (yesIdNav.MoveToAttribute(p.GetAtomizedName(10), p.GetAtomizedName(1))) {
                    temp = yesIdNav.Value;
                    break;
                }
            }
            output.WriteStringUnchecked(temp);
        }
        output.WriteEndAttributeUnchecked();
        output.WriteStartAttributeUnchecked("name");
        {
            string temp_3 = "";
            int yesNamePos = -1;
            System.Xml.XPath.XPathNavigator yesNameItem;
            while ((++yesNamePos < node.Count)) {
                yesNameItem = node[yesNamePos];
                yesNameNav = SyncToNavigator(yesNameNav, yesNameItem);
                if (yesNameNav.MoveToAttribute(p.GetAtomizedName(10), p.GetAtomizedName(1))) {
                    temp_3 = yesNameNav.Value;
                    break;
                }
            }
            output.WriteStringUnchecked(temp_3);
        }
        output.WriteEndAttributeUnchecked();
        output.WriteStartAttributeUnchecked("type");
        output.WriteStringUnchecked("radio");
        output.WriteEndAttributeUnchecked();
        output.WriteStartAttributeUnchecked("value");
        output.WriteStringUnchecked("T");
        output.WriteEndAttributeUnchecked();
        output.WriteStartAttributeUnchecked("style");
        output.WriteStringUnchecked("width:30px;");
        output.WriteEndAttributeUnchecked();
        int yesValuePos = -1;
        System.Xml.XPath.XPathNavigator yesValueItem;
        while ((++yesValuePos < node.Count)) {
            yesValueItem = node[yesValuePos];
            yesValueNav = SyncToNavigator(yesValueNav, yesValueItem);
            if (yesValueNav.MoveToAttribute(p.GetAtomizedName(7), p.GetAtomizedName(1)) && string.Equals(yesValueNav.Value, "T")) {
                output.WriteStartAttributeUnchecked("checked");
                output.WriteStringUnchecked("checked");
                output.WriteEndAttributeUnchecked();
                break;
            }
        }
        if ((onclick.Length != 0)) {
            output.WriteStartAttributeUnchecked("onclick");
            output.WriteStringUnchecked(onclick);
            output.WriteEndAttributeUnchecked();
        }
        output.StartElementContentUnchecked();
        output.WriteEndElementUnchecked("input");
        output.WriteStringUnchecked(@"
			Tak
			");
        output.WriteStartElementUnchecked("input");
        output.WriteStartAttributeUnchecked("id");
        output.WriteStringUnchecked("N");
        {
            string temp_9 = "";
            int noIdPos = -1;
            System.Xml.XPath.XPathNavigator noIdItem;
            while ((++noIdPos < node.Count)) {
                noIdItem = node[noIdPos];
                noIdNav = SyncToNavigator(noIdNav, noIdItem);
                if (noIdNav.MoveToAttribute(p.GetAtomizedName(10), p.GetAtomizedName(1))) {
                    temp_9 = noIdNav.Value;
                    break;
                }
            }
            output.WriteStringUnchecked(temp_9);
        }
        output.WriteEndAttributeUnchecked();
        output.WriteStartAttributeUnchecked("name");
        {
            string temp_15 = "";
            int noNamePos = -1;
            System.Xml.XPath.XPathNavigator noNameItem;
            while ((++noNamePos < node.Count)) {
                noNameItem = node[noNamePos];
                noNameNav = SyncToNavigator(noNameNav, noNameItem);
                if (noNameNav.MoveToAttribute(p.GetAtomizedName(10), p.GetAtomizedName(1))) {
                    temp_15 = noNameNav.Value;
                    break;
                }
            }
            output.WriteStringUnchecked(temp_15);
        }
        output.WriteEndAttributeUnchecked();
        output.WriteStartAttributeUnchecked("type");
        output.WriteStringUnchecked("radio");
        output.WriteEndAttributeUnchecked();
        output.WriteStartAttributeUnchecked("value");
        output.WriteStringUnchecked("N");
        output.WriteEndAttributeUnchecked();
        output.WriteStartAttributeUnchecked("style");
        output.WriteStringUnchecked("width:30px;");
        output.WriteEndAttributeUnchecked();
        int noValuePos = -1;
        System.Xml.XPath.XPathNavigator noValueItem;
        while ((++noValuePos < node.Count)) {
            noValueItem = node[noValuePos];
            noValueNav = SyncToNavigator(noValueNav, noValueItem);
            if (noValueNav.MoveToAttribute(p.GetAtomizedName(7), p.GetAtomizedName(1)) && !string.Equals(noValueNav.Value, "T")) {
                output.WriteStartAttributeUnchecked("checked");
                output.WriteStringUnchecked("checked");
                output.WriteEndAttributeUnchecked();
                break;
            }
        }
        if ((onclick.Length != 0)) {
            output.WriteStartAttributeUnchecked("onclick");
            output.WriteStringUnchecked(onclick);
            output.WriteEndAttributeUnchecked();
        }
        output.StartElementContentUnchecked();
        output.WriteEndElementUnchecked("input");
        output.WriteStringUnchecked(@"
			Nie
		");
        output.WriteEndElement();
    }
    
    static void CheckBox(System.Xml.Xsl.Runtime.XmlQueryRuntime p, System.Collections.Generic.IList<System.Xml.XPath.XPathNavigator> node, string onchange, string onclick) {
        System.Xml.XPath.XPathNavigator idNav = null, valueNav = null;
        System.Xml.Xsl.Runtime.XmlQueryOutput output = p.Output;
        output.WriteStartElementLocalName("input");
        output.WriteNamespaceDeclarationUnchecked("xs", "http://tempuri.org/gwaxslt.xsd");
        output.WriteStartAttributeUnchecked("type");
        output.WriteStringUnchecked("checkbox");
        output.WriteEndAttributeUnchecked();
        output.WriteStartAttributeUnchecked("style");
        output.WriteStringUnchecked("width:20px;");
        output.WriteEndAttributeUnchecked();
        output.WriteStartAttributeUnchecked("id");
        {
            string temp_21 = "";
            int idPos = -1;
            System.Xml.XPath.XPathNavigator idItem;
            while ((++idPos < node.Count)) {
                idItem = node[idPos];
                idNav = SyncToNavigator(idNav, idItem);
                if (idNav.MoveToAttribute(p.GetAtomizedName(10), p.GetAtomizedName(1))) {
                    temp_21 = idNav.Value;
                    break;
                }
            }
            output.WriteStringUnchecked(temp_21);
        }
        output.WriteEndAttributeUnchecked();
        int valuePos = -1;
        System.Xml.XPath.XPathNavigator valueItem;
        while ((++valuePos < node.Count)) {
            valueItem = node[valuePos];
            valueNav = SyncToNavigator(valueNav, valueItem);
            if (valueNav.MoveToAttribute(p.GetAtomizedName(7), p.GetAtomizedName(1)) && string.Equals(valueNav.Value, "T")) {
                output.WriteStartAttributeUnchecked("checked");
                output.WriteStringUnchecked("checked");
                output.WriteEndAttributeUnchecked();
                break;
            }
        }
        if ((onchange.Length != 0)) {
            output.WriteStartAttributeUnchecked("onchange");
            output.WriteStringUnchecked(onchange);
            output.WriteEndAttributeUnchecked();
        }
        if ((onclick.Length != 0)) {
            output.WriteStartAttributeUnchecked("onclick");
            output.WriteStringUnchecked(onclick);
            output.WriteEndAttributeUnchecked();
        }
        output.WriteEndElement();
    }
    
    static void ApplyTemplates(System.Xml.Xsl.Runtime.XmlQueryRuntime p, System.Xml.XPath.XPathNavigator node) {
        System.Xml.Xsl.Runtime.XmlQueryOutput output = p.Output;
        if (((node.NodeType == System.Xml.XPath.XPathNodeType.Element) 
                    && p.IsQNameEqual(node, 2, 1))) {
            WniosekTemplate(p, node);
        }
        else {
            if (((((1 << (int)(node.NodeType))) & 508) == 0)) {
                System.Xml.Xsl.Runtime.ContentIterator content = default(System.Xml.Xsl.Runtime.ContentIterator);
                content.Create(node);
                while (content.MoveNext()) {
                    ApplyTemplates(p, content.Current);
                }
            }
            else {
                if (((((1 << (int)(node.NodeType))) & 395) == 0)) {
                    output.WriteString(node.Value);
                }
            }
        }
    }
    
    static double maxLength(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(2) == false)) {
            p.SetGlobalValue(2, 150.0);
        }
        return ((double)(p.GetGlobalValue(2)));
    }
    
    static System.Collections.Generic.IList<System.Xml.XPath.XPathNavigator> Wniosek(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        System.Xml.Xsl.Runtime.XmlQueryNodeSequence temp = default(System.Xml.Xsl.Runtime.XmlQueryNodeSequence);
        System.Xml.Xsl.Runtime.DescendantIterator descendant = default(System.Xml.Xsl.Runtime.DescendantIterator);
        System.Xml.XPath.XPathNavigator rootNav = null, sourceNav = null;
        if ((p.IsGlobalComputed(3) == false)) {
            System.Xml.Xsl.Runtime.XmlQueryRuntime runtime = p;
            int globalSlot = 3;
            temp = System.Xml.Xsl.Runtime.XmlQueryNodeSequence.CreateOrReuse(temp);
            System.Xml.Xsl.Runtime.XmlQueryNodeSequence result = temp;
            System.Xml.XPath.XPathNavigator previousRootNav = rootNav;
            sourceNav = SyncToNavigator(sourceNav, p.ExternalContext.DefaultDataSource);
            sourceNav.MoveToRoot();
            rootNav = SyncToNavigator(previousRootNav, sourceNav);
            rootNav.MoveToRoot();
            descendant.Create(rootNav, p.GetNameFilter(0), false);
            while (descendant.MoveNext()) {
                result.AddClone(descendant.Current);
                result = temp;
            }
            runtime.SetGlobalValue(globalSlot, temp);
        }
        return ((System.Collections.Generic.IList<System.Xml.XPath.XPathNavigator>)(p.GetGlobalValue(3)));
    }
    
    static System.Collections.Generic.IList<System.Xml.XPath.XPathNavigator> Slowniki(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        System.Xml.Xsl.Runtime.XmlQueryNodeSequence temp = default(System.Xml.Xsl.Runtime.XmlQueryNodeSequence);
        System.Xml.Xsl.Runtime.DescendantIterator descendant = default(System.Xml.Xsl.Runtime.DescendantIterator);
        System.Xml.XPath.XPathNavigator rootNav = null, sourceNav = null;
        if ((p.IsGlobalComputed(4) == false)) {
            System.Xml.Xsl.Runtime.XmlQueryRuntime runtime = p;
            int globalSlot = 4;
            temp = System.Xml.Xsl.Runtime.XmlQueryNodeSequence.CreateOrReuse(temp);
            System.Xml.Xsl.Runtime.XmlQueryNodeSequence result = temp;
            System.Xml.XPath.XPathNavigator previousRootNav = rootNav;
            sourceNav = SyncToNavigator(sourceNav, p.ExternalContext.DefaultDataSource);
            sourceNav.MoveToRoot();
            rootNav = SyncToNavigator(previousRootNav, sourceNav);
            rootNav.MoveToRoot();
            descendant.Create(rootNav, p.GetNameFilter(1), false);
            while (descendant.MoveNext()) {
                result.AddClone(descendant.Current);
                result = temp;
            }
            runtime.SetGlobalValue(globalSlot, temp);
        }
        return ((System.Collections.Generic.IList<System.Xml.XPath.XPathNavigator>)(p.GetGlobalValue(4)));
    }
    
    static double formatter0(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(5) == false)) {
            p.SetGlobalValue(5, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(5)));
    }
    
    static double formatter1(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(6) == false)) {
            p.SetGlobalValue(6, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(6)));
    }
    
    static double formatter2(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(7) == false)) {
            p.SetGlobalValue(7, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(7)));
    }
    
    static double formatter3(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(8) == false)) {
            p.SetGlobalValue(8, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(8)));
    }
    
    static double formatter4(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(9) == false)) {
            p.SetGlobalValue(9, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(9)));
    }
    
    static double formatter5(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(10) == false)) {
            p.SetGlobalValue(10, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(10)));
    }
    
    static double formatter6(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(11) == false)) {
            p.SetGlobalValue(11, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(11)));
    }
    
    static double formatter7(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(12) == false)) {
            p.SetGlobalValue(12, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(12)));
    }
    
    static double formatter8(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(13) == false)) {
            p.SetGlobalValue(13, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(13)));
    }
    
    static double formatter9(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(14) == false)) {
            p.SetGlobalValue(14, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(14)));
    }
    
    static double formatter10(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(15) == false)) {
            p.SetGlobalValue(15, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(15)));
    }
    
    static double formatter11(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(16) == false)) {
            p.SetGlobalValue(16, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(16)));
    }
    
    static double formatter12(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(17) == false)) {
            p.SetGlobalValue(17, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(17)));
    }
    
    static double formatter13(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(18) == false)) {
            p.SetGlobalValue(18, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(18)));
    }
    
    static double formatter14(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(19) == false)) {
            p.SetGlobalValue(19, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(19)));
    }
    
    static double formatter15(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(20) == false)) {
            p.SetGlobalValue(20, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(20)));
    }
    
    static double formatter16(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(21) == false)) {
            p.SetGlobalValue(21, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(21)));
    }
    
    static double formatter17(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(22) == false)) {
            p.SetGlobalValue(22, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(22)));
    }
    
    static double formatter18(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(23) == false)) {
            p.SetGlobalValue(23, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(23)));
    }
    
    static double formatter19(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(24) == false)) {
            p.SetGlobalValue(24, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(24)));
    }
    
    static double formatter20(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(25) == false)) {
            p.SetGlobalValue(25, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(25)));
    }
    
    static double formatter21(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(26) == false)) {
            p.SetGlobalValue(26, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(26)));
    }
    
    static double formatter22(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(27) == false)) {
            p.SetGlobalValue(27, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(27)));
    }
    
    static double formatter23(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(28) == false)) {
            p.SetGlobalValue(28, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(28)));
    }
    
    static double formatter24(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(29) == false)) {
            p.SetGlobalValue(29, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(29)));
    }
    
    static double formatter25(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(30) == false)) {
            p.SetGlobalValue(30, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(30)));
    }
    
    static double formatter26(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(31) == false)) {
            p.SetGlobalValue(31, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(31)));
    }
    
    static double formatter27(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(32) == false)) {
            p.SetGlobalValue(32, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(32)));
    }
    
    static double formatter28(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(33) == false)) {
            p.SetGlobalValue(33, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(33)));
    }
    
    static double formatter29(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(34) == false)) {
            p.SetGlobalValue(34, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(34)));
    }
    
    static double formatter30(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(35) == false)) {
            p.SetGlobalValue(35, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(35)));
    }
    
    static double formatter31(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(36) == false)) {
            p.SetGlobalValue(36, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(36)));
    }
    
    static double formatter32(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(37) == false)) {
            p.SetGlobalValue(37, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(37)));
    }
    
    static double formatter33(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        if ((p.IsGlobalComputed(38) == false)) {
            p.SetGlobalValue(38, p.XsltFunctions.RegisterDecimalFormatter("### ### ### ### ### ##0,00", "Infinity", "0,00", ", %‰0#;-"));
        }
        return ((double)(p.GetGlobalValue(38)));
    }
    
    static System.Collections.Generic.IList<System.Xml.XPath.XPathItem> CommonResourcePath(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        object obj = default(object);
        System.Xml.Xsl.Runtime.XmlQueryItemSequence temp = default(System.Xml.Xsl.Runtime.XmlQueryItemSequence);
        if ((p.IsGlobalComputed(0) == false)) {
            obj = p.ExternalContext.GetParameter("CommonResourcePath", "");
            if ((null != obj)) {
                p.SetGlobalValue(0, p.ChangeTypeXsltResult(0, obj));
            }
            else {
                p.SetGlobalValue(0, System.Xml.Xsl.Runtime.XmlQueryItemSequence.CreateOrReuse(temp, System.Xml.Xsl.Runtime.XmlILStorageConverter.StringToAtomicValue("", 1, p)));
            }
        }
        return ((System.Collections.Generic.IList<System.Xml.XPath.XPathItem>)(p.GetGlobalValue(0)));
    }
    
    static System.Collections.Generic.IList<System.Xml.XPath.XPathItem> mode(System.Xml.Xsl.Runtime.XmlQueryRuntime p) {
        object obj = default(object);
        System.Xml.Xsl.Runtime.XmlQueryNodeSequence temp = default(System.Xml.Xsl.Runtime.XmlQueryNodeSequence);
        System.Xml.Xsl.Runtime.ElementContentIterator elem = default(System.Xml.Xsl.Runtime.ElementContentIterator);
        System.Xml.XPath.XPathNavigator sourceNav = null;
        if ((p.IsGlobalComputed(1) == false)) {
            obj = p.ExternalContext.GetParameter("mode", "");
            if ((null != obj)) {
                p.SetGlobalValue(1, p.ChangeTypeXsltResult(0, obj));
            }
            else {
                System.Xml.Xsl.Runtime.XmlQueryRuntime runtime = p;
                int globalSlot = 1;
                temp = System.Xml.Xsl.Runtime.XmlQueryNodeSequence.CreateOrReuse(temp);
                System.Xml.Xsl.Runtime.XmlQueryNodeSequence result = temp;
                sourceNav = SyncToNavigator(sourceNav, p.ExternalContext.DefaultDataSource);
                sourceNav.MoveToRoot();
                elem.Create(sourceNav, p.GetAtomizedName(0), p.GetAtomizedName(1));
                while (elem.MoveNext()) {
                    result.AddClone(elem.Current);
                    result = temp;
                }
                runtime.SetGlobalValue(globalSlot, temp);
            }
        }
        return ((System.Collections.Generic.IList<System.Xml.XPath.XPathItem>)(p.GetGlobalValue(1)));
    }
}
