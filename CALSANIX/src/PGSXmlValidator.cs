using System.Xml;
using System.Xml.Schema;

/// <summary>Validates a document against a schema, keeping the first error's text.</summary>
public class PGSXmlValidator
{
    public string ErrorMessage;

    public bool ValidateXml(XmlDocument doc, XmlSchema schema)
    {
        ErrorMessage = null;
        var schemas = new XmlSchemaSet();
        schemas.Add(schema);
        doc.Schemas = schemas;
        doc.Validate((sender, e) =>
        {
            if (ErrorMessage == null)
                ErrorMessage = e.Message;
        });
        return ErrorMessage == null;
    }
}
