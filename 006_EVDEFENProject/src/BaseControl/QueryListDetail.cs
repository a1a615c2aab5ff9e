/*
 * Combines a query sheet (lstSheet) and a note list (lstBox) on the left with a grid of associated
 * rows (dgAssociate) on the right. Conditions typed into the sheet are turned into a query whose
 * result replaces the list's data source. Selecting a list item fills the sheet and reloads the
 * grid with the rows linked to that item's ID. Deletes run through a business object, with one
 * transaction per row, and raise events. m_freezeFill blocks selection handling while the list is
 * being rebound, and m_inited makes sure the sheet is built once before the first query.
 */
using TComponentBase;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using EVDEFEN.BaseControl;
using EVDEFEN.Data;
using TSchema;

namespace EVDEFEN.Project.BaseControl
{
	[ToolboxBitmap(typeof(QueryListDetail), "Control.Images.QueryListDetail.ico")]
	public class QueryListDetail : UserControl,IQueryView,IAssociationView,EVDEFEN.BaseControl.IFereshData
	{
		/// <summary>
		/// Raised once for each deleted grid row, after the delete and before EndTrans, carrying
		/// m_associateTable as the table id.
		/// </summary>
		public event DataChangedEventHandler AssociateDataDeleted;
        /// <summary>
        /// Raised once for each deleted list item, after the delete and before EndTrans, carrying
        /// m_queryTable as the table id.
        /// </summary>
        public event DataChangedEventHandler QueryDataDeleted;

        /// <summary>
        /// Read by LoadListData: true loads every row of m_queryTable into the list, false loads
        /// only its schema. It must be set before ShowSheet to take effect.
        /// </summary>
        public bool InitListData
        {
            get
            {
                return m_initListData;
            }
            set
            {
                m_initListData = value;
            }
        }
		[Description("获取或设置要查询的数据的表的枚举值")]
		[Browsable(false)]
		public object QueryTable
		{
			get
			{
				return m_queryTable;
			}
			set
			{
				this.m_queryTable = value;
				this.lstSheet.SetSheetTable(value);
			}
		}
		[Browsable(false)]
		[Description("获取或设置要查询的数据的脚本的枚举值")]
		public object QueryViewEnum
		{
			get
			{
				return this.m_queryViewEnum;
			}
			set
			{
				this.m_queryViewEnum = value;
				this.dgAssociate.DataID = value;
			}
		}
		[Browsable(false)]
		[Description("获取或设置关联数据的标识")]
		public object AssociateTable
		{
			get
			{
				return this.m_associateTable;
			}
			set
			{
				this.m_associateTable = value;
				this.dgAssociate.DataID = value;
			}
		}
		[Browsable(false)]
		[Description("获取或设置底部表格数据ID,外键数据标识，而不是表数据标识")]
		public object AssociateReference
		{
			get
			{
				return this.m_associateReference;
			}
			set
			{
				this.m_associateReference = value;
			}
		}
		[Category("数据呈现"), Description("获取关联数据呈现控件"), Browsable(true)]
		public CpDataGrid AssociateDataGrid
		{
			get
			{
				return this.dgAssociate;
			}
		}
		[Category("工具栏"), Description("获取关联数据呈现区工具栏"), Browsable(true)]
		public CpToolBar AssociateToolBar
		{
			get
			{
				return this.associateToolBar;
			}
		}
		[Description("获取关联数据呈现区工具栏区域控制控件"), Browsable(true), Category("工具栏")]
		public GradientPanel AssociateToolBarPanel
		{
			get
			{
				return this.associateToolBarPanel;
			}
		}
		public Label ListCaption
		{
			get
			{
				return this.lstCaption;
			}
		}
		public NoteListBox ListBox
		{
			get
			{
				return this.lstBox;
			}
		}
		public RichQueryEdit Sheet
		{
			get
			{
				return this.lstSheet;
			}
		}
		/// <summary>
		/// Text is stored in the caption label above the list, not in the control itself.
		/// </summary>
		public override string Text
		{
			get
			{
				return this.lstCaption.Text;
			}
			set
			{
				this.lstCaption.Text = value;
			}
		}
		protected override Size DefaultSize
		{
			get
			{
				return new Size(200, 150);
			}
		}

		private ImageList imageList1;
		private NoteListBox lstBox;
        private System.ComponentModel.IContainer components = null;
		private RichQueryEdit lstSheet;
		private GradientPanel associateToolBarPanel;
		private ToolBarButton btnNew1;
		private ToolBarButton btnEdit1;
		private ToolBarButton btnDelete1;
		private CpToolBar associateToolBar;
		private Label lstCaption;
		private CpDataGrid dgAssociate;
		private Splitter lstSplitter;
        private Panel leftPanel;
		private PopButton btnDropDown;
        private ContextMenu contextMenu1;
		private object m_associateReference = null;
		private object m_associateTable = null;
		private object m_queryTable = null;
		private object m_queryViewEnum = null;
		private bool m_initListData = false;
        /// <summary>
        /// True while a query replaces lstBox.DataSource, so SelectedIndexChanged raised during
        /// rebinding neither fills the sheet nor reloads the grid.
        /// </summary>
        private bool m_freezeFill = false;
		/// <summary>
		/// Set once lstSheet.ShowSheet has run; ShowSheet, both QueryData overloads and
		/// lstSheet_ItemValueChanged test it before building the sheet.
		/// </summary>
		private bool m_inited = false;
		/// <summary>
		/// 0 until the control first becomes visible, then -1, so the layout pass in
		/// OnVisibleChanged runs only once.
		/// </summary>
		private int m_state = 0;


