/*
 * Carries a refresh request for a grid row or sheet item, together with the primary-key field name
 * and a comma-separated string of key values. The base class receives a flag that is true when key
 * values are present or any deleted IDs were given. Data loads the matching records once and
 * caches them. LoadChangedData always reloads, using a caller-supplied ID, and replaces the cache.
 */
using System;
using System.Windows.Forms;
using EVDEFEN.BaseControl;

namespace EVDEFEN.Project.BaseControl
{
  /// <summary>
  /// 数据刷新参数定义类
  /// </summary>
  public class DataFereshArgs : FereshArgs
  {
    private object m_data = null;
    private string m_primaryCode = "";
    private string m_primaryDatas = "";
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="fereshID">刷新对象标识ID：
    /// DataGrid对象->所属控件所在的行让行号
    /// Sheet对象->所属控件所在的项号
    /// </param>
    /// <param name="primaryCode">主键字段名</param>
    /// <param name="primaryDatas">主键数据串，用半角逗号分隔</param>
    /// <param name="deleted">被删除的记录ID号的字符串数组</param>
    public DataFereshArgs( 
      object fereshID , 
      string primaryCode , 
      string primaryDatas , 
      string[] deleted ):base(fereshID,
        primaryDatas.Trim() != "" || ( deleted != null && deleted.Length > 0 ),
        deleted )
    {
      // primaryDatas must not be null, because the base-call argument above trims it.
      m_primaryCode = primaryCode;
      m_primaryDatas = primaryDatas;
    }

    /// <summary>
    /// 刷新载体数据
    /// </summary>
    public override object Data
    {
      get
      {
        if( m_data == null )
        {
          // With field "ID" and keys "3,7", the filter is "ID in (3,7)". An empty field name or
          // key string gives null, and the next read tries again.
          m_data = ( m_primaryCode.Trim() == "" || m_primaryDatas == "" ) ? null 
            : EVDEFEN.Data.DataGet.Load( this.ID, m_primaryCode + " in (" + m_primaryDatas + ")" );
        }
        return m_data;
      }
    }

    /// <summary>
    /// 加载数据变化控件内的数据
    /// </summary>
    /// <param name="dataID">数据变化控件ID</param>
    /// <returns></returns>
    public override object LoadChangedData(object dataID)
    {
      // Unlike Data, this uses dataID rather than this.ID and overwrites any cached result, so a
      // later Data read returns this load.
      m_data = ( m_primaryCode.Trim() == "" || m_primaryDatas == "" ) ? null 
        : EVDEFEN.Data.DataGet.Load( dataID, m_primaryCode + " in (" + m_primaryDatas + ")" );
      return m_data;
    }
  }
}
