/*
 * A query detail control that also shows the grid's rows as note items in a right-docked digest
 * panel, each item holding a key, an optional title and multi-line contents built from chosen
 * columns. The grid and the list keep each other's selection in step, guarded by a shared flag so
 * that the two selection handlers do not re-enter each other. The user picks the title and
 * contents columns in a dialog, and the choice is stored per table ID in an XML map file under the
 * application data path. That choice is loaded again whenever the data source changes. A
 * three-button group switches between side-by-side, maximized and single-view layouts, and it
 * moves between the panel header and the grid as views are hidden.
 */
using System;
using System.Data;

using TBASE;

namespace EVDEFEN.Project.BaseControl
{
	[System.Drawing.ToolboxBitmap(typeof(QueryListDetail), "Control.Images.QueryMemoDetail.ico")]
	public class QueryMemoDetail : EVDEFEN.Project.BaseControl.QueryDetail
	{
		#region 内部变量

		private System.ComponentModel.IContainer components = null;

		private EVDEFEN.BaseControl.NoteListBox lbDegist;
		private EVDEFEN.BaseControl.PopButton btnMax;
		private EVDEFEN.BaseControl.PopButton btnClose;
		private System.Windows.Forms.ImageList imageList2;
		private System.Windows.Forms.Label lbMemo;
		private EVDEFEN.BaseControl.ButtonGroup detailButtons;
		private System.Windows.Forms.Panel plDegist;
		private System.Windows.Forms.Splitter spDegist;
		/// <summary>
		/// Set while one view is selecting a row in the other, so the handler raised in return
		/// exits at once instead of echoing the selection back.
		/// </summary>
		private bool m_freezeSelect = false;
        private System.Drawing.Image ResetImage;
		private EVDEFEN.BaseControl.PopButton btnSet;
		private System.Drawing.Image MaxImage;

		/// <summary>
		/// ID of the table whose map was last applied, so that ReadUserMap() does not reread the
		/// file for that same table.
		/// </summary>
		private object m_mappedID = null;

		#endregion

		#region 常量

		private const string MEMOMAP_FILE	= "memo.map";
		
		private const string MAP_ID_FIELD		= "id";
		private const string MAP_TITILE_FIELD = "title";
		private const string MAP_CONTENTS_FIELD = "contents";
		/// <summary>
		/// In the map file, the contents field holds the chosen column codes joined by commas.
		/// </summary>
		private const string MAP_MARKCONTENTS_FIELD="markcontents";
		
		#endregion

		#region 内部属性

		private string MemoMapFile
		{
			get
			{
				// Trimming a trailing backslash before adding one keeps the path valid whether or
				// not AppDataPath already ends with one.
				return Current.AppDataPath.TrimEnd('\\') + @"\" + MEMOMAP_FILE;
			}
		}

		#endregion

		#region 公共属性

		[System.ComponentModel.DescriptionAttribute("是否在内容中包含列头")]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Browsable(true)]
		public bool MarkContents
		{
			get
			{
				return m_markContents;
			}
			set
			{
				m_markContents=value;
			}
		}private bool m_markContents=true;

		[System.ComponentModel.DescriptionAttribute("标题列代码")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Browsable(true)]
		public string TitleColumn
		{
			get
			{
				return m_tilteColumn;
			}
			set
			{
				m_tilteColumn=value;
			}
		}private string m_tilteColumn="";

		[System.ComponentModel.DescriptionAttribute("内容列代码")]
		[System.ComponentModel.Browsable(true)]
		public System.Collections.Specialized.NameValueCollection ContentsColumns
		{
			get
			{
				return m_contentsColumns;
			}
			set
			{
				m_contentsColumns=value;
			}
		}private System.Collections.Specialized.NameValueCollection m_contentsColumns=new System.Collections.Specialized.NameValueCollection();
		[System.ComponentModel.DescriptionAttribute("备注列表控件")]
		[System.ComponentModel.Browsable(true)]
		public EVDEFEN.BaseControl.NoteListBox ListBox
		{
			get
			{
				return this.lbDegist;
			}
		}
		#endregion

