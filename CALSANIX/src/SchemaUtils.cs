/*
 * Parses an XSD schema held in an XmlDocument.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;


public static class SchemaUtils
{
    private static ValidationEventHandler schemaHandler;
    
    public static XmlSchema LoadSchema( XmlDocument schema)
    {
        // The schema is read from its serialised text; any validation event, warning or error,
        // throws with a message saying the XSD file is invalid.
        return XmlSchema.Read(new StringReader(schema.OuterXml),
            (eventSender, args) => { throw new Exception("Plik Schema XSD jest nieprawidłowy"); });
    }
}
