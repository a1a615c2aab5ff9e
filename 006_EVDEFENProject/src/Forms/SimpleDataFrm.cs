/*
 * Two Windows Forms screens wrap table controls. SimpleDataEditFrm docks an EditDetail editor over
 * the inherited current table. SimpleDataFrm docks a BarQueryDetail grid, adds a toolbar and opens
 * a modal EditFrm to add or change rows. Each class keeps a static last location, so a new form
 * opens where the previous one of its class was last moved, and opens centered when none is
 * stored. Callers set the table before ShowSheet, which pushes it into the hosted control;
 * SimpleDataFrm's AfterCreateControl handler must also be set by then.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EVDEFEN.BaseControl;
using EVDEFEN.Project.BaseControl;

namespace EVDEFEN.Project.Forms
{
	public class SimpleDataEditFrm : BaseForm,IInputProviderCreator
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Shared by every SimpleDataEditFrm instance and Empty until one first moves; a form
		/// really placed at (0,0) counts as none.
		/// </summary>
		private static Point RecentLocation = Point.Empty;

		private EditDetail richQE = null;

		public SimpleDataEditFrm()
		{
			this.InitializeComponent();
			// InitializeComponent sets StartPosition to Manual, so this either reuses the
			// remembered point or switches back to centering.
			if ( RecentLocation != Point.Empty ) {
				this.Location = RecentLocation;
			}
			else {
				this.StartPosition = FormStartPosition.CenterScreen;
			}

		}
		protected override void Dispose( bool disposing ) {
			if( disposing ) 
				if(components != null)
					components.Dispose();

			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SimpleDataEditFrm));
			this.richQE = new EVDEFEN.Project.BaseControl.EditDetail();
			this.SuspendLayout();
			// 
			// richQE
			// 
			this.richQE.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.richQE.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richQE.EditTable = null;
			this.richQE.Location = new System.Drawing.Point(0, 0);
			this.richQE.Name = "richQE";
			this.richQE.Size = new System.Drawing.Size(768, 350);
			this.richQE.TabIndex = 0;
			// 
			// SimpleDataEditFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(768, 350);
			this.Controls.Add(this.richQE);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SimpleDataEditFrm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "SimpleDataEditFrm";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// CurrTable must be assigned before this call because it is copied into the editor before
		/// the editor's own ShowSheet; base.ShowSheet is not called here.
		/// </summary>
		public override void ShowSheet() {
			this.richQE.DataGrid.CaptionText = this.Text;
			this.richQE.Sheet.MinState = true;
			this.richQE.EditTable = this.CurrTable;
			this.richQE.ShowSheet();
		}

		protected override void OnLocationChanged(EventArgs e) {	
			base.OnLocationChanged (e);
			// Also fires for the assignment made in the constructor, so the stored point always
			// tracks the latest position.
			RecentLocation = this.Location;
		}

		#region IInputProviderCreator 

		public EVDEFEN.BaseControl.IInputProvider InputProvider(object sender) {
			return new QueryFrm();
		}

		#endregion IInputProviderCreator 
	}

	public class SimpleDataFrm : BaseForm,IInputProviderCreator
	{
		private static Point RecentLocation = Point.Empty;
		
		private CreateControlHandler m_afterCreateControl = null;
		//查询窗体案例对象
		private QueryFrm m_queryFrm = null;
		#region 属性
		public CreateControlHandler AfterCreateControl {
			get {
				return m_afterCreateControl;
			}
			set {
				m_afterCreateControl = value;
			}
		}
		#endregion
	
		public SimpleDataFrm(){
			InitializeComponent();
			// Wired once per instance; the grid double-click opens the same edit dialog as the
			// EDIT button.
			this.qeSheet.Sheet.CreateToolBarButtons += new CreateButtonsHandler(this.OnCreateToolBarButtons);
			this.qeSheet.Sheet.ToolBarButtonClick +=new ToolBarButtonClickEventHandler(this.cpToolBar1_ButtonClick);
			
			this.qeSheet.DataGrid.DoubleClick += new EventHandler(this.DataGrid_DoubleClick);

			if ( RecentLocation != Point.Empty ) {
				this.Location = RecentLocation;
			}
			else {
				this.StartPosition = FormStartPosition.CenterScreen;
			}
			
		}

		protected override void Dispose( bool disposing ) {
			// The query control is disposed whether or not disposing is true, before the designer
			// components.
			if(this.qeSheet != null)
				this.qeSheet.Dispose();
			if( disposing ) 
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SimpleDataFrm));
			this.qeSheet = new EVDEFEN.Project.BaseControl.BarQueryDetail();
			this.SuspendLayout();
			// 
			// qeSheet
			// 
			this.qeSheet.DataStr = "";
			this.qeSheet.Dock = System.Windows.Forms.DockStyle.Fill;
			this.qeSheet.Location = new System.Drawing.Point(0, 0);
			this.qeSheet.Name = "qeSheet";
			this.qeSheet.OutBindCatagory = false;
			this.qeSheet.QueryTable = "";
			this.qeSheet.QueryViewEnum = null;
			this.qeSheet.Size = new System.Drawing.Size(784, 485);
			this.qeSheet.TabIndex = 1;
			// 
			// SimpleDataFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ClientSize = new System.Drawing.Size(784, 485);
			this.Controls.Add(this.qeSheet);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SimpleDataFrm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "SimpleDataFrm";
			this.ResumeLayout(false);

		}
		#endregion

		private Project.BaseControl.BarQueryDetail qeSheet;

		private System.ComponentModel.Container components = null;

		//显示窗体内容
		public override void ShowSheet() {
			// m_afterCreateControl is read at this moment, so AfterCreateControl must be set
			// first; each call adds it to the sheet's event again.
			base.ShowSheet();
			this.qeSheet.QueryTable = m_currTable;
			this.qeSheet.Sheet.MinState = true;
			this.qeSheet.DataGrid.CaptionText = this.Text;			
			this.qeSheet.Sheet.AfterCreateControl += m_afterCreateControl;
			this.qeSheet.ShowSheet();
		}

		protected override void OnLocationChanged(EventArgs e) {	
			base.OnLocationChanged (e);
			RecentLocation = this.Location;
		}

		//添加工具栏事件
		private void OnCreateToolBarButtons(object sender,CpToolBar bar) {
			// The click handler switches on each button's Tag, not its text; separators get no
			// Tag.
			ToolBarButton addBtn = new ToolBarButton("添加");
			addBtn.Tag = "ADD";
			ToolBarButton editBtn = new ToolBarButton("修改");
			editBtn.Tag = "EDIT";
			ToolBarButton deleteBtn = new ToolBarButton("删除");
			deleteBtn.Tag = "DELETE";
			ToolBarButton sepBtn = new ToolBarButton("");
			sepBtn.Style = ToolBarButtonStyle.Separator;
			ToolBarButton showBtn = new ToolBarButton("显示填写栏");
			showBtn.Tag = "SHOW";
			ToolBarButton clearBtn = new ToolBarButton("清空");
			clearBtn.Tag = "CLEAR";
			ToolBarButton sepBtn2 = new ToolBarButton("");
			sepBtn2.Style = ToolBarButtonStyle.Separator;
			ToolBarButton queryBtn = new ToolBarButton("查询");
			queryBtn.Tag = "QUERY";
			ToolBarButton sepBtn3 = new ToolBarButton("");
			sepBtn3.Style = ToolBarButtonStyle.Separator;
			ToolBarButton exitBtn = new ToolBarButton("退出");
			exitBtn.Tag = "CANCEL";
			bar.Buttons.AddRange(new ToolBarButton[] {addBtn,editBtn,deleteBtn,sepBtn,showBtn,clearBtn,
														 sepBtn2,queryBtn,sepBtn3,exitBtn});
		}

		#region 按钮事件

		//点击工具栏按钮完成添加和修改的操作
		private void cpToolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			//取得按钮回传Tag
      switch(e.Button.Tag.ToString()) {
				// ADD and EDIT share setup: the same AfterCreateControl handler, this form as
				// caller, the query control as Feresher, the current table, and a binding to the
				// grid's CurrencyManager so the dialog works on the grid's data.
				case "ADD":
					EditFrm addFrm = new EditFrm();
					addFrm.Sheet.AfterCreateControl += m_afterCreateControl;
					addFrm.EditCaller = this;
					addFrm.Feresher = this.qeSheet;
					addFrm.CurrTable = m_currTable;
					addFrm.Text = "添加" + this.Text;
					addFrm.Sheet.Bind(this.qeSheet.DataGrid.CurrencyManager);
					addFrm.ShowSheet();
					// ShowDialog is modal, so this handler returns only after the dialog closes.
					addFrm.ShowDialog();
					break;
				case "EDIT":
					EditFrm editFrm = new EditFrm();
					editFrm.Sheet.AfterCreateControl += m_afterCreateControl;
					editFrm.EditCaller = this;
					editFrm.Feresher = this.qeSheet;
					editFrm.CurrTable = m_currTable;
					editFrm.Text = "修改" + this.Text;
					editFrm.Sheet.Bind(this.qeSheet.DataGrid.CurrencyManager);
					// Unlike ADD, the grid's CurrentRow is passed so the dialog opens on the
					// selected record.
					editFrm.ShowSheet(this.qeSheet.DataGrid.CurrentRow);
					editFrm.ShowDialog();
					break;
			}
		}

		/// <summary>
		/// Repeats the EDIT branch so a double-click opens the selected row for editing.
		/// </summary>
		private void DataGrid_DoubleClick(object sender, EventArgs e) {
			EditFrm editFrm = new EditFrm();
			editFrm.Sheet.AfterCreateControl += m_afterCreateControl;
			editFrm.EditCaller = this;
			editFrm.Feresher = this.qeSheet;
			editFrm.CurrTable = m_currTable;
			editFrm.Text = "修改" + this.Text;
			editFrm.Sheet.Bind(this.qeSheet.DataGrid.CurrencyManager);
			editFrm.ShowSheet(this.qeSheet.DataGrid.CurrentRow);
			editFrm.ShowDialog();
		}
		#endregion

		#region IInputProviderCreator 

		public EVDEFEN.BaseControl.IInputProvider InputProvider(object sender) {
			return new QueryFrm();
		}

		#endregion IInputProviderCreator 

	}
}
