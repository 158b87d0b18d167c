/// <summary>
/// Wraps a parent global scope for script code and shares the parent's engine through the base
/// constructor. ImportNamespaces registers the System, collections, text, regex and XML namespaces
/// with that engine, then the System package, so scripts can use those types; it returns null.
/// </summary>
[System.Runtime.CompilerServices.CompilerGlobalScope]
public class NamespaceImports : Microsoft.JScript.GlobalScope {        
    public NamespaceImports(Microsoft.JScript.GlobalScope parent) : 
            base(parent, parent.engine) {
        
    }
    
    public object ImportNamespaces() {
        Microsoft.JScript.Import.JScriptImport("System", this.engine);
        Microsoft.JScript.Import.JScriptImport("System.Collections", this.engine);
        Microsoft.JScript.Import.JScriptImport("System.Text", this.engine);
        Microsoft.JScript.Import.JScriptImport("System.Text.RegularExpressions", this.engine);
        Microsoft.JScript.Import.JScriptImport("System.Xml", this.engine);
        Microsoft.JScript.Import.JScriptImport("System.Xml.Xsl", this.engine);
        Microsoft.JScript.Import.JScriptImport("System.Xml.XPath", this.engine);
        Microsoft.JScript.Package.JScriptPackage("System", this.engine);
        return null;
    }
}
