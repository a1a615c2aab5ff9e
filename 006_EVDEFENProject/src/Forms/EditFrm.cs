/*
 * Shows a modal dialog that hosts an EditSheet, used to add a record to a table or to modify one.
 * Each static NewData or ModifyData helper builds a fresh form, attaches optional
 * AfterCreateControl and DataChanged handlers to the sheet, and sets EditCaller or Feresher,
 * CurrTable and a title prefixed with "添加" or "修改". It then optionally binds a CurrencyManager,
 * calls ShowSheet and blocks in ShowDialog. When a parent view is supplied, its SelectedItem (a
 * DataRow or a NoteItem) is wrapped in RowInitCreateControlStruct or InitCreateControlStruct, and
 * that object's AfterCreateControl becomes the sheet handler. All instances share the last window
 * position through a static field. The sheet asks this form for its toolbar buttons, for its
 * height before showing and, through IInputProviderCreator, for input dialogs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;

using EVDEFEN.Project.BaseControl;
using EVDEFEN.BaseControl;
using EVDEFEN.BaseControl;

using System.Windows.Forms;
namespace EVDEFEN.Project.Forms
{
	/// <summary>
	/// Summary description for EditFrm.
	/// </summary>
	public class EditFrm : EVDEFEN.BaseControl.BaseForm,IInputProviderCreator,IFereshDataProvider
	{
		/// <summary>
		/// The single editing surface, created in InitializeComponent and docked to fill the whole
		/// client area; every helper reaches it through the Sheet property.
		/// </summary>
		private EVDEFEN.Project.BaseControl.EditSheet sheet;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Sets up the form. The toolbar hook is attached only after InitializeComponent, because
		/// that is where sheet is created.
		/// </summary>
		public EditFrm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			sheet.CreateToolBarButtons += new EVDEFEN.Project.BaseControl.CreateButtonsHandler(createToolBarButtons);
			// RecentLocation stays Point.Empty until some EditFrm has moved, so the first dialog
			// is centred and later ones reopen where the previous one was left; the designer sets
			// StartPosition to Manual, which the else branch overrides.
			if ( EditFrm.RecentLocation != System.Drawing.Point.Empty )
				this.Location = RecentLocation;
			else
				this.StartPosition = FormStartPosition.CenterScreen;
		}

		/// <summary>
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditFrm));
            this.sheet = new EVDEFEN.Project.BaseControl.EditSheet();
            this.SuspendLayout();
            // 
            // sheet
            // 
            this.sheet.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.sheet.DataControls = null;
            this.sheet.DataIdenty = null;
            this.sheet.DataStr = "";
            this.sheet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sheet.DockPadding.Bottom = 1;
            this.sheet.FereshDataObject = null;
            this.sheet.GradientSheet = true;
            this.sheet.GradientToolBar = true;
            this.sheet.InputVarable = "";
            this.sheet.IsNewData = true;
            this.sheet.Lab = null;
            this.sheet.Location = new System.Drawing.Point(0, 0);
            this.sheet.MinState = false;
            this.sheet.Name = "sheet";
            this.sheet.OutButtonClickEvent = false;
            this.sheet.ParentID = "";
            this.sheet.SheetBorderColor = System.Drawing.Color.FromArgb(((System.Byte)(37)), ((System.Byte)(51)), ((System.Byte)(100)));
            this.sheet.SheetColorAngle = 90F;
            this.sheet.SheetEndColor = System.Drawing.Color.FromArgb(((System.Byte)(242)), ((System.Byte)(249)), ((System.Byte)(255)));
            this.sheet.SheetStartColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.sheet.Size = new System.Drawing.Size(826, 560);
            this.sheet.TabIndex = 0;
            this.sheet.ToolBarBackColor = System.Drawing.SystemColors.Control;
            this.sheet.ToolBarColorAngle = 90F;
            this.sheet.ToolBarEndColor = System.Drawing.Color.FromArgb(((System.Byte)(203)), ((System.Byte)(221)), ((System.Byte)(239)));
            this.sheet.ToolBarStartColor = System.Drawing.Color.FromArgb(((System.Byte)(177)), ((System.Byte)(201)), ((System.Byte)(249)));
            this.sheet.BeforShow += new EVDEFEN.Project.BaseControl.BeforeShowHandler(this.sheet_BeforShow);
            // 
            // EditFrm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(826, 560);
            this.Controls.Add(this.sheet);
            this.Draggable = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EditFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "添加";
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// Static, so it is shared by every EditFrm in the process; OnLocationChanged overwrites it
		/// on each move.
		/// </summary>
		private static System.Drawing.Point RecentLocation = System.Drawing.Point.Empty;

		/// <summary>
		/// The form that opened this dialog; Feresher falls back to it when no IFereshData was set
		/// explicitly.
		/// </summary>
		public System.Windows.Forms.Form EditCaller
		{
			get{return m_editCaller;}
			set{m_editCaller = value;}
		}
		private System.Windows.Forms.Form m_editCaller = null;
		private IFereshData m_feresher = null;
		/// <summary>
		/// Returns m_feresher when one was set. Otherwise it returns EditCaller cast to IFereshData
		/// when the caller implements that interface, and null when it does not, so the
		/// caller-based helpers need not set Feresher.
		/// </summary>
		public IFereshData Feresher
		{
			get
			{
				if ( m_feresher == null )
				{
					if ( !( m_editCaller is IFereshData ))
						return null;
					else
						return  (IFereshData)m_editCaller;
				}
				return m_feresher;
			}
			set
			{
				m_feresher = value;
			}
		}

		#region FastCreateEditFrm overloads
		/// <summary>
		/// Simplest add path: the sheet gets no handlers and no binding, and the dialog is shown
		/// for editTable. CurrTable is assigned before ShowSheet because ShowSheet passes
		/// m_currTable to the sheet.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText )
		{
			EditFrm ef = new EditFrm();
			ef.CurrTable = editTable;
			ef.Text = "添加" + strMenuText;
			ef.EditCaller = eCaller;
			ef.ShowSheet();
			ef.ShowDialog();
		}

		/// <summary>
		/// Same as the basic add path, but afterCreateControl is attached to the sheet before
		/// ShowSheet, so it is in place when the sheet is built.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , CreateControlHandler afterCreateControl )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.AfterCreateControl += afterCreateControl;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "添加" + strMenuText;
			ef.ShowSheet();
			ef.ShowDialog();
		}

		/// <summary>
		/// Attaches both the DataChanged and AfterCreateControl handlers before the sheet is shown.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , CreateControlHandler afterCreateControl , DataChangedEventHandler dataChanged )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.DataChanged += dataChanged;
			ef.Sheet.AfterCreateControl += afterCreateControl;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "添加" + strMenuText;
			ef.ShowSheet();
			ef.ShowDialog();
		}

		/// <summary>
		/// Add path with only a DataChanged handler on the sheet.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , DataChangedEventHandler dataChanged )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.DataChanged += dataChanged;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "添加" + strMenuText;
			ef.ShowSheet();
			ef.ShowDialog();
		}

		/// <summary>
		/// Picks initial values from the parent view's current selection. A DataRow is wrapped
		/// together with the parent's QueryTable, and a NoteItem contributes its ID and Title. Any
		/// other value, including null (since null is neither type), throws. The result is
		/// forwarded to the afterCreateControl overload.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , IQueryView parentDataView )
		{
			object obj = parentDataView.SelectedItem;
			if ( obj is DataRow )
				NewData( eCaller , editTable , strMenuText ,new CreateControlHandler(
					new RowInitCreateControlStruct( 
					parentDataView.QueryTable,
					(DataRow)obj ).AfterCreateControl ));
			else if ( obj is NoteItem )
			{
				NoteItem ni = (NoteItem)obj;
				string id = ni.ID;
				string title = ni.Title;
				NewData( eCaller , editTable , strMenuText , new CreateControlHandler(
					new InitCreateControlStruct( 
					parentDataView.QueryTable,
					id ,
					title).AfterCreateControl ));
			}
			else
				throw new Exception("参数“IQueryView.SelectedItem”不是预期的类型");
		}

		/// <summary>
		/// Binds the sheet to the caller's CurrencyManager before ShowSheet, so the sheet is bound
		/// before it is shown for the table.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , System.Windows.Forms.CurrencyManager manager )
		{
			EditFrm ef = new EditFrm();
			ef.CurrTable = editTable;
			ef.Text = "添加" + strMenuText;
			ef.EditCaller = eCaller;
			ef.Sheet.Bind( manager );
			ef.ShowSheet();
			ef.ShowDialog();
		}

		/// <summary>
		/// Bound add path with an AfterCreateControl handler; the handler is attached before Bind
		/// and ShowSheet.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , System.Windows.Forms.CurrencyManager manager , CreateControlHandler afterCreateControl )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.AfterCreateControl += afterCreateControl;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "添加" + strMenuText;
			ef.Sheet.Bind( manager );
			ef.ShowSheet();
			ef.ShowDialog();
		}

		/// <summary>
		/// Bound add path with both handlers, attached in the same order as the unbound variant.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , System.Windows.Forms.CurrencyManager manager , CreateControlHandler afterCreateControl , DataChangedEventHandler dataChanged )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.DataChanged += dataChanged;
			ef.Sheet.AfterCreateControl += afterCreateControl;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "添加" + strMenuText;
			ef.Sheet.Bind( manager );
			ef.ShowSheet();
			ef.ShowDialog();
		}

		/// <summary>
		/// Bound add path with only a DataChanged handler.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , System.Windows.Forms.CurrencyManager manager , DataChangedEventHandler dataChanged )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.DataChanged += dataChanged;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "添加" + strMenuText;
			ef.Sheet.Bind( manager );
			ef.ShowSheet();
			ef.ShowDialog();
		}

		/// <summary>
		/// Bound counterpart of the parent-view add overload: the same DataRow/NoteItem selection
		/// rules apply, and it forwards to the manager + afterCreateControl overload.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , System.Windows.Forms.CurrencyManager manager , IQueryView parentDataView )
		{
			object obj = parentDataView.SelectedItem;
			if ( obj is DataRow )
				NewData( eCaller , editTable , strMenuText , manager , new CreateControlHandler(
					new RowInitCreateControlStruct(
					parentDataView.QueryTable,
					(DataRow)obj ).AfterCreateControl ));
			else if ( obj is NoteItem )
			{
				NoteItem ni = (NoteItem)obj;
				string id = ni.ID;
				string title = ni.Title;
				NewData( eCaller , editTable , strMenuText , manager , new CreateControlHandler(
					new InitCreateControlStruct(
					parentDataView.QueryTable ,
					id ,
					title ).AfterCreateControl ));
			}
			else
				throw new Exception("参数“IQueryView.SelectedItem”不是预期的类型");
		}

		/// <summary>
		/// Takes the table, title text and CurrencyManager from destineView and the initial values
		/// from parentDataView.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , IQueryView destineView , IQueryView parentDataView )
		{
			NewData( eCaller , destineView.QueryTable , destineView.Text , destineView.CurrencyManager , parentDataView );
		}

		/// <summary>
		/// The association view serves as both target and parent. Its AssociateTable is the table
		/// edited, while its own SelectedItem supplies the initial values.
		/// </summary>
		public static void NewData( System.Windows.Forms.Form eCaller , IAssociationView destineView )
		{
			if ( destineView is IQueryView )
				NewData( eCaller , destineView.AssociateTable , destineView.Text , destineView.CurrencyManager , (IQueryView)destineView );
			else
				throw new Exception("“" + destineView.Text + "”必须实现IQueryView接口");
		}
		#endregion
		#region FastEditFormShow overloads
		/// <summary>
		/// 显示对象编辑窗口，以目标视图的监视值为插入程序集的缓存值，模式窗口
		/// 
		/// 全名 : EVDEFEN.Project.Forms.EditFrm.NewData
		/// 访问 : 静态 公共 
		/// 返回 : void 
		/// 参数 : EVDEFEN.Project.BaseControl.IAssociationView destineView 目标视图
		/// </summary>
		public static void NewData( EVDEFEN.Project.BaseControl.IAssociationView destineView )
		{
			// The IFereshData check runs before the IQueryView check, so a view lacking both
			// reports the IFereshData message.
			if ( !( destineView is IFereshData ) )
				throw new Exception("参数“IAssociationView”未实现IFereshData接口");

			if ( destineView is IQueryView )
			{
				IQueryView qView = (IQueryView)destineView;
				// Unlike the caller-based overloads, this sets Feresher to the view itself instead
				// of EditCaller. It edits AssociateTable, while the initial-value handler is built
				// from the view's QueryTable.
				object obj = qView.SelectedItem;
				if ( obj is DataRow )
				{
					EditFrm ef = new EditFrm();
					ef.Sheet.AfterCreateControl += new EVDEFEN.Project.BaseControl.CreateControlHandler(
						new RowInitCreateControlStruct(
						qView.QueryTable,
						(DataRow)obj ).AfterCreateControl);
					ef.Feresher = (IFereshData)destineView;
					ef.CurrTable = destineView.AssociateTable;
					ef.Text = "添加" + destineView.Text;
					ef.Sheet.Bind( destineView.CurrencyManager );
					ef.ShowSheet();
					ef.ShowDialog();
				}
				else if ( obj is NoteItem )
				{
					NoteItem ni = (NoteItem)obj;
					string id = ni.ID;
					string title = ni.Title;
					EditFrm ef = new EditFrm();
					ef.Sheet.AfterCreateControl += new EVDEFEN.Project.BaseControl.CreateControlHandler(
						new InitCreateControlStruct(
						qView.QueryTable ,
						id ,
						title).AfterCreateControl );
					ef.Feresher = (IFereshData)destineView;
					ef.CurrTable = destineView.AssociateTable;
					ef.Text = "添加" + destineView.Text;
					ef.Sheet.Bind( destineView.CurrencyManager );
					ef.ShowSheet();
					ef.ShowDialog();
				}
				else
					throw new Exception("参数“IQueryView.SelectedItem”不是预期的类型");
			}
			else
				throw new Exception("“" + destineView.Text + "”必须实现IQueryView接口");

		}

		/// <summary>
		/// 显示对象编辑窗口，以参照视图的监视值为插入分类的缓存值，以目标视图的监视值为插入程序集的缓存值，模式窗口
		/// 
		/// 全名 : EVDEFEN.Project.Forms.EditFrm.NewData
		/// 访问 : 静态 共有 
		/// 返回 : void 
		/// 参数 : EVDEFEN.Project.BaseControl.IQueryView destineView 目标视图
		/// 参数 : EVDEFEN.Project.BaseControl.IQueryView parentDataView 参照视图
		/// </summary>
		public static void NewData( EVDEFEN.Project.BaseControl.IQueryView destineView ,
			EVDEFEN.Project.BaseControl.IQueryView parentDataView )
		{
			// The target must implement IFereshData; parentDataView is only read for SelectedItem
			// and QueryTable and has no such requirement.
			if ( !( destineView is IFereshData ) )
				throw new Exception("参数“IQueryView”未实现IFereshData接口");

			// A null or unexpected selection in the parent view throws before any form is created.
			object obj = parentDataView.SelectedItem;
			if ( obj is DataRow )
			{
				EditFrm ef = new EditFrm();
				ef.Sheet.AfterCreateControl += new EVDEFEN.Project.BaseControl.CreateControlHandler(
					new RowInitCreateControlStruct(
					parentDataView.QueryTable,
					(DataRow)obj ).AfterCreateControl);
				ef.Feresher = (IFereshData)destineView;
				ef.CurrTable = destineView.QueryTable;
				ef.Text = "添加" + destineView.Text;
				ef.Sheet.Bind( destineView.CurrencyManager );
				ef.ShowSheet();
				ef.ShowDialog();
			}
			else if ( obj is NoteItem )
			{
				NoteItem ni = (NoteItem)obj;
				string id = ni.ID;
				string title = ni.Title;

				EditFrm ef = new EditFrm();
				ef.Sheet.AfterCreateControl += new EVDEFEN.Project.BaseControl.CreateControlHandler(
					new InitCreateControlStruct(
					parentDataView.QueryTable,
					id ,
					title ).AfterCreateControl );
				ef.Feresher = (IFereshData)destineView;
				ef.CurrTable = destineView.QueryTable;
				ef.Text = "添加" + destineView.Text;
				ef.Sheet.Bind( destineView.CurrencyManager );
				ef.ShowSheet();
				ef.ShowDialog();
			}
			else
				throw new Exception("参数“IQueryView.SelectedItem”不是预期的类型");
		}

		/// <summary>
		/// 显示对象编辑窗口，以目标视图的监视值为插入分类的缓存值，模式窗口
		/// 
		/// 全名 : EVDEFEN.Project.Forms.EditFrm.NewData
		/// 访问 : 静态 共有 
		/// 返回 : void 
		/// 参数 : EVDEFEN.Project.BaseControl.IQueryView destineView 目标视图
		/// </summary>
		public static void NewData( EVDEFEN.Project.BaseControl.IQueryView destineView )
		{
			// Add path with no initial-value handler: the target view is the refresher, its
			// QueryTable is edited, and its CurrencyManager is bound.
			if ( !( destineView is IFereshData ) )
				throw new Exception("参数“IQueryView”未实现IFereshData接口");

			EditFrm ef = new EditFrm();
			ef.Feresher = (IFereshData)destineView;
			ef.CurrTable = destineView.QueryTable;
			ef.Text = "添加" + destineView.Text;
			ef.Sheet.Bind( destineView.CurrencyManager );
			ef.ShowSheet();
			ef.ShowDialog();
		}
		#endregion
		#region FastModifyEditFrm overloads
		/// <summary>
		/// ModifyData always titles the form with "修改". ShowSheet(modifyRow) fills the sheet from
		/// the row; a null row falls back to the plain ShowSheet, so the dialog opens like an add.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , DataRow modifyRow )
		{
			EditFrm ef = new EditFrm();
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "修改" + strMenuText;
			ef.ShowSheet( modifyRow );
			ef.ShowDialog();
		}

		/// <summary>
		/// Modify path for an explicit row, with an AfterCreateControl handler attached before the
		/// row is shown.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , DataRow modifyRow , CreateControlHandler afterCreateControl )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.AfterCreateControl += afterCreateControl;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "修改" + strMenuText;
			ef.ShowSheet( modifyRow );
			ef.ShowDialog();
		}

		/// <summary>
		/// Modify path for an explicit row with both handlers.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , DataRow modifyRow , CreateControlHandler afterCreateControl , DataChangedEventHandler dataChanged )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.DataChanged += dataChanged;
			ef.Sheet.AfterCreateControl += afterCreateControl;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "修改" + strMenuText;
			ef.ShowSheet( modifyRow );
			ef.ShowDialog();
		}

		/// <summary>
		/// Modify path for an explicit row with only a DataChanged handler.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , DataRow modifyRow , DataChangedEventHandler dataChanged )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.DataChanged += dataChanged;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "修改" + strMenuText;
			ef.ShowSheet( modifyRow );
			ef.ShowDialog();
		}

		/// <summary>
		/// Chooses the initial-value handler from the parent view's selection (DataRow or NoteItem,
		/// otherwise throws), then forwards to the DataRow + afterCreateControl overload with
		/// modifyRow unchanged.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , DataRow modifyRow , IQueryView parentDataView )
		{
			object obj = parentDataView.SelectedItem;
			if ( obj is DataRow )
				ModifyData( eCaller , editTable , strMenuText , modifyRow , new CreateControlHandler( 
					new RowInitCreateControlStruct(
					parentDataView.QueryTable ,
					(DataRow)obj ).AfterCreateControl ) );
			else if ( obj is NoteItem )
			{
				NoteItem ni = (NoteItem)obj;
				string id = ni.ID;
				string title = ni.Title;
				ModifyData( eCaller , editTable , strMenuText , modifyRow , new CreateControlHandler( 
					new InitCreateControlStruct(
					parentDataView.QueryTable,
					id ,
					title ).AfterCreateControl ) );
			}
			else
				throw new Exception("参数“IQueryView.SelectedItem”不是预期的类型");
		}

		/// <summary>
		/// The row to edit comes from the CurrencyManager.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , System.Windows.Forms.CurrencyManager manager )
		{
			EditFrm ef = new EditFrm();
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "修改" + strMenuText;
			ef.Sheet.Bind( manager );
			// A null manager or Position -1 (no current item) gives null, and so does a Current
			// that is not a DataRowView; each of these shows the sheet as for new data. For
			// example, a manager at Position 2 over a DataView passes the DataRow behind view row
			// 2.
			ef.ShowSheet( manager == null || manager.Position == -1 ? null : manager.Current is DataRowView ? ((DataRowView)manager.Current).Row : null );
			ef.ShowDialog();
		}

		/// <summary>
		/// Same current-row extraction as the plain manager overload, plus an AfterCreateControl
		/// handler.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , System.Windows.Forms.CurrencyManager manager , CreateControlHandler afterCreateControl )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.AfterCreateControl += afterCreateControl;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "修改" + strMenuText;
			ef.Sheet.Bind( manager );
			ef.ShowSheet( manager == null || manager.Position == -1 ? null : manager.Current is DataRowView ? ((DataRowView)manager.Current).Row : null );
			ef.ShowDialog();
		}

		/// <summary>
		/// Same current-row extraction, with both handlers attached before binding.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , System.Windows.Forms.CurrencyManager manager , CreateControlHandler afterCreateControl , DataChangedEventHandler dataChanged )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.DataChanged += dataChanged;
			ef.Sheet.AfterCreateControl += afterCreateControl;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "修改" + strMenuText;
			ef.Sheet.Bind( manager );
			ef.ShowSheet( manager == null || manager.Position == -1 ? null : manager.Current is DataRowView ? ((DataRowView)manager.Current).Row : null );
			ef.ShowDialog();
		}

		/// <summary>
		/// Same current-row extraction, with only a DataChanged handler.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , System.Windows.Forms.CurrencyManager manager , DataChangedEventHandler dataChanged )
		{
			EditFrm ef = new EditFrm();
			ef.Sheet.DataChanged += dataChanged;
			ef.EditCaller = eCaller;
			ef.CurrTable = editTable;
			ef.Text = "修改" + strMenuText;
			ef.Sheet.Bind( manager );
			ef.ShowSheet( manager == null || manager.Position == -1 ? null : manager.Current is DataRowView ? ((DataRowView)manager.Current).Row : null );
			ef.ShowDialog();
		}

		/// <summary>
		/// Builds the initial-value handler from the parent view's selection, then forwards to the
		/// manager + afterCreateControl overload, which edits the manager's current row.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , object editTable , string strMenuText , System.Windows.Forms.CurrencyManager manager , IQueryView parentDataView )
		{
			object obj = parentDataView.SelectedItem;
			if ( obj is DataRow )
				ModifyData( eCaller , editTable , strMenuText , manager , new CreateControlHandler(
					new RowInitCreateControlStruct(
					parentDataView.QueryTable ,
					(DataRow)obj).AfterCreateControl ));
			else if ( obj is NoteItem )
			{
				NoteItem ni = (NoteItem)obj;
				string id = ni.ID;
				string title = ni.Title;
				ModifyData( eCaller , editTable , strMenuText , manager , new CreateControlHandler(
					new InitCreateControlStruct(
					parentDataView.QueryTable,
					id ,
					title ).AfterCreateControl ));
			}
			else
				throw new Exception("参数“IQueryView.SelectedItem”不是预期的类型");
		}

		/// <summary>
		/// Does nothing, and shows no form, unless the target's SelectedItem is a DataRow. The row
		/// actually edited is the one current in destineView.CurrencyManager.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , IQueryView destineView , IQueryView parentDataView )
		{
			if ( destineView.SelectedItem is DataRow )
			{
				ModifyData( eCaller , destineView.QueryTable , destineView.Text , destineView.CurrencyManager , parentDataView );
			}
		}

		/// <summary>
		/// The association view acts as both target and parent: AssociateTable is edited, and its
		/// own selection supplies the initial values.
		/// </summary>
		public static void ModifyData( System.Windows.Forms.Form eCaller , IAssociationView destineView )
		{
			if ( destineView is IQueryView )
				ModifyData( eCaller , destineView.AssociateTable , destineView.Text , destineView.CurrencyManager , (IQueryView)destineView );
			else
				throw new Exception("“" + destineView.Text + "”必须实现IQueryView接口");
		}
		#endregion
		#region FastEditFormUpdate overloads
		/// <summary>
		/// 显示对象编辑窗口，以目标视图的监视值为修改的行，以目标视图的监视值为插入程序集的缓存值，模式窗口
		/// 
		/// 全名 : EVDEFEN.Project.Forms.EditFrm.ModifyData
		/// 访问 : 静态 公共 
		/// 返回 : void 
		/// 参数 : EVDEFEN.Project.BaseControl.IAssociationView destineView
		/// </summary>
		public static void ModifyData( EVDEFEN.Project.BaseControl.IAssociationView destineView )
		{
			// Requires IFereshData and then IQueryView, in that order, before anything is created.
			if ( !( destineView is IFereshData ) )
				throw new Exception("参数“IAssociationView”未实现IFereshData接口");

			if ( destineView is IQueryView )
			{
				IQueryView qView = (IQueryView)destineView;
				// The view's own selection decides the initial-value handler and is also passed to
				// ShowSheet as the record to show.
				object obj = qView.SelectedItem;
				if ( obj is DataRow )
				{
					EditFrm ef = new EditFrm();
					ef.Sheet.AfterCreateControl += new EVDEFEN.Project.BaseControl.CreateControlHandler(
						new RowInitCreateControlStruct(
						qView.QueryTable,
						(DataRow)obj ).AfterCreateControl);
					ef.Feresher = (IFereshData)destineView;
					ef.CurrTable = destineView.AssociateTable;
					ef.Text = "修改" + destineView.Text;
					ef.Sheet.Bind( destineView.CurrencyManager );
					ef.ShowSheet(destineView.SelectedItem);
					ef.ShowDialog();
				}
				else if ( obj is NoteItem )
				{
					NoteItem ni = (NoteItem)obj;
					string id = ni.ID;
					string title = ni.Title;
					EditFrm ef = new EditFrm();
					ef.Sheet.AfterCreateControl += new EVDEFEN.Project.BaseControl.CreateControlHandler(
						new InitCreateControlStruct(
						qView.QueryTable ,
						id ,
						title).AfterCreateControl );
					ef.Feresher = (IFereshData)destineView;
					ef.CurrTable = destineView.AssociateTable;
					ef.Text = "修改" + destineView.Text;
					ef.Sheet.Bind( destineView.CurrencyManager );
					ef.ShowSheet(destineView.SelectedItem);
					ef.ShowDialog();
				}
				else
					throw new Exception("参数“IQueryView.SelectedItem”不是预期的类型");
			}
			else
				throw new Exception("“" + destineView.Text + "”必须实现IQueryView接口");
		}



		/// <summary>
		/// 显示对象编辑窗口，以目标视图的监视值为修改的行，以参照视图的监视值为插入程序集的缓存值，以目标视图的监视值为插入分类的缓存值，模式窗口
		/// 
		/// 全名 : EVDEFEN.Project.Forms.EditFrm.ModifyData
		/// 访问 : 静态 公共 
		/// 返回 : void 
		/// 参数 : EVDEFEN.Project.BaseControl.IQueryView destineView 目标控件
		/// 参数 : EVDEFEN.Project.BaseControl.IQueryView parentDataView 参照控件
		/// </summary>
		public static void ModifyData( EVDEFEN.Project.BaseControl.IQueryView destineView ,
			EVDEFEN.Project.BaseControl.IQueryView parentDataView )
		{
			// The target must implement IFereshData, and its selection must be a DataRow; both
			// checks run before the parent view is read.
			if ( !( destineView is IFereshData ) )
				throw new Exception("参数“IQueryView”未实现IFereshData接口");

			object srcObj = destineView.SelectedItem;
			if ( !( srcObj is DataRow ) )
				throw new Exception("要修改的数据必须是DataRow");

			// The parent's selection only chooses how the new fields are pre-initialised; the
			// edited row is always srcObj from the target.
			object obj = parentDataView.SelectedItem;
			if ( obj is DataRow )
			{
				EditFrm ef = new EditFrm();
				ef.Sheet.AfterCreateControl += new EVDEFEN.Project.BaseControl.CreateControlHandler(
					new RowInitCreateControlStruct(
					parentDataView.QueryTable,
					(DataRow)obj ).AfterCreateControl);
				ef.Feresher = (IFereshData)destineView;
				ef.CurrTable = destineView.QueryTable;
				ef.Text = "修改" + destineView.Text;
				ef.Sheet.Bind( destineView.CurrencyManager );
				ef.ShowSheet((DataRow)srcObj);
				ef.ShowDialog();
			}
			else if ( obj is NoteItem )
			{
				NoteItem ni = (NoteItem)obj;
				string id = ni.ID;
				string title = ni.Title;

				EditFrm ef = new EditFrm();
				ef.Sheet.AfterCreateControl += new EVDEFEN.Project.BaseControl.CreateControlHandler(
					new InitCreateControlStruct(
					parentDataView.QueryTable,
					id ,
					title ).AfterCreateControl);
				ef.Feresher = (IFereshData)destineView;
				ef.CurrTable = destineView.QueryTable;
				ef.Text = "修改" + destineView.Text;
				ef.Sheet.Bind( destineView.CurrencyManager );
				ef.ShowSheet((DataRow)srcObj);
				ef.ShowDialog();
			}
			else
				throw new Exception("参数“IQueryView.SelectedItem”不是预期的类型");
		}

		/// <summary>
		/// 显示对象编辑窗口，以目标视图的监视值为修改的行，以目标视图的监视值为插入分类的缓存值，模式窗口
		/// 
		/// 全名 : EVDEFEN.Project.Forms.EditFrm.ModifyData
		/// 访问 : 静态 公共 
		/// 返回 : void 
		/// 参数 : EVDEFEN.Project.BaseControl.IQueryView destineView 目标控件
		/// </summary>
		public static void ModifyData( EVDEFEN.Project.BaseControl.IQueryView destineView )
		{
			// Modify path with no parent view: the target view refreshes, binds and supplies the
			// DataRow to edit, and anything else selected throws.
			if ( !( destineView is IFereshData ) )
				throw new Exception("参数“IQueryView”未实现IFereshData接口");

			object sroObj = destineView.SelectedItem;
			if ( !( sroObj is DataRow ) )
				throw new Exception("要修改的数据必须是DataRow！");

			EditFrm ef = new EditFrm();
			ef.Feresher = (IFereshData)destineView;
			ef.CurrTable = destineView.QueryTable;
			ef.Text = "修改" + destineView.Text;
			ef.Sheet.Bind( destineView.CurrencyManager );
			ef.ShowSheet((DataRow)sroObj);
			ef.ShowDialog();
		}
		#endregion

		#region ShowSheet
		
		/// <summary>
		/// Shows the sheet for the current table without loading a row; IsNewData keeps whatever
		/// value the sheet has (the designer sets it to true).
		/// </summary>
		public override void ShowSheet()
		{			
			sheet.ShowSheet( m_currTable );
		}
		/// <summary>
		/// 打开填充了指定数据行的编辑窗口，若为空行，则以打开填充了默认初始值的编辑窗口
		/// </summary>
		/// <param name="row"></param>
		public void ShowSheet( DataRow row )
		{
			// A null row is treated as a request for a blank form, so the manager-based ModifyData
			// overloads can pass null safely when there is no current row.
			if ( row == null )
			{
				ShowSheet();
				return;
			}
			// IsNewData is cleared before the sheet is shown, and the row is filled in only after
			// the sheet has been shown for the current table.
			sheet.IsNewData = false;
			sheet.ShowSheet( m_currTable );
			sheet.FillData( row );
		}
		#endregion
		#region Dragging and location
		/// <summary>
		/// The sheet covers the whole client area, so its toolbar and body are registered as drag
		/// agents to let the user move the form (Draggable is set in the designer).
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.AddDragAgent( sheet.ToolBar );
			this.AddDragAgent( sheet.Body );
		}
		/// <summary>
		/// Records every move in the shared RecentLocation so the next EditFrm opens at the same
		/// place.
		/// </summary>
		protected override void OnLocationChanged(EventArgs e)
		{			
			base.OnLocationChanged(e);
			RecentLocation = this.Location;
		}
		#endregion
		#region Toolbar buttons
		/// <summary>
		/// Handler for the sheet's CreateToolBarButtons event. Each command button carries a Tag
		/// string such as "SAVE" or "CANCEL" that identifies it. The four row-navigation buttons
		/// and their separator are created only when EnableDataNavigate is true, giving 15 buttons
		/// with navigation and 10 without; the null navigation variables never reach AddRange in
		/// the second case.
		/// </summary>
		private void createToolBarButtons(object sender, CpToolBar bar)
		{			
			bool navigate = this.sheet.EnableDataNavigate;
			ToolBarButton tbSave = new ToolBarButton( "保存" );
			tbSave.Tag = "SAVE";
			ToolBarButton tbNew = new ToolBarButton( "添加" );
			tbNew.Tag = "NEW";
			ToolBarButton tbResep0 = new ToolBarButton( "" );
			tbResep0.Style = ToolBarButtonStyle.Separator;
			ToolBarButton tbDelete = new ToolBarButton( "删除" );
			tbDelete.Tag = "DELETE";
			ToolBarButton tbResep1 = new ToolBarButton( "" );
			tbResep1.Style = ToolBarButtonStyle.Separator;
			ToolBarButton tbFirstRow = null;
			ToolBarButton tbPreRow = null;
			ToolBarButton tbNextRow = null;
			ToolBarButton tbLastRow = null;
			ToolBarButton tbResep2 = null;
			if ( navigate )
			{
				tbFirstRow = new ToolBarButton( "最前" );
				tbFirstRow.Tag = "FIRSTROW";
				tbPreRow = new ToolBarButton( "向前" );
				tbPreRow.Tag = "PREROW";
				tbNextRow = new ToolBarButton( "向后" );
				tbNextRow.Tag = "NEXTROW";
				tbLastRow = new ToolBarButton( "最后" );
				tbLastRow.Tag = "LASTROW";
				tbResep2 = new ToolBarButton( "" );
				tbResep2.Style = ToolBarButtonStyle.Separator;
			}
			ToolBarButton tbClear = new ToolBarButton( "清空" );
			tbClear.Tag = "CLEAR";
			ToolBarButton tbResep5 = new ToolBarButton( "" );
			tbResep5.Style = ToolBarButtonStyle.Separator;
			ToolBarButton tbPrint = new ToolBarButton( "打印" );
			tbPrint.Tag = "PRINT";
			ToolBarButton tbResep6 = new ToolBarButton( "" );
			tbResep6.Style = ToolBarButtonStyle.Separator;
			ToolBarButton tbCancel = new ToolBarButton( "退出" );
			tbCancel.Tag = "CANCEL";			
			bar.Buttons.AddRange( navigate ?
				new ToolBarButton[]{
									   tbSave , tbNew , tbResep0 , tbDelete , tbResep1 ,
									   tbFirstRow , tbPreRow , tbNextRow , tbLastRow , tbResep2 ,
									   tbClear , tbResep5 , tbPrint , tbResep6 , tbCancel } :
				new ToolBarButton[]{
									   tbSave , tbNew , tbResep0 , tbDelete , tbResep1 ,
									   tbClear , tbResep5 , tbPrint , tbResep6 , tbCancel } );
		}
		#endregion
		#region Sheet sizing
		/// <summary>
		/// Sets the window height so that its client area equals the sheet's RequireHeight. For
		/// example, with Height 590 and a client height of 560, the frame takes 30, so a
		/// RequireHeight of 400 gives Height 430.
		/// </summary>
		private void sheet_BeforShow(object sender)
		{
			// 得到描述编辑窗口的编辑区域的矩形区域
			this.Height = sheet.RequireHeight + ( Height - ClientRectangle.Height );
		}
		#endregion

		#region IInputProviderCreator 成员

		/// <summary>
		/// Supplies the dialog used to pick input values. A ChooseValuesFrm is returned only for an
		/// IListDataSelect sender whose MultiSelection is true; any other sender gets a QueryFrm.
		/// Each call creates a new form.
		/// </summary>
		public EVDEFEN.BaseControl.IInputProvider InputProvider(object sender)
		{
			if ( sender is EVDEFEN.BaseControl.IListDataSelect )
			{
				IListDataSelect lds = (IListDataSelect)sender;
				if ( lds.MultiSelection )
				{
					ChooseValuesFrm cvf = new ChooseValuesFrm();
					return cvf;
				}
			}
			QueryFrm qf = new QueryFrm();
			return qf;			
		}

		#endregion
		/// <summary>
		/// Exposes the hosted sheet so the static helpers can attach handlers and bind it before
		/// showing the dialog.
		/// </summary>
		public EVDEFEN.Project.BaseControl.EditSheet Sheet
		{
			get
			{
				return sheet;
			}
		}
	}
}
