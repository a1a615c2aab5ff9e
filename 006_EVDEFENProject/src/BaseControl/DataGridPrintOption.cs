/*
 * Holds the settings for printing a Windows Forms DataGrid and fills them from XML template files:
 * title, date, header and row styling, print width and per-column print styles. LoadDefaultOptions
 * first seeds the values from a grid. It then either applies a shared style file or copies the
 * grid's own fonts and colours. Load and LoadDefaultModel apply a named template whose root Name
 * must match PrintName. Every route ends in LoadModelOptions, which walks the root's children and
 * sets values through the public setters, so the RowFont and RowForeColor setters also restyle any
 * columns already loaded.
 */
namespace EVDEFEN.Project.BaseControl
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Xml;
	using System.Windows.Forms;

	public class DataGridPrintOption
	{
		/// <summary>
		/// Written only by the IsDefault setter and read only by the FileName getter; the IsDefault
		/// getter works its answer out from _FileName instead.
		/// </summary>
		private bool _IsDefault = false;
		private bool _IsPrintDate = false;
		private bool _IsPrintTitle = false;
		private bool _MultiLine = false;
		private string _Title;
		private int _PrintWidth = 0;
		private string _FileName = "";
		private string _PrintName = "";
		private Font _RowFont = null;
		private Font _DateFont = null;
		private Font _TitleFont = null;
		private Font _HeaderFont = null;
		private Color _RowForeColor;
		private Color _RowBackColor;
		private Color _RowGridLineColor;
		private Color _HeaderBackColor;
		private Color _DateForeColor;
		private Color _TitleForeColor;
		private Color _TitleBackColor;
		private Color _HeaderForeColor;
		/// <summary>
		/// No template element sets this colour, so it keeps this value unless the property is
		/// assigned.
		/// </summary>
		private Color _HeaderGridLineColor = SystemColors.ControlDark;
		/// <summary>
		/// Filled from a template's Columns element and null until then; the indexer and both row
		/// style setters test for null before touching it.
		/// </summary>
		private GridColumnStylesCollection _PrintColumns = null;

		//默认值为标准文档文件
		public string FileName
		{
			// A whitespace-only name also falls back to the default path. Example: with PrintName
			// "Orders", _IsDefault false and _FileName "", the result is DefualtDirectory +
			// "\Orders.pmf".
			get
			{
				if(!this._IsDefault && this._FileName.Trim() !="")
					return this._FileName;
				else
					return PrintPath.DefualtDirectory + "\\" + this._PrintName + ".pmf";
			}
			set
			{
				this._FileName = value;
			}
		}
		public string PrintName
		{
			get
			{
				return this._PrintName;
			}
			set
			{
				this._PrintName = value;
			}
		}
		public int PrintWidth
		{
			get
			{
				return this._PrintWidth;
			}
			set
			{
				this._PrintWidth = value;
			}
		}
		public bool IsDefault
		{
			get
			{
				// True only when the stored name, trimmed, matches the default path exactly; the
				// comparison is ordinal and case-sensitive.
				string filename = PrintPath.DefualtDirectory + "\\" + this._PrintName + ".pmf";
				if(this._FileName.Trim()==filename)
					return true;
				return false;
			}
			set
			{
				this._IsDefault = value;
            }
		}
		public bool IsPrintDate
		{
			get
			{
				return this._IsPrintDate;
			}
			set
			{
				if(this._IsPrintDate!=value)
				{
					this._IsPrintDate = value;
				}
			}
		}
		public bool IsPrintTitle
		{
			get
			{
				return this._IsPrintTitle;
			}
			set
			{
				if(this._IsPrintTitle!=value)
				{
					this._IsPrintTitle = value;
				}
			}
		}
        public Font DateFont
		{
			get
			{
				return this._DateFont;
			}
			set
			{
				if(this._DateFont!= value)
				{
					this._DateFont = value;
				}
			}
		}
		public Color DateForeColor
		{
			get
			{
				return this._DateForeColor;
			}
			set
			{
				if(this._DateForeColor!= value)
				{
					this._DateForeColor = value;
				}
			}
		}
		public Font TitleFont
		{
			get
			{
				return this._TitleFont;
			}
			set
			{
				if(this._TitleFont!= value)
				{
					this._TitleFont = value;
				}
			}
		}
		public Color TitleForeColor
		{
			get
			{
				return this._TitleForeColor;
			}
			set
			{
				if(this._TitleForeColor!= value)
				{
					this._TitleForeColor = value;
				}
			}
		}
		public Color TitleBackColor
		{
			get
			{
				return this._TitleBackColor;
			}
			set
			{
				this._TitleBackColor = value;
			}
		}
		public string Title
		{
			get
			{
				return this._Title;
			}
			set
			{
				if(this._Title!=value)
				{
					this._Title = value;
				}
			}
		}
		public Font HeaderFont
		{
			get
			{
				return this._HeaderFont;
			}
			set
			{
				if(this._HeaderFont!= value)
				{
					this._HeaderFont = value;
				}
			}
		}
		public Color HeaderForeColor
		{
			get
			{
				return this._HeaderForeColor;
			}
			set
			{
				if(this._HeaderForeColor!= value)
				{
					this._HeaderForeColor = value;
				}
			}
		}
		public Color HeaderBackColor
		{
			get
			{
				return this._HeaderBackColor;
			}
			set
			{
				if(this._HeaderBackColor!= value)
				{
					this._HeaderBackColor = value;
				}
			}
		}
		public Color HeaderGridLineColor
		{
			get
			{
				return this._HeaderGridLineColor;
			}
			set
			{
				if(this._HeaderGridLineColor!= value)
				{
					this._HeaderGridLineColor = value;
				}
			}
		}
		public Font RowFont
		{
			get
			{
				return this._RowFont;
			}
			set
			{
				if(this._RowFont!= value)
				{
					this._RowFont = value;

					// Pushing the font into every loaded column makes a row font set after the
					// columns override any per-column font from the template.
					if(this._PrintColumns!=null)
					{
						for(int i=0;i<this._PrintColumns.Count;i++)
						{
							DataGridPrintColumn pc = this._PrintColumns[i] as DataGridPrintColumn;
							pc.Font = value;
						}
					}
				}
			}
		}
		public Color RowForeColor
		{
			get
			{
				return this._RowForeColor;
			}
			set
			{
				this._RowForeColor = value;
				
				// Like RowFont, this overwrites each loaded column's fore colour, but it does so
				// even when the value is unchanged.
				if(this._PrintColumns!=null)
				{
					for(int i=0;i<this._PrintColumns.Count;i++)
					{
						DataGridPrintColumn pc = this._PrintColumns[i] as DataGridPrintColumn;
						pc.ForeColor = value;
					}
				}
			}
		}
		public Color RowBackColor
		{
			get
			{
				return this._RowBackColor;
			}
			set
			{
				this._RowBackColor = value;
			}
		}
		public Color RowGridLineColor
		{
			get
			{
				return this._RowGridLineColor;
			}
			set
			{
				if(this._RowGridLineColor!= value)
				{
					this._RowGridLineColor = value;
				}
			}
		}
		public bool MultiLine
		{
			get
			{
				return this._MultiLine;
			}
			set
			{
				if(this._MultiLine!=value)
				{
					this._MultiLine = value;
				}
			}
		}
		public GridColumnStylesCollection PrintColumns
		{
			get
			{
				return this._PrintColumns;
			}
			set
			{
				if(this._PrintColumns!=value)
				{
					this._PrintColumns = value;
				}
			}
		}
		public DataGridPrintColumn this[int index]
		{
			get
			{
				// Returns null instead of throwing when the index is out of range or no columns
				// are loaded; for example, index 3 with three columns gives null.
				if(index<0 || this._PrintColumns == null || this._PrintColumns.Count<=index)
					return null;
				return (DataGridPrintColumn)this._PrintColumns[index];
			}
		}
		public DataGridPrintColumn FindPrintColumn(string strColumnText)
		{
			return null;
		}
		/// <summary>
		/// Builds a font from a node's Name, Size and Style attributes, where Style is a comma list
		/// of FontStyle numbers OR-ed together. Example: Style "1,2" gives Bold | Italic.
		/// </summary>
		public Font CreateFont(XmlNode node)
		{
			string name = "";
			string size = "";
			string[] style = null;

			XmlNode itemNode = node.Attributes.GetNamedItem("Name");
			if(itemNode!=null)
				name = itemNode.Value;
			
			itemNode = node.Attributes.GetNamedItem("Size");
			if(itemNode!=null)
				size = itemNode.Value;

			itemNode = node.Attributes.GetNamedItem("Style");
			if(itemNode!=null)
				style = itemNode.Value.Split(',');

			// Style must be present, because a missing attribute leaves style null and indexing it
			// throws; a missing Size leaves an empty string that float.Parse rejects.
			FontStyle fStyle = (FontStyle)byte.Parse(style[0]);
			for(int i=1;i<style.Length;i++)
			{
				fStyle = fStyle | (FontStyle)byte.Parse(style[i]);
			}
			// float.Parse uses the current culture, so the decimal separator in Size must match
			// the running machine's settings.
			Font tmpfont = new Font(name,float.Parse(size),fStyle);
			return tmpfont;
		}
		public void Load(string strFileName)
		{
			XmlDocument doc = null;
			try
			{
				doc = new XmlDocument();
				// With no resolver, references to external DTDs or entities in the file are not
				// fetched.
				doc.XmlResolver = null;
				doc.Load(strFileName);
				XmlElement root = doc.DocumentElement;
				// The root's Name attribute, trimmed, must equal PrintName. A mismatch, or a
				// missing attribute, ends in the wrapping exception below.
				if(root.Attributes["Name"].Value.Trim()!=this._PrintName)
				{
					throw(new Exception("加载的模板不是" + this._PrintName + "的模板!"));
				}
				this._FileName = strFileName;
				
				this.LoadModelOptions(doc);
			}
			catch(Exception ex)
			{
				// Failures inside LoadModelOptions arrive here already wrapped, so callers can see
				// two levels of InnerException before the parse error.
				throw(new Exception("加载模板",ex));
			}
			finally
			{
				doc = null;
			}
		}
		public void LoadDefaultModel()
		{
			// Setting this makes FileName return the default path whatever _FileName holds; if
			// that file does not exist, nothing is loaded and the current values stay.
			this.IsDefault = true;
			if(File.Exists(this.FileName))
			{
				// Load stores the default path in _FileName, so the IsDefault getter returns true
				// afterwards.
				this.Load(this.FileName);
			}
		}
		public void LoadDefaultOptions(DataGrid dg)
		{
			this.MultiLine = true;
			this.IsPrintDate = true;
			this.IsPrintTitle = true;
			// PrintName comes from the caption, so the default template path and the Name that
			// Load checks both depend on the grid's caption text.
			this.Title = dg.CaptionText;
            this.PrintName = dg.CaptionText;

			this.TitleBackColor = Color.White;
			this.RowBackColor = dg.BackColor;
			this.PrintWidth = dg.ClientSize.Width;
			this.HeaderGridLineColor = SystemColors.ControlDark;
			
			// When the shared style file exists, only the elements it contains are applied. Fonts
			// and colours it omits keep their earlier values, which may still be null, because the
			// grid-based fallbacks below run only when the file is missing.
			string filename = PrintPath.WholeStyleFile;
			if(File.Exists(filename))
			{
				XmlDocument doc = null;
				try
				{
					doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(filename);
					this.LoadModelOptions(doc);
				}
				catch(Exception ex)
				{
					// Unlike Load, this leaves _FileName untouched, so loading the shared style
					// does not change FileName or IsDefault.
					throw(new Exception("加载整体样式",ex));
				}
				finally
				{
					doc = null;
				}
			}
			else
			{
                // Here the settings are copied from the grid itself, with the title made bold. The
                // row font and fore colour also go to any columns already present.
                this.TitleFont = new Font(dg.Font,FontStyle.Bold);
				this.TitleForeColor = SystemColors.ControlText;
				this.DateFont = dg.Font;
				this.DateForeColor = SystemColors.ControlText;
				this.HeaderFont = dg.HeaderFont;
				this.HeaderBackColor = dg.HeaderBackColor;
				this.HeaderForeColor = dg.HeaderForeColor;

				this.RowFont = dg.Font;
				this.RowForeColor = dg.ForeColor;
				this.RowGridLineColor = SystemColors.Control;
			}
		}
		/// <summary>
		/// Handles Date, Title, Header, Row and Columns children and skips any other child; a parse
		/// failure on a bool, number or colour aborts the rest of the load and is rethrown wrapped.
		/// </summary>
		protected void LoadModelOptions(XmlDocument doc)
        {
            try
            {
                string[] colorValue = null;
                XmlNode itemNode = null;
                XmlNodeList columnList = null;
                XmlElement root = doc.DocumentElement;

                // Children are applied in document order. If a Row element follows Columns, its
                // font and colour overwrite the per-column values just loaded.
                foreach (XmlNode tmpNode in root.ChildNodes)
                {
                    switch (tmpNode.Name)
                    {
                        case "Date":	//取日期的设定
                            itemNode = tmpNode.Attributes.GetNamedItem("Print");
                            if (itemNode != null)
                            {
                                this.IsPrintDate = bool.Parse(itemNode.Value);
                            }
                            // The font lookups use absolute paths, so they find a font only when
                            // the root element is named Model; otherwise the font and its Color
                            // are skipped.
                            itemNode = doc.SelectSingleNode("/Model/Date/Font");
                            if(itemNode!=null)
							{
								this.DateFont = this.CreateFont(itemNode);
							}
							
							// This reads Color from the Font node. It is skipped when the Font
							// node was missing, as in the branches below.
							itemNode = itemNode == null ? null : itemNode.Attributes.GetNamedItem("Color");
							if(itemNode!=null)
							{
								colorValue = itemNode.Value.Split(',');
								// Colours are "R,G,B" decimal triples with full opacity; for
								// example, "255,0,0" gives opaque red, and any parts after the
								// third are ignored.
								this.DateForeColor = Color.FromArgb(int.Parse(colorValue[0]),
									int.Parse(colorValue[1]),int.Parse(colorValue[2]));
                            }
                            break;
                        case "Title":	//取标题的设定
                            itemNode = tmpNode.Attributes.GetNamedItem("Print");
                            if (itemNode != null)
                            {
                                this.IsPrintTitle = bool.Parse(itemNode.Value);
                            }
                            itemNode = tmpNode.Attributes.GetNamedItem("Text");
                            if(itemNode!=null)
                            {
                                this.Title = itemNode.Value;
                            }
                            // The title background colour uses the same triple format, read from
                            // the Title element itself rather than its Font child.
                            itemNode = tmpNode.Attributes.GetNamedItem("BackGroundColor");
							if(itemNode!=null)
							{
								colorValue = itemNode.Value.Split(',');
								this.TitleBackColor = Color.FromArgb(int.Parse(colorValue[0]),
									int.Parse(colorValue[1]),int.Parse(colorValue[2]));
							}

							itemNode = doc.SelectSingleNode("/Model/Title/Font");
							if(itemNode!=null)
							{
								this.TitleFont = this.CreateFont(itemNode);
							}

							itemNode = itemNode == null ? null : itemNode.Attributes.GetNamedItem("Color");
							if(itemNode!=null)
							{
								colorValue = itemNode.Value.Split(',');
								this.TitleForeColor = Color.FromArgb(int.Parse(colorValue[0]),
									int.Parse(colorValue[1]),int.Parse(colorValue[2]));
                            }
                            break;
                        case "Header":	//取克隆标题的设定
							itemNode = tmpNode.Attributes.GetNamedItem("BackGroundColor");
							if(itemNode!=null)
							{
								colorValue = itemNode.Value.Split(',');
								this.HeaderBackColor = Color.FromArgb(int.Parse(colorValue[0]),
									int.Parse(colorValue[1]),int.Parse(colorValue[2]));
							}
							itemNode = doc.SelectSingleNode("/Model/Header/Font");
							if(itemNode!=null)
							{
								this.HeaderFont = this.CreateFont(itemNode);
							}
							
							itemNode = itemNode == null ? null : itemNode.Attributes.GetNamedItem("Color");
							if(itemNode!=null)
							{
								colorValue = itemNode.Value.Split(',');
								this.HeaderForeColor = Color.FromArgb(int.Parse(colorValue[0]),
									int.Parse(colorValue[1]),int.Parse(colorValue[2]));
                            }
                            break;
                        case "Row":		//取克隆表体内容的设定
                            // bool.Parse accepts "True" or "false" in any letter case; any other
                            // text throws and ends the whole load.
                            itemNode = tmpNode.Attributes.GetNamedItem("MultiLine");
                            if (itemNode != null)
                            {
                                this.MultiLine = bool.Parse(itemNode.Value);
                            }
                            itemNode = tmpNode.Attributes.GetNamedItem("RowLineColor");
							if(itemNode!=null)
							{
								colorValue = itemNode.Value.Split(',');
								this.RowGridLineColor = Color.FromArgb(int.Parse(colorValue[0]),
									int.Parse(colorValue[1]),int.Parse(colorValue[2]));
							}
							itemNode = doc.SelectSingleNode("/Model/Row/Font");
							if(itemNode!=null)
							{
								this.RowFont = this.CreateFont(itemNode);
							}
							
							itemNode = itemNode == null ? null : itemNode.Attributes.GetNamedItem("Color");
							if(itemNode!=null)
							{
								colorValue = itemNode.Value.Split(',');
								this.RowForeColor = Color.FromArgb(int.Parse(colorValue[0]),
									int.Parse(colorValue[1]),int.Parse(colorValue[2]));
                            }
                            break;
                        case "Columns":
                            // The table style exists only to own the column collection that
                            // PrintColumns is set to below.
                            DataGridTableStyle ts = new DataGridTableStyle();
                            columnList = doc.SelectNodes("/Model/Columns/Column");
                            // Each Column node produces a new column, so loading replaces the
                            // previous column set instead of merging into it.
                            foreach (XmlNode columnNode in columnList)
                            {
                                DataGridPrintColumn column = new DataGridPrintColumn();
                                itemNode = columnNode.Attributes.GetNamedItem("Name");
                                if (itemNode != null)
                                {
                                    column.HeaderText = itemNode.Value;
                                }
                                itemNode = columnNode.Attributes.GetNamedItem("Type");
                                if (itemNode != null)
                                {
                                    // Type is a number cast straight to ColumnType, with no range
                                    // check.
                                    column.PrintType = (ColumnType)int.Parse(itemNode.Value);
                                }
                                itemNode = columnNode.Attributes.GetNamedItem("Align");
                                if (itemNode != null)
                                {
                                    // Align numbers follow HorizontalAlignment: 0 is Left, 1 is
                                    // Right and 2 is Center.
                                    column.Alignment = (HorizontalAlignment)int.Parse(itemNode.Value);
                                }

                                itemNode = columnNode.Attributes.GetNamedItem("WidthPercent");
                                if (itemNode != null)
                                {
                                    column.WidthPercent = double.Parse(itemNode.Value);
                                }
                                itemNode = columnNode.Attributes.GetNamedItem("BackGroundColor");
								if(itemNode!=null)
								{
									colorValue = itemNode.Value.Split(',');
									column.BackColor = Color.FromArgb(int.Parse(colorValue[0]),
										int.Parse(colorValue[1]),int.Parse(colorValue[2]));
								}
							
								// This path is relative, so each Column reads its own Font child,
								// unlike the absolute paths used for the sections above.
								itemNode = columnNode.SelectSingleNode("Font");
								if(itemNode!=null)
								{
									column.Font = this.CreateFont(itemNode);
								}
							
								itemNode = itemNode == null ? null : itemNode.Attributes.GetNamedItem("Color");
								if(itemNode!=null)
								{
									colorValue = itemNode.Value.Split(',');
									column.ForeColor = Color.FromArgb(int.Parse(colorValue[0]),
										int.Parse(colorValue[1]),int.Parse(colorValue[2]));
								}
								// Links each column back to these options.
								column.PrintOption = this;
                                ts.GridColumnStyles.Add(column);
                            }
                            // Assigning through the property only swaps the collection; the
                            // existing RowFont and RowForeColor are not pushed into the new
                            // columns.
                            this.PrintColumns = ts.GridColumnStyles;
                            break;
                        default:
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Wraps every failure in this method, including bad numbers, colours and fonts, so
                // callers get one exception type with the cause inside.
                throw (new Exception("加载模板", ex));
            }
        }
	}
}
