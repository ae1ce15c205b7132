/*
 * Parses XML text with one cursor, pos, that every helper reads and only ever moves forward.
 * ParseChildren gathers text and hands each start tag to ParseElement, which reads the name and
 * attributes and then calls ParseChildren for the element's content, so nesting follows recursion
 * and each call returns after a closing tag. When a terminator is missing, the helpers jump to the
 * end of the text, and stray characters inside a tag are stepped over.
 */
using System.Text;

/// <summary>
/// XMLParser: turns XML text into the XMLNode tree that XMLNode.GetValue walks.
/// Every node maps each child element name to an XMLNodeList of XMLNodes (in document order),
/// each attribute to the key "@name" with its value as a string, and its text to "_text".
/// Parse returns a root node holding the document element, so a path starts with the root
/// element's name: "GlobalSetting>0>GlobalInfoId>0>@value".
/// Not thread safe: one instance keeps its position while parsing.
/// </summary>
public class XMLParser
{
    private const string TEXT_KEY = "_text";

    /// <summary>
    /// Parse turns null into an empty string, so the loops see length 0 and an empty root is
    /// returned.
    /// </summary>
    private string xml;
    /// <summary>
    /// Index of the next unread character, shared by every method of the instance.
    /// </summary>
    private int pos;

    public XMLNode Parse(string content)
    {
        xml = content == null ? string.Empty : content;
        pos = 0;
        XMLNode root = new XMLNode();
        // A null parentName marks the root call, which stores no text, so text outside the
        // document element is dropped.
        ParseChildren(root, null);
        return root;
    }

    // 解析节点内容直到结束标签(或文本结束)
    private void ParseChildren(XMLNode parent, string parentName)
    {
        StringBuilder text = new StringBuilder();
        while (pos < xml.Length)
        {
            char c = xml[pos];
            if (c != '<')
            {
                // A text run goes up to the next '<' or the end and is decoded on its own; runs
                // are joined and trimmed only when the element closes.
                int next = xml.IndexOf('<', pos);
                if (next < 0)
                {
                    next = xml.Length;
                }
                text.Append(DecodeEntities(xml.Substring(pos, next - pos)));
                pos = next;
                continue;
            }

            if (StartsWith("<!--"))
            {
                SkipPast("-->");
            }
            else if (StartsWith("<![CDATA["))
            {
                // 9 is the length of "<![CDATA["; CDATA text is kept without entity decoding, an
                // unclosed section runs to the end, and a pos past the end still stops the loop.
                int start = pos + 9;
                int end = xml.IndexOf("]]>", start);
                if (end < 0)
                {
                    end = xml.Length;
                }
                text.Append(xml.Substring(start, end - start));
                pos = end + 3;
            }
            else if (StartsWith("<?") || StartsWith("<!"))
            {
                SkipPast(">");
            }
            else if (StartsWith("</"))
            {
                // 结束标签: 本节点结束
                SkipPast(">");
                // Any closing tag ends the current level; its name is not compared with the open
                // element's name.
                break;
            }
            else
            {
                ParseElement(parent);
            }
        }

        if (parentName != null)
        {
            // Example: "<a> hi <b/> there </a>" joins to " hi  there " and trims to "hi  there";
            // text that is only whitespace sets no _text key.
            string value = text.ToString().Trim();
            if (value.Length > 0)
            {
                parent[TEXT_KEY] = value;
            }
        }
    }

