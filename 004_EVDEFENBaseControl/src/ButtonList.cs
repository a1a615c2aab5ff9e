/*
 * A named collection that serves both as a toolbar's set of buttons and as each button in it:
 * every entry is itself a ButtonList carrying an ID, display text and two flags. Callers add
 * entries with AddRegisted for the predefined kinds, AddSeparate for separators, or Add for custom
 * buttons, and read them back by key or position through the indexers. Keys, IDs and texts live in
 * the base collection and the private fields, so each button could hold children of its own. Every
 * entry is stored under a string key, which the add methods take from the button's ID or from the
 * caller.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Collections.Specialized;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 工具栏扩展按钮类
    /// </summary>
    public class ButtonList : NameObjectCollectionBase, IDisposable
    {
        /// <summary>
        /// Key under which this entry is stored when added through Add(ButtonList) or AddSeparate;
        /// the summary's 10-character limit is not checked anywhere in this class.
        /// </summary>
        private string m_id;
        private string m_text;
        private bool m_isRegisted;
        /// <summary>
        /// Set only by AddSeparate, so a reader can tell separator entries apart from real buttons.
        /// </summary>
        private bool m_isSeparate;

        /// <summary>
        /// 按钮类的ID号，长度不大于10
        /// </summary>
        public string ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// 按钮类的显示文本
        /// </summary>
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>
        /// 按钮类的成员
        /// </summary>
        public string[] Keys
        {
            // Keys come back in insertion order, which is also the order the int indexer uses.
            get { return this.BaseGetAllKeys(); }
        }

        /// <summary>
        /// 按钮类是否是预定义类型
        /// </summary>
        public bool IsRegisted
        {
            get { return m_isRegisted; }
            set { m_isRegisted = value; }
        }
        /// <summary>
        /// 是否加载后，Remove掉分隔按纽
        /// </summary>
        public bool IsSeparate
        {
            get { return m_isSeparate; }
            set { m_isSeparate = value; }
        }
        /// <summary>
        /// 该按钮栏中是否存在按钮
        /// </summary>
        public bool HasKeys
        {
            get
            {
                return this.BaseHasKeys();
            }
        }

        /// <summary>
        /// 按钮执行类的构造函数
        /// </summary>
        public ButtonList()
        {
            m_isRegisted = false;
            m_isSeparate = false;
        }

        /// <summary>
        /// 通过索引值指定集合内的每一个按钮
        /// </summary>
        /// <param name="index">参数，索引值</param>
        /// <returns>返回，索引位置的按钮类</returns>
        public ButtonList this[int index]
        {
            get
            {
                // An out-of-range index yields null instead of throwing; the setter below has no
                // such guard and passes the index straight to BaseSet.
                if (index >= 0 && index < Count)
                    return (ButtonList)BaseGet(index);
                else
                    return null;
            }
            set
            {
                BaseSet(index, value);
            }
        }

        /// <summary>
        /// 通过键盘值，指定集合内的每一个按钮
        /// </summary>
        /// <param name="key">参数，键盘字符</param>
        /// <returns>返回，键盘对应的按钮类</returns>
        public ButtonList this[string key]
        {
            get
            {
                // Returns null both when the key is missing and when the stored value is not a
                // ButtonList.
                return BaseGet(key) as ButtonList;
            }
            set
            {
                BaseSet(key, value);
            }
        }

        #region 用户自定义预制按钮所调用的方法
        /// <summary>
        /// 根据枚举类型，返回该枚举对应的按钮ID值
        /// </summary>
        /// <param name="buttonType">参数，按钮枚举类型</param>
        /// <returns>返回，该枚举对应的字符串</returns>
        private string GetRegistedName(RegistedButton buttonType)
        {
            // Any enum value not matched below, including NONE, leaves the ID empty.
            string registedID = "";
            switch (buttonType)
            {
                case RegistedButton.NONE:
                    registedID = "";
                    break;
                case RegistedButton.NEW_DATA:
                    registedID = "NEW";
                    break;
                case RegistedButton.MODIFY_DATA:
                    registedID = "MODIFY";
                    break;
                case RegistedButton.SAVE_DATA:
                    registedID = "SAVE";
                    break;
                case RegistedButton.QUERY_DATA:
                    registedID = "QUERY";
                    break;
                case RegistedButton.DELETE_DATA:
                    registedID = "DELETE";
                    break;
                case RegistedButton.CLEAR_DATA:
                    registedID = "CLEAR";
                    break;
                case RegistedButton.RETURN_DATA:
                    registedID = "RETURN";
                    break;
                case RegistedButton.HIDE_BAR:
                    registedID = "HIDE";
                    break;
                case RegistedButton.SHOW_BAR:
                    registedID = "SHOW";
                    break;
                case RegistedButton.CANCEL_BACK:
                    registedID = "CANCEL";
                    break;
                case RegistedButton.REFERESH_DATA:
                    registedID = "REFERESH";
                    break;
                case RegistedButton.PRINT_DATA:
                    // This kind's ID keeps the enum's suffix, unlike the others, which drop
                    // "_DATA"; e.g. SAVE_DATA gives "SAVE" but PRINT_DATA gives "PRINT_DATA".
                    registedID = "PRINT_DATA";
                    break;
            }
            return registedID;
        }
        /// <summary>
        /// 添加预定义按钮，对应于RegistedButton枚举类型
        /// </summary>
        /// <param name="buttonType">参数，预定义按钮类型</param>
        /// <returns> 返回，创建的按钮类</returns>
        public ButtonList AddRegisted(RegistedButton buttonType)
        {
            ButtonList newBtn;
            string strName;
            try
            {
                // The button is built and flagged as predefined before the kind is checked, so
                // even a kind the switch does not handle is returned to the caller.
                newBtn = new ButtonList();
                strName = GetRegistedName(buttonType);
                newBtn.ID = strName;
                newBtn.IsRegisted = true;
                // Each listed kind gets its Chinese caption and is stored under its registered ID;
                // NONE or an unlisted value falls through, so the button is returned but never
                // added to the collection.
                switch (buttonType)
                {
                    case RegistedButton.NEW_DATA:
                        newBtn.Text = "添加";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.MODIFY_DATA:
                        newBtn.Text = "修改";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.SAVE_DATA:
                        newBtn.Text = "保存";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.DELETE_DATA:
                        newBtn.Text = "删除";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.CLEAR_DATA:
                        newBtn.Text = "清空";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.QUERY_DATA:
                        newBtn.Text = "查询";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.RETURN_DATA:
                        newBtn.Text = "返回";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.HIDE_BAR:
                        newBtn.Text = "隐藏填写栏";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.SHOW_BAR:
                        newBtn.Text = "显示填写栏";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.CANCEL_BACK:
                        newBtn.Text = "退出";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.REFERESH_DATA:
                        newBtn.Text = "刷新";
                        this.Add(strName, newBtn);
                        break;
                    case RegistedButton.PRINT_DATA:
                        newBtn.Text = "打印";
                        this.Add(strName, newBtn);
                        break;
                }
                return newBtn;
            }
            catch (Exception ex)
            {
                // Any failure while adding is rethrown as a new exception with a fixed message,
                // keeping the original as InnerException.
                throw new Exception("注册按纽", ex);
            }
            finally
            {
                newBtn = null;
            }
        }
        /// <summary>
        /// 创建一个分隔按纽
        /// </summary>
        /// <returns>返回，ButtonList</returns>
        public ButtonList AddSeparate()
        {
            ButtonList newBtn;
            try
            {
                newBtn = new ButtonList();
                // The ID counts entries before this one is added, so a separator added to a list
                // of 3 entries gets "SEPARATE3".
                newBtn.ID = "SEPARATE" + Count.ToString().Trim();
                newBtn.Text = "";
                newBtn.IsSeparate = true;
                // Stored under its generated ID through Add(ButtonList).
                this.Add(newBtn);
                return newBtn;
            }
            catch (Exception ex)
            {
                throw new Exception("添加分隔按纽", ex);
            }
            finally
            {
                newBtn = null;
            }
        }

        /// <summary>
        /// 自定义按钮
        /// </summary>
        /// <param name="buttonTag">参数，按钮Tag属性</param>
        /// <param name="buttonText">参数，按钮text属性</param>
        /// <returns>返回，按钮类</returns>
        public ButtonList Add(string buttonTag, string buttonText)
        {
            ButtonList newBtn;
            try
            {
                newBtn = new ButtonList();
                // The tag becomes both the button's ID and its collection key, so Contain and the
                // string indexer find it by that tag.
                newBtn.ID = buttonTag;
                newBtn.Text = buttonText;
                this.Add(buttonTag, newBtn);
                return newBtn;
            }
            catch (Exception ex)
            {
                throw new Exception("注册按纽", ex);
            }
            finally
            {
                newBtn = null;
            }
        }

        /// <summary>
        /// 添加按钮
        /// </summary>
        /// <param name="key">参数，键字符串</param>
        /// <param name="btn">参数，按钮</param>
        public void Add(string key, ButtonList btn)
        {
            // The base collection can hold several entries under the same key; the string indexer
            // then returns the first of them.
            BaseAdd(key, btn);
        }

        /// <summary>
        /// 添加按纽
        /// </summary>
        /// <param name="btn">参数，按纽</param>
        public void Add(ButtonList btn)
        {
            // The key is read from btn.ID, so the ID must be set before this call.
            this.BaseAdd(btn.ID, btn);
        }

        /// <summary>
        /// 判断集合内键值是否存在
        /// </summary>
        /// <param name="name">参数，键值</param>
        /// <returns>返回，true,存在否则，false</returns>
        public bool Contain(string name)
        {
            foreach (string key in this.BaseGetAllKeys())
            {
                // Both sides are lowercased and trimmed, so a query such as " save " matches the
                // key "SAVE"; a null name throws here.
                if (key.ToLower().Trim() == name.ToLower().Trim())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="key">参数，要删除的键盘字符串值</param>
        public void Remove(string key)
        {
            // Removes every entry stored under this key.
            this.BaseRemove(key);
        }
        /// <summary>
        /// 清除集合
        /// </summary>
        public void Clear()
        {
            this.BaseClear();
        }
        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="index">参数，按钮索引</param>
        public void Remove(int index)
        {
            // Throws when the index is out of range, unlike the int indexer's getter, which
            // returns null.
            this.BaseRemoveAt(index);
        }
        /// <summary>
        /// 清空数据，并释放内存
        /// </summary>
        public void Dispose()
        {
            // Disposing only empties this collection; child lists are dropped without being
            // disposed themselves.
            this.Clear();
        }
        #endregion
    }
}
