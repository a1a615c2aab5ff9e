/*
 * Opens add and modify dialogs for a record edited on an EditGroupSheet. Each EditGroup call
 * builds a new EditGroupForm and initializes its sheet, either from one query object with the page
 * type or from an item table plus sub-pages. It then registers the caller, prefixes the title with
 * the add or modify word, calls ShowSheet, and blocks in ShowDialog until the user closes the
 * dialog. The title is read from the sheet only after Init, so Init must come first. EditGroupForm
 * sets its height to fit the sheet, hands back its caller as a refresher, and chooses the input
 * form for list fields.
 */
namespace EVDEFEN.Project.Forms
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using EVDEFEN.BaseControl;
	using EVDEFEN.Project.BaseControl;

	public class EditGroup 
	{
		/// <summary>
		/// Page type passed to Init and to sub-pages built by the table-based overloads; the
		/// overloads taking a SubPageInfo array use the types inside each entry instead.
		/// </summary>
		EVDEFEN.Project.BaseControl.PageType m_type = EVDEFEN.Project.BaseControl.PageType.Sheet;
		/// <summary>
		/// Outside code cannot create an instance without a page type; it must pass one or use
		/// Sheet or RichSheet.
		/// </summary>
		private EditGroup()
		{
			
		}
		public EditGroup(EVDEFEN.Project.BaseControl.PageType type)
		{
			m_type = type;
		}
		/// <summary>
		/// 用表格编辑数据
		/// </summary>
		public static EditGroup Sheet
		{
			// Each read returns a new instance, so callers share no state.
			get
			{
				return new EditGroup(EVDEFEN.Project.BaseControl.PageType.Sheet);
			}
		}
		/// <summary>
		/// 使用Rich表单编辑数据
		/// </summary>
		public static EditGroup RichSheet
		{
			get
			{
				return new EditGroup(EVDEFEN.Project.BaseControl.PageType.RichSheet);
			}
		}
		/// <summary>
		/// New-record variant: ShowSheet gets no data, so the sheet opens empty.
		/// </summary>
		public void NewData(Form eCaller,object objMoreQuery)
		{
			EditGroupForm newEditor = new EditGroupForm();
			newEditor.EditGroup.Init(objMoreQuery,m_type);
			newEditor.EditCaller = eCaller;
			newEditor.Text = "添加" + newEditor.EditGroup.Text;
			newEditor.ShowSheet();
			newEditor.ShowDialog();
		}
		/// <summary>
		/// Same as the two-argument form, but afterCreateControl is subscribed on the item sheet
		/// before it is shown.
		/// </summary>
		public void NewData(Form eCaller,object objMoreQuery,CreateControlHandler afterCreateControl)
		{
			EditGroupForm newEditor = new EditGroupForm();
			newEditor.EditGroup.Init(objMoreQuery,m_type);
			newEditor.EditCaller = eCaller;
			newEditor.Text = "添加" + newEditor.EditGroup.Text;
			newEditor.EditGroup.ItemSheet.AfterCreateControl += afterCreateControl;
			newEditor.ShowSheet();
			newEditor.ShowDialog();
		}
		public void NewData(Form eCaller,
						    object objItemTable, 
							object objSubPageTable,
							object objSubPageGridTable,
							string strItemTitle,
							string strSubPageTitle,
							string strSubPageGridTitle,
							string strPageCode,CreateControlHandler afterCreateControl)
		{
			// Declared without new, so every field must be assigned before use; that is why
			// AfterCreateControl and ShowQuery are set explicitly even to null and false.
			EVDEFEN.Project.BaseControl.SubPageInfo subPage;
			subPage.PageType = m_type;
			subPage.PageCode = strPageCode;
			subPage.PageTitle = strSubPageTitle;
			subPage.PageTable = objSubPageTable;
			subPage.PageAssociation = objSubPageGridTable;
			subPage.PageGridCaption = strSubPageGridTitle;
			subPage.AfterCreateControl = null;
			subPage.ShowQuery = false;
			EditGroupForm newEditor = new EditGroupForm();
			// Builds the item sheet plus exactly one sub-page whose type is m_type.
			newEditor.EditGroup.Init(objItemTable, strItemTitle, subPage);
			newEditor.EditGroup.ItemSheet.AfterCreateControl += afterCreateControl;
			newEditor.Text = "添加" + newEditor.EditGroup.Text;
			newEditor.EditCaller = eCaller;
			newEditor.ShowSheet();
			newEditor.ShowDialog();
		}
		public void NewData(Form eCaller,
						    object objItemTable, 
							string strItemTitle,
							CreateControlHandler afterCreateControl,
							params EVDEFEN.Project.BaseControl.SubPageInfo[] pageInfo)
		{

			EditGroupForm newEditor = new EditGroupForm();
			newEditor.EditGroup.Init(objItemTable, strItemTitle);
			// Only this overload skips subscribing when no handler is given.
			if(afterCreateControl != null)
				newEditor.EditGroup.ItemSheet.AfterCreateControl += afterCreateControl;
			newEditor.Text = "添加" + newEditor.EditGroup.Text;
			newEditor.EditCaller = eCaller;
			// Sub-pages are added in array order; an empty array leaves only the item sheet.
			for(int i = 0;i < pageInfo.Length;i++)
			{
				newEditor.EditGroup.AddSheet(pageInfo[i]);
			}
			newEditor.ShowSheet();
			newEditor.ShowDialog();
		}

		/// <summary>
		/// The same objMoreQuery both configures the sheet and is passed to ShowSheet as the record
		/// to load.
		/// </summary>
		public void ModifyData(Form eCaller,object objMoreQuery)
		{
			EditGroupForm l_modifyFrm = new EditGroupForm();
			l_modifyFrm.EditGroup.Init(objMoreQuery,m_type);
			l_modifyFrm.EditCaller = eCaller;
			l_modifyFrm.Text = "修改" + l_modifyFrm.EditGroup.Text;
			l_modifyFrm.ShowSheet(objMoreQuery);
			l_modifyFrm.ShowDialog();
		}
		public void ModifyData(Form eCaller,object objMoreQuery,CreateControlHandler afterCreateControl)
		{
			EditGroupForm l_modifyFrm = new EditGroupForm();
			l_modifyFrm.EditGroup.Init(objMoreQuery,m_type);
			l_modifyFrm.EditCaller = eCaller;
			l_modifyFrm.Text = "修改" + l_modifyFrm.EditGroup.Text;
			l_modifyFrm.EditGroup.ItemSheet.AfterCreateControl += afterCreateControl;
			l_modifyFrm.ShowSheet(objMoreQuery);
			l_modifyFrm.ShowDialog();
		}
		public void ModifyData(Form eCaller,
			object objItemTable, 
			object objSubPageTable,
			object objSubPageGridTable,
			string strItemTitle,
			string strSubPageTitle,
			string strSubPageGridTitle,
			string strPageCode,
			DataRow modifyRow,CreateControlHandler afterCreateControl)
		{
			EVDEFEN.Project.BaseControl.SubPageInfo subPage;
			subPage.PageType = m_type;
			subPage.PageCode = strPageCode;
			subPage.PageTitle = strSubPageTitle;
			subPage.PageTable = objSubPageTable;
			subPage.PageAssociation = objSubPageGridTable;
			subPage.PageGridCaption = strSubPageGridTitle;
			subPage.AfterCreateControl = null;
			subPage.ShowQuery = false;
			EditGroupForm newEditor = new EditGroupForm();
			newEditor.EditGroup.Init(objItemTable, strItemTitle, subPage);
			newEditor.EditGroup.ItemSheet.AfterCreateControl += afterCreateControl;
			newEditor.Text = "修改" + newEditor.EditGroup.Text;
			newEditor.EditCaller = eCaller;
			// If modifyRow is null, ShowSheet(object) falls back to the empty new-record view.
			newEditor.ShowSheet(modifyRow);
			newEditor.ShowDialog();
		}
		/// <summary>
		/// Modify counterpart of the params overload: sub-pages are added in order, then modifyRow
		/// is loaded.
		/// </summary>
		public void ModifyData(Form eCaller,
			object objItemTable, 
			string strItemTitle,
			DataRow modifyRow,CreateControlHandler afterCreateControl, params EVDEFEN.Project.BaseControl.SubPageInfo[] pageInfo)
		{

			EditGroupForm newEditor = new EditGroupForm();
			newEditor.EditGroup.Init(objItemTable, strItemTitle);
			newEditor.EditGroup.ItemSheet.AfterCreateControl += afterCreateControl;
			newEditor.Text = "修改" + newEditor.EditGroup.Text;
			newEditor.EditCaller = eCaller;
			for(int i = 0;i < pageInfo.Length;i++)
			{
				newEditor.EditGroup.AddSheet(pageInfo[i]);
			}
			newEditor.ShowSheet(modifyRow);
			newEditor.ShowDialog();
		}
	}
	/// <summary>
	/// Dialog hosting one EditGroupSheet that fills its client area; EditGroup calls configure it
	/// through the EditGroup property.
	/// </summary>
	public class EditGroupForm : EVDEFEN.BaseControl.BaseForm,EVDEFEN.BaseControl.IInputProviderCreator,EVDEFEN.BaseControl.IFereshDataProvider
	{
		private System.ComponentModel.Container components = null;
		private EVDEFEN.Project.BaseControl.EditGroupSheet mEditGroup;
		/// <summary>
		/// Form that opened the dialog; Feresher returns it when it can refresh.
		/// </summary>
		private System.Windows.Forms.Form m_editCaller = null;
		public System.Windows.Forms.Form EditCaller
		{
			get
			{
				return m_editCaller;
			}
			set
			{
				m_editCaller = value;
			}
		}
		public EVDEFEN.Project.BaseControl.EditGroupSheet EditGroup
		{
			get
			{
				return mEditGroup;
			}
		}
		public EditGroupForm()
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
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditGroupForm));
			this.SuspendLayout();
			// 
			// mEditGroup
			// 
			this.mEditGroup = new EVDEFEN.Project.BaseControl.EditGroupSheet();
			this.mEditGroup.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mEditGroup.ItemTable = null;
			this.mEditGroup.Location = new System.Drawing.Point(0, 0);
			this.mEditGroup.Name = "mEditGroup";
			this.mEditGroup.Size = new System.Drawing.Size(826, 560);
			this.mEditGroup.TabIndex = 0;
			this.mEditGroup.ItemSheet.BeforShow += new EVDEFEN.Project.BaseControl.BeforeShowHandler(this.ItemSheetBeforShow);
			this.mEditGroup.SubSheetPageCreated += new EVDEFEN.Project.BaseControl.SheetPageCreatedHandler(this.mEditGroup_SubSheetPageCreated);
			this.mEditGroup.SelectIndexChanged += new System.EventHandler(this.editGroupDetail1_SelectIndexChanged);
			this.Controls.Add(this.mEditGroup);
			// 
			// EditGroupForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(826, 560);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "EditGroupForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "添加项目标题";
			this.ResumeLayout(false);

		}
		#endregion

		public override void ShowSheet()
		{
			// Points the base form's current table at the item table before the sheet is shown.
			m_currTable = mEditGroup.ItemTable;

			this.EditGroup.ShowSheet();
		}

		public void ShowSheet(object data)
		{
			
			// A null record is treated as a new record.
			if(data == null)
			{
                ShowSheet();
				return;
			}

            m_currTable = mEditGroup.ItemTable;
			
			this.EditGroup.ShowSheet(data);
		}

		private void EditFrm_Load(object sender, System.EventArgs e)
		{
			AddDragAgent(this.EditGroup.ItemSheet.ToolBar);
			AddDragAgent(this.EditGroup.ItemSheet.Body);
		}


		private void mEditGroup_SubSheetPageCreated(EVDEFEN.Project.BaseControl.SubSheetPage page)
		{
		
		}

		private void ItemSheetBeforShow(object sender)
		{
			// Makes the client area exactly as tall as the sheet needs. The border height is
			// Height minus ClientRectangle.Height. Example: Height 600 with client 560 gives 40; a
			// required height of 400 sets Height to 440.
			this.Height = EditGroup.CurrentRequireHeight + (this.Height - this.ClientRectangle.Height);
		}
		private void SubItemSheetBeforShow(object sender)
		{
			this.Height = EditGroup.CurrentRequireHeight + (this.Height - this.ClientRectangle.Height);
            
		}

		/// <summary>
		/// Applies the same resize when the selected sub-page changes, since each page can need a
		/// different height.
		/// </summary>
		private void editGroupDetail1_SelectIndexChanged(object sender, System.EventArgs e)
		{
			this.Height = EditGroup.CurrentRequireHeight + (this.Height - this.ClientRectangle.Height);

		}


		#region IFereshDataProvider 成员

		/// <summary>
		/// Returns null when there is no caller or the caller does not implement IFereshData.
		/// </summary>
		public IFereshData Feresher
		{
			get
			{
				if(m_editCaller is IFereshData)
					return m_editCaller as IFereshData;
				return null;
			}
		}

		#endregion

		#region IInputProviderCreator 成员

		/// <summary>
		/// List sources that allow multiple selection get ChooseValuesFrm; every other sender gets
		/// QueryFrm.
		/// </summary>
		public IInputProvider InputProvider(object sender)
		{
			if(sender is IListDataSelect)
			{
				IListDataSelect schDataSource = sender as IListDataSelect;
				if(schDataSource.MultiSelection)
					return new ChooseValuesFrm();
			}

			return new QueryFrm();
		}

		#endregion


	}
}