    // 解析一个元素 <name attr="v" ...> ... </name> 或 <name ... />
    private void ParseElement(XMLNode parent)
    {
        pos++; // '<'
        string name = ReadName();
        XMLNode node = new XMLNode();

        // Elements with the same name share one list, so a second <item> becomes index 1 under
        // "item"; the node is added before its attributes are read, which keeps document order.
        XMLNodeList list = parent[name] as XMLNodeList;
        if (list == null)
        {
            list = new XMLNodeList();
            parent[name] = list;
        }
        list.Push(node);

        while (pos < xml.Length)
        {
            SkipSpaces();
            if (pos >= xml.Length)
            {
                return;
            }
            char c = xml[pos];
            // A '/' ends a self-closing tag, which then has no children and no _text.
            if (c == '/')
            {
                // 自闭合元素
                SkipPast(">");
                return;
            }
            if (c == '>')
            {
                pos++;
                ParseChildren(node, name);
                return;
            }

            string attrName = ReadName();
            // ReadName returns an empty string when pos already sits on a stop character such as a
            // quote or '='; stepping over one character stops the loop from spinning on it.
            if (attrName.Length == 0)
            {
                pos++; // skip a stray character
                continue;
            }
            SkipSpaces();
            // An attribute with no '=' gets an empty value, and an unquoted value is read like a
            // name, up to a space, '/' or '>'.
            string attrValue = string.Empty;
            if (pos < xml.Length && xml[pos] == '=')
            {
                pos++;
                SkipSpaces();
                if (pos < xml.Length && (xml[pos] == '"' || xml[pos] == '\''))
                {
                    char quote = xml[pos];
                    // The value ends at the next quote of the same kind, so 'a"b' keeps its inner
                    // double quote; an unclosed quote runs to the end.
                    int end = xml.IndexOf(quote, pos + 1);
                    if (end < 0)
                    {
                        end = xml.Length;
                    }
                    attrValue = DecodeEntities(xml.Substring(pos + 1, end - pos - 1));
                    pos = end + 1;
                }
                else
                {
                    attrValue = ReadName();
                }
            }
            node["@" + attrName] = attrValue;
        }
    }

    /// <summary>
    /// Reads from pos up to whitespace, '=', '&gt;', '/', '&lt;' or a quote, and leaves pos on that
    /// stop character.
    /// </summary>
    private string ReadName()
    {
        int start = pos;
        while (pos < xml.Length)
        {
            char c = xml[pos];
            if (char.IsWhiteSpace(c) || c == '=' || c == '>' || c == '/' || c == '<' || c == '"' || c == '\'')
            {
                break;
            }
            pos++;
        }
        return xml.Substring(start, pos - start);
    }

    private void SkipSpaces()
    {
        while (pos < xml.Length && char.IsWhiteSpace(xml[pos]))
        {
            pos++;
        }
    }

    private bool StartsWith(string s)
    {
        // Compares up to s.Length characters at pos, ordinally; near the end, a remainder shorter
        // than s does not match.
        return string.CompareOrdinal(xml, pos, s, 0, s.Length) == 0;
    }

    private void SkipPast(string s)
    {
        int end = xml.IndexOf(s, pos);
        // Moves pos just past the next occurrence of s, or to the end when there is none.
        pos = end < 0 ? xml.Length : end + s.Length;
    }

    // 转换实体字符 &lt; &gt; &amp; &quot; &apos; &#n; &#xn;
    private static string DecodeEntities(string s)
    {
        if (s.IndexOf('&') < 0)
        {
            return s;
        }
        StringBuilder sb = new StringBuilder(s.Length);
        int i = 0;
        while (i < s.Length)
        {
            char c = s[i];
            // An '&' with no later ';' is copied as is; otherwise the text up to the first ';' is
            // tried as an entity name.
            int semi = c == '&' ? s.IndexOf(';', i) : -1;
            if (semi < 0)
            {
                sb.Append(c);
                i++;
                continue;
            }
            string entity = s.Substring(i + 1, semi - i - 1);
            string decoded = null;
            switch (entity)
            {
                case "lt": decoded = "<"; break;
                case "gt": decoded = ">"; break;
                case "amp": decoded = "&"; break;
                case "quot": decoded = "\""; break;
                case "apos": decoded = "'"; break;
                default:
                    int code;
                    // Example: "&#x41;" parses as hex 41 and "&#65;" as decimal 65, and both give
                    // "A".
                    if (entity.StartsWith("#x") && int.TryParse(entity.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out code))
                    {
                        decoded = char.ConvertFromUtf32(code);
                    }
                    else if (entity.StartsWith("#") && int.TryParse(entity.Substring(1), out code))
                    {
                        decoded = char.ConvertFromUtf32(code);
                    }
                    break;
            }
            // An unknown name such as "&nbsp;" keeps its '&' and resumes right after it, so the
            // rest is copied as plain text.
            if (decoded == null)
            {
                sb.Append(c);
                i++;
            }
            else
            {
                sb.Append(decoded);
                i = semi + 1;
            }
        }
        return sb.ToString();
    }
}
