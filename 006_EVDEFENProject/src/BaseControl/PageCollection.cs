using System;
using System.Collections;
using System.Windows.Forms;
using EVDEFEN.BaseControl;

namespace EVDEFEN.Project.BaseControl
{
  /// <summary>
  /// 显示页面集合
  /// </summary>
  public class PageCollection
  {
    /// <summary>
    /// m_currentIndex is a position in m_page, and m_currentPageIndex is the PageIndex of the page
    /// at that position. Both are -1 when no page is current.
    /// </summary>
    private int m_currentIndex    = -1; // 当前活动页面位置索引值
    private int m_currentPageIndex= -1; // 当前活动页面索引值
    private ArrayList m_page = null;
    /// <summary>
    /// 构造函数
    /// </summary>
    public PageCollection()
    {
      m_page = new ArrayList();
    }

    /// <summary>
    /// 当前显示页面索引值
    /// </summary>
    internal int CurrentPageIndex
    {
      get
      {
        return m_currentPageIndex;
      }
      set
      {
        // A page number that no page has sets both fields to -1, so CurrentPage then returns null.
        m_currentIndex = this.IndexOf( value );
        m_currentPageIndex = m_currentIndex == -1 ? -1 : value;
      }
    }

    /// <summary>
    /// 在指定索引位置返回界面页面数据
    /// </summary>
    public SheetPage this[int index]
    {
      get
      {
        // An out-of-range index returns null instead of throwing. CurrentPage relies on this when
        // the position is -1.
        if( index > -1 && index < m_page.Count )
        {
          return (SheetPage)m_page[index];
        }
        return null;
      }
    }

    /// <summary>
    /// 添加页面单元
    /// </summary>
    /// <param name="strName"></param>
    /// <param name="pageIndex"></param>
    /// <param name="startIndex"></param>
    /// <param name="endIndex"></param>
    /// <param name="height"></param>
    public void Add( 
      string strName , 
      int pageIndex , 
      int startIndex ,
      int endIndex ,
      int height )
    {
      SheetPage pg = new SheetPage();
      pg.StartIndex   = startIndex;
      pg.EndIndex     = endIndex;
      pg.PageIndex    = pageIndex;
      pg.Height       = height;
      // Appending "" turns a null name into an empty string.
      pg.Name         = strName + "";
      m_page.Add( pg );
    }

    /// <summary>
    /// 添加页面单元
    /// </summary>
    /// <param name="pg"></param>
    public void Add( SheetPage pg )
    {
      // Duplicates are not checked. Find and IndexOf return the first page with a matching
      // PageIndex.
      m_page.Add( pg );
    }

    /// <summary>
    /// 返回页面数量
    /// </summary>
    public int Count
    {
      get
      {
        return m_page.Count;
      }
    }

    /// <summary>
    /// 返回当前活动页面，如果没有返回null
    /// </summary>
    public SheetPage CurrentPage
    {
      get
      {
        return this[m_currentIndex];
      }
    }

    /// <summary>
    /// 检索指定页号的页面对象
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <returns></returns>
    public SheetPage Find( int pageIndex )
    {
      for( int i = 0 ; i < m_page.Count ; i++ )
      {
        SheetPage pg = (SheetPage)m_page[i];
        if( pg.PageIndex == pageIndex )
        {
          return pg;
        }
      }
      return null;
    }

    /// <summary>
    /// 返回指定页面的索引位置 
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <returns></returns>
    public int IndexOf( int pageIndex )
    {
      for( int i = 0 ; i < m_page.Count ; i++ )
      {
        SheetPage pg = (SheetPage)m_page[i];
        if( pg.PageIndex == pageIndex )
        {
          return i;
        }
      }
      return -1;
    }

    /// <summary>
    /// 是否存在指定的页面
    /// </summary>
    /// <param name="pg"></param>
    /// <returns></returns>
    public bool Contain( SheetPage pg )
    {
      return m_page.Contains( pg );
    }

    /// <summary>
    /// 删除页面
    /// </summary>
    /// <param name="pg"></param>
    public void Remove( SheetPage pg )
    {
      m_page.Remove( pg );
    }

    /// <summary>
    /// 删除指定位置页面
    /// </summary>
    /// <param name="index"></param>
    public void RemoveAt( int index )
    {
      // The current page is held as a list position. After a removal, CurrentPage returns
      // whichever page now sits at that position, or null.
      m_page.RemoveAt( index );
    }

    /// <summary>
    /// 清除所有页面对象
    /// </summary>
    public void Clear()
    {
      m_page.Clear();
      m_currentIndex     = -1;
      m_currentPageIndex = -1;
    }
  }

  /// <summary>
  /// 窗口页定义类
  /// </summary>
  public class SheetPage
  {
    /// <summary>
    /// StartIndex and EndIndex are inclusive item indices. QueryEditor loops from StartIndex to
    /// EndIndex with &lt;=.
    /// </summary>
    public int StartIndex  = 0; // 开始项标号
    public int EndIndex    = 0; // 结束项标号
    public int PageIndex   = 0; // 当前页号
    public int Height      = 0; // 项合计总高度
    public string Name     = ""; // 页名
    public SheetPage() // 构造函数
    {}
  }
}