		public QueryMemoDetail()
		{
			// 该调用是设计器所必需的。
            InitializeComponent();

            // The reset and maximize icons are kept so btnMax can swap between them as the layout
            // toggles.
            ResetImage = this.imageList2.Images[2];
            MaxImage = this.imageList2.Images[1];
            btnMax.Image = MaxImage;
            this.btnSet.Image = this.imageList2.Images[0];
            this.btnClose.Image = this.imageList2.Images[3];

			// sheetData comes from the base control, so these handlers can only be attached after
			// InitializeComponent has run.
			sheetData.VisibleChanged += new EventHandler(sheetDataVisibleChanged);
			sheetData.DataSourceChanged += new EventHandler(sheetDataDataSourceChanged);
			sheetData.CurrentRowChanged += new EventHandler(sheetDataCurrentRowChanged);
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QueryMemoDetail));
			this.lbDegist = new EVDEFEN.BaseControl.NoteListBox();
			this.plDegist = new System.Windows.Forms.Panel();
			this.lbMemo = new System.Windows.Forms.Label();
			this.btnSet = new EVDEFEN.BaseControl.PopButton();
			this.btnMax = new EVDEFEN.BaseControl.PopButton();
			this.btnClose = new EVDEFEN.BaseControl.PopButton();
			this.imageList2 = new System.Windows.Forms.ImageList(this.components);
			this.spDegist = new System.Windows.Forms.Splitter();
			this.detailButtons = new EVDEFEN.BaseControl.ButtonGroup();
			((System.ComponentModel.ISupportInitialize)(this.sheetData)).BeginInit();
			this.plDegist.SuspendLayout();
			this.lbMemo.SuspendLayout();
			this.SuspendLayout();
			// 
			// sheetQuery
			// 
			this.sheetQuery.DockPadding.Bottom = 1;
			this.sheetQuery.Name = "sheetQuery";
			this.sheetQuery.Size = new System.Drawing.Size(472, 96);
			// 
			// sheetData
			// 
			this.sheetData.Location = new System.Drawing.Point(0, 99);
			this.sheetData.Name = "sheetData";
			this.sheetData.Size = new System.Drawing.Size(197, 165);
			// 
			// mHSplitter
			// 
			this.mHSplitter.Name = "mHSplitter";
			this.mHSplitter.Size = new System.Drawing.Size(472, 3);
			// 
			// lbDegist
			// 
			this.lbDegist.Angle = 0F;
			this.lbDegist.AutoScroll = true;
			this.lbDegist.AutoScrollMinSize = new System.Drawing.Size(242, 0);
			this.lbDegist.BackColor = System.Drawing.Color.White;
			this.lbDegist.BodyForeColor = System.Drawing.SystemColors.ControlText;
			this.lbDegist.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbDegist.EndColor = System.Drawing.Color.Empty;
			this.lbDegist.Image = ((EVDEFEN.BaseControl.NoteImageEnum)(4));
			this.lbDegist.Location = new System.Drawing.Point(0, 20);
			this.lbDegist.MultiSelect = false;
			this.lbDegist.Name = "lbDegist";
			this.lbDegist.SelectedIndex = -1;
			this.lbDegist.SelectedItem = null;
			this.lbDegist.Size = new System.Drawing.Size(272, 145);
			this.lbDegist.StartColor = System.Drawing.Color.Empty;
			this.lbDegist.TabIndex = 5;
			this.lbDegist.TitleFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold);
			this.lbDegist.TitleForeColor = System.Drawing.SystemColors.ControlText;
			this.lbDegist.TopStartColor = System.Drawing.Color.Empty;
			this.lbDegist.SelectedIndexChanged += new System.EventHandler(this.lbDegist_SelectedIndexChanged);
			// 
			// plDegist
			// 
			this.plDegist.Controls.Add(this.lbDegist);
			this.plDegist.Controls.Add(this.lbMemo);
			this.plDegist.Dock = System.Windows.Forms.DockStyle.Right;
			this.plDegist.Location = new System.Drawing.Point(200, 99);
			this.plDegist.Name = "plDegist";
			this.plDegist.Size = new System.Drawing.Size(272, 165);
			this.plDegist.TabIndex = 6;
			this.plDegist.VisibleChanged += new System.EventHandler(this.plDegist_VisibleChanged);
			// 
			// lbMemo
			// 
			this.lbMemo.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.lbMemo.Controls.Add(this.btnSet);
			this.lbMemo.Controls.Add(this.btnMax);
			this.lbMemo.Controls.Add(this.btnClose);
			this.lbMemo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbMemo.Location = new System.Drawing.Point(0, 0);
			this.lbMemo.Name = "lbMemo";
			this.lbMemo.Size = new System.Drawing.Size(272, 20);
			this.lbMemo.TabIndex = 0;
			this.lbMemo.Text = "内容摘要";
			this.lbMemo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnSet
			// 
			this.btnSet.Image = null;
			this.btnSet.ImageAttribute = null;
			this.btnSet.Location = new System.Drawing.Point(221, 2);
			this.btnSet.Name = "btnSet";
			this.btnSet.Size = new System.Drawing.Size(15, 15);
			this.btnSet.TabIndex = 1;
			this.btnSet.Tag = "SET";
			this.btnSet.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnSet.ToolTipText = "设置";
			this.btnSet.TransparentImg = true;
			// 
			// btnMax
			// 
			this.btnMax.Image = null;
			this.btnMax.ImageAttribute = null;
			this.btnMax.Location = new System.Drawing.Point(238, 2);
			this.btnMax.Name = "btnMax";
			this.btnMax.Size = new System.Drawing.Size(15, 15);
			this.btnMax.TabIndex = 0;
			this.btnMax.Tag = "MAX";
			this.btnMax.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnMax.ToolTipText = "最大化";
			this.btnMax.TransparentImg = true;
			// 
			// btnClose
			// 
			this.btnClose.Image = null;
			this.btnClose.ImageAttribute = null;
			this.btnClose.Location = new System.Drawing.Point(255, 2);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(15, 15);
			this.btnClose.TabIndex = 0;
			this.btnClose.Tag = "CLOSE";
			this.btnClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnClose.ToolTipText = "关闭";
			this.btnClose.TransparentImg = true;
			// 
			// imageList2
			// 
			this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
			this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// spDegist
			// 
			this.spDegist.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.spDegist.Dock = System.Windows.Forms.DockStyle.Right;
			this.spDegist.Location = new System.Drawing.Point(197, 99);
			this.spDegist.Name = "spDegist";
			this.spDegist.Size = new System.Drawing.Size(3, 165);
			this.spDegist.TabIndex = 7;
			this.spDegist.TabStop = false;
			this.spDegist.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.spDegist_SplitterMoved);
			// 
			// detailButtons
			// 
			this.detailButtons.AutoSize = true;
			this.detailButtons.Buttons.AddRange(new EVDEFEN.BaseControl.PopButton[] { this.btnSet, this.btnMax, this.btnClose });
			this.detailButtons.ButtonSize = new System.Drawing.Size(15, 15);
			this.detailButtons.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.detailButtons.Parent = this.lbMemo;
			this.detailButtons.Separate = 2;
			this.detailButtons.X = 221;
			this.detailButtons.Y = 2;
			this.detailButtons.ButtonClick += new EVDEFEN.BaseControl.GroupButtonHandler(this.detailButtons_ButtonClick);
			// 
			// QueryMemoDetail
			// 
			this.Controls.Add(this.spDegist);
			this.Controls.Add(this.plDegist);
			this.Name = "QueryMemoDetail";
			this.Size = new System.Drawing.Size(472, 264);
			this.Controls.SetChildIndex(this.sheetQuery, 0);
			this.Controls.SetChildIndex(this.mHSplitter, 0);
			this.Controls.SetChildIndex(this.plDegist, 0);
			this.Controls.SetChildIndex(this.spDegist, 0);
			this.Controls.SetChildIndex(this.sheetData, 0);
			((System.ComponentModel.ISupportInitialize)(this.sheetData)).EndInit();
			this.plDegist.ResumeLayout(false);
			this.lbMemo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region 内部方法

		private void BindDataRows()
		{
			try
			{
				// The list is cleared first, so an empty table leaves an empty list, and the
				// finally block still repaints it.
				lbDegist.Items.Clear();

				System.Data.DataTable dt = sheetData.Table;
				if(dt.Rows.Count==0)
					return;

				// The first primary key column gives each item its key, so a table without a
				// primary key cannot be shown here.
				if(dt.PrimaryKey.Length==0)
					throw new System.Exception("数据源未定义行标识！");

				// A blank TitleColumn means every item gets an empty title, and so does a DBNull
				// title cell.
				bool markTitle=m_tilteColumn.Trim()=="";
				string field=dt.PrimaryKey[0].ColumnName;
				for(int i=0;i<dt.Rows.Count;i++)
				{
					DataRow row=dt.Rows[i];
					string key=row[field].ToString().Trim();
					string title=markTitle || row[m_tilteColumn]==System.DBNull.Value?"":row[m_tilteColumn].ToString();

					string contents="";
					string newLine="";
					// Each entry adds one line. With MarkContents on, entries {name:"Name",
					// age:""} and a row Li/30 give "Name：Li\n30", because an empty label prints no
					// prefix. An entry with an empty code is skipped.
					for(int n=0;n<m_contentsColumns.Count;n++)
					{
						string code=m_contentsColumns.Keys[n];
						if(code=="")
							continue;
						string mark=this.m_markContents && m_contentsColumns[n].Trim()!=""?m_contentsColumns[n]+"：":"";
						contents+=newLine+mark+(row[code]==System.DBNull.Value?"":row[code].ToString());
						newLine="\n";
					}
					// The source DataRow is stored as the item's Tag, and the two selection
					// methods match rows on it by reference.
					lbDegist.Items.Add(new EVDEFEN.BaseControl.NoteItem(EVDEFEN.BaseControl.NoteImageEnum.None,key,title,contents,row));

				}
			}
			finally
			{
				lbDegist.Invalidate();
			}
		}

		/// <summary>
		/// 设置子窗口穿透颜色.
		/// </summary>
		private void SetTransparentColor()
		{
			btnSet.BackColor = lbMemo.BackColor;
			btnMax.BackColor = lbMemo.BackColor;
			btnClose.BackColor = lbMemo.BackColor;
		}

		#endregion

		#region 内部方法事件

		private void SetDetailMap()
		{
			// Only ITable sources carry the ID that map entries are keyed on.
			if(!(sheetData.Table is ITable))
				return;

			ITable oITable = sheetData.Table as ITable;
			string mapFile=MemoMapFile;
			DataTable dtMap=null;
			DataSet dsMaps=new DataSet("memos");
			if(!System.IO.File.Exists(mapFile))
			{
				dtMap=new DataTable("map");
				dtMap.Columns.Add(MAP_ID_FIELD,typeof(int));
				dtMap.Columns.Add(MAP_MARKCONTENTS_FIELD,typeof(bool));
				dtMap.Columns.Add(MAP_TITILE_FIELD,typeof(string));
				dtMap.Columns.Add(MAP_CONTENTS_FIELD,typeof(string));
				dsMaps.Tables.Add(dtMap);
			}
			else
			{
				// The companion schema file, when present, is read first so the id, bool and
				// string columns come back typed rather than all as text.
				if(System.IO.File.Exists(mapFile+".xml"))
					dsMaps.ReadXmlSchema(mapFile+".xml");
				dsMaps.ReadXml(mapFile);
				dtMap=dsMaps.Tables[0];
			}


			DataRow[] rows=dtMap.Select(MAP_ID_FIELD+"="+oITable.ID);
			// With no saved row, or a null flag, column labels default to being shown.
			bool markField=rows.Length==0 || rows[0][MAP_MARKCONTENTS_FIELD]==System.DBNull.Value || (bool)rows[0][MAP_MARKCONTENTS_FIELD];
			string title=rows.Length==0?"":rows[0][MAP_TITILE_FIELD]==System.DBNull.Value?"":rows[0][MAP_TITILE_FIELD].ToString();
			string contents=rows.Length==0?"":rows[0][MAP_CONTENTS_FIELD]==System.DBNull.Value?"":rows[0][MAP_CONTENTS_FIELD].ToString();

			MemoMapForm form=new MemoMapForm();

			// Any result except Cancel saves the choice. Recording m_mappedID here stops the next
			// data-source change from reloading it.
			if(form.ShowMapConfig(sheetData, title,contents.Split(","[0]),markField)!=System.Windows.Forms.DialogResult.Cancel)
			{
			    m_mappedID = oITable.ID;

                DataRow row=rows.Length==0?dtMap.NewRow():rows[0];
                row[MAP_ID_FIELD] = oITable.ID;

                row[MAP_TITILE_FIELD] = form.TitleColumn;
                row[MAP_MARKCONTENTS_FIELD] = form.MarkContents;
                row[MAP_CONTENTS_FIELD] = form.ContentColumns;
				
                if(rows.Length==0)
					dtMap.Rows.Add(row);

                // The schema is written only once, while the data file is rewritten on each save.
                if (!System.IO.File.Exists(mapFile + ".xml"))
                    dsMaps.WriteXmlSchema(mapFile + ".xml");
                dsMaps.WriteXml(mapFile);
				
                // The saved row is applied straight away and the list is rebuilt, so the new
                // mapping shows without a reload.
                ReadUserMap(row);
				BindDataRows();
			}
		}

		private void ReadUserMap()
		{
			System.Data.DataTable table=sheetData.Table;
			if(!(table is ITable))
				return;

			ITable oITable = table as ITable;

			if((object)oITable.ID==m_mappedID)
				return;

			 // The ID is recorded before the file is read, so a missing file or row still counts
			 // as handled, and the current column settings are left as they were.
			 m_mappedID = oITable.ID;

			string mapFile=MemoMapFile;
			DataTable dtMap=null;
			DataSet dsMaps=new DataSet("memos");
			if(System.IO.File.Exists(mapFile))
			{
				if(System.IO.File.Exists(mapFile+".xml"))
					dsMaps.ReadXmlSchema(mapFile+".xml");
				dsMaps.ReadXml(mapFile);
				dtMap=dsMaps.Tables[0];
				DataRow[] rows=dtMap.Select(MAP_ID_FIELD+"="+oITable.ID);
				if(rows.Length==0)
					return;
				else
					ReadUserMap(rows[0]);
			}
		}

		private void ReadUserMap(DataRow row)
		{
			m_contentsColumns.Clear();
			// A null flag means labels are shown, the same default SetDetailMap offers.
			m_markContents=row[MAP_MARKCONTENTS_FIELD]==System.DBNull.Value || (bool)row[MAP_MARKCONTENTS_FIELD];
			m_tilteColumn=row[MAP_TITILE_FIELD]==System.DBNull.Value?"":row[MAP_TITILE_FIELD].ToString();
			string contents=row[MAP_CONTENTS_FIELD]==System.DBNull.Value?"":row[MAP_CONTENTS_FIELD].ToString();
            // An empty contents string splits into a single empty code, whose entry BindDataRows
            // skips.
            string[] codes = contents.Split(',');
            // The grid's style is set up before UserStyleColumns is read, because codes are looked
            // up there to get their display text.
            sheetData.SetDataGridStyle();
            System.Collections.ArrayList columns = sheetData.UserStyleColumns;
			for(int i=0;i<codes.Length;i++)
			{
				IUserStyle column=null;
				for(int n=0;n<columns.Count;n++)
				{
                    IUserStyle oIUserStyle = (IUserStyle)columns[n];
                    if (oIUserStyle.Code == codes[i])
					{
						column=oIUserStyle;
						break;
					}
				}
                // A code with no matching grid column keeps an empty label, so its values appear
                // without a prefix.
                m_contentsColumns[codes[i]] = column == null ? "" : column.Text;
			}
		}

		private void MaxDetailData()
		{
			// With the buttons on the grid, the digest panel is already hidden and the grid alone
			// is enlarged. Otherwise the panel fills the control and the grid is hidden.
			if(detailButtons.Parent == this.sheetData)
			{
				this.sheetData.Dock=System.Windows.Forms.DockStyle.Fill;
				this.sheetData.Visible=true;
				detailButtons.Parent=this.sheetData;
				// The three buttons are right-aligned: with 15-pixel buttons and a gap of 2, a
				// width of 472 gives X = 472 - 45 - 4 - 2 = 421.
				detailButtons.X=this.Width - detailButtons.ButtonSize.Width*3 - detailButtons.Separate*2 -2;
				this.plDegist.Visible=false;
				this.spDegist.Visible=false;
				SetTransparentColor();
			}
			else
			{
				this.plDegist.Dock=System.Windows.Forms.DockStyle.Fill;
				this.plDegist.Visible=true;
				detailButtons.Parent=this.lbMemo;
				detailButtons.X=this.Width - detailButtons.ButtonSize.Width*3 - detailButtons.Separate*2 -2;
				this.sheetData.Visible=false;
				this.spDegist.Visible=false;
				SetTransparentColor();
			}
			// Both branches turn btnMax into a restore button, and its RESET tag routes the next
			// click to ResetDetailData.
			btnMax.Image=ResetImage;
			btnMax.ToolTipText="还原";
			btnMax.Tag="RESET";
		}

		/// <summary>
		/// Puts the grid filling the left side and the panel docked right with the splitter between
		/// them, then moves the buttons back to the panel header.
		/// </summary>
		private void ResetDetailData()
		{
			this.spDegist.Visible=true;

			this.plDegist.Visible=true;
			this.plDegist.Dock=System.Windows.Forms.DockStyle.Right;
			
			this.sheetData.Visible=true;
			this.sheetData.Dock=System.Windows.Forms.DockStyle.Fill;

			btnMax.ToolTipText="最大化";
			btnMax.Image= MaxImage;
			btnMax.Tag="MAX";

			if(this.plDegist.Visible)
				detailButtons.Parent=this.lbMemo;

			UpdateViewButtons();
			SetTransparentColor();
		}

		/// <summary>
		/// Closing swaps which view is shown, and the buttons move onto whichever view remains so
		/// the user can still restore.
		/// </summary>
		private void HideDetailData()
		{
			if(detailButtons.Parent==this.lbMemo)
			{
				this.sheetData.Visible=true;
				this.sheetData.Dock=System.Windows.Forms.DockStyle.Fill;
				detailButtons.Parent=this.sheetData;
				detailButtons.X=this.Width - detailButtons.ButtonSize.Width*3 - detailButtons.Separate*2 -2;
				this.plDegist.Visible=false;
				SetTransparentColor();
			}
			else
			{
				this.plDegist.Visible=true;
				this.plDegist.Dock=System.Windows.Forms.DockStyle.Fill;
				detailButtons.Parent=this.lbMemo;
				detailButtons.X=this.Width - detailButtons.ButtonSize.Width*3 - detailButtons.Separate*2 -2;
				this.sheetData.Visible=false;
				SetTransparentColor();
			}
			btnMax.Image=ResetImage;
			btnMax.ToolTipText="还原";
			btnMax.Tag="RESET";
		}

		private void UpdateViewButtons()
		{
						// Position is taken from the parent's width rather than the control's. For
						// the 272-pixel header this gives 221, the designer's starting X.
						detailButtons.X = detailButtons.Parent.Width - detailButtons.ButtonSize.Width*3 - detailButtons.Separate*2 -2;
		}

		private void SelectMessageRow(System.Data.DataRow row)
		{
			if(m_freezeSelect)return;
			try
			{
				m_freezeSelect=true;
				if(row==null)
					return;

				// If the list already shows this row, nothing changes, which avoids resetting the
				// selection and scroll position.
				if(lbDegist.SelectedIndex!=-1)
				{
					EVDEFEN.BaseControl.INoteItem ni=(EVDEFEN.BaseControl.INoteItem)lbDegist.SelectedItem;
					if(ni.Tag==row)
						return;
				}

				for(int i=0;i<lbDegist.Items.Count;i++)
				{
					if(lbDegist.Items[i].Tag==row)
					{
						// Any earlier selection is cleared before the matching item is selected
						// and scrolled into view.
						lbDegist.ResetSelection();
						lbDegist.SelectedIndex=i;
						lbDegist.ScrollToItem(i);
						break;
					}
				}
			}
			finally
			{
				m_freezeSelect=false;
			}

		}

		private void SelectDataGridRow(System.Data.DataRow row)
		{
			if(m_freezeSelect)return;
			try
			{
				m_freezeSelect=true;
				// The CurrencyManager list follows the grid's display order, so index i is the
				// grid row to make current.
				System.Collections.IList list=sheetData.CurrencyManager.List;
				for(int i=0;i<list.Count;i++)
				{
					DataRow r = ((DataRowView)list[i]).Row;
					if(r.Equals(row))
					{
						sheetData.CurrentRowIndex=i;
						sheetData.ScrollToRow(i);
						break;
					}
				}
			}
			finally
			{
				m_freezeSelect=false;
			}

		}

		#endregion

		#region 内部事件


		private void detailButtons_ButtonClick(object sender, EVDEFEN.BaseControl.GroupButtonArgs e)
		{
			// btnMax's tag switches between MAX and RESET, so a single button serves both actions.
			switch(e.Button.Tag.ToString())
			{
				case "SET":
					SetDetailMap();
					break;
				case "MAX":
					MaxDetailData();
					break;
				case "RESET":
					ResetDetailData();
					break;
				case "CLOSE":
					HideDetailData();
					break;
			}
			
		}


		/// <summary>
		/// A new source may belong to another table, so its saved mapping is loaded before the list
		/// is rebuilt.
		/// </summary>
		private void sheetDataDataSourceChanged(object sender, System.EventArgs e)
		{
			ReadUserMap();
			BindDataRows();
		}



		private void sheetDataCurrentRowChanged(object sender, System.EventArgs e)
		{
			// The list is synced only while it is shown. When the panel becomes visible,
			// plDegist_VisibleChanged catches up instead.
			if(this.plDegist.Visible)
			{
				SelectMessageRow(sheetData.CurrentRow);
			}
		}

		private void sheetDataVisibleChanged(object sender, System.EventArgs e)
		{
			// Changes made in the list while the grid was hidden are applied to the grid once it
			// reappears.
			if(this.sheetData.Visible)
			{
				if(lbDegist.SelectedIndex==-1)
					return;
				SelectDataGridRow(((EVDEFEN.BaseControl.INoteItem)lbDegist.SelectedItem).Tag as System.Data.DataRow);
			}
		}

		private void plDegist_VisibleChanged(object sender, System.EventArgs e)
		{
			if(this.plDegist.Visible)
			{
				SelectMessageRow(sheetData.CurrentRow);
			}
		}

		private void lbDegist_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Selections made while the grid is hidden are not applied here, and
			// sheetDataVisibleChanged applies them later.
			if(this.sheetData.Visible)
			{
				if(lbDegist.SelectedIndex==-1)
					return;
				SelectDataGridRow(((EVDEFEN.BaseControl.INoteItem)lbDegist.SelectedItem).Tag as System.Data.DataRow);
			}
		}

		private void spDegist_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// Moving the splitter changes the header's width, so the buttons are right-aligned
			// again.
			UpdateViewButtons();
		}
		#endregion


		public override void  Feresh(object sender, EVDEFEN.BaseControl.IFereshArgs e)
		{
 			base.Feresh (sender, e);
			
			if(e.DataChanged)
			{
				int dataID=(int)e.ID;
				// The list is rebuilt only when the changed data is the table this control
				// queries.
				if(dataID==(int)QueryTable)
				{
					BindDataRows();;
				}
			}
		}
	}
}
