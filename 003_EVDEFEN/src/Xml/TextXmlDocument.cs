/*
 * Extends XmlDocument to remember a file path, load it through a reader in a chosen encoding, and
 * write it back as indented UTF-8. Load(string, Encoding) records the path before reading, and the
 * Save overloads without a path write to that stored path. Save with indentAtrribute true swaps in
 * a nested writer that breaks the line before every attribute and indents it to the current
 * element depth.
 */
using System.Xml;
using System.IO;
using System.Text;

namespace EVDEFEN.Xml
{
	public class TextXmlDocument: XmlDocument
	{
		private string m_file = "";
		public TextXmlDocument()
		{
		}
		public TextXmlDocument(string xmlFile)
		{
			m_file = xmlFile;
			this.Load(xmlFile,Encoding.UTF8);
		}

		public TextXmlDocument(string xmlFile,Encoding encoding)
		{	
			m_file = xmlFile;
			// Reads from the path just stored in m_file; a null encoding falls back to UTF-8.
			this.Load(encoding);
		}

		public static TextXmlDocument Create(string rootName)
		{
			TextXmlDocument doc = new TextXmlDocument();
			XmlDeclaration xmldecl;
			xmldecl=doc.CreateXmlDeclaration("1.0","utf-8","");  
			doc.InsertBefore(xmldecl,doc.DocumentElement); 				
			XmlNode root = doc.CreateElement(rootName); 
			doc.AppendChild(root);
			return doc;
		}
		public string File
		{
			get
			{
				return m_file;
			}
			set
			{
				m_file = value;
			}
		}


		public void Load(Encoding encoding)
		{
			this.Load(m_file, encoding ?? Encoding.UTF8); 
		}

		public void Load(string xmlFile,Encoding encoding)
		{	
			StreamReader sr=null;
			try
			{
				// The path is recorded before the file is opened, so File changes even if the read
				// then fails.
				m_file = xmlFile;
				sr=new StreamReader(xmlFile,encoding); 
				base.Load(sr);
				sr.Close();
				// Nulling after Close keeps the finally block from closing twice; it closes the
				// reader only when an exception skipped these lines.
				sr=null;
			}
			finally
			{
				if(sr!=null)
				{
					sr.Close();
					sr=null;
				}				
			}			
		}

		public void Save(string xmlFile,bool indentAtrribute)
		{
			this.Save(xmlFile, 1, '\t' ,  indentAtrribute);
		}

		private class LineAtrributeXmlWriter:XmlTextWriter
		{
			public LineAtrributeXmlWriter(string fileName,System.Text.Encoding encoding) : base(fileName, encoding) { m_encoding = encoding ?? Encoding.UTF8; }
			private Encoding m_encoding;
			/// <summary>
			/// Depth of open elements, raised before the base call, so a root element's attributes
			/// sit at depth 1.
			/// </summary>
			private int indentCount = 0;
			
			public override void WriteStartElement(string prefix,string localName,string ns)
			{
				indentCount ++;
				base.WriteStartElement (prefix, localName, ns);
			}
		
			public override void WriteEndElement()
			{
				indentCount --;
				base.WriteEndElement ();
			}
		
			public override void WriteFullEndElement()
			{
				indentCount --;
				base.WriteFullEndElement ();
			}

			private string CurrentLineIndent
			{
				get
				{
					string str = "";
					string indent = this.IndentChar.ToString();
					for(int i=0,n=indentCount * this.Indentation;i<n;i++)//计算当前节点深度，取得相应深度的缩进
					{
						str += indent;
					}
					return str;
				}
			}

			public override void WriteStartAttribute(string prefix,string localName,string ns)
			{
				// A line break plus the depth indent before the attribute puts each attribute on its
				// own line; at depth 2 with Indentation 1 and a tab, that is two tabs.
				this.Flush();
				// Flush first so text buffered by the base writer reaches the stream before these
				// raw bytes, keeping the output in order.
				byte[] lineBytes = m_encoding.GetBytes("\r\n"+this.CurrentLineIndent);
				this.BaseStream.Write(lineBytes, 0, lineBytes.Length);
				base.WriteStartAttribute (prefix, localName, ns);
			}			
		}

		public void Save(string xmlFile,int elementIndentCount,char indentChar,bool indentAtrribute)
		{
			XmlTextWriter writer = null; 
			try
			{
				writer = indentAtrribute?new LineAtrributeXmlWriter(xmlFile, Encoding.UTF8):new XmlTextWriter(xmlFile,Encoding.UTF8);
				writer.IndentChar = indentChar;
				writer.Indentation = elementIndentCount;
				writer.Formatting = Formatting.Indented;
				Save(writer);
				writer.Close();
				writer = null;
			}
			finally
			{ 
				if(writer!=null)
				{
					writer.Close();
					writer=null;
				}
			}
		}

		public void Save(bool indentAtrribute)
		{
			this.Save(m_file , indentAtrribute);
		}
		
		public void Save(int elementIndentCount,char indentChar,bool indentAtrribute)
		{
			this.Save(m_file, elementIndentCount , indentChar , indentAtrribute);
		}

		public void Save()
		{
			// Uses the stored path and puts each attribute on its own line.
			this.Save(m_file,true);
		}
	}
}
