/*
 * Holds process-wide defaults for the control library in static fields and stores them through the
 * application registry wrapper. Each property changes only the in-memory value, and the matching
 * Regist method writes that single setting. ReadSettings copies stored values back into the fields
 * and leaves the current value wherever nothing is stored. Booleans are kept as 1 or 0, enums as
 * their integer value and the color as a Win32 color integer. The nested Command struct gives
 * shared command-button codes, and the style methods forward to CpDataGrid.
 */
using Microsoft.Win32;
using EVDEFEN.BaseControl;
using System.Drawing;
using TEnvironment;
  
namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// 控件库默认参数存放类
	/// </summary>
	public class ProjectInfo
	{
    /// <summary>
    /// These are the defaults until ReadSettings finds stored values. QueryEditor copies the query
    /// action when each editor is constructed, so settings should be read before editors are built.
    /// </summary>
    private static bool  allowDataGridMultiDelete         = false; 
    private static bool  alertBeforeDelete                = true;
    private static Color dataGridAppendRowColor           = Color.Yellow;
    private static QueryAction queryAction                = QueryAction.ItemEffect;
    private static FereshAction fereshAction              = FereshAction.Togather;

    /// <summary>
    /// These are the value names used for both writing and reading, so a name changed here no
    /// longer finds values stored under the old name.
    /// </summary>
    private const string QUERYACTION_REG                  = "QueryAction";
    private const string FERESHACTION_REG                 = "FereshAction";
    private const string ALERT_BEFORE_DELETE              = "AlertBeforeDelete";
    private const string ALLOW_DATAGRID_MULTIDELETE_REG   = "AllowDataGridMultiDelete";
    private const string DATAGRID_APPENDROWBACKCOLOR_REG  = "DataGridAppendRowBackColor";

    /// <summary>
    /// 返回共用的命令按钮字符
    /// </summary>
    public struct Command
    {
      /// <summary>
      /// Each constant is a fixed upper-case code, and the trailing comment gives the button
      /// meaning. Callers that compare against these strings depend on the exact text.
      /// </summary>
      public const string OK="OK";                      // 确定
      public const string New="NEW";                    // 新建
      public const string Save="SAVE";                  // 保存
      public const string Modify="MODIFY";              // 编辑
      public const string Delete="DELETE";              // 删除
      public const string Clear="CLEAR";                // 清除
      public const string Print="PRINT";                // 打印
      public const string Cancel="CANCEL";              // 取消
      public const string Hide="HIDE";                  // 关闭
      public const string Show="SHOW";                  // 显示
      public const string Query="QUERY";                // 查询
      public const string Referesh="REFERESH";          // 刷新
      public const string ReturnData="RETURN";          // 选择当前行回填
      public const string PreRow="PREROW";              // 上一行
      public const string NextRow="NEXTROW";            // 下一行
      public const string FirstRow="FIRSTROW";          // 第一行
      public const string LastRow="LASTROW";            // 最后一行
    }

    /// <summary>
    /// 返回或设置删除前是否弹出提示
    /// </summary>
    public static bool AlertBeforeDelete
    {
      get{ return ProjectInfo.alertBeforeDelete; }
      set{ ProjectInfo.alertBeforeDelete = value;}
    }

    /// <summary>
    /// 返回或设置是否允许DataGrid列表中的多记录删除功能
    /// </summary>
    public static bool AllowDataGridMultiDelete
    {
      get{ return ProjectInfo.allowDataGridMultiDelete; }
      set{ ProjectInfo.allowDataGridMultiDelete = value;}
    }

    /// <summary>
    /// 返回或设置查询触发方式
    /// </summary>
    public static QueryAction QueryAction
    {
      get{ return ProjectInfo.queryAction; }
      set{ ProjectInfo.queryAction = value;}
    }

    /// <summary>
    /// 返回或设置刷新方式
    /// </summary>
    public static FereshAction FereshAction
    {
      get{ return ProjectInfo.fereshAction; }
      set{ ProjectInfo.fereshAction = value;}
    }

    /// <summary>
    /// DataGrid列表项末尾行预置底色
    /// </summary>
    public static Color DataGridAppendRowBackColor
    {
      get{return dataGridAppendRowColor;}
      set{dataGridAppendRowColor = value;}
    }

    /// <summary>
    /// 加载DataGrid列表样式
    /// </summary>
    public static void LoadDataGridStyles()
    {
      CpDataGrid.LoadStyles();
    }

    /// <summary>
    /// 保存DataGrid列表样式
    /// </summary>
    public static void SaveDataGridStyles()
    {
      CpDataGrid.SaveStyles();
    }

    /// <summary>
    /// 写入删除前是否弹出提示
    /// </summary>
    public static void RegistAlertBeforeDelete()
    {
      AppRegistry reg = null;
      try
      {
        reg = new AppRegistryClass();
        // The value is written as 1 for true and 0 for false. ReadSettings turns it back into a
        // boolean with a greater-than-zero test.
        reg.App.SetValue( ALERT_BEFORE_DELETE , 
          ProjectInfo.alertBeforeDelete == true ? 1 : 0 , RegFlags.NONE );
      }
      finally
      {
        reg = null;
      }
    }

    /// <summary>
    /// 写入DataGrid列表项末尾行预置底色
    /// </summary>
    public static void RegistDataGridAppendRowBackColor()
    {
      AppRegistry reg = null;
      try
      {
        reg = new AppRegistryClass();
        // The color is stored as a Win32 color integer. Black converts to 0, which ReadSettings
        // reads back as Color.Empty rather than black.
        reg.App.SetValue( DATAGRID_APPENDROWBACKCOLOR_REG, 
          ColorTranslator.ToWin32( dataGridAppendRowColor ) , RegFlags.NONE );
      }
      finally
      {
        reg = null;
      }
    }
    /// <summary>
    /// 写入是否允许DataGrid列表中的多记录删除功能
    /// </summary>
    public static void RegistAllowDataGridMultiDelete()
    {
      AppRegistry reg = null;
      try
      {
        reg = new AppRegistryClass();
        reg.App.SetValue( ALLOW_DATAGRID_MULTIDELETE_REG , 
          ProjectInfo.allowDataGridMultiDelete == true ? 1 : 0 , RegFlags.NONE );
      }
      finally
      {
        reg = null;
      }
    }

    /// <summary>
    /// 写入刷新方式
    /// </summary>
    public static void RegistFereshAction()
    {
      AppRegistry reg = null;
      try
      {
        reg = new AppRegistryClass();
        // The enum is stored as its underlying integer, and the cast in ReadSettings reverses it.
        reg.App.SetValue(  FERESHACTION_REG , (int)fereshAction , RegFlags.NONE );
      }
      finally
      {
        reg = null;
      }
    }

    /// <summary>
    /// 写入当前查询动方式
    /// </summary>
    public static void RegistQueryAction()
    {
      AppRegistry reg = null;
      try
      {
        reg = new AppRegistryClass();
        reg.App.SetValue(  QUERYACTION_REG , (int)queryAction , RegFlags.NONE );
      }
      finally
      {
        reg = null;
      }
    }

    /// <summary>
    /// 从系统注册表中加载初始化参数
    /// </summary>
    public static void ReadSettings()
    {
      AppRegistry reg = null;
      try
      {
        reg = new AppRegistryClass();
        // Each value is applied only when present, and each cast expects the stored value to come
        // back as a boxed integer.
        object val = reg.App.GetValue( QUERYACTION_REG );
        if( val != null )
        {
          queryAction = (QueryAction)val;
        }
        val = reg.App.GetValue( FERESHACTION_REG );
        if( val != null )
        {
          fereshAction = (FereshAction)val;
        }

        val = reg.App.GetValue( DATAGRID_APPENDROWBACKCOLOR_REG );
        if( val != null )
        {
          // A stored 0 becomes Color.Empty. Any other integer is read in Win32 byte order, so
          // 0x0000FF gives red.
          dataGridAppendRowColor = (int)val == 0 ? Color.Empty
            : ColorTranslator.FromWin32( (int)val );
        }

        val = reg.App.GetValue( ALLOW_DATAGRID_MULTIDELETE_REG );
        if( val != null )
        {
          // Any positive stored number means true, and 0 or a negative number means false.
          ProjectInfo.allowDataGridMultiDelete = ( ((int)val) > 0 );
        }

        val = reg.App.GetValue( ALERT_BEFORE_DELETE );
        if( val != null )
        {
          ProjectInfo.alertBeforeDelete = ( ((int)val) > 0 );
        }
      }
      finally
      {
        reg = null;
      }
    }
	}
}
