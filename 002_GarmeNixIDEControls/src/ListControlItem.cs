/*
 * Plain data item for the notes list, holding a title, a string ID, a ControlType and a user
 * object. ControlListBox casts its entries to this type and uses ListControlType as the icon
 * index. The constructors fill the fields, and the one that takes only a type derives the title
 * and ID from the enum value.
 */
namespace GarmeNix.IDE.Controls
{
	/// <summary>
	/// Summary description for ListControlItem.
	/// </summary>
	public class ListControlItem : EVDEFEN.BaseControl.INoteItem
	{
        #region ----- 类属性 -----
        /// <summary>子项标题</summary>
        public string Title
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
		///<summary>子项类型</summary>
        public ControlType ListControlType
		{
			set
			{
				m_type = value;
			}
			get
			{
				return m_type;
			}
		}
		///<summary>子项ID</summary>
		public string ID
		{
			get
			{
				return m_itemID;
			}
			set
			{
				m_itemID = value;
			}
		}
		///<summary>用户数据</summary>
		public object Tag
		{
			get
			{
				return m_tag;
			}
			set
			{
				m_tag = value;
			}
		}
		#endregion ----- 类属性 -----

        ///<summary>构造函数</summary>
        public ListControlItem()
            : base()
        {
        }
        ///<summary>构造函数</summary>
        public ListControlItem(ControlType type)
            : this()
		{
            // The title is the enum member name and the ID is its integer value as text; for
            // example, ControlType.Cursor gives the title "Cursor" and its numeric value as the
            // ID.
            m_itemTitle = type.ToString();
            m_itemID = ((int)type).ToString();
            m_type = type;
		}
        ///<summary>构造函数</summary>
        public ListControlItem(ControlType type, string msgID, string strTitle)
            : this()
		{
            m_itemTitle = strTitle;
            m_itemID = msgID;
            m_type = type;
		}
		/// <summary>
		/// Chains to the three-argument constructor, so the tag is set after the type, ID and
		/// title.
		/// </summary>
		public ListControlItem(ControlType type, string msgID, string strTitle, object itemData)
            : this(type, msgID, strTitle)
		{
			m_tag = itemData;
		}

        #region ----- 类成员变量 -----
        ///<summary>子项名称</summary>
        private string m_itemTitle;
		///<summary>子项ID</summary>
		private string m_itemID = "";
		///<summary>用户数据</summary>
		private object m_tag = null;
		///<summary>子项类型</summary>
        private ControlType m_type = ControlType.Cursor;
        #endregion ----- 类成员变量 -----


    }
}