		/// <summary>
		/// Routes the sheet's toolbar clicks and field changes to this control and turns off
		/// wrapping, which keeps the sheet toolbar on one row so ArrangeButtons can hide the
		/// buttons that run past the splitter.
		/// </summary>
		public QueryListDetail()
		{
			this.InitializeComponent();

			this.lstSheet.FereshDataObject = this;
			this.lstSheet.ExitButtonVisible = false;
			this.lstSheet.DealDeleteCommand = false;
			this.lstSheet.ToolBar.AutoSize = false;
			this.lstSheet.ToolBar.Wrappable = false;
			this.lstSheet.ItemValueChanged += new ItemValueChangedHandler(this.lstSheet_ItemValueChanged);
			this.lstSheet.ToolBarButtonClick += new ToolBarButtonClickEventHandler(this.lstSheet_ToolBarButtonClick);
			this.lstSheet.ToolBar.BottomBorderStyle = BorderStyle.FixedSingle;
			this.lstSheet.ToolBar.BottomBorderColor = Color.FromArgb(177, 201, 249);
			this.associateToolBar.BottomBorderStyle = BorderStyle.FixedSingle;
			this.associateToolBar.BottomBorderColor = Color.FromArgb(177, 201, 249);
		}
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QueryListDetail));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.lstBox = new EVDEFEN.BaseControl.NoteListBox();
            this.lstSheet = new EVDEFEN.Project.BaseControl.RichQueryEdit();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.lstCaption = new System.Windows.Forms.Label();
            this.associateToolBarPanel = new EVDEFEN.BaseControl.GradientPanel();
            this.associateToolBar = new EVDEFEN.BaseControl.CpToolBar();
            this.lstSplitter = new System.Windows.Forms.Splitter();
            this.dgAssociate = new EVDEFEN.Project.BaseControl.CpDataGrid();
            this.btnDropDown = new EVDEFEN.BaseControl.PopButton();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.leftPanel.SuspendLayout();
            this.associateToolBarPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgAssociate)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(1, 1);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // lstBox
            // 
            this.lstBox.Angle = 0F;
            this.lstBox.AutoScroll = true;
            this.lstBox.AutoScrollMinSize = new System.Drawing.Size(98, 0);
            this.lstBox.BackColor = System.Drawing.Color.White;
            this.lstBox.BodyForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lstBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstBox.EndColor = System.Drawing.Color.Empty;
            this.lstBox.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.lstBox.Image = EVDEFEN.BaseControl.NoteImageEnum.Nothing;
            this.lstBox.Location = new System.Drawing.Point(0, 116);
            this.lstBox.Name = "lstBox";
            this.lstBox.SelectedIndex = -1;
            this.lstBox.SelectedItem = null;
            this.lstBox.Size = new System.Drawing.Size(128, 60);
            this.lstBox.StartColor = System.Drawing.Color.Empty;
            this.lstBox.TabIndex = 15;
            this.lstBox.TitleFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold);
            this.lstBox.TitleForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lstBox.TopStartColor = System.Drawing.Color.Empty;
            this.lstBox.SelectedIndexChanged += new System.EventHandler(this.lstBox_SelectedIndexChanged);
            // 
            // lstSheet
            // 
            this.lstSheet.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.lstSheet.BottomMargin = 8;
            this.lstSheet.DataControls = null;
            this.lstSheet.DataIdenty = null;
            this.lstSheet.DataStr = "";
            this.lstSheet.Dock = System.Windows.Forms.DockStyle.Top;
            this.lstSheet.DockPadding.Bottom = 1;
            this.lstSheet.EnableDataNavigate = true;
            this.lstSheet.FereshDataObject = null;
            this.lstSheet.HorEntityControlSpace = 0;
            this.lstSheet.InputVarable = "";
            this.lstSheet.IsEditMode = false;
            this.lstSheet.IsNewData = false;
            this.lstSheet.ItemBodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.BottomBorder;
            this.lstSheet.Lab = null;
            this.lstSheet.LeftMargin = -2;
            this.lstSheet.Location = new System.Drawing.Point(0, 0);
            this.lstSheet.MinState = false;
            this.lstSheet.Name = "lstSheet";
            this.lstSheet.OutButtonClickEvent = false;
            this.lstSheet.ParentID = "";
            this.lstSheet.RightMargin = 5;
            this.lstSheet.SheetBorderColor = System.Drawing.Color.Empty;
            this.lstSheet.SheetColorAngle = 90F;
            this.lstSheet.SheetEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.lstSheet.SheetStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(249)))), ((int)(((byte)(255)))));
            this.lstSheet.Size = new System.Drawing.Size(128, 96);
            this.lstSheet.TabIndex = 18;
            this.lstSheet.ToolBarBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(221)))), ((int)(((byte)(239)))));
            this.lstSheet.ToolBarColorAngle = 0F;
            this.lstSheet.ToolBarEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(221)))), ((int)(((byte)(239)))));
            this.lstSheet.ToolBarStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(221)))), ((int)(((byte)(239)))));
            this.lstSheet.TopMargin = 5;
            this.lstSheet.VerControlSpace = 1;
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.lstBox);
            this.leftPanel.Controls.Add(this.lstCaption);
            this.leftPanel.Controls.Add(this.lstSheet);
            this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftPanel.Location = new System.Drawing.Point(0, 0);
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(128, 176);
            this.leftPanel.TabIndex = 19;
            // 
            // lstCaption
            // 
            this.lstCaption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(221)))), ((int)(((byte)(239)))));
            this.lstCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.lstCaption.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lstCaption.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lstCaption.Location = new System.Drawing.Point(0, 96);
            this.lstCaption.Name = "lstCaption";
            this.lstCaption.Size = new System.Drawing.Size(128, 20);
            this.lstCaption.TabIndex = 14;
            this.lstCaption.Text = "标题";
            this.lstCaption.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // associateToolBarPanel
            // 
            this.associateToolBarPanel.Angle = 90F;
            this.associateToolBarPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(221)))), ((int)(((byte)(239)))));
            this.associateToolBarPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("associateToolBarPanel.BackgroundImage")));
            this.associateToolBarPanel.Controls.Add(this.associateToolBar);
            this.associateToolBarPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.associateToolBarPanel.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(221)))), ((int)(((byte)(239)))));
            this.associateToolBarPanel.Location = new System.Drawing.Point(128, 0);
            this.associateToolBarPanel.Name = "associateToolBarPanel";
            this.associateToolBarPanel.Size = new System.Drawing.Size(112, 24);
            this.associateToolBarPanel.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(221)))), ((int)(((byte)(239)))));
            this.associateToolBarPanel.TabIndex = 13;
            this.associateToolBarPanel.TopStartColor = System.Drawing.Color.Empty;
            // 
            // associateToolBar
            // 
            this.associateToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.associateToolBar.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.associateToolBar.BottomBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(201)))), ((int)(((byte)(249)))));
            this.associateToolBar.BottomBorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.associateToolBar.ButtonSize = new System.Drawing.Size(31, 20);
            this.associateToolBar.Divider = false;
            this.associateToolBar.DropDownArrows = true;
            this.associateToolBar.ImageList = this.imageList1;
            this.associateToolBar.Location = new System.Drawing.Point(0, 0);
            this.associateToolBar.Name = "associateToolBar";
            this.associateToolBar.OutButtonClickEvent = false;
            this.associateToolBar.ShowToolTips = true;
            this.associateToolBar.Size = new System.Drawing.Size(112, 24);
            this.associateToolBar.TabIndex = 0;
            this.associateToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.AssociateButtonClick);
            // 
            // lstSplitter
            // 
            this.lstSplitter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(221)))), ((int)(((byte)(239)))));
            this.lstSplitter.Location = new System.Drawing.Point(128, 24);
            this.lstSplitter.Name = "lstSplitter";
            this.lstSplitter.Size = new System.Drawing.Size(3, 152);
            this.lstSplitter.TabIndex = 20;
            this.lstSplitter.TabStop = false;
            this.lstSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.lstSplitter_SplitterMoved);
            // 
            // dgAssociate
            // 
            this.dgAssociate.AppendRowBackColor = System.Drawing.Color.Yellow;
            this.dgAssociate.BackgroundColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.dgAssociate.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgAssociate.CaptionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(221)))), ((int)(((byte)(239)))));
            this.dgAssociate.CaptionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.dgAssociate.Checked = false;
            this.dgAssociate.DataID = null;
            this.dgAssociate.DataMember = "";
            this.dgAssociate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgAssociate.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgAssociate.Location = new System.Drawing.Point(131, 24);
            this.dgAssociate.Name = "dgAssociate";
            this.dgAssociate.Size = new System.Drawing.Size(109, 152);
            this.dgAssociate.TabIndex = 21;
            this.dgAssociate.TotalCpCount = 0;
            // 
            // btnDropDown
            // 
            this.btnDropDown.BackColor = System.Drawing.Color.Transparent;
            this.btnDropDown.ContextMenu = this.contextMenu1;
            this.btnDropDown.Image = ((System.Drawing.Image)(resources.GetObject("btnDropDown.Image")));
            this.btnDropDown.ImageAttribute = null;
            this.btnDropDown.Location = new System.Drawing.Point(135, 96);
            this.btnDropDown.Name = "btnDropDown";
            this.btnDropDown.Size = new System.Drawing.Size(12, 23);
            this.btnDropDown.TabIndex = 22;
            this.btnDropDown.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnDropDown.ToolTipText = null;
            this.btnDropDown.TransparentImg = true;
            this.btnDropDown.Visible = false;
            this.btnDropDown.Click += new System.EventHandler(this.btnDropDown_Click);
            // 
            // QueryListDetail
            // 
            this.Controls.Add(this.btnDropDown);
            this.Controls.Add(this.dgAssociate);
            this.Controls.Add(this.lstSplitter);
            this.Controls.Add(this.associateToolBarPanel);
            this.Controls.Add(this.leftPanel);
            this.Name = "QueryListDetail";
            this.Size = new System.Drawing.Size(240, 176);
            this.leftPanel.ResumeLayout(false);
            this.associateToolBarPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgAssociate)).EndInit();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Creates Add/Edit/Delete only when the toolbar is empty, so repeated calls add no
        /// duplicates. Of their tags, only DELETE is acted on by AssociateButtonClick.
        /// </summary>
        private void CreateAssociateToolBarButtons()
        {
            if (this.associateToolBar.Buttons.Count == 0)
            {
                this.btnNew1 = new ToolBarButton();
                this.btnEdit1 = new ToolBarButton();
                this.btnDelete1 = new ToolBarButton();
                this.btnNew1.Tag = "ADD";
                this.btnNew1.Text = "添加";
                this.btnEdit1.Tag = "EDIT";
                this.btnEdit1.Text = "修改";
                this.btnDelete1.Tag = "DELETE";
                this.btnDelete1.Text = "删除";
                this.associateToolBar.Buttons.AddRange(new ToolBarButton[]
				{
					this.btnNew1,
					this.btnEdit1,
					this.btnDelete1
				});
			}
		}
		/// <summary>
		/// Walks the sheet toolbar buttons in order. At the first one whose right edge passes the
		/// splitter's Left, that button and every later one are hidden and mirrored into
		/// contextMenu1: a blank tag becomes a separator, any other tag becomes an item whose ID is
		/// the tag. Example: splitter at 128 and right edges 40, 80, 130, 170 give two hidden
		/// buttons and two menu items.
		/// </summary>
		private void ArrangeButtons()
		{
			int right = this.lstSplitter.Left;
			System.Drawing.Rectangle rect = this.lstSheet.ToolBar.ToolBarButtonsCleint;
			this.contextMenu1.MenuItems.Clear();
			for (int i = 0; i < this.lstSheet.ToolBar.Buttons.Count; i++)
			{
				ToolBarButton button = this.lstSheet.ToolBar.Buttons[i];
				// Buttons hidden by an earlier call reappear here once the splitter has moved
				// right far enough.
				button.Visible = true;
				if (button.Rectangle.Right > right)
				{
					for (int j = i; j < this.lstSheet.ToolBar.Buttons.Count; j++)
					{
						button = this.lstSheet.ToolBar.Buttons[j];
						button.Visible = false;
						if (button.Tag == null || button.Tag.ToString().Trim() == "")
						{
							SymMenutItem item = new SymMenutItem("-");
							this.contextMenu1.MenuItems.Add(item);
						}
						else
						{
							SymMenutItem item2 = new SymMenutItem(button.Text);
							item2.ID = button.Tag.ToString();
							item2.Click += new EventHandler(this.ContextMenuClick);
							this.contextMenu1.MenuItems.Add(item2);
						}
					}
					break;
				}
			}
			if (this.contextMenu1.MenuItems.Count > 0)
			{
				// The drop-down button is moved into the toolbar's container, pinned to its right
				// edge at the top, and raised above the buttons it covers.
				Panel container = this.Sheet.ToolBar.Parent as Panel;
				container.Controls.Add(this.btnDropDown);
				this.btnDropDown.Left = container.Width - this.btnDropDown.Width;
				this.btnDropDown.Top = 0;
				this.btnDropDown.BringToFront();
				this.btnDropDown.Visible = true;
			}
			else
			{
				this.btnDropDown.Visible = false;
			}
		}
		/// <summary>
		/// Sets the left panel's width from the sheet toolbar's button area and the space left
		/// after it. With Width 240 and a button area whose Right is 200 and Width 190, spaceWidth
		/// is 40 (&gt;10), so the panel becomes 195. For 6–10 the panel matches the area, and for
		/// 1–5 it is 5 narrower. When spaceWidth is 0 or less, nothing changes and the overflow
		/// menu is kept.
		/// </summary>
		private void InvalidateWidth()
		{
			System.Drawing.Rectangle rect = this.lstSheet.ToolBar.ToolBarButtonsCleint;
			int spaceWidth = base.Width - rect.Right;
			if (spaceWidth > 10)
			{
				this.leftPanel.Width = rect.Width + 5;
				this.contextMenu1.MenuItems.Clear();
				this.btnDropDown.Visible = false;
			}
			else
			{
				if (spaceWidth > 5)
				{
					this.leftPanel.Width = rect.Width;
					this.contextMenu1.MenuItems.Clear();
					this.btnDropDown.Visible = false;
				}
				else
				{
					if (spaceWidth > 0)
					{
						this.leftPanel.Width = rect.Width - 5;
						this.contextMenu1.MenuItems.Clear();
						this.btnDropDown.Visible = false;
					}
				}
			}
		}
		/// <summary>
		/// Runs only on the first call: builds the grid toolbar buttons, builds the sheet for
		/// m_queryTable, then loads the starting list and grid. QueryTable and AssociateReference
		/// must already be set.
		/// </summary>
		public virtual void ShowSheet()
		{
			if (!this.m_inited)
			{
				this.CreateAssociateToolBarButtons();
				this.lstSheet.ShowSheet(this.m_queryTable);
				this.LoadListData();
				this.m_inited = true;
			}
		}
		/// <summary>
		/// Reloads the list through DataGet.Load. When bCondition is true, the sheet's fields
		/// supply both objCond and strWhere; otherwise null and "" are passed. Errors are shown
		/// through the sheet and are not rethrown, and the flag is cleared in finally whatever the
		/// outcome.
		/// </summary>
		public virtual void QueryData(bool bCondition)
		{
            if (!this.m_inited)
            {
                this.lstSheet.ShowSheet(this.m_queryTable);
                this.m_inited = true;
            }
            try
            {
                this.m_freezeFill = true;
				string strWhere = "";
				object objCond = null;
                // Example: QueryViewEnum equal to 0 queries QueryTable directly; any other
                // non-empty value queries the view.
                object dataId = (m_queryViewEnum == null || m_queryViewEnum.Equals("") || m_queryViewEnum.Equals(0)) ? m_queryTable : m_queryViewEnum;
				if (bCondition)
				{
					objCond = this.lstSheet.CollectCondition(ref strWhere);
				}
				this.lstBox.DataSource = DataGet.Load(dataId, objCond, strWhere);
				objCond = null;
            }
            catch (Exception ex)
            {
                this.lstSheet.OutPutDataOperateExcetion(ex);
            }
			finally
			{
			    this.m_freezeFill = false;
			}
		}
		/// <summary>
		/// Fills the list with rows whose key matches idValue, where null becomes "". When a view
		/// is set, the id sent is the pair [view, dataID] rather than dataID alone.
		/// </summary>
		public virtual void QueryData(object dataID, object idValue)
		{
			if (idValue == null)
			{
				idValue = "";
			}
			BussinessBase bus = null;
			BussinessObject objBusObj = null;
			try
			{
				this.m_freezeFill = true;
				if (!this.m_inited)
				{
					this.lstSheet.ShowSheet(this.m_queryTable);
					this.m_inited = true;
				}
				object objID = (this.m_queryViewEnum == null || this.m_queryViewEnum.Equals("") || this.m_queryViewEnum.Equals(0)) ? dataID : new object[]
				{
					this.m_queryViewEnum,
					dataID
				};
				objBusObj = (new AppBusObjectClass() as BussinessObject);
				bus = objBusObj.NewObj(0);
				this.lstBox.DataSource = (bus.LoadDataByValue(ref CDataTable.NewObj.Table, objID, idValue, "") as DataTable);
			}
			catch (Exception ex)
			{
				this.lstSheet.OutPutDataOperateExcetion(ex);
			}
			finally
			{
				bus = null;
				objBusObj = null;
				this.m_freezeFill = false;
			}
		}
		/// <summary>
		/// Rebinds the grid to the rows whose AssociateReference matches the selected item's ID,
		/// then reapplies the grid style. With no selection the grid is left as it is, and
		/// exceptions propagate to the caller.
		/// </summary>
		public virtual void QueryAssociateData()
		{
			if (this.lstBox.SelectedItem == null)
			{
				return;
			}
			DataTable dtSub = null;
			BussinessBase bus = null;
			BussinessObject objBusObj = null;
			try
			{
				NoteItem item = this.lstBox.SelectedItem as NoteItem;
				objBusObj = (new AppBusObjectClass() as BussinessObject);
				bus = objBusObj.NewObj(0);
				dtSub = (bus.LoadDataByValue(ref CDataTable.NewObj.Table, this.m_associateReference, item.ID, "") as DataTable);
				this.dgAssociate.DataSource = dtSub;
				this.dgAssociate.SetDataGridStyle();
			}
			finally
			{
				if (dtSub != null)
				{
					dtSub.Dispose();
					dtSub = null;
				}
				bus = null;
				objBusObj = null;
			}
		}
		/// <summary>
		/// In multi-delete mode every selected item is deleted; otherwise only the current one is.
		/// Confirmation, when enabled, is asked once. Each item is deleted from m_queryTable,
		/// announced, committed and removed from the list. Any failure rolls back the open
		/// transaction and is reported through the sheet.
		/// </summary>
		public virtual void DeleteSelectedQueryData()
		{
			if (this.lstBox.SelectedIndex == -1)
			{
				return;
			}
			BussinessBase bus = null;
			BussinessObject objBusObj = null;
            try
            {
                if (ProjectInfo.AllowDataGridMultiDelete)
                {
                    ArrayList items = this.lstBox.SelectedItems;
                    if (items.Count == 0)
                    {
                        return;
                    }
                    if (ProjectInfo.AlertBeforeDelete)
                    {
                        if (MessageBox.Show("你要删除选中的数据吗？", "提示！", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                        {
                            return;
                        }
                    }
                    objBusObj = (new AppBusObjectClass() as BussinessObject);
                    bus = objBusObj.NewObj(0);
                    // Each item is committed on its own, so a failure on the third of five items
                    // leaves the first two deleted and removed.
                    foreach (NoteItem item in items)
                    {
                        bus.Base.BeginTrans();
                        bus.Delete(m_queryTable, item.ID);
                        this.OnQueryDataDeleted(item.ID);
                        bus.Base.EndTrans();
                        this.lstBox.Remove(item.ID);
                    }
                }
                else
                {
                    if (this.lstBox.SelectedIndex != -1)
                    {
                        if (ProjectInfo.AlertBeforeDelete)
                        {
                            if (MessageBox.Show("你要删除选中的数据吗？", "提示！", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                            {
                                return;
                            }
                        }
                        NoteItem curItem = this.lstBox.SelectedItem as NoteItem;
                        objBusObj = (new AppBusObjectClass() as BussinessObject);
                        bus = objBusObj.NewObj(0);
                        bus.Base.BeginTrans();
                        bus.Delete(m_queryTable, curItem.ID);
                        this.OnQueryDataDeleted(curItem.ID);
                        bus.Base.EndTrans();
                        this.lstBox.Remove(curItem.ID);
                    }
                }
            }
            catch (Exception ex)
            {
                if (bus != null)
                {
                    bus.Base.RollBack();
                }
                this.lstSheet.OutPutDataOperateExcetion(ex);
            }
            finally
            {
                if (bus != null)
                {
                    bus.Dispose();
                    bus = null;
                }
                objBusObj = null;
            }
        }
		/// <summary>
		/// Works like the list delete but on grid rows in m_associateTable. Multi mode reads ids
		/// from the table's primary key, so it needs exactly one key column. Unlike the list
		/// delete, errors are rethrown after rollback.
		/// </summary>
		public virtual void DeleteSelectedAssociateData()
		{
			BussinessBase bus = null;
			BussinessObject objBusObj = null;
			try
			{
				if (ProjectInfo.AllowDataGridMultiDelete)
				{
					DataRow[] rows = this.dgAssociate.SelectedRows;
					// A null selection means nothing is deleted and no prompt is shown.
					if (rows == null)
					{
						return;
					}
					if (ProjectInfo.AlertBeforeDelete)
					{
						if (MessageBox.Show("你要删除选中的数据吗？", "提示！", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
						{
							return;
						}
					}
					System.Data.DataTable dt = this.dgAssociate.Table;
					if (dt.PrimaryKey.Length != 1)
					{
						throw new Exception("数据源中未定义行标识或行标识不唯一！");
					}
					objBusObj = (new AppBusObjectClass() as BussinessObject);
					bus = objBusObj.NewObj(0);
					string pkCol = dt.PrimaryKey[0].ColumnName;
					DataRow[] array = rows;
					for (int i = 0; i < array.Length; i++)
					{
						DataRow dr = array[i];
						object id = dr[pkCol];
						bus.Base.BeginTrans();
						bus.Delete(this.m_associateTable, id);
						this.OnAssociateDataDeleted(id);
						bus.Base.EndTrans();
						this.dgAssociate.Remove(id);
					}
				}
				else
				{
					// Single mode acts only when the grid's current row is selected, and takes its
					// id from RowID.
					if (this.dgAssociate.IsSelected(this.dgAssociate.CurrentRowIndex))
					{
						if (ProjectInfo.AlertBeforeDelete)
						{
							if (MessageBox.Show("你要删除选中的数据吗？", "提示！", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
							{
								return;
							}
						}
						object rowId = this.dgAssociate.RowID;
						objBusObj = (new AppBusObjectClass() as BussinessObject);
						bus = objBusObj.NewObj(0);
						bus.Base.BeginTrans();
						bus.Delete(this.m_associateTable, rowId);
						this.OnAssociateDataDeleted(rowId);
						bus.Base.EndTrans();
						this.dgAssociate.Remove(rowId);
					}
				}
			}
			catch
			{
				if (bus != null)
				{
					bus.Base.RollBack();
				}
				throw;
			}
			finally
			{
				if (bus != null)
				{
					bus.Dispose();
					bus = null;
				}
				objBusObj = null;
			}
		}
		/// <summary>
		/// The grid toolbar borrows the sheet toolbar's images, replacing the 1×1 placeholder list
		/// set by the designer code.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.associateToolBar.ImageList = this.lstSheet.ToolBar.ImageList;
		}
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// InvalidateWidth runs before ArrangeButtons because it sets the left panel's width,
			// which moves the splitter position that ArrangeButtons compares against.
			if (base.Visible && this.m_state == 0)
			{
				this.m_state = -1;
				this.InvalidateWidth();
				this.ArrangeButtons();
			}
		}
		/// <summary>
		/// Only the left panel's width is recomputed here; the overflow menu is rebuilt on the
		/// first show and when the splitter moves.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.InvalidateWidth();
		}
		/// <summary>
		/// Delete removes list items or grid rows only when that control both has focus and is the
		/// message's target, and returns true to consume the key. Every other case falls through to
		/// the default handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			Keys key = keyData;
			switch (key)
			{
			case Keys.Delete:
				{
					if (this.lstBox.Focused)
					{
						Control c = Control.FromHandle(msg.HWnd);
						if (this.lstBox.Equals(c))
						{
							this.DeleteSelectedQueryData();
							return true;
						}
					}
					if (this.dgAssociate.Focused)
					{
						Control c2 = Control.FromHandle(msg.HWnd);
						if (this.dgAssociate.Equals(c2))
						{
							this.DeleteSelectedAssociateData();
							return true;
						}
					}
					return base.ProcessCmdKey(ref msg, keyData);
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
		/// <summary>
		/// The list receives either full data or the bare schema of m_queryTable. The grid is
		/// queried with the key "-1", so it is bound and styled before any item is selected.
		/// </summary>
		protected virtual void LoadListData()
		{
			DataTable dt = null;
			BussinessBase bus = null;
			BussinessObject objBusObj = null;
			try
			{
				objBusObj = (new AppBusObjectClass() as BussinessObject);
				bus = objBusObj.NewObj(0);
				if (this.m_initListData)
				{
					object missing = Type.Missing;
					dt = (bus.LoadData(ref CDataTable.NewObj.Table, this.m_queryTable, ref missing, "") as DataTable);
				}
				else
				{
					dt = (bus.LoadSchema(ref CDataTable.NewObj.Table, this.m_queryTable) as DataTable);
				}
				this.lstBox.DataSource = dt;
				dt = (bus.LoadDataByValue(ref CDataTable.NewObj.Table, this.m_associateReference, "-1", "") as DataTable);
				this.dgAssociate.DataSource = dt;
				this.dgAssociate.SetDataGridStyle();
			}
			finally
			{
				dt = null;
				bus = null;
				objBusObj = null;
			}
		}
		/// <summary>
		/// With no selection the sheet is cleared. With the sheet expanded and in edit mode, the
		/// item's DataRow tag fills it; without one, the fields named by the list's ValueMember,
		/// TitleMember and TextMember get the item's ID, Title and Body, and fields the sheet lacks
		/// are skipped.
		/// </summary>
		protected virtual void FillSelectItem()
		{
			if (this.lstBox.SelectedIndex == -1)
			{
				this.lstSheet.Clear();
				return;
			}
			if (!this.lstSheet.MinState && this.lstSheet.IsEditMode)
			{
				NoteItem item = this.lstBox.SelectedItem as NoteItem;
				if (item.Tag is DataRow)
				{
					DataRow row = (DataRow)item.Tag;
					this.lstSheet.FillData(row);
				}
				else
				{
					BottomBorderRoot root = this.lstSheet[this.lstBox.ValueMember];
					if (root != null)
					{
						root.Value = item.ID;
						root.Text = item.ID;
					}
					root = this.lstSheet[this.lstBox.TitleMember];
					if (root != null)
					{
						root.Value = item.Title;
						root.Text = item.Title;
					}
					root = this.lstSheet[this.lstBox.TextMember];
					if (root != null)
					{
						root.Value = item.Body;
						root.Text = item.Body;
					}
				}
			}
		}
		protected virtual void OnQueryDataDeleted(object idValue)
		{
			if (this.QueryDataDeleted != null)
			{
				this.QueryDataDeleted(this, new DataChangedArgs(this.m_queryTable, DataChangedType.DELETE, idValue));
			}
		}
		protected virtual void OnAssociateDataDeleted(object idValue)
		{
			if (this.AssociateDataDeleted != null)
			{
				this.AssociateDataDeleted(this, new DataChangedArgs(this.m_associateTable, DataChangedType.DELETE, idValue));
			}
		}
		/// <summary>
		/// Dispatches by button tag: SAVE, QUERY and REFERESH rerun the conditional query, DELETE
		/// removes the list selection, CANCEL closes the hosting form if there is one, and CLEAR
		/// empties the sheet. Any other tag is ignored.
		/// </summary>
		protected virtual void OnToolBarButtonClick(ToolBarButtonClickEventArgs e)
		{
			switch (e.Button.Tag.ToString())
			{
			case "SAVE":
			case "QUERY":
			case "REFERESH":
				this.QueryData(true);
				break;
			case "DELETE":
				this.DeleteSelectedQueryData();
				break;
			case "CANCEL":
				if (this.FindForm() != null)
				{
					this.FindForm().Close();
				}
				break;
			case "CLEAR":
				this.lstSheet.Clear();
				break;
			}
		}
		/// <summary>
		/// Forwards an overflow-menu choice to the matching sheet toolbar button by ID. HIDE and
		/// SHOW swap the item's ID and caption so the next click sends the opposite command.
		/// </summary>
		private void ContextMenuClick(object sender, EventArgs e)
		{
			SymMenutItem item = sender as SymMenutItem;
			this.Sheet.ToolBar.SelectButton(item.ID);
			switch (item.ID)
			{
			case "HIDE":
				item.ID = "SHOW";
				item.Text = "显示填写栏";
				break;
			case "SHOW":
				item.ID = "HIDE";
				item.Text = "隐藏填写栏";
				break;
			}
		}
		/// <summary>
		/// Clicks are handled here only while the sheet toolbar's OutButtonClickEvent is false.
		/// </summary>
		private void lstSheet_ToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (!this.lstSheet.ToolBar.OutButtonClickEvent)
			{
				this.OnToolBarButtonClick(e);
			}
		}
		/// <summary>
		/// In query mode, each changed field reruns the list query. ItemEffect and ItemClearEffect
		/// build the condition around the changed field e.ID, ItemsEffect uses every field, and any
		/// other action returns without querying.
		/// </summary>
		private void lstSheet_ItemValueChanged(object sender, BottomBorderRoot e)
		{
			if (this.lstSheet.SheetMode == SheetMode.Query)
			{
                try
                {
                    this.m_freezeFill = true;
                    string strWhere = "";
                    object objCond = null;
                    switch (this.lstSheet.QueryAction)
                    {
                        case QueryAction.ItemEffect:
                            objCond = this.lstSheet.CollectCondition(ref strWhere, e.ID);
                            break;
                        case QueryAction.ItemClearEffect:
                            objCond = this.lstSheet.CollectCondition(ref strWhere, e.ID);
                            break;
                        case QueryAction.ItemsEffect:
                            objCond = this.lstSheet.CollectCondition(ref strWhere);
                            break;
                        default:
                            return;
                    }
                    if (!m_inited)
                    {
                        this.lstSheet.ShowSheet(this.m_queryTable);
                        this.m_inited = true;
                    }
                    object dataId = (m_queryViewEnum == null || m_queryViewEnum.Equals("") || m_queryViewEnum.Equals(0)) ? m_queryTable : m_queryViewEnum;
                    this.lstBox.DataSource = DataGet.Load(dataId, objCond, strWhere);
                    objCond = null;
                }
                catch (Exception ex)
                {
                    this.lstSheet.OutPutDataOperateExcetion(ex);
                }
                finally
                {
                    this.m_freezeFill = false;
                }
			}
		}
		private void btnDropDown_Click(object sender, EventArgs e)
		{
			// The button's Top is 0, so Bottom equals its height (23); the menu therefore opens
			// just below the button.
			Point pt = new Point(0, this.btnDropDown.Bottom);
			this.contextMenu1.Show(this.btnDropDown, pt);
		}
		private void lstBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Skipped during rebinding; otherwise the sheet is filled before the grid is reloaded
			// for the new item.
			if (!this.m_freezeFill)
			{
				this.FillSelectItem();
				this.QueryAssociateData();
			}
		}
		private void lstSplitter_SplitterMoved(object sender, SplitterEventArgs e)
		{
			// Moving the splitter changes how many sheet buttons fit, so the overflow menu is
			// rebuilt.
			this.ArrangeButtons();
		}
		private void AssociateButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Only DELETE does anything here; ADD and EDIT have no handler in this control.
			if (e.Button.Tag != null)
			{
				if (e.Button.Tag.ToString() == "DELETE")
				{
					this.DeleteSelectedAssociateData();
				}
			}
		}
		#region IQueryView 成员

		object IQueryView.SelectedItem
		{
			get 
			{ 
				return this.lstBox.SelectedItem;
			}
		}

		/// <summary>
		/// The list exposes no currency manager, so callers always receive null.
		/// </summary>
		CurrencyManager IQueryView.CurrencyManager
		{
			get 
			{
				return null;
			}
		}

		#endregion

		#region IAssociationView 成员

		string IAssociationView.Text
		{
			get{return this.dgAssociate.CaptionText;}
			set{this.dgAssociate.CaptionText=value;}
		}

		/// <summary>
		/// Returns the grid's current row, not the list item.
		/// </summary>
		DataRow IAssociationView.SelectedItem
		{
			get{return this.dgAssociate.CurrentRow;}
		}

		CurrencyManager IAssociationView.CurrencyManager
		{
			get{return this.dgAssociate.CurrencyManager;}
		}

		#endregion

		#region IFereshData 成员

		/// <summary>
		/// Called by the sheet through FereshDataObject. When e.ID matches QueryTable, deleted ids
		/// leave the list and changed rows, loaded through the view-or-table id, are appended. When
		/// it matches AssociateTable, the grid is updated the same way. If both tables share one
		/// id, only the list is updated; if neither matches, nothing happens.
		/// </summary>
		public void Feresh(object sender, IFereshArgs e)
		{
			int id = (int)e.ID;
			//queryTable
			if (id == (int)this.QueryTable)
			{
				object viewEnum = (this.m_queryViewEnum == null || this.m_queryViewEnum.Equals("") || this.m_queryViewEnum.Equals(0)) ? this.m_queryTable : m_queryViewEnum;
				this.lstBox.Remove(e.Deleted);
				this.lstBox.Append(e.LoadChangedData(viewEnum));
				return;
			}
			//associateTable
			if (id == (int)this.AssociateTable)
			{
				this.dgAssociate.Remove(e.Deleted);
				this.dgAssociate.Append(e.LoadChangedData(this.AssociateTable));
			}
		}
		#endregion
	}
}
