/*
 * A query-detail control that adds a left-docked category bar beside the query and data sheets.
 * Each time the sheet is shown, it reads the parent-table relationships of the query table. For
 * each relationship flagged to show in query, it builds a bar group whose items are rows of that
 * parent table. Clicking an item loads the query table's rows whose foreign-key column equals the
 * item's tag into the data sheet. BindBarCatagory subscribers see each group before it is filled
 * and choose through the event args whether it gets items, while OutBindCatagory turns the loading
 * off.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using EVDEFEN.Base;
using EVDEFEN.BaseControl;
using TComponentBase;
using TSchema;
using EVDEFEN.Data;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// 带分类字典的查询
	/// </summary>
	[ToolboxBitmapAttribute(typeof(BarQueryDetail), "Control.Images.BarQueryDetail.ico")]
	public class BarQueryDetail : QueryDetail
	{
		#region 自定义事件

		///<summary>
		/// 控件的小分类设置事件
		///</summary>			
		public event BindCatagoryHandel BindBarCatagory
		{
			// Synchronized add and remove lock the instance, so concurrent subscribers cannot lose
			// each other's delegate during the combine.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { at += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { at -= value; }
		}

		#endregion 
	
		#region 自定义属性
		
		///<summary>
		/// 分类栏
		///</summary>		
		[Category("分类栏"),Browsable(true),Description("获取或设置分类栏")]
		public ListBarView AccDataBar
		{
			get{ return accDataBar; }
			set{ accDataBar=value;  }
		}

		///<summary>
		/// 垂直拆分器
		///</summary>		
		[Category("拆分器"),Browsable(true),Description("获取垂直拆分器")]
		public Splitter VerSplitter
		{
		    get {return mVerSplitter;}
		}
		
		///<summary>
		/// 是否可以在外面绑定小分类
		///</summary>
		public bool OutBindCatagory
		{
			get{ return m_outBindCatagory; }
			set{ m_outBindCatagory=value; }
		}
		#endregion
	
		#region 私有字段定义

		/// <summary>
		/// Backing delegate for BindBarCatagory; it is null while nobody has subscribed, which
		/// OnBindBarCatagory checks before invoking.
		/// </summary>
		private BindCatagoryHandel at=null;
		/// <summary>
		/// Column names read from each row of the parent-info table in QueryListLoad.
		/// </summary>
		private const string WLID="referid";
		private const string WLCODE="refercode";
		private const string FKCOLUMN="fkcolumn";
		private const string SHOWINQUERY="showinquery";
		private const string PARENTTABLE="parenttable";
		private const string PRENTTABLENAME="parenttablename";
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.ImageList imageList1;
		private ListBarView accDataBar;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		private ImageList ilsIcons;
		private ImageList ilsTitleIcons;
		/// <summary>
		/// Bar last clicked; tree_AfterSelect does nothing while it is still null.
		/// </summary>
		private ListBar m_currentBar=null;
		/// <summary>
		/// When true, QueryListLoad returns at once, so the bar stays hidden as InitToolBar left
		/// it.
		/// </summary>
		private bool m_outBindCatagory=false;
		private System.Windows.Forms.Splitter mVerSplitter;
		#endregion
		
		public BarQueryDetail()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because it wires events and image lists onto the
			// accDataBar created there.
			InitToolBar();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EVDEFEN.Project.BaseControl.BarQueryDetail));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.accDataBar = new EVDEFEN.BaseControl.ListBarView();
            this.mVerSplitter = new System.Windows.Forms.Splitter();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ilsIcons = new System.Windows.Forms.ImageList(this.components);
            this.ilsTitleIcons = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.sheetData)).BeginInit();
            this.SuspendLayout();
            // 
            // sheetQuery
            // 
            this.sheetQuery.Location = new System.Drawing.Point(153, 0);
            this.sheetQuery.Name = "sheetQuery";
            this.sheetQuery.Size = new System.Drawing.Size(711, 192);
            // 
            // sheetData
            // 
            this.sheetData.Location = new System.Drawing.Point(153, 192);
            this.sheetData.Name = "sheetData";
            this.sheetData.Size = new System.Drawing.Size(711, 328);
            // 
            // HSplitter
            // 
            this.HSplitter.Location = new System.Drawing.Point(153, 193);
            this.HSplitter.Name = "HSplitter";
            this.HSplitter.Size = new System.Drawing.Size(711, 3);
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(1, 1);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 500;
            // 
            // accDataBar
            // 
            this.accDataBar.AnimateStateChanges = true;
            this.accDataBar.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.accDataBar.BackColorEnd = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.accDataBar.BackColorStart = System.Drawing.Color.FromArgb(((System.Byte)(177)), ((System.Byte)(201)), ((System.Byte)(249)));
            this.accDataBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.accDataBar.DrawingStyle = EVDEFEN.BaseControl.ListBarViewStyle.Plaintext;
            this.accDataBar.GradientTop = false;
            this.accDataBar.ImageList = null;
            this.accDataBar.Location = new System.Drawing.Point(0, 0);
            this.accDataBar.Name = "accDataBar";
            this.accDataBar.Redraw = true;
            this.accDataBar.ShowFocusRect = true;
            this.accDataBar.Size = new System.Drawing.Size(150, 520);
            this.accDataBar.TabIndex = 0;
            this.accDataBar.TitleImageList = null;
            this.accDataBar.TopStartColor = System.Drawing.Color.Empty;
            // 
            // mVerSplitter
            // 
            this.mVerSplitter.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(177)), ((System.Byte)(201)), ((System.Byte)(249)));
            this.mVerSplitter.Location = new System.Drawing.Point(150, 0);
            this.mVerSplitter.Name = "mVerSplitter";
            this.mVerSplitter.Size = new System.Drawing.Size(3, 520);
            this.mVerSplitter.TabIndex = 5;
            this.mVerSplitter.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(72, 240);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(77, 95);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // ilsIcons
            // 
            this.ilsIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilsIcons.ImageSize = new System.Drawing.Size(16, 16);
            this.ilsIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilsIcons.ImageStream")));
            this.ilsIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ilsTitleIcons
            // 
            this.ilsTitleIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilsTitleIcons.ImageSize = new System.Drawing.Size(32, 32);
            this.ilsTitleIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilsTitleIcons.ImageStream")));
            this.ilsTitleIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // BarQueryDetail
            // 
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.mVerSplitter);
            this.Controls.Add(this.accDataBar);
            this.Name = "BarQueryDetail";
            this.Controls.SetChildIndex(this.accDataBar, 0);
            this.Controls.SetChildIndex(this.mVerSplitter, 0);
            this.Controls.SetChildIndex(this.sheetQuery, 0);
            this.Controls.SetChildIndex(this.sheetData, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.HSplitter, 0);
            ((System.ComponentModel.ISupportInitialize)(this.sheetData)).EndInit();
            this.ResumeLayout(false);
        }
		
		///<summary>
		/// 显示控件
		///</summary>
		public override void ShowSheet()
		{
			base.ShowSheet();
			QueryListLoad();
		}

		///<summary>
		///激发自定义事件
		///</summary>
		protected virtual void OnBindBarCatagory(ListBar bar,CatagoryEventArgs e)
		{
			if (at!=null) 
				at(bar,e);
		}

		/// <summary>
		///  初始化查询栏
		/// </summary>
		private void InitToolBar()
		{
			// Kept hidden until QueryListLoad adds a group that has items.
			this.accDataBar.Visible=false;
			this.accDataBar.ItemClick += new EVDEFEN.BaseControl.ListBarItemClickEventHandler(accDataBar_ItemClick);
			this.accDataBar.BarClick += new EVDEFEN.BaseControl.ListBarClickEventHandler(accDataBar_BarClick);
			accDataBar.ImageList = ilsIcons;
			accDataBar.TitleImageList = ilsTitleIcons;			
		}

	
		///<summary>
		///载入所有关系到的分类小类
		///</summary>
		private void QueryListLoad()
		{
			if (m_outBindCatagory) 
				return;
			DataTable dt1=null;
			DBSchema schema=null;
			try
			{
				// index counts only rows flagged showinquery, while i counts every row. If only
				// rows 0 and 2 are flagged, the second group has i=2 but index=1. Only index 0
				// gets image 0 and starts expanded.
				int index=-1;
				int count=0;
				schema=new DBSchemaClass();
				DataTable parentInfo = schema.GetAllParentInfo(ref CDataTable.NewObj.Table, m_queryTable) as DataTable;
				EVDEFEN.BaseControl.ListBar bar = null;
				EVDEFEN.BaseControl.ListBarItem item=null;
				// Hidden at the start of each load, so a query table with no usable group shows no
				// empty bar.
				this.accDataBar.Visible=false;
				this.VerSplitter.Visible=false;
				for(int i=0;i<parentInfo.Rows.Count;i++)
				{
					DataRow row=parentInfo.Rows[i];
					// The DBNull test comes before the cast; a null flag counts as not shown.
					if (row[SHOWINQUERY]!=System.DBNull.Value && (bool)row[SHOWINQUERY]==true)
					{
						index++;
						string fkColumn=row[FKCOLUMN].ToString().Trim();
						string parentTable=row[PARENTTABLE].ToString().Trim();
						string barCaption=row[PRENTTABLENAME]==System.DBNull.Value?"":row[PRENTTABLENAME].ToString();
						bar=new EVDEFEN.BaseControl.ListBar();
						if (index==0)
							bar.ImageIndex=0;
						bar.Text=barCaption;
						bar.ID=fkColumn;
						bar.ToolTipText="选择" + barCaption + "中的项目查看数据";
						bar.BackColor=Color.White;
						//获取栏目外观
						bar.TitleBackColorStart=ColorConst.DarkColor;
						bar.TitleBackColorEnd=Color.SkyBlue;
						bar.TitleForeColor=ColorConst.TitleColor;
						bar.TitleForeColorHot=ColorConst.HotColor;
						bar.IsSpecial=true;
						bar.Watermark=(System.Drawing.Bitmap)pictureBox1.Image;

                        // Handlers receive the raw row position i, not the shown-group count.
                        CatagoryEventArgs e = new CatagoryEventArgs();
                        e.CatagoryIndex = i;
                        OnBindBarCatagory(bar, e);

                        // If this stays false, the bar is built but never added to accDataBar.
                        if (e.BindCatagorySubList)
                        {
                            // Only one parent table is held at a time; the previous one is
                            // disposed before the next is loaded.
                            if (dt1!=null)
                            {
                                dt1.Dispose();
                                dt1=null;
                            }							
							string wlID=row[WLID]==System.DBNull.Value?"":row[WLID].ToString().Trim();
							string wlCode=row[WLCODE]==System.DBNull.Value?"":row[WLCODE].ToString().Trim();
							dt1 = schema.GetTableData(ref CDataTable.NewObj.Table, parentTable) as DataTable;
							// An empty parent table adds no group; the bar and splitter stay shown
							// when an earlier group was added.
							if (dt1.Rows.Count == 0)
							{
								this.accDataBar.Visible=this.accDataBar.Bars.Count>0;
								this.VerSplitter.Visible=this.accDataBar.Bars.Count>0;
								continue;
							}
							// With an empty referid the group is not added and visibility is left
							// as it was.
							if (wlID!="")
							{
								count=dt1.Rows.Count;
								this.accDataBar.Visible=true;
								this.VerSplitter.Visible=true;
								// With no code column, the id column doubles as the item text.
								if (wlCode=="") wlCode=wlID;
								// At most 100 items per group: a parent table of 250 rows shows
								// its first 100.
								if (count>100)	
								    count=100;
								for(int j=0;j<count;j++)
								{
									item=new EVDEFEN.BaseControl.ListBarItem();
									item.Tag = dt1.Rows[j][wlID].ToString();
									item.Text=dt1.Rows[j][wlCode].ToString();
									bar.Items.Add(item);
								}
								this.accDataBar.Bars.Add(bar);
								// A group is expanded only when it is the first shown one; every
								// later group starts in the normal state.
								bar.State = index==0?ListState.Expand:ListState.Normal;
							}
						}                       
					}
				}

			}
			finally
			{
				// Runs even when loading throws, releasing the schema and the last parent table.
				if (schema!=null) 
				{
					schema.Dispose();
					schema=null;
				}
				if (dt1!=null) 
				{
					dt1.Dispose();
					dt1=null;
				}
			}
		}

		//点击一个小类
		private void accDataBar_ItemClick(object sender, EVDEFEN.BaseControl.ListBarItemClickEventArgs args)
		{
			BussinessBase bus=null;
			BussinessObject busObj=null;
			try
			{
				// A bar without an ID has no column to filter on, so nothing is loaded.
				if (args.Item.Bar.ID.Trim()=="") 
					return;
				busObj=new AppBusObjectClass() as BussinessObject;
				bus = busObj.NewObj(0);				
				// Builds column='value' with single quotes doubled. For example, bar ID deptid and
				// tag O'B give deptid='O''B'.
				string condition=args.Item.Bar.ID + "='" + args.Item.Tag.ToString().Replace("'", "''") +"'";
				// Type.Missing fills the by-ref argument that LoadData takes before the condition.
				object missing=System.Type.Missing;
				DataTable dt1 = bus.LoadData(ref CDataTable.NewObj.Table, m_queryTable, ref missing, condition) as DataTable;
				this.sheetData.DataSource= dt1;
				// Grid styling is reapplied after each new data source.
				this.sheetData.SetDataGridStyle();
			}
			finally
			{
				// Only the references are cleared; nothing here is disposed.
				bus=null;
				busObj=null;
			}	
		}

		//点击一个分类
		private void accDataBar_BarClick(object sender, EVDEFEN.BaseControl.ListBarClickEventArgs args)
		{			
			// Remembered so that tree_AfterSelect knows which foreign-key column to filter on.
			m_currentBar=args.Bar;
		}
		
		/// <summary>
		/// 节点选中时查询数据
		/// </summary>
		private void tree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			BussinessBase bus=null;
			BussinessObject busObj=null;
			try
			{
				if (m_currentBar==null) 
					return;
				// Same filter and load as an item click, but the value comes from the selected
				// node's tag and the column from the remembered bar.
				TreeView view=sender as TreeView;
				busObj=new AppBusObjectClass() as BussinessObject;
				bus = busObj.NewObj(0);	
				string condition=m_currentBar.ID + "='" + view.SelectedNode.Tag.ToString().Replace("'", "''") +"'";
				object missing=System.Type.Missing;
				DataTable dt1 = bus.LoadData(ref CDataTable.NewObj.Table, m_queryTable, ref missing, condition) as DataTable;
				this.sheetData.DataSource= dt1;
				this.sheetData.SetDataGridStyle();
			}
			finally
			{
				bus=null;
				busObj=null;
			}	
		}
	}
}
