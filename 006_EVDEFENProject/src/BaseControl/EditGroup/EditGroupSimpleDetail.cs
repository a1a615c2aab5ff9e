/*
 * Pairs a master-record editor docked on the left with a detail editor filling the rest, separated
 * by a draggable splitter. Init stores the master data ID, titles and link field name, and
 * ShowSheet then renders both editors. When the detail sheet creates the control that links to the
 * master (matched by field name or by table), that control is kept, disabled and loaded with the
 * master's DataIdenty. Later master ID changes are pushed into it, and its value changes set the
 * detail sheet's ParentID. The nested SubDataEditDetail uses that ParentID to load the detail
 * grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using EVDEFEN.BaseControl;
using EVDEFEN.Data;

namespace EVDEFEN.Project.BaseControl.EditGroup
{
	public class EditGroupSimpleDetail : System.Windows.Forms.UserControl
	{
		#region 组合控件编辑时需要用到的变量
		private EditSheet mItemSheet;
		private SubDataEditDetail mSubItemSheet;
		private System.Windows.Forms.Splitter mSheetSpliter;
        /// <summary>
        /// Master data ID handed to mItemSheet.ShowSheet; it stays null until Init is called.
        /// </summary>
        private object m_itemDataID = null;
        private string m_itemTitle = "";
        /// <summary>
        /// Field name of the detail control that holds the master key; when blank, the link control
        /// is found by table instead.
        /// </summary>
        private string m_subOfItemCode = "";
        #endregion

        //保存和主数据相关联的从数据控件
        private BottomBorderRoot mSubEditOfItemCode = null;
		private System.ComponentModel.Container components = null;

		public EditGroupSimpleDetail()
		{
			// 该调用是 Windows.Forms 设计器所必需的。
			InitializeComponent();
			// The detail sheet handlers are attached here rather than in InitializeComponent, but
			// only after it has run, because mSubItemSheet is created there.
			mItemSheet.ItemBodyBorderStyle = BodyBorderStyle.RoundRectWhite;
			mSubItemSheet.Sheet.CreateToolBarButtons += new CreateButtonsHandler (mSubItemSheet_CreateToolBarButtons);
			mSubItemSheet.Sheet.AfterCreateControl += new EVDEFEN.Project.BaseControl.CreateControlHandler (mSubItemSheet_AfterCreateControl);
			mSubItemSheet.Sheet.ToolBarButtonClickDown += new System.Windows.Forms.ToolBarButtonClickEventHandler(mSubItemSheet_ToolBarButtonClickDown);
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.mItemSheet = new EditSheet();
			this.mSubItemSheet = new EditGroupSimpleDetail.SubDataEditDetail();
			this.mSheetSpliter = new System.Windows.Forms.Splitter();
			this.SuspendLayout();
			// 
			// mItemSheet
			// 
			this.mItemSheet.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.mItemSheet.BottomMargin = 16;
			this.mItemSheet.DataIdenty = null;
			this.mItemSheet.DataStr = "";
			this.mItemSheet.Dock = System.Windows.Forms.DockStyle.Left;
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
			this.mItemSheet.Size = new System.Drawing.Size(256, 272);
			this.mItemSheet.TabIndex = 2;
			this.mItemSheet.ToolBarColorAngle = 90F;
			this.mItemSheet.ToolBarEndColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.mItemSheet.ToolBarStartColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.mItemSheet.TopMargin = 20;
			this.mItemSheet.VerControlSpace = 5;
			this.mItemSheet.IDValueChanged += new System.EventHandler(this.mItemSheet_IDValueChanged);
			this.mItemSheet.CreateToolBarButtons += new CreateButtonsHandler(this.mItemSheet_CreateToolBarButtons);
			this.mItemSheet.ToolBarButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.mItemSheet_ToolBarButtonClick);
			// 
			// mSubItemSheet
			// 
			this.mSubItemSheet.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mSubItemSheet.EditTable = null;
			this.mSubItemSheet.InitGridData = true;
			this.mSubItemSheet.Location = new System.Drawing.Point(256, 0);
			this.mSubItemSheet.Name = "mSubItemSheet";
			this.mSubItemSheet.Size = new System.Drawing.Size(520, 272);
			this.mSubItemSheet.TabIndex = 3;
			// 
			// mSheetSpliter
			// 
			this.mSheetSpliter.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
			this.mSheetSpliter.Location = new System.Drawing.Point(256, 0);
			this.mSheetSpliter.Name = "mSheetSpliter";
			this.mSheetSpliter.Size = new System.Drawing.Size(3, 272);
			this.mSheetSpliter.TabIndex = 4;
			this.mSheetSpliter.TabStop = false;
			this.mSheetSpliter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.mSheetSpliter_SplitterMoved);
			// 
			// EditGroupSimpleDetail
			// 
			this.Controls.Add(this.mSheetSpliter);
			this.Controls.Add(this.mSubItemSheet);
			this.Controls.Add(this.mItemSheet);
			this.Name = "EditGroupSimpleDetail";
			this.Size = new System.Drawing.Size(200, 150);
			this.ResumeLayout(false);
		}
		#endregion

		#region	属性

		/// <summary>
		/// Only stored here; the detail Save check uses it to build its warning text.
		/// </summary>
		public string ItemTitle 
		{
			get
			{
				return m_itemTitle;
			}
			set
			{
				m_itemTitle = value;
			}
		}

		/// <summary>
		/// Has no backing field: it reads and writes the detail grid's caption directly, so it
		/// matches whatever Init last set.
		/// </summary>
		public string SubItemTitle 
		{
			get
			{
				return mSubItemSheet.DataGrid.CaptionText;
			}
			set
			{
				mSubItemSheet.DataGrid.CaptionText = value;
			}
		}

		[
		Category("编辑器"),
		Description("获取组的主数据编辑器"),
		Browsable(true)
		]
		public EditSheet ItemSheet 
		{
			get
			{
				return mItemSheet;
			}
		}

		[
		Browsable(true),
		Category("编辑器"),
		Description("获取组内子数据编辑器")
		]
		public EditDetail SubItemSheet 
		{
			get
			{
				return mSubItemSheet;
			}
		}
		#endregion

		#region 对外接口
		/// <summary>
		/// 组合控件初始化
		/// </summary>
		/// <param name="objItemDataID">主数据ID</param>
		/// <param name="objSubItemDataID">从数据详细信息ID</param>
		/// <param name="objSubItemSheetGridDataID">从数据列表ID</param>
		/// <param name="strItemTitle">主数据标题</param>
		/// <param name="strSubItemTitle">从数据标题（将在列表和编辑器中显示）</param>
		public void Init(object objItemDataID,object objSubItemDataID,object objSubItemSheetGridDataID,string strItemTitle,string strSubItemTitle,string strSubOfItemCode)
		{
			// Call this before either ShowSheet overload, because they read m_itemDataID and the
			// link-control match reads m_subOfItemCode.
			m_itemTitle = strItemTitle;
			m_subOfItemCode = strSubOfItemCode;

			m_itemDataID = objItemDataID;
			mSubItemSheet.EditTable = objSubItemDataID;
			mSubItemSheet.DataGrid.CaptionText = strSubItemTitle;
			mSubItemSheet.DataGrid.DataID = objSubItemSheetGridDataID;
			// The detail sheet is forced into edit mode on every Init.
			mSubItemSheet.Sheet.SheetMode = SheetMode.Edit;
		}
		/// <summary>
		///  显示组合控件
		/// </summary>
		public void ShowSheet()
		{
			mItemSheet.ShowSheet(m_itemDataID);
			mSubItemSheet.ShowSheet();
		}
		/// <summary>
		/// 显示组合控件
		/// </summary>
		/// <param name="row"></param>
		public void ShowSheet(	DataRow row )
		{
			// The sheet is marked as existing data before it is built, and the row is filled only
			// after ShowSheet has created the data controls.
			mItemSheet.IsNewData=false;
			mItemSheet.ShowSheet(m_itemDataID);
			mItemSheet.FillData(row);
			mSubItemSheet.ShowSheet();
		}
		#endregion

		#region 主编辑器相关的事件

		private string ItemSheetWText
		{
			get
			{
				// Returns the Text of the first non-null data control whose KeyKind is 4, or an
				// empty string if none matches; it supplies the display text of the link control.
				for(int i=0;i<mItemSheet.dataControls.Length;i++) 
				{
					if(mItemSheet.dataControls[i] != null)
					{
						if(mItemSheet.dataControls[i].KeyKind==4)
						{
							return mItemSheet.dataControls[i].Text;
						}
					}
				}
				return "";
			}
		}

		private void CreateItemSheetButtons()
		{
			// The count guard makes the buttons get added only once, even if the create event
			// fires again.
			if(mItemSheet.ToolBar.Buttons.Count==0)
			{
				ToolBarButton btnSave = new ToolBarButton("保存");
				btnSave.Tag = "SAVE";
				ToolBarButton btnNew = new ToolBarButton("添加");
				btnNew.Tag = "NEW";
				ToolBarButton	btnNull = new ToolBarButton("" );
				btnNull.Style = ToolBarButtonStyle.Separator;
				ToolBarButton	btnDel = new ToolBarButton("删除" );
				btnDel.Tag = "DELETE";
				ToolBarButton	btnNull2 = new ToolBarButton("" );
				btnNull2.Style = ToolBarButtonStyle.Separator;
				ToolBarButton btnSolBest = new ToolBarButton("清空");
				btnSolBest.Tag = "CLEAR";

				// Its Tag toggles between CLOSE_RIGHT and RESET; the click handler below flips it.
				ToolBarButton btnClose = new ToolBarButton("->");
				btnClose.Tag = "CLOSE_RIGHT";

				mItemSheet.ToolBar.Buttons.AddRange( new ToolBarButton[]
					{
						btnSave , btnNew , btnNull , 
						btnDel , btnNull2 , btnSolBest ,btnClose 
					} );
			}
		}

		private void mItemSheet_CreateToolBarButtons(object sender, CpToolBar bar)
		{
			CreateItemSheetButtons();
		}

		private void mItemSheet_IDValueChanged(object sender, EventArgs e)
		{
			// Stays null until the detail sheet has created a matching link control, so ID changes
			// before that point are not forwarded.
			if(mSubEditOfItemCode!=null)
			{
				mSubEditOfItemCode.Value = mItemSheet.DataIdenty;
				mSubEditOfItemCode.KeptValue = mItemSheet.DataIdenty;
			}
		}

		private void mItemSheet_ToolBarButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			switch(e.Button.Tag.ToString())
			{
				// Clicking "->" (CLOSE_RIGHT) makes the master fill the control and brings it to
				// the front, relabelling the button "<-" with tag RESET. Clicking it again docks
				// the master left, sends it behind the detail editor and retags it CLOSE_RIGHT.
				case "CLOSE_RIGHT":
					e.Button.Tag = "RESET";
					e.Button.Text = "<-";
					mItemSheet.Dock = DockStyle.Fill;
					mItemSheet.BringToFront();
					break;
				case "RESET":
					e.Button.Tag = "CLOSE_RIGHT";
					e.Button.Text ="->";
					mItemSheet.Dock = DockStyle.Left;
					mItemSheet.SendToBack();
					mItemSheet.Refresh();
					break;
				// DELETE empties both the detail editor and the grid rows; the other tags get no
				// extra handling in this method.
				case "DELETE":
					mSubItemSheet.Sheet.Clear();
					mSubItemSheet.DataGrid.Table.Rows.Clear();
					break;
			}
		}
		#endregion

		#region 编辑从数据的相关事件
		private void CreateSubItemSheetButtons()
		{
			if(mSubItemSheet.Sheet.ToolBar.Buttons.Count==0)
			{
				ToolBarButton btnSave = new ToolBarButton("保存");
				btnSave.Tag = "SAVE";
				ToolBarButton btnNew = new ToolBarButton("添加");
				btnNew.Tag = "NEW";
				ToolBarButton	btnNull = new ToolBarButton("" );
				btnNull.Style = ToolBarButtonStyle.Separator;
				ToolBarButton	btnDel = new ToolBarButton("删除" );
				btnDel.Tag = "DELETE";
				ToolBarButton	btnNull2 = new ToolBarButton("" );
				btnNull2.Style = ToolBarButtonStyle.Separator;
				ToolBarButton btnSolBest = new ToolBarButton("清空");
				btnSolBest.Tag = "CLEAR";

				ToolBarButton	btnNull3 = new ToolBarButton("" );
				btnNull3.Style = ToolBarButtonStyle.Separator;
				ToolBarButton btnExit = new ToolBarButton("退出");
				btnExit.Tag = "CANCEL";


				mSubItemSheet.Sheet.ToolBar.Buttons.AddRange( new ToolBarButton[]
					{
						btnSave , btnNew , btnNull , 
						btnDel , btnNull2 , btnSolBest , btnNull3 ,
						btnExit
					} );
			}		
		}

		private void mSubItemSheet_CreateToolBarButtons(object sender, CpToolBar bar)
		{
			CreateSubItemSheetButtons();
		}

		private void mSubItemSheet_AfterCreateControl( object sender, CreateControlArgs e )
		{

			bool boolFind = false;

			// Matching is checked in order: first a non-blank m_subOfItemCode equal to the
			// control's FieldName, then the control's NameTable equal to the master's SheetTable.
			// With a blank code, only the table test applies.
			if(e.CreatedControl.FieldName==m_subOfItemCode && m_subOfItemCode.Trim()!="")
			{
				boolFind = true;
			}
			else if(mItemSheet.SheetTable.Equals(e.CreatedControl.NameTable))
			{
				boolFind = true;
			}
			if(boolFind)
			{
				// Each matching control replaces the stored one and gets its own ValueChanged
				// subscription, so the last match is the one that receives ID updates.
				mSubEditOfItemCode = e.CreatedControl;
				mSubEditOfItemCode.ValueChanged +=new BottomBorderEventHandler(mSubEditOfItemCode_ValueChanged);

				// ValueTextDiff is true only when the control's NameID and NameCode differ.
				mSubEditOfItemCode.ValueTextDiff = (mSubEditOfItemCode.NameID!=mSubEditOfItemCode.NameCode);
				mSubEditOfItemCode.Text = ItemSheetWText;
				mSubEditOfItemCode.Value = mItemSheet.DataIdenty;
				mSubEditOfItemCode.KeptValue = mItemSheet.DataIdenty;
				// The link value always comes from the master, so the user cannot edit it.
				mSubEditOfItemCode.Enabled = false;
			}
		}

		private void mSubItemSheet_ToolBarButtonClickDown(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			switch(e.Button.Tag.ToString())
			{
				case "SAVE":
					// Saving a detail row is refused with a message while the master record does
					// not exist, and the sheet's OutButtonClickEvent flag is then set.
					if(!mItemSheet.IsExistCurrentItem)
					{
						MessageBox.Show(m_itemTitle+"不存在,请保存"+m_itemTitle,"提示！",MessageBoxButtons.OK,MessageBoxIcon.Information);
						mSubItemSheet.Sheet.OutButtonClickEvent = true;
					}
					break;
			}
		}
		#endregion

		private void mSheetSpliter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// Repaints the master body and its children after the splitter changes its width.
			mItemSheet.Body.Invalidate(true);
		}

		#region 和主数据相关的从数据类似于：化验单据中有化验项目（单据和化验项目二者相关）
		private void mSubEditOfItemCode_ValueChanged(BottomBorderRoot sender)
		{
			// ParentID comes from the master's DataIdenty, not from the sender's value, and the
			// detail grid load is keyed on it.
			mSubItemSheet.Sheet.ParentID = mItemSheet.DataIdenty;
		}
		#endregion

		#region SubDataEditDetail
		/// <summary>
		/// LoadGridData loads rows only when ParentID is non-blank, calling DataGet.LoadByValue
		/// with the grid's DataID and that ID and then restyling the grid. A blank ParentID leaves
		/// the grid as it was.
		/// </summary>
		public class SubDataEditDetail : EditDetail 
		{
			public SubDataEditDetail()
			{}
			protected override void LoadGridData()
			{
				string strData = Sheet.ParentID;
				if(strData.Trim()!="")
				{
					DataGrid.DataSource = DataGet.LoadByValue(DataGrid.DataID,strData);
					DataGrid.SetDataGridStyle();
				}
			}
		}
		#endregion
	}
}
