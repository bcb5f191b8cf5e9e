/*
 * Turns a form definition file into an IkeForm. Build first extracts workflow.xml from the archive
 * for a Default form. It then reads the XML into one string, and ParseXmlToDom walks it node by
 * node, creating tools and attributes and sending each property, image, list item and mapping to
 * the element most recently opened. Afterwards Build links the Label and Comment text fields,
 * gives each linear-reference attribute its tool by title, checks the linear-reference database
 * once, and caches the source file and icon under names made from the title and a hash of the XML
 * text. Any failure inside Build shows a message box and returns null instead of throwing.
 */
namespace AlvaTix.Data
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using AlvaTix.DomainObjects;
    using AlvaTix.DomainObjects.Attributes;
    using AlvaTix.DomainObjects.Tools;
    using AlvaTix.LinearReference;
    using AlvaTix.Views;
    using Resco.IO.Zip;

    /// <summary>
    /// Builds IkeForm objects from form XML, resolves linear-reference tools and caches each
    /// loaded form and its icon under the Internal folder by title and content hash.
    /// </summary>
    public class IkeFormFactory : IIkeFormFactory
    {
        #region Fields

        private const string NAME_XML_ATTRIBUTE = "name";
        private const string TYPE_PROPERTY = "type";
        /// <summary>
        /// Default forms are extracted into this folder and read from it; Build deletes the
        /// extracted workflow.xml right after reading it.
        /// </summary>
        private const string DEFAULT_FORMS_LOCATION = @"\Program Files\gardeNo\Defaults";
        /// <summary>
        /// Element names recognised by ParseXmlToDom; the values differ from the constant names,
        /// e.g. IKEFORM matches WorkflowElement and TOOL matches TaskElement.
        /// </summary>
        private const string IKEFORM = "WorkflowElement";
        private const string TOOL = "TaskElement";
        private const string ATTRIBUTE = "Attribute";
        private const string PROPERTY = "Property";
        private const string IMAGE_PROPERTY = "ImageProperty";
        private const string LIST_PROPERTY = "ListProperty";
        private const string LENGTH_PROPERTY = "length";
        private const string LIST_ITEM = "item";
        private const string OUTPUT = "OutputElement";
        private const string MAPPING = "Mapping";

        public static readonly List<string> LicenseKeyNames = new List<string> { "zenvibexConfigCenter", "MapSight", "ZENVIBEXTools" };

        /// <summary>
        /// Paths already warned about as large files. It is static, so each path is warned about at
        /// most once per process, across all factory instances.
        /// </summary>
        private static readonly List<string> HaveWarned = new List<string>();

        private readonly IViewHelper _viewHelper = new ViewHelper();
        private readonly ListFactory _listFactory = new ListFactory();

        #endregion

        #region Methods

        /// <summary>
        /// Returns the loaded form, or null after showing a message. For a Default location,
        /// filePath is an archive whose workflow.xml is parsed instead, but filePath itself is
        /// still what gets copied into the Internal folder. A non-empty formName overrides the
        /// parsed title and is used in the large-file warning.
        /// </summary>
        public IkeForm Build(string filePath, IkeFormLocation location, string job, string formName)
        {
            var zenvibexForm = new IkeForm();
            byte[] icon = null;

            // The outer try catches failures of the extraction step, which runs before the inner
            // try, and shows a message without a file name.
            try
            {
                if (location == IkeFormLocation.Default)
                {
                    ExtractDefaultForm(filePath);
                }

                try
                {
                    // Default forms are read from the extracted copy, not from the archive path.
                    var readFilePath = location == IkeFormLocation.Default ? Path.Combine(DEFAULT_FORMS_LOCATION, "workflow.xml") : filePath;
                    // Runs before the file is read, so a missing file already throws here from
                    // FileInfo.Length and ends in the failure branch below.
                    CalculateAndDisplayMessageForLargeFiles(readFilePath, formName);

                    string scrubbedXml;
                    // The whole file is held as one string because it is needed twice: as parser
                    // input and as the source of the form hash.
                    using (var fileReader = new StreamReader(readFilePath))
                    {
                        scrubbedXml = fileReader.ReadToEnd();
                    }

                    // The extracted copy is removed as soon as it has been read, because parsing
                    // works on the in-memory string.
                    if (location == IkeFormLocation.Default && File.Exists(readFilePath))
                    {
                        File.Delete(readFilePath);
                    }

                    using (var stringReader = new StringReader(scrubbedXml))
                    using (var xmlReader = XmlReader.Create(stringReader, IkeFileXmlSettings.CreateXmlReaderSettings(@"\Program Files\gardeNo\schema.xsd")))
                    {
                        // The document is parsed in full before any element is inspected, so later
                        // steps see every tool and attribute.
                        ParseXmlToDom(location, xmlReader, zenvibexForm);
                    }

                    // Applied after parsing, since a parsed 'title' property would otherwise
                    // replace it, and before the cache file names below are built from the title.
                    if (!string.IsNullOrEmpty(formName))
                    {
                        zenvibexForm.Title = formName;
                    }

                    // An empty form counts as a load failure: this exception is caught below and
                    // only the 'Failed to load form' message with the file name is shown.
                    if (!zenvibexForm.HasElements())
                    {
                        throw new ArgumentException("The form has no fields or features. Please re-upload from the desktop");
                    }

                    // Built lazily on the first linear-reference attribute, after the whole
                    // document is parsed, so a tool may be declared before or after the attribute
                    // that names it. Duplicate tool titles or an unknown ToolName make the lookup
                    // throw, which fails the load.
                    Dictionary<string, Tool> toolDictionary = null;
                    var hasCheckedDatabase = false;
                    foreach (var formContent in zenvibexForm.Elements)
                    {
                        // Initialize Label and Comment attribute
                        if (formContent is TextAttribute)
                        {
                            // Matching is case-insensitive, so 'Label' or 'COMMENT' also match.
                            // The matched fields stay in Elements; continue only skips the rest of
                            // this iteration.
                            switch (formContent.Title.ToLower())
                            {
                                case "label":
                                    zenvibexForm.Label = formContent as TextAttribute;
                                    continue;
                                case "comment":
                                    zenvibexForm.Comment = formContent as TextAttribute;
                                    continue;
                            }
                        }
                        else if (formContent is LinearReferenceAttribute)
                        {
                            if (toolDictionary == null)
                            {
                                toolDictionary = CreateToolDictionary(zenvibexForm);
                            }

                            var linearReferenceAttribute = formContent as LinearReferenceAttribute;
                            // ToolName was set from the attribute's 'tool' property during
                            // parsing.
                            linearReferenceAttribute.Tool = toolDictionary[linearReferenceAttribute.ToolName];

                            // The database is checked at most once per Build, and only if the form
                            // has a linear-reference attribute. Problems only produce a warning.
                            if (!hasCheckedDatabase)
                            {
                                CheckLinearReferenceDatabase();
                                hasCheckedDatabase = true;
                            }
                        }
                    }

                    if (!Directory.Exists(@"\Program Files\gardeNo\Internal\"))
                    {
                        Directory.CreateDirectory(@"\Program Files\gardeNo\Internal\");
                    }

                    // The hash is string.GetHashCode of the XML text, written as uppercase hex;
                    // for example, a hash of -1 becomes 'FFFFFFFF'.
                    zenvibexForm.Hash = scrubbedXml.GetHashCode().ToString("X");
                    var fileTitle = ToFileNamePart(zenvibexForm.Title);
                    // Example: title 'Poles/Spans', hash '1A2B' and filePath 'forms\a.xml' give
                    // '\Program Files\gardeNo\Internal\Poles_Spans_1A2B.xml'. The extension comes
                    // from filePath, so for a Default form it is the archive's extension.
                    zenvibexForm.HashFile = @"\Program Files\gardeNo\Internal\" + fileTitle + "_" + zenvibexForm.Hash + Path.GetExtension(filePath);
                    // An existing file with this name is reused, so the copy is made only once for
                    // each combination of title and hash.
                    if (!File.Exists(zenvibexForm.HashFile))
                    {
                        File.Copy(filePath, zenvibexForm.HashFile, true);
                    }

                    // icon is never assigned in this method, so WriteIconToProgramFiles always
                    // takes its null branch and saves zenvibexForm.Icon as PNG.
                    zenvibexForm.IconFile = @"\Program Files\gardeNo\Internal\" + fileTitle + "_" + zenvibexForm.Hash + Common.PngFileExt;
                    if (!File.Exists(zenvibexForm.IconFile))
                    {
                        WriteIconToProgramFiles(icon, zenvibexForm);
                    }
                    // Set only when every step above has succeeded; on any failure the form is
                    // discarded anyway.
                    zenvibexForm.LoadedCompletely = true;
                }
                catch (OutOfMemoryException)
                {
                    // The file name in the message comes from filePath, which is the archive for a
                    // Default form.
                    _viewHelper.ShowMessageBox("Ran out of memory loading form " + Path.GetFileName(filePath) + ". Try removing some fields.");
                    zenvibexForm = null;
                }
                catch (Exception)
                {
                    _viewHelper.ShowMessageBox("Failed to load form " + Path.GetFileName(filePath));
                    zenvibexForm = null;
                }
            }
            catch (Exception)
            {
                _viewHelper.ShowMessageBox("Failed to load form.");
                zenvibexForm = null;
            }
            return zenvibexForm;
        }

        /// <summary>
        /// Replaces each directory, alternate directory and volume separator character with '_'; on
        /// Windows, 'Site: A/B' becomes 'Site_ A_B'. A null or empty title is returned unchanged,
        /// and the caller's concatenation then treats null as an empty string.
        /// </summary>
        private static string ToFileNamePart(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                return title;
            }

            var chars = title.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                if (chars[i] == Path.DirectorySeparatorChar || chars[i] == Path.AltDirectorySeparatorChar || chars[i] == Path.VolumeSeparatorChar)
                {
                    chars[i] = '_';
                }
            }

            return new string(chars);
        }

        /// <summary>
        /// Warns once for files over 1,200,000 bytes. A 1,500,000-byte file warns on its first load
        /// only, and a file of exactly 1,200,000 bytes never warns. Paths are compared exactly as
        /// given, so two spellings of one path each warn.
        /// </summary>
        private void CalculateAndDisplayMessageForLargeFiles(string readFilePath, string formName)
        {
            if (!HaveWarned.Contains(readFilePath))
            {
                var fileInfo = new FileInfo(readFilePath);
                var fileLength = fileInfo.Length;
                if (fileLength > 1200000L)
                {
                    HaveWarned.Add(readFilePath);
                    _viewHelper.ShowMessageBox("The form " + formName + " is quite large and may produce unexpected operation");
                }
            }
        }

        /// <summary>
        /// Walks the reader forward, keeping in element the target for the Property, ImageProperty,
        /// list and ListRef nodes that follow. After WorkflowElement or OutputElement the target is
        /// the form; otherwise it is the tool or attribute created most recently. Element names not
        /// in the switch, and all non-element nodes, are passed over by the Read at the end of the
        /// loop.
        /// </summary>
        private void ParseXmlToDom(IkeFormLocation location, XmlReader xmlReader, IkeForm zenvibexForm)
        {
            Element element = null;
            Tool tool;
            string toolType;
            AttributeElement fieldElement;
            string subForm;
            // A content read leaves the reader on the node after its element, so its case goes on
            // with that node (continue) instead of reading past it.
            xmlReader.Read();
            while (!xmlReader.EOF)
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.Name)
                    {
                        case IKEFORM:
                            zenvibexForm.Location = location;
                            element = zenvibexForm;
                            break;
                        case TOOL:
                            // The 'type' attribute picks the tool class. An unknown or missing
                            // type shows a message and falls back to TargetPositionTool, so
                            // parsing goes on.
                            toolType = xmlReader.GetAttribute(TYPE_PROPERTY);
                            switch (toolType)
                            {
                                case "ThreeShotHeightTask":
                                    tool = new ThreeShotHeightTool(); 
                                    break;
                                case "PhotoOnlyTask":
                                    tool = new PhotoOnlyTool();
                                    break;
                                case "TrueSizePolesTask":
                                    tool = new TrueSizePolesTool();
                                    break;
                                case "SpanHeightTask":
                                    tool = new SpanHeightTool();
                                    break;
                                case "TargetPositionTask":
                                    tool = new TargetPositionTool();
                                    break;
                                case "MissingLineTask":
                                    tool = new MissingLineTool();
                                    break;
                                case "TrueSizePlsTask":
                                    tool = new TrueSizePlsTool();
                                    break;
                                case "TrueSize3DTask":
                                    tool = new TrueSize3DTool();
                                    break;
                                case "TreeDiameterTask":
                                    tool = new TreeDiameterTool();
                                    break;
                                case "LocalPointTask":
                                    tool = new LocalPointTool();
                                    break;
                                default:
                                    _viewHelper.ShowMessageBox("Unknown Tool Type. Defaulting to Target Position.");
                                    tool = new TargetPositionTool();
                                    break;
                            }

                            // Added before its properties are read, so a title set later by a
                            // Property node changes the same object already held in Elements.
                            zenvibexForm.AddElement(tool);
                            element = tool;
                            break;
                        case ATTRIBUTE:
                            // As with tools, an unknown or missing type shows a message and falls
                            // back to a TextAttribute.
                            switch (xmlReader.GetAttribute(TYPE_PROPERTY))
                            {
                                case "BooleanAttribute":
                                    fieldElement = new BooleanAttribute();
                                    break;
                                case "TextAttribute":
                                    fieldElement = new TextAttribute();
                                    break;
                                case "NumericAttribute":
                                    fieldElement = new NumericAttribute();
                                    break;
                                case "ListAttribute":
                                    fieldElement = new ListAttribute();
                                    break;
                                case "AudioAttribute":
                                    fieldElement = new AudioAttribute();
                                    break;
                                case "AutonumberAttribute":
                                    fieldElement = new AutoNumberAttribute();
                                    break;
                                case "DateTimeAttribute":
                                    fieldElement = new DateTimeAttribute();
                                    break;
                                case "LinearReferenceAttribute":
                                    fieldElement = new LinearReferenceAttribute();
                                    break;
                                default:
                                    _viewHelper.ShowMessageBox("Unknown Attribute Type. Defaulting to Text.");
                                    fieldElement = new TextAttribute();
                                    break;
                            }

                            zenvibexForm.AddElement(fieldElement);
                            element = fieldElement;
                            break;
                        case OUTPUT:
                            element = zenvibexForm;
                            break;
                        case PROPERTY:
                            // ParseProperty applies the value. A non-empty 'subform' value also
                            // adds a SubformElement to the form, placed after the element it
                            // belongs to.
                            ParseProperty(element, xmlReader.GetAttribute(NAME_XML_ATTRIBUTE), xmlReader.ReadElementContentAsString(), out subForm);
                            if (!string.IsNullOrEmpty(subForm))
                            {
                                zenvibexForm.AddElement(new SubformElement(subForm));
                            }
                            continue;
                        case IMAGE_PROPERTY:
                            // Read whole, as markup, so the reader stands on the node after it here too.
                            var imageReader = XmlReader.Create(new StringReader(xmlReader.ReadOuterXml()));
                            imageReader.MoveToContent();
                            // The image is decoded from a separate reader over the copied markup,
                            // so a bad image cannot leave the main reader inside the element.
                            ReadAndAssignImageTo(element, imageReader);
                            continue;
                        case LIST_PROPERTY:
                            (element as ListAttribute).List.Clear();
                            break;
                        case LIST_ITEM:
                        {
                                // ListFactory parses each item's text into the current
                                // ListAttribute.
                                var listElement = element as ListAttribute;
                                var listItemValue = xmlReader.ReadElementContentAsString();
                                _listFactory.ParseListValue(listItemValue, listElement);
                            }
                            continue;
                        case "ListRef":
                            {
                                // Makes this attribute share the same List object as another
                                // ListAttribute with the given title. First only sees elements
                                // already added, so the referenced list must come earlier in the
                                // document, or First throws and the load fails.
                                var sourceElement = element as ListAttribute;
                                var targetValue = xmlReader.ReadElementContentAsString();
                                var list = zenvibexForm.Elements.OfType<ListAttribute>().First(x => x.Title == targetValue).List;
                                sourceElement.List = list;
                            }
                            continue;
                        case MAPPING:
                            // The 'value' attribute is the mapping name, and the element text is
                            // the 'ElementTitle.Property' source that ParseMapping splits.
                            ParseMapping(xmlReader.GetAttribute("value"), xmlReader.ReadElementContentAsString(), zenvibexForm);
                            continue;
                    }
                }
                // Reached only for nodes not already consumed by a continue above.
                xmlReader.Read();
            }
        }

        /// <summary>
        /// With raw icon bytes, writes them unchanged to IconFile and falls back to saving the
        /// form's Icon as PNG if that write throws. With null it saves the Icon as PNG directly, so
        /// both PNG paths use zenvibexForm.Icon as the image.
        /// </summary>
        private void WriteIconToProgramFiles(byte[] icon, IkeForm zenvibexForm)
        {
            if (icon != null)
            {
                // Write the icon to the file system
                FileStream iconStream = null;
                try
                {
                    iconStream = new FileStream(zenvibexForm.IconFile, FileMode.Create, FileAccess.Write);
                    iconStream.Write(icon, 0, icon.Length);
                    iconStream.Close();
                }
                catch (Exception)
                {
                    // File.Create truncates whatever the failed write left at IconFile before the
                    // PNG is saved.
                    using (var iconFile = File.Create(zenvibexForm.IconFile)) zenvibexForm.Icon.Save(iconFile, System.Drawing.Imaging.ImageFormat.Png);
                }
                finally
                {
                    // Close is repeated here for the case where Write threw; closing an already
                    // closed FileStream does nothing.
                    try
                    {
                        if (iconStream != null)
                        {
                            iconStream.Close();
                        }
                    }
                    catch (Exception)
                    {
                        _viewHelper.ShowSoftResetAndSupportMessage("An error has occured.");
                    }
                }
            }
            else
            {
                using (var iconFile = File.Create(zenvibexForm.IconFile)) zenvibexForm.Icon.Save(iconFile, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>
        /// Extracts only the password-protected workflow.xml entry into the defaults folder.
        /// FileShare.None keeps the archive from being opened elsewhere while it is open here.
        /// </summary>
        private static void ExtractDefaultForm(string fileName)
        {
            const string Password = "DEFAULT_FORM_ZIP_PASSWORD_PLACEHOLDER";
            var za = new ZipArchive(fileName, ZipArchiveMode.Extract, FileShare.None);
            za.Extract(@"workflow.xml", DEFAULT_FORMS_LOCATION, Password, null);
            za.Close();
        }

        /// <summary>
        /// Reports a missing, unsupported or unreadable linear-reference database with a message
        /// box and never throws, so the form still loads without linear-reference output.
        /// </summary>
        private void CheckLinearReferenceDatabase()
        {
            try
            {
                if (Database.Exists())
                {
                    if (!Database.IsValid())
                    {
                        _viewHelper.ShowMessageBox("Linear reference database has an unsupported version. Linear reference tool will not provide output.");
                    }
                }
                else
                {
                    _viewHelper.ShowMessageBox("Linear reference database not found. Linear reference tool will not provide output.");
                }
            }
            catch (Exception)
            {
                _viewHelper.ShowMessageBox("Linear reference database could not be read. Linear reference tool will not provide output.");
            }
        }

        /// <summary>
        /// Keys are tool titles, so each tool in a form needs a distinct title; ToDictionary throws
        /// on a duplicate.
        /// </summary>
        private Dictionary<string, Tool> CreateToolDictionary(IkeForm zenvibexForm)
        {
            return zenvibexForm.Elements.OfType<Tool>().ToDictionary(element => element.Title, element => element);
        }

        /// <summary>
        /// The 'length' attribute gives the decoded byte count and sizes the buffer, and the Base64
        /// content is read into it and decoded as a Bitmap. A missing or non-numeric length, bad
        /// Base64 or undecodable image data all fall back to the built-in default icon with a
        /// message, so an image problem never fails the form load.
        /// </summary>
        private void ReadAndAssignImageTo(Element currentElement, XmlReader xmlReader)
        {
            try
            {
                var imageLength = int.Parse(xmlReader.GetAttribute(LENGTH_PROPERTY));
                var imageBytes = new byte[imageLength];

                xmlReader.ReadElementContentAsBase64(imageBytes, 0, imageLength);
                using (var imageStream = new MemoryStream(imageBytes))
                {
                    var image = new System.Drawing.Bitmap(imageStream);
                    currentElement.Icon = image;
                }
            }
            catch
            {
                currentElement.Icon = Properties.Resources.defaultWorkflowIcon;
                _viewHelper.ShowMessageBox("Form contains invalid image. Using default image.");
            }
        }

        /// <summary>
        /// Splits source at the first dot into an element title and a property path that keeps any
        /// further dots: 'Pole.Height.Value' gives title 'Pole' and property 'Height.Value'. A
        /// source without a dot makes split[1] throw and fails the load.
        /// </summary>
        private void ParseMapping(string name, string source, IkeForm zenvibexForm)
        {
            var split = source.Split('.');
            var elementTitle = split[0];
            var propertyName = split[1];
            for (var k = 2; k < split.Length; k++)
            {
                propertyName += "." + split[k];
            }

            // The first element with the title wins. A title that matches no element adds no
            // mapping and raises no error.
            var mappedTo = zenvibexForm.Elements.FirstOrDefault(t => t.Title == elementTitle);
            if (mappedTo != null)
            {
                zenvibexForm.Mappings.Add(new Mapping(mappedTo, propertyName, name));
            }
        }

        /// <summary>
        /// Applies one named property to the current element, casting it to the type that owns the
        /// property. All exceptions are swallowed: an unparsable value, a property on the wrong
        /// kind of element (the failed 'as' cast gives null) or a null current element leaves the
        /// property unset, and parsing continues. Unknown names are ignored, and subForm is empty
        /// unless the property is 'subform'.
        /// </summary>
        private static void ParseProperty(Element currentElement, string propertyName, string propertyValue, out string subForm)
        {
            subForm = string.Empty;
            try
            {
                switch (propertyName)
                {
                    case "title": currentElement.Title = propertyValue; break;
                    case "subform": currentElement.SubForm = propertyValue;
                                    subForm = propertyValue;
                                    break;
                    case "description": currentElement.Text = propertyValue; break;
                    // Mandatory applies to attributes and tools only; on any other element it is
                    // ignored.
                    case "mandatory": if (currentElement is AttributeElement) { (currentElement as AttributeElement).Mandatory = bool.Parse(propertyValue); }
                                      else if (currentElement is Tool) { (currentElement as Tool).Mandatory = bool.Parse(propertyValue); }
                                      break;
                    // The default is parsed by attribute type: bool.Parse for BooleanAttribute,
                    // double.Parse for NumericAttribute, the raw text for TextAttribute. Other
                    // attribute types ignore it.
                    case "defaultvalue": if (currentElement is BooleanAttribute) { (currentElement as BooleanAttribute).DefaultValue = bool.Parse(propertyValue); }
                                         else if (currentElement is TextAttribute) { (currentElement as TextAttribute).DefaultValue = propertyValue; }
                                         else if (currentElement is NumericAttribute) { (currentElement as NumericAttribute).DefaultValue = double.Parse(propertyValue); }
                                         break;
                    case "template": (currentElement as AutoNumberAttribute).Template = propertyValue; break;
                    case "startingvalue": (currentElement as AutoNumberAttribute).StartingValue = int.Parse(propertyValue); break;
                    case "sameaslasttime": (currentElement as AttributeElement).SameAsLastTime = bool.Parse(propertyValue); break;
                    case "kmltargetlocation": (currentElement as IkeForm).KmlGeometry = propertyValue; break;
                    case "kmlimage": (currentElement as IkeForm).KmlImage = propertyValue; break;
                    case "recordings": (currentElement as LocalPointTool).Recordings = int.Parse(propertyValue); break;
                    case "tool": (currentElement as LinearReferenceAttribute).ToolName = propertyValue; break;
                    case "location": (currentElement as LinearReferenceAttribute).SetLocationType(propertyValue); break;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
