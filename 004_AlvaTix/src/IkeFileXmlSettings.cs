/*
 * Builds XmlReaderSettings that validate documents against one XSD file read from the given path.
 * Errors while reading that schema, and problems found while validating later documents, all reach
 * a handler that rethrows the event's exception, so the first problem stops the work.
 */
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace AlvaTix
{
  public static class IkeFileXmlSettings
  {
    public static XmlReaderSettings CreateXmlReaderSettings(string schemaLocation)
    {
      ValidationEventHandler eventHandler = new ValidationEventHandler(HandleValidationEvent);
      StreamReader xsdReader = new StreamReader(schemaLocation);
      XmlSchema schema;
      try
      {
        schema = XmlSchema.Read(xsdReader, eventHandler);
      }
      finally
      {
        // Closed whether or not the schema could be read.
        xsdReader.Close();
      }

      XmlReaderSettings settings = new XmlReaderSettings();
      // Warnings are reported as well, so they also reach the throwing handler and stop reading.
      settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
      settings.ValidationType = ValidationType.Auto;
      settings.ValidationEventHandler += eventHandler;
      settings.Schemas.Add(schema);

      return settings;
    }

    private static void HandleValidationEvent(object sender, ValidationEventArgs args)
    {
      throw args.Exception;
    }

  }
}
