/*
 * Shows a query grid in a modal dialog so a caller can pick a row from the table held in DataID.
 * Show takes an optional range from the caller, connects the caller's AcceptData to the grid's
 * ReturnData, loads the sheet and then blocks in ShowDialog. Rows from the grid are also raised
 * again on this form's ReturnData event, with the current table as the data ID. InputProvider
 * picks which form type serves a sender.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EVDEFEN;
using EVDEFEN.Project.BaseControl;
namespace EVDEFEN.Project.Forms
{
	public class QueryFrm : EVDEFEN.BaseControl.BaseForm
      ,EVDEFEN.BaseControl.IInputProvider 
      ,EVDEFEN.BaseControl.IInputProviderCreator
	{
    private EVDEFEN.Project.BaseControl.BarQueryDetail queryDetail1;
      /// <summary>
      /// The Synchronized attribute makes add and remove lock on this form instance, so subscribers
      /// added or removed at the same time are not lost.
      /// </summary>
      public event EVDEFEN.Project.BaseControl.ReturnDataHandler ReturnData
      {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
          m_returnData += value;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
          m_returnData -= value;
        }
      }
      public string QueryCaption
      {
        get
        {
          return this.queryDetail1.DataGrid.CaptionText;
        }
        set
        {
          this.queryDetail1.DataGrid.CaptionText = value;
          // The caption is appended to the window title, so each set adds to the title already
          // there.
          this.Text += value;
        }
      }
      private EVDEFEN.Project.BaseControl.ReturnDataHandler m_returnData = null;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public QueryFrm()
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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QueryFrm));
      this.queryDetail1 = new EVDEFEN.Project.BaseControl.BarQueryDetail();
      this.SuspendLayout();
      // 
      // queryDetail1
      // 
      this.queryDetail1.DataStr = "";
      this.queryDetail1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.queryDetail1.Location = new System.Drawing.Point(0, 0);
      this.queryDetail1.Name = "queryDetail1";
      this.queryDetail1.QueryTable = "";
      this.queryDetail1.Size = new System.Drawing.Size(712, 406);
      this.queryDetail1.TabIndex = 0;
      this.queryDetail1.ReturnData += new EVDEFEN.Project.BaseControl.ReturnDataHandler(this.queryDetail1_ReturnData);
      // 
      // QueryFrm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
      this.ClientSize = new System.Drawing.Size(712, 406);
      this.Controls.Add(this.queryDetail1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "QueryFrm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "查询";
      this.ResumeLayout(false);

		}
		#endregion
    public override void ShowSheet()
    {
      // DataID must be set before this runs, because the grid reads the table before it loads its
      // sheet.
      this.queryDetail1.QueryTable = m_currTable;
      this.queryDetail1.Sheet.MinState = true;
      this.queryDetail1.ShowSheet();
    }
    private void DataGridDoubleClick(object sender,System.EventArgs e)
    {
      this.Close();
    }
    private void  queryDetail1_ReturnData(object dataID, object row)
    {
      // The grid's dataID is dropped here and the current table is sent instead.
      if(m_returnData!=null)
        m_returnData(m_currTable,row);
    }
    #region IInputProvider 成员
    public object DataID
    {
      get
      {
        return this.m_currTable;
      }
      set
      {
        this.m_currTable=value;
      }
    }
    string EVDEFEN.BaseControl.IInputProvider.Text
    {
      get
      {
        return this.QueryCaption;
      }
      set
      {
        this.QueryCaption=value;
      }
    }
    public void Show(object iCaller)
    {
      EVDEFEN.BaseControl.IInputCaller caller=null;
      EVDEFEN.BaseControl.IInputRangeProvider provider=null;
      try
      {
        // A caller with no range leaves the grid's DataStr empty.
        string range="";
        // A caller that is not an IInputCaller is ignored, and no dialog appears.
        if(iCaller is EVDEFEN.BaseControl.IInputCaller)
        {
          if(iCaller is EVDEFEN.BaseControl.IInputRangeProvider)
          {
            provider=iCaller as EVDEFEN.BaseControl.IInputRangeProvider;
            range=provider.Range;
          }
        
          caller=(EVDEFEN.BaseControl.IInputCaller)iCaller;
          this.queryDetail1.DataStr=range;
          // The caller gets rows straight from the grid, with the grid's own dataID, and not
          // through this form's ReturnData event.
          this.queryDetail1.ReturnData+=new EVDEFEN.Project.BaseControl.ReturnDataHandler(caller.AcceptData);
          this.ShowSheet();
          // ShowDialog blocks until the form closes, so the range and the subscription must be set
          // before it.
          this.ShowDialog();
        }
      }
      finally
      {
        caller=null;
        provider=null;
      }
    }
    public EVDEFEN.BaseControl.IInputProvider InputProvider(object sender)
    {
      if(sender is EVDEFEN.BaseControl.IListDataSelect)
      {
        EVDEFEN.BaseControl.IListDataSelect dataSelect = sender as EVDEFEN.BaseControl.IListDataSelect;
        // Only a list sender with MultiSelection set gets a ChooseValuesFrm. Every other sender
        // gets a new QueryFrm.
        if (dataSelect.MultiSelection)
        {
          return new ChooseValuesFrm();
        }
      }

      return new QueryFrm();
      }
    #endregion
	}
}
