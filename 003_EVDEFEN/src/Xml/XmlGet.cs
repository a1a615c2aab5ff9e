/*
 * Builds XML documents by path. Insert splits the last step off the path and uses it as the new
 * element's name. Parent then resolves the rest of the path as XPath under the document element,
 * creating missing ancestors one step at a time. The new element, with its attributes, is appended
 * there.
 */
using System.Xml;

namespace EVDEFEN.Xml
{
    /// <summary>
    /// 按路径生成 Xml 文档；路径从根元素下算起，如 "/Columns/Column[@Name='x']/Font"
    /// </summary>
    public class XmlGet
    {
        public static XmlDocument Document(string rootName)
        {
            return TextXmlDocument.Create(rootName);
        }

        public static void CreateAttribute(XmlNode node, string name, string value)
        {
            // The attribute is created by the node's own document, because XmlAttributeCollection
            // rejects an attribute that belongs to another document.
            XmlAttribute att = node.OwnerDocument.CreateAttribute(name);
            att.Value = value;
            node.Attributes.Append(att);
        }

        /// <summary>
        /// 在路径的上级节点下新加最后一级元素（上级不存在时依次创建）
        /// </summary>
        public static void Insert(XmlDocument doc, string path)
        {
            Insert(doc, path, new string[0], new string[0]);
        }

        public static void Insert(XmlDocument doc, string path, string attr, string value)
        {
            Insert(doc, path, new string[] { attr }, new string[] { value });
        }

        public static void Insert(XmlDocument doc, string path, string[] attrs, string[] values)
        {
            // LastStep trims the path through ref, so after this line path holds only the parent
            // part. For example, "/Columns/Column[@Name='x']/Font" names the element "Font" and
            // leaves "/Columns/Column[@Name='x']".
            XmlElement node = doc.CreateElement(LastStep(ref path));
            // attrs and values are paired by index.
            for (int i = 0; i < attrs.Length; i++)
            {
                CreateAttribute(node, attrs[i], values[i]);
            }
            // The element is always appended as a new child, even when a sibling with the same
            // name already exists.
            Parent(doc, path).AppendChild(node);
        }

        private static XmlNode Parent(XmlDocument doc, string path)
        {
            // An empty path, or one made only of slashes, means the root element itself is the
            // parent.
            if (path.Trim('/') == "")
                return doc.DocumentElement;
            // Leading slashes are dropped so that SelectSingleNode treats the path as relative to
            // the document element. When several nodes match, the first one is used.
            XmlNode node = doc.DocumentElement.SelectSingleNode(path.TrimStart('/'));
            if (node != null)
                return node;
            // When nothing matches, the last step is split off, its own parent is resolved
            // recursively, and an element with that step's name is appended. So "/A/B" with
            // neither element present creates A under the root and then B under A.
            string name = LastStep(ref path);
            return Parent(doc, path).AppendChild(doc.CreateElement(name));
        }

        /// <summary>
        /// 取出路径的最后一级名称，path 留下其上级路径
        /// </summary>
        private static string LastStep(ref string path)
        {
            // depth counts bracket nesting while scanning right to left, so a '/' inside a
            // predicate such as "[@P='a/b']" is not taken as a separator.
            int depth = 0;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (path[i] == ']') depth++;
                else if (path[i] == '[') depth--;
                else if (path[i] == '/' && depth == 0)
                {
                    // For example, "/A/B[@x='1']" returns "B[@x='1']" and leaves "/A", while "/A"
                    // returns "A" and leaves "".
                    string name = path.Substring(i + 1);
                    path = path.Substring(0, i);
                    return name;
                }
            }
            // When no separator lies outside the brackets, the whole path is the name and nothing
            // remains.
            string all = path;
            path = "";
            return all;
        }
    }
}
