/*
 * A plain data holder for one entry of the note list: an icon choice, an id string, a title, body
 * text and an arbitrary user object. NoteListBoxBase.CreateItem builds these by default from a
 * DataTable row and then stores the row in Tag. Everything except Body can be changed after
 * construction.
 */
using System;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 便笺列表的数据项: 图标、标识、标题、内容和用户数据
    /// </summary>
    public class NoteItem : INoteItem
    {
        /// <summary>
        /// The fields hold exactly what was passed in. Nothing here checks for null or empty
        /// strings.
        /// </summary>
        private NoteImageEnum m_image;
        private string m_id;
        private string m_title;
        private string m_body;
        private object m_tag;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="image">数据项图标</param>
        /// <param name="id">项标识</param>
        /// <param name="title">项标题</param>
        /// <param name="text">项内容</param>
        public NoteItem(NoteImageEnum image, string id, string title, string text)
            : this(image, id, title, text, null)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="image">数据项图标</param>
        /// <param name="id">项标识</param>
        /// <param name="title">项标题</param>
        /// <param name="text">项内容</param>
        /// <param name="tag">用户数据</param>
        public NoteItem(NoteImageEnum image, string id, string title, string text, object tag)
        {
            // The four-argument constructor forwards here with a null tag.
            m_image = image;
            m_id = id;
            m_title = title;
            m_body = text;
            m_tag = tag;
        }

        /// <summary>
        /// 获取或设置数据项图标
        /// </summary>
        public NoteImageEnum Image
        {
            get
            {
                return m_image;
            }
            set
            {
                m_image = value;
            }
        }

        /// <summary>
        /// 项标识
        /// </summary>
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
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return m_title;
            }
            set
            {
                m_title = value;
            }
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string Body
        {
            // Body has only a getter, so the text passed at construction cannot be changed through
            // this class. To change it, the item has to be replaced, as NoteListBoxBase does when
            // a bound row changes.
            get
            {
                return m_body;
            }
        }

        /// <summary>
        /// 用户数据
        /// </summary>
        public object Tag
        {
            // NoteListBoxBase relies on Tag holding the source DataRow; matching a row back to its
            // item depends on that reference.
            get
            {
                return m_tag;
            }
            set
            {
                m_tag = value;
            }
        }
    }
}
