namespace EVDEFEN.BaseControl
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// 菜单项
    /// </summary>
    public class SymMenutItem:MenuItem
    {
        #region//Field;
        /// <summary>
        /// 自定义菜单项的ID，用于标识
        /// </summary>
        protected string m_id = "";
        /// <summary>
        /// Starts at 0, even though the attribute says -1, so the designer treats 0 as a changed
        /// value.
        /// </summary>
        private int m_ownerFormId;
        #endregion
        #region//Construction;
        public SymMenutItem()
        {
        }
        /// <summary>
        /// 使用指定的文本构建构造函数
        /// </summary>
        /// <param name="strMenuText"></param>
        public SymMenutItem(string strMenuText):base(strMenuText)
        {
        }
        /// <summary>
        /// 使用指定的文本和状态构建构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="handler"></param>
        public SymMenutItem(string name,System.EventHandler handler):base(name, handler)		
        {
        }
        /// <summary>
        /// 使用指定的文本和菜单构建构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="items"></param>
        public SymMenutItem(string name,System.Windows.Forms.MenuItem[] items) : base(name, items)
        {
        }
        /// <summary>
        /// 使用指定的文本，状态和快捷键构建构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="handler"></param>
        /// <param name="shortcut"></param>
        public SymMenutItem(string name, System.EventHandler handler, System.Windows.Forms.Shortcut shortcut) : base(name, handler, shortcut)		
        {
        }
        /// <summary>
        /// Passes every argument on to the MenuItem constructor; no value is stored by this class.
        /// </summary>
        public SymMenutItem(System.Windows.Forms.MenuMerge mergeType, int mergeOrder, System.Windows.Forms.Shortcut shortcut, string name, System.EventHandler onClick, System.EventHandler onPopup, System.EventHandler onSelect, System.Windows.Forms.MenuItem[] items) : base(mergeType, mergeOrder, shortcut, name, onClick, onPopup, onSelect, items)
        {
        }
        #endregion
        #region    Props
        /// <summary>
        /// 获取或设置菜单所在窗体的ID号
        /// </summary>
        [Description("获取或设置菜单所在窗体的ID号"), DefaultValue(-1), Browsable(false)]
        public int OwnerFormId
        {
            get
            {
                return m_ownerFormId;
            }
            set
            {
                m_ownerFormId = value;
            }
        }
        /// <summary>
        /// The ID starts as an empty string, while DefaultValue is the integer -1, so the designer
        /// never treats the ID as equal to its default.
        /// </summary>
        [Browsable(true), DefaultValue(-1), Description("获取或设置按钮的唯一标识"), Category("Appearance")]
        public string ID
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }
        /// <summary>
        /// Shadows MenuItem.Tag but keeps the value in the base Tag, so code that reads Tag through a
        /// MenuItem reference gets the same value.
        /// </summary>
        [Category("Appearance"), DefaultValue(null), Browsable(true), Description("获取或设置按纽保存的用户数据")]
        public object Tag
        {
            get
            {
                return base.Tag;
            }
            set
            {
                base.Tag = value;
            }
        }
        #endregion

    }
}
