/*
 * Extends XmlDocument with a remembered file path. The constructors and Load read the file through
 * a StreamReader in a chosen encoding, UTF-8 by default, with the XmlResolver cleared. The Save
 * overloads write back to that path or to another as indented UTF-8. By default, saving goes
 * through LineAtrributeXmlWriter, which starts every attribute on its own line. Create builds a
 * document with a declaration and a root element but leaves File empty, so either set File or pass
 * a path to Save.
 */
using System.Text;
using System.Xml;
using System.IO;

namespace FrameWorkConfig
{
    /// <summary>
    /// 文本xml 文档
    /// </summary>
    public class TextXmlDocument : XmlDocument
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string File
        {
            get { return m_file; }
            set { m_file = value; }
        }

      

        /// <summary>
        /// Set by the constructors, by Load and by the File property, and read by the Save
        /// overloads that take no path.
        /// </summary>
        private string m_file = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        public TextXmlDocument()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="xmlFile"></param>
        public TextXmlDocument(string xmlFile)
        {
            m_file = xmlFile;
            this.Load(xmlFile, Encoding.UTF8);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <param name="encoding"></param>
        public TextXmlDocument(string xmlFile, Encoding encoding)
        {
            m_file = xmlFile;
            this.Load(encoding);
        }


        /// <summary>
        /// 创建新的xml 文档
        /// </summary>
        /// <param name="rootName"></param>
        /// <returns></returns>
        public static TextXmlDocument Create(string rootName)
        {
            TextXmlDocument xmlDoc = new TextXmlDocument();

            //创建 xml 文档描述
            XmlDeclaration xmldesc = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "");
            // In an empty document DocumentElement is null, and InsertBefore with a null reference
            // node appends, so the declaration becomes the first child.
            xmlDoc.InsertBefore(xmldesc, xmlDoc.DocumentElement);

            //创建 root element
            XmlNode root = xmlDoc.CreateElement(rootName);
            xmlDoc.AppendChild(root);

            return xmlDoc;
        }

       

        /// <summary>
        /// 读取文档
        /// </summary>
        /// <param name="encoding"></param>
        public void Load(Encoding encoding)
        {
            // A null encoding falls back to UTF-8.
            this.Load(m_file, encoding ?? Encoding.UTF8);
        }

        /// <summary>
        /// 读取文档
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <param name="encoding"></param>
        public void Load(string xmlFile, Encoding encoding)
        {
            StreamReader sr = null;
            try
            {
                // m_file is updated before the file is opened, so it holds the new path even if
                // reading fails.
                m_file = xmlFile;
                sr = new StreamReader(xmlFile, encoding);
                // Clearing the resolver keeps the load from fetching external DTDs or entities.
                this.XmlResolver = null;
                base.Load(sr);
                sr.Close();
                sr = null;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
            }
        }

      

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="indentAtrribute">缩进属性</param>
        public void Save(string xmlFile, bool indentAtrribute)
        {
            this.Save(xmlFile, 1, '\t', indentAtrribute);
           
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <param name="elementIndentCount"></param>
        /// <param name="indentChar"></param>
        /// <param name="indentAtrribute">缩进属性</param>
        public void Save(string xmlFile, int elementIndentCount, char indentChar, bool indentAtrribute)
        {
            XmlTextWriter xmlWriter = null;

            try
            {
                // Encoding.UTF8 makes the writer put a byte-order mark at the start of the file.
                xmlWriter = indentAtrribute ? new LineAtrributeXmlWriter(xmlFile, Encoding.UTF8) : new XmlTextWriter(xmlFile, Encoding.UTF8);
                xmlWriter.IndentChar = indentChar;
                xmlWriter.Indentation = elementIndentCount;
                xmlWriter.Formatting = Formatting.Indented;
                this.Save(xmlWriter);
                xmlWriter.Close();
                xmlWriter = null;
            }
            finally
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                    xmlWriter = null;
                }
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void Save(bool indentAtrribute)
        {
            this.Save(m_file, indentAtrribute);
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="elementIndentCount"></param>
        /// <param name="indentChar"></param>
        /// <param name="indentAtrribute">缩进属性</param>
        public void Save(int elementIndentCount, char indentChar, bool indentAtrribute)
        {
            this.Save(m_file, elementIndentCount, indentChar, indentAtrribute);
        }


        /// <summary>
        /// 保存文件
        /// </summary>
        public void Save()
        {
            // Uses one tab per element level and one attribute per line.
            this.Save(m_file, true);
        }
        /// <summary>
        /// 增强的 xml 写入   属性一行写一个属性
        /// </summary>
        private class LineAtrributeXmlWriter : XmlTextWriter
        {
            /// <summary>
            /// 当前行缩进
            /// </summary>
            private string CurrentLineIndent
            {
                get
                {
                    string strRtval = "";
                    string strIndent = this.IndentChar.ToString();
                    // Example: with Indentation 1, IndentChar '\t' and indentCount 2 (an attribute
                    // of a child of the root), this returns two tabs.
                    int iIndentCount = this.indentCount * this.Indentation;
                    for (int i = 0; i < iIndentCount; i++)
                    {
                        strRtval += strIndent;
                    }

                    return strRtval;
                }
            }

            private int indentCount = 0;

            private Encoding m_encoding;

            public LineAtrributeXmlWriter(string fileName, Encoding encoding)
                : base(fileName, encoding)
            {
                m_encoding = encoding ?? Encoding.UTF8;
            }

            public override void WriteStartElement(string prefix, string localName, string ns)
            {
                // indentCount is the number of elements currently open. Both end-element overrides
                // decrement it, which keeps it in step with the nesting.
                this.indentCount++;
                base.WriteStartElement(prefix, localName, ns);
            }

            public override void WriteEndElement()
            {
                this.indentCount--;
                base.WriteEndElement();

            }

            public override void WriteFullEndElement()
            {
                this.indentCount--;
                base.WriteFullEndElement();
            }

            public override void WriteStartAttribute(string prefix, string localName, string ns)
            {
                // The line break and indent are written to the file before the attribute so each
                // attribute starts on its own line.
                this.Flush();
                // Save always passes Encoding.UTF8, so m_encoding matches the base writer and
                // these bytes fit the rest of the file.
                byte[] lineBytes = m_encoding.GetBytes("\r\n" + this.CurrentLineIndent);
                this.BaseStream.Write(lineBytes, 0, lineBytes.Length);
                base.WriteStartAttribute(prefix, localName, ns);
            }
        }
    }
}
