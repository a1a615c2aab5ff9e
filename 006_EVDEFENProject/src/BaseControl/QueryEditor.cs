/*
 * Turns the sheet editor into a query-condition form. Items with a positive HPos get a
 * relation-symbol combo box placed in front of their input. Numeric and date inputs may be swapped
 * for range-entry controls, and entered values are gathered into condition arrays. Building runs
 * through the base class's create and location hooks, which here create the symbol boxes, hook
 * value-change events and shift inputs to the right. CollectCondition returns entries that are
 * either null or string arrays of field, type, operator and value(s), with "-" marking a range.
 * Value changes from control events or the Enter key pass through InnerItemValueChanged, which may
 * clear other items before raising ItemValueChanged.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using EVDEFEN.Collection;
using EVDEFEN.Data;
using EVDEFEN.BaseControl;
using TSchema;
using TComponentBase;

namespace EVDEFEN.Project.BaseControl
{
  /// <summary>
  /// 条件查询输入窗口
  /// </summary>
  public class QueryEditor : Editor
  {
    /// <summary>
    /// This event is raised after any clearing done by OnItemValueChangedEffect, with this editor
    /// and the changed input control as arguments.
    /// </summary>
    public event ItemValueChangedHandler ItemValueChanged;

    #region 属性窗口可视化对象

    /// <summary>
    /// 关系符号框组
    /// </summary>
    [ Browsable(false)]
    public EVDEFEN.BaseControl.BottomBorderComboBox[] SymbolBoxs
    {
      // The array runs parallel to dataControls, and its entry is null for an item without a
      // symbol box. The array itself is null until CreateSheet runs.
      get{ return m_symBox;}
    }

    /// <summary>
    /// 返回或设置控件查询操作触发的方式
    /// </summary>
    [ DefaultValue(QueryAction.ItemEffect) ]
    [ Browsable(true),
    Description("获取或设置控件查询操作触发的方式"),
    Category("行为") ]
    public QueryAction QueryAction
    {
      get{ return m_queryAction; }
      set{ m_queryAction = value; }
    }
    #endregion 

    #region 成员变量定义区
    
    

    private System.ComponentModel.Container components = null;

    private EVDEFEN.BaseControl.BottomBorderComboBox[] m_symBox = null;
    /// <summary>
    /// The value is copied from the global setting when the editor is constructed, so later changes
    /// to ProjectInfo.QueryAction do not reach existing editors.
    /// </summary>
    private QueryAction m_queryAction = ProjectInfo.QueryAction;

    /// <summary>
    /// Set while OnItemValueChangedEffect clears other items, so that any value change reaching it
    /// during that loop returns at once.
    /// </summary>
    private bool m_freezeItemValueChanged = false;
    #endregion

    #region 成员方法区

    /// <summary>
    /// 构造函数
    /// </summary>
    public QueryEditor()
    {
      InitializeComponent();
      this.IsEditMode     = false;
      this.ItemBodyBorderStyle = BodyBorderStyle.RadioButton;
    }

    /// <summary>
    /// 清除成员资源
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null )
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// 组件初始化方法
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      //
      // QueryEditor
      //
      this.Name = "QueryEditor";
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// 为查询操作符号框提供数值型的符号选择项
    /// </summary>
    protected void FillNumberSymbol( EVDEFEN.BaseControl.BottomBorderComboBox fillBox )
    {
      if( fillBox == null )
      {
        return;
      }
      // Each item pairs a display label with an operator code. The code is read back through the
      // box's Value and goes into the condition array.
      ArrayList items = new ArrayList();
      items.Add( new ArrayItem( "等于" , "=" ) );
      items.Add( new ArrayItem( "小于" , "<" ) );
      items.Add( new ArrayItem( "小于等于" , "<=" ) );
      items.Add( new ArrayItem( "大于" , ">" ) );
      items.Add( new ArrayItem( "大于等于" , ">=" ) );
      items.Add( new ArrayItem( "不等于" , "!=" ) );
      fillBox.DataSource = items;
      // The box defaults to equality.
      fillBox.Value = "=";

      // Sizes the box to its widest label, which is the width OnAfterLocationControl later takes
      // from the input beside it.
      Graphics g = this.CreateGraphics();
      Size si = g.MeasureString( "小于等于" , fillBox.Font ).ToSize();
      fillBox.Width = si.Width;
      g.Dispose();
    }

    /// <summary>
    /// 为查询操作符号框提供文本型的符号选择项
    /// </summary>
    protected void FillStringSymbol( EVDEFEN.BaseControl.BottomBorderComboBox fillBox )
    {
      if( fillBox == null )
      {
        return;
      }
      ArrayList items = new ArrayList();
      items.Add( new ArrayItem( "等于" , "=" ) );
      items.Add( new ArrayItem( "不等于" , "!=" ) );
      // The codes like% and %like% pass into the condition array as operator text.
      items.Add( new ArrayItem( "类似" , "like%" ) );
      items.Add( new ArrayItem( "包含" , "%like%" ) );
      fillBox.DataSource = items;
      // Text items default to the contains match rather than equality.
      fillBox.Value = "%like%";

      Graphics g = this.CreateGraphics();
      Size si = g.MeasureString( "不等于" , fillBox.Font ).ToSize();
      fillBox.Width = si.Width;
      g.Dispose();
    }

    /// <summary>
    /// 为查询操作符号框提供布尔或Option型的符号选择项
    /// </summary>
    protected void FillSelectSymbol( EVDEFEN.BaseControl.BottomBorderComboBox fillBox )
    {
      if( fillBox == null )
      {
        return;
      }
      ArrayList items = new ArrayList();
      items.Add( new ArrayItem( "等于" , "=" ) );
      items.Add( new ArrayItem( "不等于" , "!=" ) );
      fillBox.DataSource = items;
      fillBox.Value = "=";

      Graphics g = this.CreateGraphics();
      Size si = g.MeasureString( "不等于" , fillBox.Font ).ToSize();
      fillBox.Width = si.Width;
      g.Dispose();
    }

    /// <summary>
    /// 查询输入编辑窗口查询条件收集
    /// </summary>
    /// <param name="strChecks">返回校验用逻辑</param>
    /// <returns></returns>
    public virtual object[] CollectCondition( ref string strChecks )
    {
      // Returns null when the sheet has not been built. An array whose entries are all null
      // instead means that no item had input.
      if( this.dataControls == null )
      {
        return null;
      }
      int iStart, iEnd;
      // In the item, clear, items and page modes, only the current page's items are read, which
      // requires Pages.CurrentPage to be set. Any other mode reads every item.
      switch( this.m_queryAction )
      {
        case QueryAction.ItemEffect:
        case QueryAction.ItemClearEffect:
        case QueryAction.ItemsEffect:
        case QueryAction.PageEffect:
          SheetPage currentPage = this.Pages.CurrentPage;
          iEnd   = currentPage.EndIndex;
          iStart = currentPage.StartIndex;
          break;
        default: // 单元切换
          iEnd   = this.dataControls.Length - 1;
          iStart = 0;
          break;
      }
      strChecks = "";
      object generalTerm = null;

      // Sized to all items so that slot i matches dataControls[i]. Items outside the page range or
      // left blank stay null.
      object[] retValue = new object[this.dataControls.Length];
      for( int i = iStart ; i <= iEnd ; i++ )
      {
        // Lab, dataControls and m_symBox are parallel arrays indexed by item position.
        DataLabel label = this.Lab[i];
        EVDEFEN.BaseControl.BottomBorderRoot ctl = this.dataControls[i];
        EVDEFEN.BaseControl.BottomBorderRoot cs = this.m_symBox[i];
        // 收集校验数据
        if( ctl.IsCheckPoint && ctl.Value.Trim() != "" )
        {
          // Each filled check-point item appends a {field:quoted value} pair. This happens even
          // for key items that the next test excludes from the conditions.
          strChecks += 
            "{"  + ctl.FieldName 
            +":" + ctl.QuotatedValue
            +"}";
        }
        // 排除卡片项中的主键
        if( ctl.KeyKind != 1 || label.RowIndex > 0 )
        {
          // A blank item produces no condition entry.
          if( ctl.Value.Trim() != "" )
          {
            // 收集查询符号及查询值数组
            string firstValue,nextValue,endValue1,endValue2;
            switch( ctl.DataType )
            {
              case "int":
              case "long":
              case "bigint":
              case "float":
              case "decimal":
              case "money":
              case "smallmoney": // 3-数值型、金额型、带小数型
                // 如果是双文本控件
                if( ctl is EVDEFEN.BaseControl.DoubleNumberTextBox )
                {
                  // A range item yields, for example, {"Qty","int","-","1","10"}.
                  firstValue = ((EVDEFEN.BaseControl.DoubleNumberTextBox)ctl).FirstValue;
                  nextValue  = ((EVDEFEN.BaseControl.DoubleNumberTextBox)ctl).NextValue;
                  generalTerm = new string[]{ ctl.FieldName , ctl.DataType , 
                    "-" , firstValue , nextValue };
                }
                else
                {
                  // A single-value numeric item uses the chosen operator, or "=" when it has no
                  // symbol box. For example, {"Qty","int",">=","5"}.
                  generalTerm = new string[]{ ctl.FieldName , ctl.DataType , 
                    ( cs == null ? "=" : cs.Value ) , ctl.Value };
                }
                break;
              case "smalldatetime":
              case "datetime": // 4-日期型、日期时间型
                // Both date types are created as DoubleDateTextBox in OnBeforeCreateControl, so
                // this cast matches the controls built here.
                endValue1 = ((EVDEFEN.BaseControl.DoubleDateTextBox)ctl).StartTime;
                endValue2 = ((EVDEFEN.BaseControl.DoubleDateTextBox)ctl).EndTime;
                generalTerm = new string[]{ ctl.FieldName , ctl.DataType , 
                  "-" , endValue1 , endValue2 };
                break;
              default:
                generalTerm = new string[]{ ctl.FieldName , ctl.DataType , 
                  ( cs == null ? "=" : cs.Value ) , ctl.Value };
                break;
            }
            retValue[i] = generalTerm;
          }
        }
      }
      return retValue;
    }

    /// <summary>
    /// 查询输入编辑窗口指定项目查询条件收集
    /// </summary>
    /// <param name="strChecks">返回校验用逻辑</param>
    /// <returns></returns>
    public virtual object[] CollectCondition( ref string strChecks , int itemIndex )
    {
      // Returns null for an unbuilt sheet or an out-of-range index, and further down for a key
      // item in row 0 or below.
      if( this.dataControls == null 
        || itemIndex < 0 || itemIndex >= dataControls.Length )
      {
        return null;
      }
      strChecks = "";
      object generalTerm = null;

      // The array always has one slot, which stays null when the item is blank, so a non-null
      // array does not mean a condition exists.
      object[] retValue = new object[1];
      DataLabel label = Lab[itemIndex];
      EVDEFEN.BaseControl.BottomBorderRoot ctl = this.dataControls[itemIndex];
      EVDEFEN.BaseControl.BottomBorderRoot cs = this.m_symBox[itemIndex];
      // 排除主键项
      if( ctl.KeyKind == 1 && label.RowIndex <= 0 )
      {
        // Unlike the whole-form overload, a key item is dropped before check-point collection, so
        // it adds nothing to strChecks. This overload also ignores the current page range.
        return null;
      }
      // 收集校验数据
      if( ctl.IsCheckPoint && ctl.Value.Trim() != "" )
      {
        strChecks += 
          "{"  + ctl.FieldName 
          +":" + ctl.QuotatedValue
          +"}";
      }
      if( ctl.Value.Trim() != "" )
      {
        // 收集查询符号及查询值数组
        string firstValue,nextValue,endValue1,endValue2;
        switch( ctl.DataType )
        {
          case "int":
          case "long":
          case "bigint":
          case "float":
          case "decimal":
          case "money":
          case "smallmoney": // 3-数值型、金额型、带小数型
            // 如果是双文本控件
            if( ctl is EVDEFEN.BaseControl.DoubleNumberTextBox )
            {
              firstValue = ((EVDEFEN.BaseControl.DoubleNumberTextBox)ctl).FirstValue;
              nextValue  = ((EVDEFEN.BaseControl.DoubleNumberTextBox)ctl).NextValue;
              generalTerm = new string[]{ ctl.FieldName , ctl.DataType , 
                "-" , firstValue , nextValue };
            }
            else
            {
              generalTerm = new string[]{ ctl.FieldName , ctl.DataType , 
                ( cs == null ? "=" : cs.Value ) , ctl.Value };
            }
            break;
          case "smalldatetime":
          case "datetime": // 4-日期型、日期时间型
            endValue1 = ((EVDEFEN.BaseControl.DoubleDateTextBox)ctl).StartTime;
            endValue2 = ((EVDEFEN.BaseControl.DoubleDateTextBox)ctl).EndTime;
            generalTerm = new string[]{ ctl.FieldName , ctl.DataType , 
              "-" , endValue1 , endValue2 };
            break;
          default:
            generalTerm = new string[]{ ctl.FieldName , ctl.DataType , 
              ( cs == null ? "=" : cs.Value ) , ctl.Value };
            break;
        }
      }
      retValue[0] = generalTerm;
      return retValue;
    }

    /// <summary>
    /// 公开加载单配置窗口
    /// </summary>
    /// <param name="strEditeTable">单窗体配置名</param>
    public override void ShowSheet( object strEditeTable )
    {
      // Clears the new-data flag before the base class loads the sheet configuration.
      this.isNewData = false;
      base.ShowSheet( strEditeTable );
    }

    /// <summary>
    /// 获取实体配置属性
    /// </summary>
    public override ColumnList GetEntityInfo()
    {
      DBSchema ds = new DBSchemaClass();
      TSchema.ColumnList columns = ds.GetColumnsInfo( m_sheetTable , false );
      // The schema object is disposed right after reading, before the columns are returned.
      ds.Dispose();
      this.body.ShadowVisible = false;
      return columns;  
    }

    /// <summary>
    /// 生成单配置框界面
    /// </summary>
    public override void CreateSheet(ColumnList columns)
    {
      // Must be allocated before base.CreateSheet, because the create and location hooks index
      // into it while the sheet is built.
      m_symBox = new EVDEFEN.BaseControl.BottomBorderComboBox[columns.Base.Count];
      base.CreateSheet( columns );
    }

    /// <summary>
    /// 公开用于触发ValueChanged事件
    /// </summary>
    /// <param name="sender"></param>
    protected virtual void OnItemValueChanged( EVDEFEN.BaseControl.BottomBorderRoot sender )
    {
      if( this.ItemValueChanged != null )
      {
        this.ItemValueChanged( this , sender );
      }
    }

    /// <summary>
    /// 公开用于控制显示方式，处理项目值变化瞬间的特殊要求
    /// </summary>
    /// <param name="sender"></param>
    protected virtual void OnItemValueChangedEffect( EVDEFEN.BaseControl.BottomBorderRoot sender )
    {
      // Only ItemClearEffect clears other items; in every other mode this method does nothing.
      if( m_queryAction == QueryAction.ItemClearEffect )
      {
        if( m_freezeItemValueChanged )
        {
          return;
        }
        try
        {
          m_freezeItemValueChanged = true;
          // sender.ID is compared with item positions to skip the item that changed, so it keeps
          // its value.
          int index = sender.ID;
          SheetPage currentPage = this.Pages.CurrentPage;
          // Relies on a current page, and only items on that page are cleared.
          for( int i = currentPage.StartIndex ; i <= currentPage.EndIndex ; i++ )
          {
            EVDEFEN.BaseControl.BottomBorderRoot dc = this.dataControls[i];
            // 排除主键项目并不是Keep项目并且控件所在行号大于0
            if( i != index 
              && dc.KeyKind != 1 && dc.KeptValue == null && this.Lab[i].RowIndex > 0 )
            {
              // 母项值改变时，溶解母项目而不溶解Keep项目
              dc.ChangeValue( "" );
              // Both the value and the shown text are cleared. Key items, items with a kept value
              // and items in row 0 or below are left alone.
              dc.Text = "";
            }
          }
        }
        finally
        {
          // Reset in finally so that an exception while clearing does not leave later value
          // changes ignored.
          m_freezeItemValueChanged = false;
        }
      }
    }

    /// <summary>
    /// 处理某些控件的回车键Event
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      Keys key = keyData;
      switch( key )
      {
        // Enter is treated as a value change on the active item, and returning true stops base key
        // handling for it.
        case Keys.Enter: // 回车按钮
          InnerItemValueChanged( this.ActiveItem );
          break;
        default:
          return base.ProcessCmdKey (ref msg, keyData);
      }
      return true;
    }

    /// <summary>
    /// 公开预置工具条的创建方法，请求提供专属的工具条数据
    /// </summary>
    /// <param name="column">项目所对的列信息</param>
    /// <param name="index">项目索引位置</param>
    protected override void OnBeforeCreateControl(ColumnInfo column, int index)
    {
      switch( column.DataType )
      {
        case "int":
        case "long":
        case "bigint":
        case "decimal":
        case "money":
        case "smallmoney": // 数值型和金额型
        {
          // Edit kinds below 10 get a range number box, and other numeric items keep the control
          // the base creates. Float is absent here, so float items get no range box, though
          // CollectCondition still treats float as numeric.
          if( column.EditKind < 10 )
          {
            dataControls[ index ] = new DoubleNumberTextBox();
          }
          break;
        }
        case "smalldatetime":
        case "datetime": // 日期时间型
        {
          // Date items always become read-only range boxes that start empty.
          dataControls[ index ] = new DoubleDateTextBox();
          dataControls[ index ].DataType = column.DataType;
          dataControls[index].ReadOnly = true;
          dataControls[ index ].Value = "";
          break;
        }
        default:
          break;
      }
      // The base runs after any replacement control has been stored in dataControls.
      base.OnBeforeCreateControl (column, index);
    }

    /// <summary>
    /// 公开用于处理数据文本框的选择范围
    /// </summary>
    /// <param name="column">项目所对的列信息</param>
    /// <param name="index">项目所处数据框数组内的索引位置</param>
    protected override void OnAfterCreateControl(ColumnInfo column , int index)
    {
      // 子项显示处理
      if( column.HPos > 0 )
      {
        // 符号选择框
        switch( column.EditKind )
        {
          // Edit kinds 101 and 110 get only equals and not-equals. Other items get a list chosen
          // by data type, and dates share the numeric operators.
          case 101: // 单文本串输入
          case 110: // Option选择框
          {
            this.m_symBox[index] = new BottomBorderComboBox();
            this.m_symBox[index].BodyBorderStyle = BodyBorderStyle.RadioButton;
            this.FillSelectSymbol( m_symBox[index] );
            break;
          }
          default:
          {
            switch( column.DataType )
            {
              case "int":
              case "long":
              case "bigint":
              case "float":
              case "decimal":
              case "money":
              case "smallmoney":
              case "datetime":
              case "smalldatetime": // 数值型、时间型||名称：int、long、bigint、float、decimal、money、smallmoney、datetime,smalldatetime
              {
                this.m_symBox[index] = new BottomBorderComboBox();
                this.m_symBox[index].BodyBorderStyle = BodyBorderStyle.RadioButton;
                this.FillNumberSymbol( m_symBox[index] );
                break;
              }
              // Only varchar gets the text operators. Any unlisted type falls to the numeric list.
              case "varchar": // 文本型
              {
                this.m_symBox[index] = new BottomBorderComboBox();
                this.m_symBox[index].BodyBorderStyle = BodyBorderStyle.RadioButton;
                this.FillStringSymbol( m_symBox[index] );
                break;
              }
              default:
              {
                this.m_symBox[index] = new BottomBorderComboBox();
                this.m_symBox[index].BodyBorderStyle = BodyBorderStyle.RadioButton;
                this.FillNumberSymbol( m_symBox[index] );
                break;
              }
            }
            break;
          }
        }
        // 注册文本框事件
        switch( column.EditKind )
        {
          // Text kinds react on every value change, while selector kinds 111 to 170 react only on
          // committed selections. The cast below assumes those kinds are combo boxes.
          case 100: // 单文本串
          case 101: // 单文本串选择
          {
            dataControls[index].ValueChanged += new EVDEFEN.BaseControl.BottomBorderEventHandler(InnerItemValueChanged);
            break;
          }
          case 111: // Option选择
          case 112: // 复选框选择
          case 150: // 单树选择
          case 160: // 多树选择
          case 170: // 图形选择
          {
            ((EVDEFEN.BaseControl.BottomBorderComboBox)(this.dataControls[index])).SelectionChangeCommited += new EVDEFEN.BaseControl.BottomBorderEventHandler(InnerItemValueChanged);
            break;
          }
        }
      }

      // Symbol boxes start hidden and are added to the body here. OnAfterLocationControl shows
      // them once they are placed.
      if( m_symBox[index] != null )
      {
        m_symBox[index].Visible = false;
        body.Controls.Add( m_symBox[index] );
      }
      base.OnAfterCreateControl (column, index);
    }

    /// <summary>
    /// 公开事件外的预置工具条的显示处理，不用改变工具条的布局结构，请求提供相应动态显示处理方法
    /// </summary>
    /// <param name="index">项目索引位置</param>
    /// <param name="lab">项目标签</param>
    /// <param name="dataCtrl">项目内输入控件</param>
    protected override void OnBeforeLocationControl(int index , Label lab , EVDEFEN.BaseControl.BottomBorderRoot dataCtrl)
    {
      if( m_symBox[index] != null )
      {
        // The box is hidden during layout so it is not shown at an old position.
        m_symBox[index].Visible = false;
      }
      base.OnBeforeLocationControl( index , lab , dataCtrl );
    }

    /// <summary>
    /// 公开事件外的预置工具条的自动定位方法的调用，可改变工具条的布局结构
    /// </summary>
    /// <param name="index">项目索引位置</param>
    /// <param name="lab">项目标签</param>
    /// <param name="dataCtrl">项目内输入控件</param>
    protected override void OnAfterLocationControl(int index , Label lab , EVDEFEN.BaseControl.BottomBorderRoot dataCtrl)
    {
      if( m_symBox[index] != null )
      {
        m_symBox[index].IconVisible = false;
        this.m_symBox[index].Left   = this.dataControls[index].Left;
        this.m_symBox[index].Top    = this.dataControls[index].Top;
        this.m_symBox[index].BackColor = this.dataControls[index].BackColor;
        // The input moves past the symbol box and shrinks by its width, keeping the item's total
        // width. For example, an input at Left 100 and Width 200 with a 40-wide box puts the box
        // at 100 and the input at 140 with width 160.
        dataCtrl.Left = m_symBox[index].Right;
        dataCtrl.Width -= this.m_symBox[index].Width;
        this.m_symBox[index].Visible = true;
      }
      base.OnAfterLocationControl (index, lab, dataCtrl);
    }

    /// <summary>
    /// 处理窗口显示时关系符号的显示方式
    /// </summary>
    /// <param name="e"></param>
    protected override void OnVisibleChanged(EventArgs e)
    {            
      // The base runs first, and then the current page's symbol boxes are shown again. Nothing
      // happens when there is no current page.
      base.OnVisibleChanged (e);
      if( this.Visible )
      {
        SheetPage currntPage = this.m_pages.CurrentPage;
        if( currntPage == null )
        {
          return;
        }
        // 操作当前页面项内容
        for( int i = currntPage.StartIndex ; i <= currntPage.EndIndex ; i++ )
        {
          if( m_symBox[i] != null )
          {
            m_symBox[i].Visible = true;
          }
        }
      }
    }

    /// <summary>
    /// All value changes take this path. Clearing comes first, so ItemValueChanged handlers already
    /// see the other items cleared.
    /// </summary>
    private void InnerItemValueChanged( EVDEFEN.BaseControl.BottomBorderRoot sender )
    {
      OnItemValueChangedEffect( sender );
      // 触发ItemValueChanged事件
      OnItemValueChanged( sender );
    }
    #endregion
  }
}
