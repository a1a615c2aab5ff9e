/*
 * Shows a modal check-box grid of rows from the table set through DataID, so a caller can pick
 * several values and receive them back. Show checks the table, reads an optional range and stores
 * the caller. LoadData then fills the grid and pre-checks the caller's current values. The OK
 * button returns the checked rows to that stored caller and closes the form, and Query reloads the
 * grid using the conditions from the query sheet.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using EVDEFEN.BaseControl;

namespace EVDEFEN.Project.Forms {
	/// <summary>
	/// 选择指定对象列表数据.
	/// </summary>
	public class ChooseValuesFrm : EVDEFEN.BaseControl.BaseForm, EVDEFEN.BaseControl.IInputProvider , EVDEFEN.BaseControl.IInputProviderCreator {
		private EVDEFEN.Project.BaseControl.CpDataGrid dgData;
		private System.ComponentModel.Container components = null;
		private EVDEFEN.Project.BaseControl.QuerySheet qeSheet;
		/// <summary>
		/// Set by Show and used by the OK button, so it stays null until Show has run with an
		/// IInputCaller.
		/// </summary>
		private EVDEFEN.BaseControl.IInputCaller m_iCaller = null;

		/// <summary>
		/// 构造.
		/// </summary>
		public ChooseValuesFrm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The toolbar border is styled after InitializeComponent because qeSheet is only
			// created there.
			qeSheet.ToolBar.BottomBorderStyle = BorderStyle.FixedSingle;
			qeSheet.ToolBar.BottomBorderColor = System.Drawing.Color.FromArgb( 177 ,201, 249 );
		}

		/// <summary>
		/// 释放所有正在使用的资源.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		//该过程是设计器支持所必须的
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChooseValuesFrm));
			this.dgData = new EVDEFEN.Project.BaseControl.CpDataGrid();
			this.qeSheet = new EVDEFEN.Project.BaseControl.QuerySheet();
			((System.ComponentModel.ISupportInitialize)(this.dgData)).BeginInit();
			this.SuspendLayout();
			// 
			// dgData
			// 
			this.dgData.AllowDelete = true;
			this.dgData.AllowSelect = true;
			this.dgData.BackgroundColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.dgData.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgData.CanPrint = false;
			this.dgData.CaptionBackColor = System.Drawing.Color.FromArgb(203, 221, 239);
			this.dgData.CaptionForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.dgData.CheckBox = true;
			this.dgData.Checked = false;
			this.dgData.DataID = null;
			this.dgData.DataMember = "";
			this.dgData.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.dgData.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgData.Location = new System.Drawing.Point(0, 24);
			this.dgData.Name = "dgData";
			this.dgData.Size = new System.Drawing.Size(712, 382);
			this.dgData.TabIndex = 0;
			this.dgData.TotalCpCount = 0;
			// 
			// qeSheet
			// 
			this.qeSheet.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.qeSheet.BottomMargin = 5;
			this.qeSheet.DataIdenty = null;
			this.qeSheet.DataStr = "";
			this.qeSheet.Dock = System.Windows.Forms.DockStyle.Top;
			this.qeSheet.GradientSheet = true;
			this.qeSheet.GradientToolBar = true;
			this.qeSheet.HorEntityControlSpace = 10;
			this.qeSheet.InputVarable = "";
			this.qeSheet.IsEditMode = false;
			this.qeSheet.IsNewData = false;
			this.qeSheet.LeftMargin = -2;
			this.qeSheet.Location = new System.Drawing.Point(0, 0);
			this.qeSheet.MinState = true;
			this.qeSheet.Name = "qeSheet";
			this.qeSheet.OutButtonClickEvent = false;
			this.qeSheet.PageIndex = 0;
			this.qeSheet.ParentID = "";
			this.qeSheet.RightMargin = 5;
			this.qeSheet.ShadowVisible = true;
			this.qeSheet.SheetBorderColor = System.Drawing.Color.Empty;
			this.qeSheet.SheetColorAngle = 90F;
			this.qeSheet.SheetEndColor = System.Drawing.Color.FromArgb(242, 249, 255);
			this.qeSheet.SheetStartColor = System.Drawing.Color.FromArgb(242, 249, 255);
			this.qeSheet.Size = new System.Drawing.Size(712, 24);
			this.qeSheet.TabIndex = 4;
			this.qeSheet.ToolBarColorAngle = 90F;
			this.qeSheet.ToolBarEndColor = System.Drawing.Color.FromArgb(203, 221, 239);
			this.qeSheet.ToolBarStartColor = System.Drawing.Color.FromArgb(203, 221, 239);
			this.qeSheet.TopMargin = 5;
			this.qeSheet.VerControlSpace = 1;
			this.qeSheet.ToolBarButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarTop_ButtonClick);
			this.qeSheet.CreateToolBarButtons += new EVDEFEN.Project.BaseControl.CreateButtonsHandler(this.querySheet1_CreateToolBarButtons);
			// 
			// ChooseValuesFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(712, 406);
			this.Controls.Add(this.dgData);
			this.Controls.Add(this.qeSheet);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ChooseValuesFrm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "选择";
			((System.ComponentModel.ISupportInitialize)(this.dgData)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		///  加载初始化数据.
		/// </summary>
		/// <param name="strDataName">可选项列名</param>
		/// <param name="initSelectionObj">初始化选择列表</param>
		/// <param name="strCondition">附加条件</param>
		protected	virtual void LoadData(string strDataName, object initSelectionObj, string strCondition){
			TComponentBase.BussinessBase bus = null;
			TComponentBase.BussinessObject  busMan = null;
			try{
				object missing = Type.Missing;
				busMan = (new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject);

				bus = busMan.NewObj(0);
				// Rows come from the table named by CurrTable, filtered by strCondition, which
				// Show fills from the caller's range.
				this.dgData.DataSource = bus.LoadData(ref EVDEFEN.Data.CDataTable.NewObj.Table, this.CurrTable, ref missing, strCondition) as DataTable;
				this.dgData.SetDataGridStyle();
				if(initSelectionObj != null){
					if(initSelectionObj is string){
						this.dgData.Check(strDataName, initSelectionObj.ToString());
					}
					else if(initSelectionObj is DataTable){
						DataTable dt = (DataTable) initSelectionObj;
						if(strDataName.Trim() == ""){
							// With no column name given, the first primary key column of the
							// passed table is used; a table without a primary key leaves the name
							// empty.
							strDataName = (dt.PrimaryKey == null || dt.PrimaryKey.Length==0) ? "" : dt.PrimaryKey[0].ColumnName;
						}
						this.dgData.ChangeCheckState(strDataName, strDataName, dt, true);
					}
					else if(initSelectionObj is DataRow[]){
						DataRow[] drs = ((DataRow[]) initSelectionObj);
						if(strDataName.Trim() == ""){
							// The same rule applies to rows: an empty array, or rows whose table
							// has no primary key, leave the name empty.
							strDataName = (drs.Length==0) ? "" : (drs[0].Table.PrimaryKey == null || drs[0].Table.PrimaryKey.Length==0) ? "" : drs[0].Table.PrimaryKey[0].ColumnName;
						}
						this.dgData.ChangeCheckState(strDataName, strDataName, (DataRow[]) initSelectionObj ,true);
					}
				}
			}
			catch(Exception err){
				// A load failure is reported through CErr with a label and not rethrown, so Show
				// still goes on to open the dialog.
				CErr.OutPut(err, "加载数据");
			}
			finally{
				bus = null;
				busMan  =null;
			}
		}

		/// <summary>
		/// 查询数据.
		/// </summary>
		/// <param name="bCondition">是否收集条件</param>
		private void QueryData(bool  bCondition){
			string str="";
			object oCondition = null;
			if(bCondition){
				// CollectCondition returns the condition object and fills str through ref; with
				// bCondition false, Load gets null and an empty string.
				oCondition = this.qeSheet.CollectCondition(ref str);
			}
			this.dgData.DataSource = EVDEFEN.Data.DataGet.Load(CurrTable, oCondition, str);
			this.dgData.SetDataGridStyle();
			oCondition = null;
		}

		/// <summary>
		/// 生成工具条按纽.
		/// </summary>
		private void querySheet1_CreateToolBarButtons(object sender, EVDEFEN.BaseControl.CpToolBar bar) {
			ToolBarButton butSave       = new ToolBarButton("确定"); butSave.Tag = "OK";
			ToolBarButton butSplit      = new ToolBarButton(""); butSplit.Style = ToolBarButtonStyle.Separator;
			ToolBarButton butShowEntity = new ToolBarButton("显示填写栏"); butShowEntity.Tag = "SHOW";
			ToolBarButton butClear      = new ToolBarButton("清空"); butClear.Tag = "CLEAR";
			ToolBarButton butSplit1     = new ToolBarButton(""); butSplit1.Style = ToolBarButtonStyle.Separator;
			ToolBarButton butQuery      = new ToolBarButton("查询"); butQuery.Tag = "QUERY";
			ToolBarButton butSplit2     = new ToolBarButton(""); butSplit2.Style = ToolBarButtonStyle.Separator;
			ToolBarButton butExit       = new ToolBarButton("退出"); butExit.Tag = "CANCEL";

			bar.Buttons.AddRange(new ToolBarButton[] { butSave, butSplit, butShowEntity, butClear ,butSplit1, butQuery , butSplit2 , butExit});
		}

		/// <summary>
		/// 工具条按钮.
		/// </summary>
		private void toolBarTop_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			switch(e.Button.Tag.ToString()){
				case "OK":
					// The checked rows go to the caller with the table identifier, and closing the
					// form ends the ShowDialog call made in Show.
					object selectedValues = this.dgData.CheckedRows;
					this.m_iCaller.AcceptData(this.m_currTable, selectedValues);
					this.Close();
					break;
				case "QUERY":
					this.QueryData(true);	
					break;
			}
		}


		#region 接口 EVDEFEN.BaseControl.IInputProvider 成员

		/// <summary>
		/// 提供数据的数据名称
		/// </summary>
		string EVDEFEN.BaseControl.IInputProvider.Text {
			get {
				return this.Text;
			}
			set {
				// The setter appends rather than replaces: with value "Area", the title becomes
				// the designer caption followed by "Area", while the grid caption is just "Area".
				this.Text += value;
				this.dgData.CaptionText = value;
			}
		}

		#endregion
		#region 接口 EVDEFEN.BaseControl.IInputProviderCreator 成员

		/// <summary>
		/// 得到输入框
		/// </summary>
		/// <param name="sender"></param>
		/// <returns></returns>
		public EVDEFEN.BaseControl.IInputProvider InputProvider(object sender) {
			if(sender is EVDEFEN.BaseControl.IListDataSelect) {
				EVDEFEN.BaseControl.IListDataSelect listSelect = sender as EVDEFEN.BaseControl.IListDataSelect;
				// Only a multi-select list gets this check-box form; single-select lists and every
				// other sender get a QueryFrm.
				if(listSelect.MultiSelection)
					return new ChooseValuesFrm();
			}
			return new QueryFrm();
		}

		#endregion

		#region 接口 EVDEFEN.BaseControl.IInputProvider 成员

		/// <summary>
		/// 数据对象标识
		/// </summary>
		public object DataID {
			get {
				return this.m_currTable;
			}
			set {
				this.m_currTable = value;
			}
		}

		/// <summary>
		/// 显示窗口
		/// </summary>
		/// <param name="iCaller"></param>
		public void Show(object iCaller) {
			if(iCaller is IInputCaller ) {
				// The table identifier must already be set through DataID; null or an empty string
				// throws before anything loads.
				if( this.m_currTable==null || this.m_currTable.Equals("") ) {
					throw new Exception("属性“ChooseValuesFrm.CurrTable”未赋值！"); 
				}
				string range = "";
				if(iCaller is IInputRangeProvider) {
					IInputRangeProvider inputRangeProvider = null;
					// Errors while reading Range are swallowed, which leaves range empty so the
					// load runs with no extra condition.
					try {
						inputRangeProvider = iCaller as IInputRangeProvider;
						range = inputRangeProvider.Range;
					}catch{}
					finally {
						inputRangeProvider = null;
					}
				}
				this.m_iCaller = iCaller as EVDEFEN.BaseControl.IInputCaller;
				LoadData(this.m_iCaller.GetInputName(this.m_currTable), this.m_iCaller.GetCurrentValue(this.m_currTable), range);
				this.qeSheet.ShowSheet(this.CurrTable);
				this.ShowDialog();
			}
		}
		#endregion
	}
}
