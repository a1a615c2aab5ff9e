/*
 * Builds a tabbed group editor. EditGroupSheet holds a fixed first tab with the core item sheet,
 * and each SubSheetPage added after it holds a sub-sheet and a grid of rows linked to the current
 * item. Pages are built lazily: Init only records settings, the sheet and grid are created the
 * first time the tab is selected, and the group then raises SubSheetPageCreated. Each page listens
 * to the item sheet's identity and text changes and copies them into one disabled control on its
 * sub-sheet. That control's value becomes the sub-sheet's ParentID and is the key used to reload
 * the grid after save or delete.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using EVDEFEN.Project.BaseControl;
using EVDEFEN.BaseControl;
using TSchema;
using EVDEFEN.Data;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// SheetPage 的摘要说明。
	/// </summary>
	public class SubSheetPage : System.Windows.Forms.TabPage
	{
		private System.ComponentModel.Container components = null;
    
		/// <summary>
		/// Set once ShowSheet has built the controls; OnSizeChanged checks it so layout code never
		/// touches mSheet or mDataGrid before they exist.
		/// </summary>
		private bool m_inited = false;
		private string m_pageCode = "";
		private string m_gridText = "";
		private object m_pageTable = null;
		/// <summary>
		/// Source passed to DataGet.LoadByValue together with the item identity to fill the grid.
		/// </summary>
		private object m_pageDataGridTable = null;
		private PageType m_type = PageType.Sheet;

		/// <summary>
		/// Sub-sheet control that mirrors the item identity; it stays null until
		/// mSheet_AfterCreateControl picks one, and the item-change handlers do nothing while it is
		/// null.
		/// </summary>
		private BottomBorderRoot mPageCodeEdit = null;
		private EditSheet mSheet = null;
		private EditGroupSheet mGroup = null;
		private CpDataGrid mDataGrid = null;
		/// <summary>
		/// Extra handler taken from SubPageInfo; BindSheetEvent attaches it to the sheet once and
		/// then clears it.
		/// </summary>
		private CreateControlHandler m_afterCreateControl = null;

		/// <summary>
		/// Kept private so pages are only made through the constructor that binds them to a group.
		/// </summary>
		private SubSheetPage()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}
		public SubSheetPage(EditGroupSheet eGroup):base()
		{
			//
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
			
			// Binds the page to the group's item sheet; the cast requires ItemSheet to be a
			// CoreEditSheet, which EditGroupSheet's InitializeComponent creates.
			eGroup.ItemSheet.IDValueChanged +=new System.EventHandler(ItemPageIDValueChange);
			((CoreEditSheet)eGroup.ItemSheet).WTextChanged +=new BottomBorderEventHandler(ItemPageWTextChanged);
			mGroup = eGroup;
			// The count is read before the page is added, so the first extra page beside the item
			// tab gets "ITEM1", the next "ITEM2".
			Tag = "ITEM" + eGroup.GroupTab.TabCount.ToString();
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
    
		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		#region 自定义参数
		public string PageCode
		{
			set{m_pageCode = value;}
			get{return m_pageCode;}
		}
		public object PageTable
		{
			set{m_pageTable = value;}
			get{return m_pageTable;}
		}
		public object PageAssociation
		{
			set{m_pageDataGridTable = value;}
			get{return m_pageDataGridTable;}
		}
		public PageType PageType
		{
			set{m_type = value;}
			get{return m_type;}
		}

		public EditSheet PageSheet
		{
			get{return mSheet;}
		}
		public CpDataGrid DataGrid
		{
			get{return mDataGrid;}
		}
		#endregion

		#region 创建表单
		/// <summary>
		/// Builds the standard sheet docked to the top, 24 pixels high, with its buttons supplied
		/// by mSheet_CreateToolBarButtons; child index 0 puts it at the front of the page.
		/// </summary>
		private void CreateEditSheet()
		{
            mSheet = new EditSheet();
			this.mSheet.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.mSheet.BottomMargin = 16;
			this.mSheet.DataIdenty = null;
			this.mSheet.DataStr = "";
			this.mSheet.Dock = System.Windows.Forms.DockStyle.Top;
			this.mSheet.GradientSheet = true;
			this.mSheet.GradientToolBar = true;
			this.mSheet.HorEntityControlSpace = 10;
			this.mSheet.InputVarable = "";
			this.mSheet.IsEditMode = true;
			this.mSheet.IsNewData = true;
			this.mSheet.LeftMargin = 20;
			this.mSheet.Location = new System.Drawing.Point(0, 0);
			this.mSheet.MinState = true;
			this.mSheet.Name = "mSheet";
			this.mSheet.OutButtonClickEvent = false;
			this.mSheet.PageIndex = 0;
			this.mSheet.ParentID = "";
			this.mSheet.RightMargin = 20;
			this.mSheet.ShadowVisible = true;
			this.mSheet.SheetBorderColor = System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(51)), ((System.Byte)(100)));
			this.mSheet.SheetColorAngle = 90F;
			this.mSheet.SheetEndColor = System.Drawing.Color.FromArgb(((System.Byte)(242)), ((System.Byte)(249)), ((System.Byte)(255)));
			this.mSheet.SheetStartColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.mSheet.Size = new System.Drawing.Size(760, 24);
			this.mSheet.TabIndex = 4;
			this.mSheet.ToolBarColorAngle = 90F;
			this.mSheet.ToolBarEndColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.mSheet.ToolBarStartColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.mSheet.TopMargin = 20;
			this.mSheet.VerControlSpace = 5;

			this.Name = "SheetPage";
			#region event
			mSheet.CreateToolBarButtons +=new CreateButtonsHandler(mSheet_CreateToolBarButtons);
			#endregion

			this.Controls.Add(mSheet);
			this.Controls.SetChildIndex(mSheet,0);
		}
        /// <summary>
        /// Same set-up as CreateEditSheet but creates a RichQueryEdit with no border colour and a
        /// flat background.
        /// </summary>
        private void CreateRichEditSheet()
        {
            mSheet = new RichQueryEdit();
            this.mSheet.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.mSheet.BottomMargin = 16;
            this.mSheet.DataIdenty = null;
            this.mSheet.DataStr = "";
            this.mSheet.Dock = System.Windows.Forms.DockStyle.Top;
            this.mSheet.GradientSheet = true;
            this.mSheet.GradientToolBar = true;
            this.mSheet.HorEntityControlSpace = 10;
            this.mSheet.InputVarable = "";
            this.mSheet.IsEditMode = true;
            this.mSheet.IsNewData = true;
            this.mSheet.LeftMargin = 20;
            this.mSheet.Location = new System.Drawing.Point(0, 0);
            this.mSheet.MinState = true;
            this.mSheet.Name = "mSheet";
            this.mSheet.OutButtonClickEvent = false;
            this.mSheet.PageIndex = 0;
            this.mSheet.ParentID = "";
            this.mSheet.RightMargin = 20;
            this.mSheet.ShadowVisible = true;
            this.mSheet.SheetBorderColor = System.Drawing.Color.Empty;
            this.mSheet.SheetColorAngle = 90F;
            this.mSheet.SheetEndColor = System.Drawing.Color.FromArgb(((System.Byte)(242)), ((System.Byte)(249)), ((System.Byte)(255)));
            this.mSheet.SheetStartColor = System.Drawing.Color.FromArgb(((System.Byte)(242)), ((System.Byte)(249)), ((System.Byte)(255)));
            this.mSheet.Size = new System.Drawing.Size(760, 24);
            this.mSheet.TabIndex = 4;
            this.mSheet.ToolBarColorAngle = 90F;
            this.mSheet.ToolBarEndColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.mSheet.ToolBarStartColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.mSheet.TopMargin = 20;
            this.mSheet.VerControlSpace = 5;

            this.Name = "SheetPage";
            #region event
            mSheet.CreateToolBarButtons += new CreateButtonsHandler(mSheet_CreateToolBarButtons);
            #endregion

            this.Controls.Add(mSheet);
            this.Controls.SetChildIndex(mSheet, 0);
        }
        /// <summary>
        /// The grid starts at y = 24, just under the 24-pixel sheet, and is anchored left, right
        /// and top; BeginInit and EndInit let it defer work while its properties are set.
        /// </summary>
        private void CreateSheetGrid()
        {
            mDataGrid = new CpDataGrid();
            ((System.ComponentModel.ISupportInitialize)(this.mDataGrid)).BeginInit();

            this.mDataGrid.AllowDelete = true;
            this.mDataGrid.AllowSelect = true;
            this.mDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) | System.Windows.Forms.AnchorStyles.Top);
            this.mDataGrid.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(242)), ((System.Byte)(249)), ((System.Byte)(255)));
            this.mDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mDataGrid.CanPrint = true;
            this.mDataGrid.CaptionVisible = false;
            this.mDataGrid.CheckBox = false;
            this.mDataGrid.Checked = false;
            this.mDataGrid.DataID = null;
            this.mDataGrid.DataMember = "";
            this.mDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.mDataGrid.Location = new System.Drawing.Point(0, 24);
            this.mDataGrid.Name = "mDataGrid";
            this.mDataGrid.Size = new System.Drawing.Size(760, 344);
            this.mDataGrid.TabIndex = 3;
            this.mDataGrid.TotalCpCount = 0;

            #region event
            mDataGrid.DoubleClick +=new EventHandler(mDataGrid_DoubleClick);
            #endregion

            this.Controls.Add(mDataGrid);
            this.Controls.SetChildIndex(mDataGrid,1);

            ((System.ComponentModel.ISupportInitialize)(this.mDataGrid)).EndInit();
        }
        /// <summary>
        /// Handlers are bound before the sheet is shown, so the AfterCreateControl handlers see
        /// every control it creates. Sheet pages stack the grid under the sheet at page width,
        /// while RichSheet pages dock the grid to fill the page and bring it to the front.
        /// </summary>
        private void CreatePage()
        {
            SuspendLayout();

            switch (m_type)
            {
                case PageType.Sheet:
                    CreateEditSheet();
                    BindSheetEvent();
                    CreateSheetGrid();
                    mSheet.Width = this.Width;
                    mDataGrid.Width = this.Width;
                    mDataGrid.SendToBack();
                    break;
                case PageType.RichSheet:
                    CreateRichEditSheet();
                    BindSheetEvent();
                    CreateSheetGrid();
                    mDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
                    mDataGrid.BringToFront();
                    break;
            }
            // Applied after the switch because both branches create the grid.
            mDataGrid.CaptionText = m_gridText;

            ResumeLayout(false);

            //向上通知控件
            mGroup.OnSubSheetPageCreated(this);
        }
        /// <summary>
        /// The page's own AfterCreateControl handler is added first, so the extra handler from
        /// SubPageInfo runs after mPageCodeEdit has been chosen; clearing the field keeps a later
        /// call from attaching it twice.
        /// </summary>
        private void BindSheetEvent()
        {
            mSheet.ToolBarButtonClickDown +=new ToolBarButtonClickEventHandler(mSheet_ToolBarButtonClickDown);
            mSheet.ToolBarButtonClick +=new ToolBarButtonClickEventHandler(mSheet_ToolBarButtonClick);
            mSheet.BeforShow +=new BeforeShowHandler(mSheet_BeforShow);
            mSheet.AfterCreateControl +=new CreateControlHandler(mSheet_AfterCreateControl);

            if (m_afterCreateControl != null)
            {
                mSheet.AfterCreateControl += m_afterCreateControl.Invoke;
                m_afterCreateControl = null;
            }
        }
        /// <summary>
        /// Reloads the grid rows linked to the page-code control's current value, so it needs
        /// mPageCodeEdit to be set.
        /// </summary>
        private void LoadPageData()
        {
            mDataGrid.DataSource = DataGet.LoadByValue(m_pageDataGridTable, mPageCodeEdit.Value);
            mDataGrid.SetDataGridStyle();
        }
		#endregion

		#region itempage event
		/// <summary>
		/// When the item's identity changes, copies the item sheet's identity text into the
		/// control's Text and the identity into both Value and KeptValue.
		/// </summary>
		private void ItemPageIDValueChange(object sender, EventArgs e)
		{
			if (mPageCodeEdit != null)
			{
				mPageCodeEdit.Text = ((CoreEditSheet)mGroup.ItemSheet).DataIdentyText;
				mPageCodeEdit.Value = mGroup.ItemSheet.DataIdenty;
				mPageCodeEdit.KeptValue = mGroup.ItemSheet.DataIdenty;
			}
		}
		/// <summary>
		/// Text is only replaced when the control shows text that differs from its value, as
		/// flagged by ValueTextDiff.
		/// </summary>
		private void ItemPageWTextChanged(BottomBorderRoot sender)
		{
			if (mPageCodeEdit != null && mPageCodeEdit.ValueTextDiff)
			{
				mPageCodeEdit.Text = sender.Text;
			}
		}
		#endregion

		#region sheet event
		/// <summary>
		/// When the sheet leaves its minimised state, the form grows so the grid keeps at least 150
		/// pixels; for example, a grid 100 high adds 50 to the form height.
		/// </summary>
		private void mSheet_BeforShow(object sender)
		{
			if (mSheet.MinState)
			{
				return;
			}
			if (mDataGrid.Height < 150)
			{
				FindForm().Height += 150 - mDataGrid.Height;
			}
		}
		/// <summary>
		/// Buttons are only added to an empty bar, so repeated calls do not duplicate them; their
		/// Tag strings are what the click handlers switch on.
		/// </summary>
		private void mSheet_CreateToolBarButtons(object sender, CpToolBar bar)
		{
			if (bar.Buttons.Count == 0)
			{
				ToolBarButton bSave = new ToolBarButton("保存");
				bSave.Tag = "SAVE";
				ToolBarButton bNew = new ToolBarButton("添加");
				bNew.Tag = "NEW";
				ToolBarButton bModify = new ToolBarButton("修改");
				bModify.Tag = "MODIFY";
				ToolBarButton bDelete = new ToolBarButton("删除");
				bDelete.Tag = "DELETE";
				ToolBarButton bsp1 = new ToolBarButton("");
				bsp1.Style = ToolBarButtonStyle.Separator;
				ToolBarButton bShow = new ToolBarButton("显示填写栏");
				bShow.Tag = "SHOW";
				ToolBarButton bClear = new ToolBarButton("清空");
				bClear.Tag = "CLEAR";
				ToolBarButton bsp = new ToolBarButton("");
				bsp.Style = ToolBarButtonStyle.Separator;
				ToolBarButton bOut = new ToolBarButton("退出");
				bOut.Tag = "CANCEL";

				bar.Buttons.AddRange(new ToolBarButton[]{bSave,bNew,bModify,bDelete,bsp1,bShow,bClear,bsp,bOut});
			}
		}
		/// <summary>
		/// Picks the page-code control: a control whose field name matches a non-blank PageCode,
		/// otherwise one whose NameTable equals the group's ItemTable. The unboxing cast requires
		/// ItemTable to hold a boxed int. The chosen control is filled from the item sheet and
		/// disabled so the user cannot edit it.
		/// </summary>
		private void mSheet_AfterCreateControl(object sender, CreateControlArgs e)
		{
			bool bAssign = false;
			if (e.CreatedControl.FieldName == m_pageCode && m_pageCode.Trim() != "")
			{
				bAssign = true;
			}
			else if (((int)mGroup.ItemTable).Equals(e.CreatedControl.NameTable))
			{
				bAssign = true;
			}
			if (bAssign)	//设置
			{
				mPageCodeEdit = e.CreatedControl;
				mPageCodeEdit.ValueChanged += new BottomBorderEventHandler(mPageCodeEditValueChanged);
				// True when NameID and NameCode differ; ItemPageWTextChanged uses this flag.
				mPageCodeEdit.ValueTextDiff = (mPageCodeEdit.NameID != mPageCodeEdit.NameCode);

				mPageCodeEdit.Text = ((CoreEditSheet)mGroup.ItemSheet).DataIdentyText;
				mPageCodeEdit.Value = mGroup.ItemSheet.DataIdenty;
				mPageCodeEdit.KeptValue = mGroup.ItemSheet.DataIdenty;
				mPageCodeEdit.Enabled = false;
			}
		}
		/// <summary>
		/// NEW expands the sheet, MODIFY loads the grid's current row and selects SHOW, and SAVE or
		/// DELETE reload the grid for the current item.
		/// </summary>
		private void mSheet_ToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			switch (e.Button.Tag.ToString())
			{
				case "NEW":
					mSheet.MinState = false;
					break;
				case "MODIFY":
					mSheet.FillData(mDataGrid.CurrentRow);
					mSheet.ToolBar.SelectButton("SHOW");
					break;
				case "SAVE":
				case "DELETE":
					this.LoadPageData();
                    break;
			}
		}
		/// <summary>
		/// The press event also expands the sheet for NEW, before the click event is handled.
		/// </summary>
		private void mSheet_ToolBarButtonClickDown(object sender, ToolBarButtonClickEventArgs e)
		{
			switch (e.Button.Tag.ToString())
			{
				case "NEW":
					this.mSheet.MinState = false;
					break;
			}
		}
		#endregion

		#region grid event
		/// <summary>
		/// Does the same as the MODIFY button.
		/// </summary>
		private void mDataGrid_DoubleClick(object sender, EventArgs e)
		{
			mSheet.FillData(mDataGrid.CurrentRow);
			mSheet.ToolBar.SelectButton("SHOW");
		}
		private void mDataGrid_CurrentRowChanged(object sender, EventArgs e)
		{
			mSheet.FillData(mDataGrid.CurrentRow);
		}
		/// <summary>
		/// Keeps the sub-sheet's ParentID equal to the item identity held in the page-code control.
		/// </summary>
		private void mPageCodeEditValueChanged(BottomBorderRoot sender)
		{
			mSheet.ParentID = sender.Value;
		}
		#endregion

		#region public method
		/// <summary>
		/// Only Sheet pages are laid out by hand, because the RichSheet grid is docked. For
		/// example, a page 375 high with a 24-pixel toolbar gives a 351-pixel grid.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);

			if (m_inited)	//已经初始化完成
			{
				switch (m_type)
				{
					case PageType.Sheet:
						mSheet.Top = 0;
						mDataGrid.Top = mSheet.ToolBar.Bottom;
						mDataGrid.Height = this.Height - mSheet.ToolBar.Height;
						break;
				}
			}
		}

		/// <summary>
		/// Only copies settings and the tab title; no controls exist until ShowSheet runs.
		/// </summary>
		public void Init(SubPageInfo pageInfo)
		{
			m_type = pageInfo.PageType;
			m_pageCode = pageInfo.PageCode;
			m_pageTable = pageInfo.PageTable;
            m_pageDataGridTable = pageInfo.PageAssociation;
			m_afterCreateControl = pageInfo.AfterCreateControl;

			m_gridText = pageInfo.PageGridCaption;

			Text = pageInfo.PageTitle;
		}
		/// <summary>
		/// Runs once. m_inited is set before the sheet is shown, so size changes raised during
		/// showing can lay out the new controls. A new item loads the grid with "-1" in place of
		/// its identity.
		/// </summary>
		public void ShowSheet()
		{
            if (!m_inited)
            {
                CreatePage();
                m_inited = true;
                mSheet.ShowSheet(m_pageTable);
                mSheet.MinState = true;
                mDataGrid.DataSource = DataGet.LoadByValue(m_pageDataGridTable, mGroup.ItemSheet.IsNewData ? "-1" : mGroup.ItemSheet.DataIdenty);
                mDataGrid.SetDataGridStyle();
            }
		}
		#endregion
	}

	/// <summary>
	/// GroupBase 的摘要说明。
	/// </summary>
	public class EditGroupSheet : System.Windows.Forms.UserControl
    {
		
		/// <summary>
		/// First tab, tagged "ITEM", which holds the core item sheet.
		/// </summary>
		private System.Windows.Forms.TabPage tabItem;
		private EVDEFEN.BaseControl.GradientTabControl tabMain;


		public event EventHandler SelectIndexChanged;
		public event SheetPageCreatedHandler SubSheetPageCreated;

		#region 自定义数据
		/// <summary>
		/// Schema passed to ItemSheet.ShowSheet; SubSheetPage also compares it as an int with
		/// control NameTable values.
		/// </summary>
		private object m_itemTable = null;
		public object ItemTable
		{
			get{return m_itemTable;}
			set{m_itemTable = value;}
		}
		#endregion

		#region 对外属性
		/// <summary>
		/// 组的核心表单
		/// </summary>
		[Category("编辑器")]
		[Browsable(true),Description("获取组编辑表单的核心表单")]
		public EditSheet ItemSheet
		{
			get{return mItemSheet;}
		}

		/// <summary>
		/// 组的选项卡
		/// </summary>
		[Category("组")]
		[Browsable(true),Description("获取组的选项卡控件")]
		public TabControl GroupTab
		{
			get{return tabMain;}
		}

		/// <summary>
		/// Uses the item sheet's required height, or the selected sub-page's if that page is
		/// expanded and taller, plus the tab header height and 3. For example, 200 and 300 with a
		/// 22-pixel header gives 325.
		/// </summary>
		public virtual int CurrentRequireHeight
		{
			get
			{
				int height = mItemSheet.RequireHeight;
				SubSheetPage page = tabMain.SelectedTab as SubSheetPage;
				if (page != null && page.Tag.ToString() != "ITEM" && !page.PageSheet.MinState && page.PageSheet.RequireHeight > height)
				{
					height = page.PageSheet.RequireHeight;
				}
				return height + tabMain.GetTabRect(0).Height + 3;
			}
		}

		/// <summary>
		/// Reads and writes the first tab's caption.
		/// </summary>
		public override string Text
		{
			get{return tabItem.Text;}
			set{tabItem.Text = value;}
		}
		#endregion

		/// <summary>
		/// Created as a CoreEditSheet in InitializeComponent; SubSheetPage depends on that cast.
		/// </summary>
		private EditSheet mItemSheet;
		private System.ComponentModel.Container components = null;

		public EditGroupSheet()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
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

		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.tabMain = new EVDEFEN.BaseControl.GradientTabControl();
			this.tabItem = new System.Windows.Forms.TabPage();
			this.mItemSheet = new EVDEFEN.Project.BaseControl.CoreEditSheet();
			this.tabMain.SuspendLayout();
			this.tabItem.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabMain
			// 
			this.tabMain.Angle = 0F;
			this.tabMain.Controls.Add(this.tabItem);
			this.tabMain.CurrentPageData = null;
			this.tabMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabMain.EndColor = System.Drawing.Color.Transparent;
			this.tabMain.Gradient = false;
			this.tabMain.GradientNavigatorColor = true;
			this.tabMain.Location = new System.Drawing.Point(0, 0);
			this.tabMain.Name = "tabMain";
			this.tabMain.NavigatorAngle = 90F;
			this.tabMain.NavigatorEndColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.tabMain.NavigatorStartColor = System.Drawing.Color.FromArgb(((System.Byte)(177)), ((System.Byte)(201)), ((System.Byte)(249)));
			this.tabMain.SelectedIndex = 0;
			this.tabMain.Size = new System.Drawing.Size(760, 400);
			this.tabMain.StartColor = System.Drawing.Color.Transparent;
			this.tabMain.TabColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.tabMain.TabIndex = 14;
			this.tabMain.SelectedIndexChanged += new System.EventHandler(this.tabMain_SelectedIndexChanged);
			// 
			// tabItem
			// 
			this.tabItem.Controls.Add(this.mItemSheet);
			this.tabItem.Location = new System.Drawing.Point(0, 25);
			this.tabItem.Name = "tabItem";
			this.tabItem.Size = new System.Drawing.Size(760, 375);
			this.tabItem.TabIndex = 0;
			this.tabItem.Tag = "ITEM";
			this.tabItem.Text = "项目标题";
			// 
			// mItemSheet
			// 
			this.mItemSheet.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.mItemSheet.BottomMargin = 16;
			this.mItemSheet.DataIdenty = null;
			this.mItemSheet.DataStr = "";
			this.mItemSheet.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mItemSheet.GradientSheet = true;
			this.mItemSheet.GradientToolBar = true;
			this.mItemSheet.HorEntityControlSpace = 10;
			this.mItemSheet.InputVarable = "";
			this.mItemSheet.IsEditMode = true;
			this.mItemSheet.IsNewData = true;
			this.mItemSheet.LeftMargin = 20;
			this.mItemSheet.Location = new System.Drawing.Point(0, 0);
			this.mItemSheet.MinState = false;
			this.mItemSheet.Name = "mItemSheet";
			this.mItemSheet.OutButtonClickEvent = false;
			this.mItemSheet.PageIndex = 0;
			this.mItemSheet.ParentID = "";
			this.mItemSheet.RightMargin = 20;
			this.mItemSheet.ShadowVisible = true;
			this.mItemSheet.SheetBorderColor = System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(51)), ((System.Byte)(100)));
			this.mItemSheet.SheetColorAngle = 90F;
			this.mItemSheet.SheetEndColor = System.Drawing.Color.FromArgb(((System.Byte)(242)), ((System.Byte)(249)), ((System.Byte)(255)));
			this.mItemSheet.SheetStartColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.mItemSheet.Size = new System.Drawing.Size(760, 375);
			this.mItemSheet.TabIndex = 1;
			this.mItemSheet.ToolBarColorAngle = 90F;
			this.mItemSheet.ToolBarEndColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.mItemSheet.ToolBarStartColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.mItemSheet.TopMargin = 20;
			this.mItemSheet.VerControlSpace = 5;
			// 
			// EditGroupSheet
			// 
			this.Controls.Add(this.tabMain);
			this.Name = "EditGroupBase";
			this.Size = new System.Drawing.Size(200, 150);
			this.tabMain.ResumeLayout(false);
			this.tabItem.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected virtual void OnSelectIndexChanged()
		{
			if (SelectIndexChanged != null)
			{
				SelectIndexChanged(this, new EventArgs());
			}
		}
		/// <summary>
		/// Selecting a sub-page builds it on first selection before SelectIndexChanged is raised.
		/// </summary>
		private void tabMain_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (tabMain.SelectedTab as SubSheetPage != null)
			{
				SubSheetPage page = tabMain.SelectedTab as SubSheetPage;
				page.ShowSheet();
			}

			OnSelectIndexChanged();
		}

		#region 子页创建通知
		/// <summary>
		/// Called by SubSheetPage.CreatePage once a page's controls exist.
		/// </summary>
		internal void OnSubSheetPageCreated(SubSheetPage page)
		{
			if (SubSheetPageCreated != null)
			{
				SubSheetPageCreated(page);
			}
		}
		#endregion

		#region 公共方法
		#region 初始化＆载入窗体
		/// <summary>
		/// 初始化组フ∥链接信息
		/// </summary>
		public virtual void Init(object queryMoreDetail, PageType type)
		{
			// Only QueryMoreDetail input is used; anything else leaves the group unchanged. The
			// first tab takes the main grid caption and the new page takes the associated table,
			// reference and caption.
			if ((queryMoreDetail as QueryMoreDetail) != null)
			{
				QueryMoreDetail queryDetail = queryMoreDetail as QueryMoreDetail;
				m_itemTable = queryDetail.QueryTable;
				tabItem.Text = queryDetail.DataGrid.CaptionText;

				// SubPageInfo is a struct used without new, so every field must be assigned before
				// AddSheet can receive it.
				SubPageInfo pageInfo;
				pageInfo.PageCode = "";
				pageInfo.PageType = type;
				pageInfo.ShowQuery = false;
				pageInfo.PageTitle = queryDetail.AssociateDataGrid.CaptionText;
				pageInfo.PageTable = queryDetail.AssociateTable;
				pageInfo.PageAssociation = queryDetail.AssociateReference;
				pageInfo.PageGridCaption =queryDetail.AssociateDataGrid.CaptionText;
				pageInfo.AfterCreateControl = null;
				AddSheet(pageInfo);
			}
		}
		/// <summary>
		/// 初始化组フ∥链接信息
		/// </summary>
		public virtual void Init(object objItemTable, string strItemTitle)
		{
                // Sets up only the item tab and adds no pages.
                m_itemTable = objItemTable;
                tabItem.Text = strItemTitle;
		}

		/// <summary>
		/// 初始化组和组内第一tab链接信息
		/// </summary>
		/// <param name="objItemTable"></param>
		/// <param name="strItemTitle"></param>
		/// <param name="pageInfo"></param>
		public virtual void Init(object objItemTable, string strItemTitle, SubPageInfo pageInfo)
		{
			// Same as the two-argument Init, then adds one page from pageInfo.
			m_itemTable = objItemTable;
			tabItem.Text = strItemTitle;
			AddSheet(pageInfo);
		}

		/// <summary>
		/// 载入表单
		/// </summary>
        public virtual void ShowSheet()
        {
            // Shows the item sheet empty, for entering a new item.
            ItemSheet.ShowSheet(m_itemTable);
        }
		/// <summary>
		/// 载入数据
		/// </summary>
		/// <param name="data"></param>
        public virtual void ShowSheet(object data)
        {
                // Takes the row from a QueryMoreDetail's current grid row or from a DataRow; any
                // other input leaves it null. IsNewData is cleared first, so pages built later
                // load their grid by the item's identity instead of "-1".
                DataRow dataRow = null;
                if (data is QueryMoreDetail)
                {
                    dataRow = (data as QueryMoreDetail).DataGrid.CurrentRow;
                }
                else if (data is DataRow)
                {
                    dataRow = data as DataRow;
                }
                ItemSheet.IsNewData = false;
                ItemSheet.ShowSheet(m_itemTable);
                ItemSheet.FillData(dataRow);
        }
		#endregion

		#region 添加页
		/// <summary>
		/// 添加窗体
		/// </summary>
		public virtual void AddSheet(SubPageInfo pageInfo)
		{
			// The page is added unbuilt; its sheet and grid are only created when its tab is first
			// selected.
			SubSheetPage subPage = new SubSheetPage(this);
			subPage.Init(pageInfo);
			tabMain.TabPages.Add(subPage);
		}
		#endregion
		#endregion
	}
}
