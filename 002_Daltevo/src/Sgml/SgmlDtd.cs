using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Sgml
{
    /// <summary>
    /// A parsed DTD: the declared elements with their content models and attribute lists, and the
    /// general entities. It reads comments and the ELEMENT, ATTLIST and ENTITY declarations, with
    /// parameter entities expanded where they are referenced; that is all the XHTML 1.0 DTDs use.
    /// </summary>
    internal class SgmlDtd
    {
        /// <summary>
        /// General entities by name (case-sensitive). Character references in a text are already
        /// replaced, as in XML, so "amp", declared as "&amp;#38;#38;", holds "&amp;#38;".
        /// </summary>
        public Dictionary<string, string> Entities = new Dictionary<string, string>();
        private Dictionary<string, ElementDecl> elements = new Dictionary<string, ElementDecl>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, Entity> parameterEntities = new Dictionary<string, Entity>();
        private Dictionary<string, Stream> externalEntities;
        private Entity current;
        private char ch;

        private SgmlDtd(Dictionary<string, Stream> externalEntities)
        {
            this.externalEntities = externalEntities;
        }

        /// <summary>
        /// External entities are looked up by their system identifier in externalEntities. Their
        /// streams are read from the start and left open, so a later parse can read them again.
        /// </summary>
        public static SgmlDtd Parse(string name, TextReader input, Dictionary<string, Stream> externalEntities)
        {
            SgmlDtd dtd = new SgmlDtd(externalEntities);
            dtd.current = new Entity(name, input.ReadToEnd(), false);
            dtd.current.Open(null);
            dtd.ReadChar();
            dtd.ParseDeclarations();
            return dtd;
        }

        /// <summary>
        /// "#38" gives "&amp;" and "#x26" gives "&amp;" too.
        /// </summary>
        public static string CharRef(string reference)
        {
            int code = reference[1] == 'x'
                ? int.Parse(reference.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : int.Parse(reference.Substring(1), CultureInfo.InvariantCulture);
            return char.ConvertFromUtf32(code);
        }

        /// <summary>
        /// Returns null for an element the DTD does not declare. Names match in any case.
        /// </summary>
        public ElementDecl FindElement(string name)
        {
            ElementDecl element;
            elements.TryGetValue(name, out element);
            return element;
        }

        private void ParseDeclarations()
        {
            while (true)
            {
                SkipSpace();
                if (ch == Entity.EOF)
                {
                    return;
                }
                if (ch != '<')
                {
                    throw new Exception("Unexpected character '" + ch + "' at " + current.Context());
                }
                ReadChar();
                if (ch == '!')
                {
                    ReadChar();
                }
                if (ch == '-')
                {
                    SkipComment();
                    continue;
                }
                string keyword = ScanName();
                switch (keyword)
                {
                    case "ELEMENT":
                        ParseElement();
                        break;
                    case "ATTLIST":
                        ParseAttList();
                        break;
                    case "ENTITY":
                        ParseEntity();
                        break;
                    default:
                        throw new Exception("Unexpected declaration '" + keyword + "' at " + current.Context());
                }
            }
        }

        /// <summary>
        /// The content model keeps the element names of the model group. EMPTY and ANY stand
        /// alone; #PCDATA, connectors, parentheses and occurrence indicators are passed over.
        /// </summary>
        private void ParseElement()
        {
            SkipSpace();
            string name = ScanName();
            ContentModel model = new ContentModel();
            while (true)
            {
                SkipSpace();
                if (ch == '>' || ch == Entity.EOF)
                {
                    break;
                }
                if (Entity.IsNameChar(ch) || ch == '#')
                {
                    string token = ScanName();
                    if (token == "EMPTY")
                    {
                        model.Empty = true;
                    }
                    else if (token == "ANY")
                    {
                        model.Any = true;
                    }
                    else if (token != "#PCDATA")
                    {
                        model.Members.Add(token);
                    }
                }
                else
                {
                    ReadChar();
                }
            }
            ReadChar();
            elements[name] = new ElementDecl(name, model);
        }

        /// <summary>
        /// Each definition is a name, a type (a name, an enumeration in parentheses, or NOTATION
        /// with one) and a default: #IMPLIED, #REQUIRED, #FIXED with a literal, or a literal.
        /// </summary>
        private void ParseAttList()
        {
            SkipSpace();
            ElementDecl element = FindElement(ScanName());
            while (true)
            {
                SkipSpace();
                if (ch == '>' || ch == Entity.EOF)
                {
                    break;
                }
                string name = ScanName();
                SkipSpace();
                if (ch == '(' || ScanName() == "NOTATION")
                {
                    SkipSpace();
                    while (ch != ')' && ch != Entity.EOF)
                    {
                        ReadChar();
                    }
                    ReadChar();
                }
                SkipSpace();
                string defaultValue = null;
                if (ch == '#')
                {
                    if (ScanName() == "#FIXED")
                    {
                        SkipSpace();
                        defaultValue = ScanLiteral();
                    }
                }
                else
                {
                    defaultValue = ScanLiteral();
                }
                element.AttList[name] = new AttDef(defaultValue);
            }
            ReadChar();
        }

        /// <summary>
        /// An entity is a literal, or PUBLIC with a public and a system identifier, or SYSTEM with a
        /// system identifier; an external entity's text is read from externalEntities at once.
        /// </summary>
        private void ParseEntity()
        {
            while (char.IsWhiteSpace(ch))
            {
                ReadChar();
            }
            bool parameter = ch == '%';
            if (parameter)
            {
                ReadChar();
            }
            SkipSpace();
            string name = ScanName();
            SkipSpace();
            string text;
            bool isInternal = ch == '"' || ch == '\'';
            if (isInternal)
            {
                text = Regex.Replace(ScanLiteral(), "&(#[0-9]+|#x[0-9a-fA-F]+);", m => CharRef(m.Groups[1].Value));
            }
            else
            {
                // PUBLIC is followed by the public and the system identifier, SYSTEM by the
                // system identifier alone.
                ScanName();
                SkipSpace();
                string id = ScanLiteral();
                SkipSpace();
                if (ch == '"' || ch == '\'')
                {
                    id = ScanLiteral();
                }
                Stream stream = externalEntities[id];
                stream.Position = 0;
                text = new StreamReader(stream).ReadToEnd();
            }
            while (ch != '>' && ch != Entity.EOF)
            {
                ReadChar();
            }
            ReadChar();
            if (parameter)
            {
                parameterEntities[name] = new Entity(name, text, isInternal);
            }
            else
            {
                Entities[name] = text;
            }
        }

        /// <summary>
        /// ch is the first '-' of "&lt;!--". Ends after the closing "--&gt;".
        /// </summary>
        private void SkipComment()
        {
            char c1 = ' ';
            char c2 = ' ';
            ReadChar();
            ReadChar();
            while (ch != Entity.EOF && !(c1 == '-' && c2 == '-' && ch == '>'))
            {
                c1 = c2;
                c2 = ch;
                ReadChar();
            }
            ReadChar();
        }

        /// <summary>
        /// Skips white space and opens each parameter entity referenced there.
        /// </summary>
        private void SkipSpace()
        {
            while (true)
            {
                if (char.IsWhiteSpace(ch))
                {
                    ReadChar();
                }
                else if (ch == '%')
                {
                    ReadChar();
                    string name = ScanName();
                    Entity entity;
                    if (!parameterEntities.TryGetValue(name, out entity))
                    {
                        throw new Exception("Undefined parameter entity '" + name + "' at " + current.Context());
                    }
                    // ch is the ';' that ends the reference; the parent goes on after it.
                    entity.Open(current);
                    current = entity;
                    ReadChar();
                }
                else
                {
                    return;
                }
            }
        }

        private string ScanLiteral()
        {
            char quote = ch;
            StringBuilder sb = new StringBuilder();
            ReadChar();
            while (ch != quote && ch != Entity.EOF)
            {
                sb.Append(ch);
                ReadChar();
            }
            ReadChar();
            return sb.ToString();
        }

        private string ScanName()
        {
            StringBuilder sb = new StringBuilder();
            while (Entity.IsNameChar(ch) || ch == '#')
            {
                sb.Append(ch);
                ReadChar();
            }
            return sb.ToString();
        }

        /// <summary>
        /// The end of a parameter entity reads as a space, and reading goes on in its parent.
        /// </summary>
        private void ReadChar()
        {
            ch = current.ReadChar();
            if (ch == Entity.EOF && current.Parent != null)
            {
                current = current.Parent;
                ch = ' ';
            }
        }
    }
}
