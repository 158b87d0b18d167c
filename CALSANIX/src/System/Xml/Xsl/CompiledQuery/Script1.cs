/*
 * Builds HTML form controls as strings for script callers: a money text box, a listbox filled from
 * an item iterator, checkboxes and a hidden XPath field, plus small PadLeft, Max and print
 * helpers. Dynamic member access and operators run through late-binding objects, and all of them
 * use the engine that GetEngine supplies, creating it on first need. Values written into markup
 * pass through EncodeHtml, and the listbox lookup value also passes through XPathLiteral before it
 * enters an XPath. The only state shared between calls is the currentID counter, which
 * renderListbox advances so its element ids stay distinct.
 */
namespace System.Xml.Xsl.CompiledQuery {
    /// <summary>
    /// Marked serializable, so currentID travels with an instance while the engine reference is
    /// left out and rebuilt on demand.
    /// </summary>
    [System.Serializable]
    public class Script1 : Microsoft.JScript.INeedEngine {
        /// <summary>
        /// Counter shared by every renderListbox call on this instance; it starts at 0 and ties
        /// each listbox's caption div to its select through the sptr id.
        /// </summary>
        public object currentID;
        /// <summary>
        /// Excluded from serialization, so it is null after deserializing; GetEngine recreates it
        /// the next time any method needs it.
        /// </summary>
        [System.NonSerialized]
        Microsoft.JScript.Vsa.VsaEngine engine;
        
        /// <summary>
        /// Forces s to its string form first, so the late-bound PadLeft is looked up on that string
        /// value rather than on whatever s was; len is passed as its only argument and the result
        /// is returned untyped.
        /// </summary>
        public virtual object PadLeft(object s, object len) {
            Microsoft.JScript.LateBinding PadLeft1 = new Microsoft.JScript.LateBinding("PadLeft");
            object temp = ("" + Microsoft.JScript.Convert.ToString(s));
            object obj = temp;
            Script1 caller;
            object T0;
            object T1;
            if ((caller = (obj as Script1)) != null) {
                T1 = caller.PadLeft(len, System.Reflection.Missing.Value);
            }
            else {
                T0 = obj;
                PadLeft1.obj = Microsoft.JScript.Convert.ToObject(T0, ((Microsoft.JScript.INeedEngine)this).GetEngine());
                T1 = PadLeft1.Call(new object[]{len}, false, false, ((Microsoft.JScript.INeedEngine)this).GetEngine());
            }
            object PadLeft0 = T1;
            return PadLeft0;
        }
        
        /// <summary>
        /// Only a negative comparison result, meaning val1 ranks below val2, yields val2; equal
        /// values and any result that is not negative yield val1, so Max(3, 8) returns 8 and Max(8,
        /// 8) returns the first argument.
        /// </summary>
        public virtual object Max(object val1, object val2) {
            Microsoft.JScript.Relational Greater1 = new Microsoft.JScript.Relational(58);
            object max0;
            if ((Greater1.EvaluateRelational(val1, val2) < 0)) {
                max0 = val2;
            }
            else {
                max0 = val1;
            }
            return max0;
        }
        
