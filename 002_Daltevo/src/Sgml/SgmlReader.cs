using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Sgml
{
    /// <summary>
    /// Reads HTML from InputStream against a DTD and writes it out as well-formed XHTML
    /// (ReadOuterXml). Missing end tags are supplied: an element that the open element may not
    /// contain closes open elements up to the nearest one that may, and stays where it is when
    /// none may. An end tag with no open element of its name is dropped. An element or attribute
    /// that the DTD does not declare is dropped and logged in ErrorLog; an undeclared element's
    /// content stays. Attributes the input does not give are not added.
    /// </summary>
    internal class SgmlReader : IDisposable
    {
        // An entity or character reference, or a bare '&' (group 1 empty).
        private static readonly Regex reference = new Regex("&(?:(#[0-9]+|#x[0-9a-fA-F]+|[A-Za-z][A-Za-z0-9]*);)?");
        private HWStack attributes = new HWStack(10);
        private char ch;
        private Entity current;
        private SgmlDtd dtd;
        private Stream dtdStream;
        private Dictionary<string, Stream> mnemonicEntities;
        private HWStack stack = new HWStack(10);
        private XmlWriter writer;

        /// <summary>
        /// The DTD's external entities are taken from mnemonicEntities by system identifier, for
        /// example "xhtml-lat1.ent".
        /// </summary>
        public SgmlReader(Stream dtdStream, Dictionary<string, Stream> mnemonicEntities)
        {
            this.dtdStream = dtdStream;
            this.mnemonicEntities = mnemonicEntities;
            ErrorLog = new StringWriter(CultureInfo.InvariantCulture);
        }

        public CaseFolding CaseFolding { get; set; }

        /// <summary>
        /// The name of the document element. Content met before it is opened opens it first.
        /// </summary>
        public string DocType { get; set; }

        /// <summary>
        /// Each entry reads "### Error:" with the message, then "Referenced on" with the line and
        /// position after the markup in question, and ends with CR LF.
        /// </summary>
        public TextWriter ErrorLog { get; }

        /// <summary>
        /// Indents the output by two spaces a level, except inside elements that hold text.
        /// </summary>
        public bool FormatHtml { get; set; }

        public TextReader InputStream { get; set; }

        /// <summary>
        /// The name under which the DTD is reported in errors.
        /// </summary>
        public string SystemLiteral { get; set; }

        /// <summary>
        /// Parses the DTD, then reads the whole input and returns it as markup. Every line break of
        /// the input (CR, LF or CR LF) is read as CR LF, the form in which browsers post text; the
        /// writer turns it into its own new line in text and into "&amp;#xD;&amp;#xA;" inside
        /// attribute values. Text keeps its character references as written and takes each entity's
        /// text from the DTD, so "&amp;amp;" comes out as "&amp;#38;".
        /// </summary>
        public string ReadOuterXml()
        {
            dtd = SgmlDtd.Parse(SystemLiteral, new StreamReader(dtdStream), mnemonicEntities);
            current = new Entity("#document", Regex.Replace(InputStream.ReadToEnd(), "\r\n|\r|\n", "\r\n"), true);
            current.Open(null);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.OmitXmlDeclaration = true;
            settings.Indent = FormatHtml;
            settings.IndentChars = "  ";
            StringWriter output = new StringWriter(CultureInfo.InvariantCulture);
            using (writer = XmlWriter.Create(output, settings))
            {
                Parse();
            }
            return output.ToString();
        }

        /// <summary>
        /// Closes the DTD stream. The entity streams stay open for the caller to pass again.
        /// </summary>
        public void Dispose()
        {
            dtdStream.Close();
        }

        private void Parse()
        {
            StringBuilder text = new StringBuilder();
            ch = current.ReadChar();
            while (ch != Entity.EOF)
            {
                if (ch != '<')
                {
                    text.Append(ch);
                    ch = current.ReadChar();
                    continue;
                }
                ch = current.ReadChar();
                if (ch != '/' && ch != '!' && ch != '?' && !char.IsLetter(ch))
                {
                    // A '<' that starts no markup is text.
                    text.Append("&#60;");
                    continue;
                }
                WriteText(text);
                if (ch == '/')
                {
                    ParseEndTag();
                }
                else if (ch == '!')
                {
                    ParseDeclaration();
                }
                else if (ch == '?')
                {
                    SkipTag();
                }
                else
                {
                    ParseStartTag();
                }
            }
            WriteText(text);
            while (stack.Count > 0)
            {
                Pop();
            }
        }

        /// <summary>
        /// ch is the first letter of the name. Attributes go to the attributes stack, reusing its
        /// Attribute objects; one without a value gets none (Attribute.Value then falls back to
        /// the DTD default).
        /// </summary>
        private void ParseStartTag()
        {
            string name = Fold(ScanName());
            attributes.Count = 0;
            SkipSpace();
            while (ch != '>' && ch != '/' && ch != Entity.EOF)
            {
                if (!Entity.IsNameChar(ch))
                {
                    ch = current.ReadChar();
                    continue;
                }
                string attName = Fold(ScanName());
                string value = null;
                char quote = '\0';
                SkipSpace();
                if (ch == '=')
                {
                    ch = current.ReadChar();
                    SkipSpace();
                    if (ch == '"' || ch == '\'')
                    {
                        quote = ch;
                        ch = current.ReadChar();
                    }
                    StringBuilder sb = new StringBuilder();
                    while (ch != Entity.EOF && (quote != '\0' ? ch != quote : !char.IsWhiteSpace(ch) && ch != '>'))
                    {
                        sb.Append(ch);
                        ch = current.ReadChar();
                    }
                    if (quote != '\0')
                    {
                        ch = current.ReadChar();
                    }
                    value = reference.Replace(sb.ToString(), DecodeReference);
                }
                Attribute a = (Attribute)attributes.Push();
                if (a == null)
                {
                    a = new Attribute();
                    attributes[attributes.Count - 1] = a;
                }
                a.Reset(attName, value, quote);
                SkipSpace();
            }
            bool empty = ch == '/';
            SkipTag();
            StartElement(name, empty);
        }

        /// <summary>
        /// Runs after the whole tag is read, so errors report the position after its '&gt;'.
        /// </summary>
        private void StartElement(string name, bool empty)
        {
            ElementDecl element = dtd.FindElement(name);
            if (element == null)
            {
                LogError("Element '{0}' is not allowed or reconized with the current doctype.", name);
                return;
            }
            if (stack.Count == 0 && !StringUtilities.EqualsIgnoreCase(name, DocType))
            {
                Push(DocType, dtd.FindElement(DocType));
            }

            int i = stack.Count - 1;
            while (i >= 0 && !((ElementDecl)stack[i]).ContentModel.CanContain(name))
            {
                i--;
            }
            while (i >= 0 && stack.Count > i + 1)
            {
                Pop();
            }
            Push(name, element);

            for (int j = 0; j < attributes.Count; j++)
            {
                Attribute a = (Attribute)attributes[j];
                a.DtdType = element.FindAttribute(a.Name);
                if (a.DtdType == null)
                {
                    LogError("Attribute '{0}' of element '{1}' is not allowed or recognized with the current doctype.", a.Name, name);
                    continue;
                }
                // A minimized attribute with no DTD default, as "nowrap", takes its name as value.
                string value = a.Value ?? a.Name;
                int colon = a.Name.IndexOf(':');
                if (colon > 0)
                {
                    writer.WriteAttributeString(a.Name.Substring(0, colon), a.Name.Substring(colon + 1), null, value);
                }
                else
                {
                    writer.WriteAttributeString(a.Name, value);
                }
            }

            if (empty || element.ContentModel.Empty)
            {
                Pop();
            }
        }

        /// <summary>
        /// Closes the innermost open element of that name and all opened inside it.
        /// </summary>
        private void ParseEndTag()
        {
            ch = current.ReadChar();
            string name = ScanName();
            SkipTag();
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                if (StringUtilities.EqualsIgnoreCase(((ElementDecl)stack[i]).Name, name))
                {
                    while (stack.Count > i)
                    {
                        Pop();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Comments are written out; any other "&lt;!" declaration, as DOCTYPE, is skipped.
        /// </summary>
        private void ParseDeclaration()
        {
            ch = current.ReadChar();
            if (ch != '-')
            {
                SkipTag();
                return;
            }
            ch = current.ReadChar();
            ch = current.ReadChar();
            StringBuilder sb = new StringBuilder();
            while (ch != Entity.EOF && !(ch == '>' && sb.Length >= 2 && sb[sb.Length - 1] == '-' && sb[sb.Length - 2] == '-'))
            {
                sb.Append(ch);
                ch = current.ReadChar();
            }
            ch = current.ReadChar();
            writer.WriteComment(sb.ToString(0, Math.Max(0, sb.Length - 2)));
        }

        private void WriteText(StringBuilder text)
        {
            if (text.Length == 0)
            {
                return;
            }
            string s = reference.Replace(text.ToString(), EscapeReference);
            text.Length = 0;
            if (stack.Count == 0 && s.Trim().Length > 0)
            {
                Push(DocType, dtd.FindElement(DocType));
            }
            writer.WriteRaw(s);
        }

        /// <summary>
        /// In text: character references stay, an entity gives its DTD text, and an unknown entity
        /// or a bare '&amp;' is escaped.
        /// </summary>
        private string EscapeReference(Match m)
        {
            string name = m.Groups[1].Value;
            string text;
            if (name.Length == 0)
            {
                return "&#38;";
            }
            if (name[0] == '#')
            {
                return m.Value;
            }
            if (dtd.Entities.TryGetValue(name, out text))
            {
                return text;
            }
            return "&#38;" + name + ";";
        }

        /// <summary>
        /// In attribute values: references become the characters they stand for. An entity's
        /// text is decoded in turn, because it may hold character references ("&amp;#38;").
        /// </summary>
        private string DecodeReference(Match m)
        {
            string name = m.Groups[1].Value;
            string text;
            if (name.Length == 0)
            {
                return "&";
            }
            if (name[0] == '#')
            {
                return SgmlDtd.CharRef(name);
            }
            if (dtd.Entities.TryGetValue(name, out text))
            {
                return reference.Replace(text, DecodeReference);
            }
            return m.Value;
        }

        private void Push(string name, ElementDecl element)
        {
            stack.Push();
            stack[stack.Count - 1] = element;
            writer.WriteStartElement(name);
        }

        /// <summary>
        /// An EMPTY element ends as "&lt;br /&gt;", any other as "&lt;p&gt;&lt;/p&gt;" even when it
        /// holds nothing.
        /// </summary>
        private void Pop()
        {
            if (((ElementDecl)stack[stack.Count - 1]).ContentModel.Empty)
            {
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteFullEndElement();
            }
            stack.Pop();
        }

        private void LogError(string format, params object[] args)
        {
            ErrorLog.Write("### Error:{0}    \nReferenced on {1}\r\n", string.Format(format, args), current.Context());
        }

        private string Fold(string name)
        {
            return CaseFolding == CaseFolding.ToLower ? name.ToLowerInvariant() : name;
        }

        private string ScanName()
        {
            StringBuilder sb = new StringBuilder();
            while (Entity.IsNameChar(ch))
            {
                sb.Append(ch);
                ch = current.ReadChar();
            }
            return sb.ToString();
        }

        private void SkipSpace()
        {
            while (char.IsWhiteSpace(ch))
            {
                ch = current.ReadChar();
            }
        }

        /// <summary>
        /// Reads past the next '&gt;'.
        /// </summary>
        private void SkipTag()
        {
            while (ch != '>' && ch != Entity.EOF)
            {
                ch = current.ReadChar();
            }
            ch = current.ReadChar();
        }
    }
}