        /// <summary>
        /// Returns an input element for a money amount that is read-only when ronly is truthy. Both
        /// branches emit the same attributes except the CSS class and the readonly flag, and the
        /// width in pixels grows with the length of val's text without dropping below firstWidth.
        /// </summary>
        public virtual string renderMoneyTextbox(object id, object val, object firstWidth, object ronly) {
            Microsoft.JScript.LateBinding Call1 = new Microsoft.JScript.LateBinding("toString");
            Microsoft.JScript.LateBinding Empty1 = new Microsoft.JScript.LateBinding("length");
            Microsoft.JScript.NumericBinary Mul1 = new Microsoft.JScript.NumericBinary(64);
            Microsoft.JScript.Relational Less2 = new Microsoft.JScript.Relational(58);
            object renderMoneyTextbox0 = "";
            // Mul0, Empty0 and Empty2 are aliases of the same binder objects, so setting
            // Empty2.obj below sets the target that Empty0 later reads.
            Microsoft.JScript.NumericBinary Mul0 = Mul1;
            Microsoft.JScript.LateBinding Empty0 = Empty1;
            Microsoft.JScript.LateBinding Empty2 = Empty1;
            // The length comes from the result of val.toString(), so a number such as 1234.5
            // counts as its six characters.
            Call1.obj = Microsoft.JScript.Convert.ToObject(val, ((Microsoft.JScript.INeedEngine)this).GetEngine());
            Empty2.obj = Microsoft.JScript.Convert.ToObject(Call1.Call(new object[0], false, false, ((Microsoft.JScript.INeedEngine)this).GetEngine()), ((Microsoft.JScript.INeedEngine)this).GetEngine());
            // The pixel width is derived from that length and the constant 7 through the numeric
            // operator held in Mul0.
            object num = Mul0.EvaluateNumericBinary(Empty0.GetNonMissingValue(), 7);
            // When the comparison ranks num below firstWidth, firstWidth replaces it, so
            // firstWidth acts as the minimum width; a firstWidth that compares as NaN leaves num
            // unchanged.
            if ((Less2.EvaluateRelational(num, firstWidth) < 0)) {
                num = firstWidth;
            }
            // id and val are HTML-encoded because they land inside single-quoted attributes, while
            // num is written unencoded as the width.
            if (Microsoft.JScript.Convert.ToBoolean(ronly)) {
                renderMoneyTextbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderMoneyTextbox0), "<input class=\'moneyTextBoxRO\' type=\'text\' id=\'" + EncodeHtml(id) + "\' name=\'" + EncodeHtml(id) + "\'");
                renderMoneyTextbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderMoneyTextbox0), " style=\'width:" + Microsoft.JScript.Convert.ToString(num) + "px\' readonly=\'readonly\'");
                renderMoneyTextbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderMoneyTextbox0), " value=\'" + EncodeHtml(val) + "\' onkeyup=\'decimalTest(this); changeSizeW(this, widthIloscSzczegowowyBudzet);\'");
                renderMoneyTextbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderMoneyTextbox0), " maxLength=\'150\' onkeypress=\'return OnEnter(event);\' />");
            }
            else {
                renderMoneyTextbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderMoneyTextbox0), "<input class=\'moneyTextBox\' type=\'text\' id=\'" + EncodeHtml(id) + "\' name=\'" + EncodeHtml(id) + "\'");
                renderMoneyTextbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderMoneyTextbox0), " style=\'width:" + Microsoft.JScript.Convert.ToString(num) + "px\' ");
                renderMoneyTextbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderMoneyTextbox0), " value=\'" + EncodeHtml(val) + "\' onkeyup=\'decimalTest(this); changeSizeW(this, widthIloscSzczegowowyBudzet);\'");
                renderMoneyTextbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderMoneyTextbox0), " maxLength=\'150\' onkeypress=\'return OnEnter(event);\' />");
            }
            // Appending to the empty string guarantees a string return even though the builder
            // variable is typed object.
            string renderMoneyTextbox1 = ("" + Microsoft.JScript.Convert.ToString(renderMoneyTextbox0));
            return renderMoneyTextbox1;
        }
        
        /// <summary>
        /// Writes a caption div showing valId, then a four-row select with one option per
        /// dictionary item and valId preselected. dic is advanced with MoveNext and read through
        /// Current, and Evaluate on the current item supplies the XPath results. If valId is not
        /// among the items' ids, the caption gets a notice and an extra preselected option keeps
        /// the stale value.
        /// </summary>
        public virtual string renderListbox(object ControlID, object valId, object dic) {
            Microsoft.JScript.PostOrPrefixOperator PostIncrement2 = new Microsoft.JScript.PostOrPrefixOperator(1);
            Microsoft.JScript.LateBinding MoveNext1 = new Microsoft.JScript.LateBinding("MoveNext");
            Microsoft.JScript.LateBinding Current2 = new Microsoft.JScript.LateBinding("Current");
            Microsoft.JScript.LateBinding Evaluate1 = new Microsoft.JScript.LateBinding("Evaluate");
            Microsoft.JScript.LateBinding Count1 = new Microsoft.JScript.LateBinding("Count");
            Microsoft.JScript.Relational Greater2 = new Microsoft.JScript.Relational(57);
            Microsoft.JScript.Plus Add9 = new Microsoft.JScript.Plus();
            Microsoft.JScript.LateBinding Current1 = new Microsoft.JScript.LateBinding("Current");
            Microsoft.JScript.LateBinding Evaluate0 = new Microsoft.JScript.LateBinding("Evaluate");
            Microsoft.JScript.LateBinding Current0 = new Microsoft.JScript.LateBinding("Current");
            Microsoft.JScript.LateBinding Evaluate2 = new Microsoft.JScript.LateBinding("Evaluate");
            Microsoft.JScript.Equality Equal2 = new Microsoft.JScript.Equality(53);
            Microsoft.JScript.Plus Add10 = new Microsoft.JScript.Plus();
            Microsoft.JScript.LateBinding MoveNext0 = new Microsoft.JScript.LateBinding("MoveNext");
            // Updates the shared currentID before any markup is built; the caption div id and the
            // select's onchange argument both read the updated value, so they name the same
            // element.
            Script1 PostIncrement0 = this;
            object PostIncrement4 = PostIncrement0.currentID;
            PostIncrement0.currentID = PostIncrement2.EvaluatePostOrPrefix(ref PostIncrement4);
            object renderListbox0 = "";
            // This first MoveNext positions dic on its first item, and its result seeds the loop
            // condition below, so the first pass reads this same item and none is skipped.
            MoveNext1.obj = Microsoft.JScript.Convert.ToObject(dic, ((Microsoft.JScript.INeedEngine)this).GetEngine());
            object dicMve = MoveNext1.Call(new object[0], false, false, ((Microsoft.JScript.INeedEngine)this).GetEngine());
            // Greater1, Count0/Count2 and Evaluate3/Evaluate4 are aliases, so the obj set on one
            // binder is the target its partner calls.
            Microsoft.JScript.Relational Greater1 = Greater2;
            Microsoft.JScript.LateBinding Count0 = Count1;
            Microsoft.JScript.LateBinding Count2 = Count1;
            Microsoft.JScript.LateBinding Evaluate4 = Evaluate1;
            Microsoft.JScript.LateBinding Evaluate3 = Evaluate1;
            Current2.obj = Microsoft.JScript.Convert.ToObject(dic, ((Microsoft.JScript.INeedEngine)this).GetEngine());
            Evaluate3.obj = Microsoft.JScript.Convert.ToObject(Current2.GetNonMissingValue(), ((Microsoft.JScript.INeedEngine)this).GetEngine());
            // Counts id attributes equal to valId on any child of the current item's parent, which
            // means the item and its siblings. XPathLiteral quotes valId, so a value such as
            // O'Brien cannot break the expression.
            Count0.obj = Microsoft.JScript.Convert.ToObject(Evaluate4.Call(new object[]{(("../*/@id[.=" + XPathLiteral(Microsoft.JScript.Convert.ToString(valId))) + "]")}, false, false, ((Microsoft.JScript.INeedEngine)this).GetEngine()), ((Microsoft.JScript.INeedEngine)this).GetEngine());
            // isValid is true only when that count compares above 0; no match leaves it false.
            bool isValid = (Greater1.EvaluateRelational(Count2.GetNonMissingValue(), 0) > 0);
            renderListbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderListbox0), "<div id=\'sptr" + Microsoft.JScript.Convert.ToString(currentID) + "\' style=\'WIDTH: 404px\'>");
            // The stale-value notice comes before the encoded valId in the caption.
            if ((isValid == false)) {
                renderListbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderListbox0), "Wybrana wartość pochodzi z nieaktualnego słownika: ");
            }
            object T0 = renderListbox0;
            renderListbox0 = Add9.EvaluatePlus(T0, EncodeHtml(valId));
            renderListbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderListbox0), "</div>");
            renderListbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderListbox0), "<div style=\'WIDTH: 404px\' border=\'1px\'>");
            renderListbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderListbox0), "<select size=\'4\' style=\'width:*\' id=\'" + EncodeHtml(ControlID) + "\' name=\'" + EncodeHtml(ControlID) + "\' onchange=\'selectOnChange(this, \"sptr" + Microsoft.JScript.Convert.ToString(currentID) + "\");\'>");
            // A valId missing from the dictionary still gets its own preselected option with the
            // nieaktualne: prefix, since no option from the loop below will carry that id.
            if ((isValid == false)) {
                renderListbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderListbox0), "<option value=\'" + EncodeHtml(valId) + "\' title=\'" + EncodeHtml(valId) + "\' selected=\'selected\' >nieaktualne:" + EncodeHtml(valId) + "</option>");
            }
            object val;
            object id;
            string selected;
            object T1;
            // Each pass reads the current item's val and id attributes as strings and emits one
            // option with id as its value and val as its title and text. It then calls MoveNext,
            // and the loop ends when MoveNext returns false.
            while (Microsoft.JScript.Convert.ToBoolean(dicMve)) {
                Microsoft.JScript.LateBinding Evaluate5 = Evaluate0;
                Microsoft.JScript.LateBinding Evaluate6 = Evaluate0;
                Current1.obj = Microsoft.JScript.Convert.ToObject(dic, ((Microsoft.JScript.INeedEngine)this).GetEngine());
                Evaluate6.obj = Microsoft.JScript.Convert.ToObject(Current1.GetNonMissingValue(), ((Microsoft.JScript.INeedEngine)this).GetEngine());
                val = Evaluate5.Call(new object[]{"string(./@val)"}, false, false, ((Microsoft.JScript.INeedEngine)this).GetEngine());
                Microsoft.JScript.LateBinding Evaluate7 = Evaluate2;
                Microsoft.JScript.LateBinding Evaluate8 = Evaluate2;
                Current0.obj = Microsoft.JScript.Convert.ToObject(dic, ((Microsoft.JScript.INeedEngine)this).GetEngine());
                Evaluate8.obj = Microsoft.JScript.Convert.ToObject(Current0.GetNonMissingValue(), ((Microsoft.JScript.INeedEngine)this).GetEngine());
                id = Evaluate7.Call(new object[]{"string(./@id)"}, false, false, ((Microsoft.JScript.INeedEngine)this).GetEngine());
                // Loose equality is used, so a numeric valId such as 5 still matches an id read as
                // the string "5".
                if (Equal2.EvaluateEquality(id, valId)) {
                    selected = " selected=\'selected\'";
                }
                else {
                    selected = "";
                }
                renderListbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderListbox0), "<option value=\'" + EncodeHtml(id) + "\' title=\'" + EncodeHtml(val) + "\'" + selected + " >");
                T1 = renderListbox0;
                renderListbox0 = Add10.EvaluatePlus(T1, EncodeHtml(val));
                renderListbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderListbox0), "</option>");
                MoveNext0.obj = Microsoft.JScript.Convert.ToObject(dic, ((Microsoft.JScript.INeedEngine)this).GetEngine());
                dicMve = MoveNext0.Call(new object[0], false, false, ((Microsoft.JScript.INeedEngine)this).GetEngine());
            }
            renderListbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderListbox0), "</select>");
            renderListbox0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderListbox0), "</div>");
            string renderListbox1 = ("" + Microsoft.JScript.Convert.ToString(renderListbox0));
            return renderListbox1;
        }
        
        /// <summary>
        /// Concatenates the string val attribute of each item that p yields, starting from null and
        /// joining through the JScript plus operator. It then appends &lt;BR&gt; and a count taken
        /// by an XPath evaluated on p's Current that compares val attributes with a fixed literal.
        /// </summary>
        public virtual object print(object p) {
            object print0 = null;
            Microsoft.JScript.LateBinding MoveNext1 = new Microsoft.JScript.LateBinding("MoveNext");
            Microsoft.JScript.LateBinding Current2 = new Microsoft.JScript.LateBinding("Current");
            Microsoft.JScript.LateBinding Evaluate1 = new Microsoft.JScript.LateBinding("Evaluate");
            Microsoft.JScript.Plus Add11 = new Microsoft.JScript.Plus();
            Microsoft.JScript.LateBinding Current1 = new Microsoft.JScript.LateBinding("Current");
            Microsoft.JScript.LateBinding Evaluate0 = new Microsoft.JScript.LateBinding("Evaluate");
            Microsoft.JScript.LateBinding Count1 = new Microsoft.JScript.LateBinding("Count");
            MoveNext1.obj = Microsoft.JScript.Convert.ToObject(p, ((Microsoft.JScript.INeedEngine)this).GetEngine());
            // The loop condition itself calls MoveNext, so every test advances p by one item and
            // the body only reads Current.
            while (Microsoft.JScript.Convert.ToBoolean(MoveNext1.Call(new object[0], false, false, ((Microsoft.JScript.INeedEngine)this).GetEngine()))) {
                Microsoft.JScript.Plus Add0 = Add11;
                object print0_1 = print0;
                Microsoft.JScript.LateBinding Evaluate2 = Evaluate1;
                Microsoft.JScript.LateBinding Evaluate3 = Evaluate1;
                Current2.obj = Microsoft.JScript.Convert.ToObject(p, ((Microsoft.JScript.INeedEngine)this).GetEngine());
                Evaluate3.obj = Microsoft.JScript.Convert.ToObject(Current2.GetNonMissingValue(), ((Microsoft.JScript.INeedEngine)this).GetEngine());
                print0 = Add0.EvaluatePlus(print0_1, Evaluate2.Call(new object[]{"string(./@val)"}, false, false, ((Microsoft.JScript.INeedEngine)this).GetEngine()));
                MoveNext1.obj = Microsoft.JScript.Convert.ToObject(p, ((Microsoft.JScript.INeedEngine)this).GetEngine());
            }
            string T1 = "<BR>";
            Microsoft.JScript.LateBinding Count0 = Count1;
            Microsoft.JScript.LateBinding Count2 = Count1;
            Microsoft.JScript.LateBinding Evaluate4 = Evaluate0;
            Microsoft.JScript.LateBinding Evaluate5 = Evaluate0;
            Current1.obj = Microsoft.JScript.Convert.ToObject(p, ((Microsoft.JScript.INeedEngine)this).GetEngine());
            Evaluate5.obj = Microsoft.JScript.Convert.ToObject(Current1.GetNonMissingValue(), ((Microsoft.JScript.INeedEngine)this).GetEngine());
            Count2.obj = Microsoft.JScript.Convert.ToObject(Evaluate4.Call(new object[]{"../*/@val[.=\'mazowieckie\']"}, false, false, ((Microsoft.JScript.INeedEngine)this).GetEngine()), ((Microsoft.JScript.INeedEngine)this).GetEngine());
            print0 = Add11.EvaluatePlus(print0, (T1 + Microsoft.JScript.Convert.ToString(Count0.GetNonMissingValue())));
            object T2 = print0;
            return T2;
        }
        
        /// <summary>
        /// Emits a hidden field named XPath that carries the encoded xpath, so a form post returns
        /// the value under that name.
        /// </summary>
        public virtual object renderXPathPoint(object xpath) {
            object T0 = (("<input type=\"hidden\" id=\"XPath\" name=\"XPath\" value=\"" + EncodeHtml(xpath)) + "\" />");
            object renderXPathPoint0 = T0;
            return renderXPathPoint0;
        }
        
        /// <summary>
        /// Produces the same markup as renderCheckboxEvent with an empty onclick handler.
        /// </summary>
        public virtual string renderCheckbox(object id, object val) {
            string renderCheckbox0 = ("" + renderCheckboxEvent(id, val, ""));
            return renderCheckbox0;
        }
        
        /// <summary>
        /// Only a val equal to "T" under loose equality renders a checked box with value T;
        /// anything else, including null or "t", renders an unchecked box with value N. id is
        /// encoded for both id and name, while ev goes into onclick as given.
        /// </summary>
        public virtual string renderCheckboxEvent(object id, object val, object ev) {
            Microsoft.JScript.Equality EQ0 = new Microsoft.JScript.Equality(53);
            object renderCheckboxEvent0 = "";
            if (EQ0.EvaluateEquality(val, "T")) {
                renderCheckboxEvent0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderCheckboxEvent0), "<input type=\"checkbox\" style=\"width:20px;\" id=\"" + EncodeHtml(id) + "\" " + "name=\"" + EncodeHtml(id) + "\" value=\"T\" checked=\"checked\" " + "onclick=\"" + Microsoft.JScript.Convert.ToString(ev) + "\" />");
            }
            else {
                renderCheckboxEvent0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderCheckboxEvent0), "<input type=\"checkbox\" style=\"width:20px;\" id=\"" + EncodeHtml(id) + "\" " + "name=\"" + EncodeHtml(id) + "\" value=\"N\" " + "onclick=\"" + Microsoft.JScript.Convert.ToString(ev) + "\" />");
            }
            string T2 = ("" + Microsoft.JScript.Convert.ToString(renderCheckboxEvent0));
            return T2;
        }
        
        /// <summary>
        /// Works like renderCheckboxEvent, but the name attribute comes from name instead of id, so
        /// several boxes can share one form name while keeping distinct ids.
        /// </summary>
        public virtual string renderCheckboxEvent2(object id, object name, object val, object ev) {
            Microsoft.JScript.Equality EQ0 = new Microsoft.JScript.Equality(53);
            object renderCheckboxEvent0 = "";
            if (EQ0.EvaluateEquality(val, "T")) {
                renderCheckboxEvent0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderCheckboxEvent0), "<input type=\"checkbox\" style=\"width:20px;\" id=\"" + EncodeHtml(id) + "\" " + "name=\"" + EncodeHtml(name) + "\" value=\"T\" checked=\"checked\" " + "onclick=\"" + Microsoft.JScript.Convert.ToString(ev) + "\" />");
            }
            else {
                renderCheckboxEvent0 = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderCheckboxEvent0), "<input type=\"checkbox\" style=\"width:20px;\" id=\"" + EncodeHtml(id) + "\" " + "name=\"" + EncodeHtml(name) + "\" value=\"N\" " + "onclick=\"" + Microsoft.JScript.Convert.ToString(ev) + "\" />");
            }
            string T2 = ("" + Microsoft.JScript.Convert.ToString(renderCheckboxEvent0));
            return T2;
        }
        
        /// <summary>
        /// Renders a visible checkbox whose id and name are the encoded id plus Check, followed by
        /// a hidden input under the plain id that holds the encoded val. The onclick runs
        /// checkBoxOnChange(this) before the caller's event text.
        /// </summary>
        public virtual string _old_renderCheckboxEvent(object id, object val, object @event) {
            Microsoft.JScript.Equality EQ0 = new Microsoft.JScript.Equality(53);
            object checkID = (EncodeHtml(id) + "Check");
            object renderCheckboxEvent = "";
            if (EQ0.EvaluateEquality(val, "T")) {
                renderCheckboxEvent = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderCheckboxEvent), "<input type=\"checkbox\" style=\"width:20px;\" id=\"" + Microsoft.JScript.Convert.ToString(checkID) + "\" " + "name=\"" + Microsoft.JScript.Convert.ToString(checkID) + "\" value=\"T\" checked=\"checked\" " + "onclick=\"checkBoxOnChange(this);" + Microsoft.JScript.Convert.ToString(@event) + "\" />");
            }
            else {
                renderCheckboxEvent = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderCheckboxEvent), "<input type=\"checkbox\" style=\"width:20px;\" id=\"" + Microsoft.JScript.Convert.ToString(checkID) + "\" " + "name=\"" + Microsoft.JScript.Convert.ToString(checkID) + "\" value=\"N\" " + "onclick=\"checkBoxOnChange(this);" + Microsoft.JScript.Convert.ToString(@event) + "\" />");
            }
            renderCheckboxEvent = Microsoft.JScript.Plus.DoOp(Microsoft.JScript.Convert.ToString(renderCheckboxEvent), "<input type=\"hidden\" id=\"" + EncodeHtml(id) + "\" " + "name=\"" + EncodeHtml(id) + "\" value=\"" + EncodeHtml(val) + "\" />");
            string T6 = ("" + Microsoft.JScript.Convert.ToString(renderCheckboxEvent));
            return T6;
        }
        
        /// <summary>
        /// Replaces &amp; first so the ampersands of entities added afterwards are not escaped
        /// again; for example a&lt;"b" becomes a&amp;lt;&amp;quot;b&amp;quot;. Both quote styles
        /// are escaped because callers build attributes with single and with double quotes.
        /// </summary>
        private static string EncodeHtml(object value) {
            return Microsoft.JScript.Convert.ToString(value).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
        }
        
        /// <summary>
        /// Chooses XPath string quoting that can hold value: single quotes when it has no
        /// apostrophe, double quotes when it has an apostrophe but no double quote, and otherwise a
        /// concat() that splits at each apostrophe. For a'b"c the last case yields
        /// concat('a',"'",'b"c').
        /// </summary>
        private static string XPathLiteral(string value) {
            if (value.IndexOf('\'') < 0) {
                return "'" + value + "'";
            }
            if (value.IndexOf('"') < 0) {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }
        
        /// <summary>
        /// Called from the instance constructor, so every new Script1 starts its listbox counter at
        /// 0.
        /// </summary>
        private void InitializeInstanceField() {
            this.currentID = 0;
        }
        
        public Script1() {
            this.InitializeInstanceField();
        }
        
        /// <summary>
        /// Creates an engine for Script1's type on the first call and caches it, so all late-bound
        /// calls of one instance share one engine until SetEngine replaces it.
        /// </summary>
        Microsoft.JScript.Vsa.VsaEngine Microsoft.JScript.INeedEngine.GetEngine() {
            if ((this.engine == null)) {
                this.engine = Microsoft.JScript.Vsa.VsaEngine.CreateEngineWithType(typeof(Script1).TypeHandle);
            }
            return this.engine;
        }
        
        /// <summary>
        /// A non-null engine set here is returned by GetEngine instead of a new one, while null
        /// makes GetEngine create one again.
        /// </summary>
        void Microsoft.JScript.INeedEngine.SetEngine(Microsoft.JScript.Vsa.VsaEngine engine) {
            this.engine = engine;
        }
        
        static Script1() {
        }
    }
}
