/*
 * Stores the items of one NoteListBoxBase and reports every change back to that owner. Add,
 * RemoveAt, Remove, Clear and Replace all go through the CollectionBase list, whose completion
 * hooks each call the owner's OnItemsChanged. That call prunes the selection, marks the layout for
 * measuring and repaints, unless the owner is in a bulk update.
 */
using System;
using System.Collections;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 便笺列表的数据项集合; 每次增删都通知所属列表重新计算并重绘
    /// </summary>
    public class NoteItemCollection : CollectionBase
    {
        private NoteListBoxBase m_owner;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner">所属列表</param>
        public NoteItemCollection(NoteListBoxBase owner)
        {
            // The owner must not be null, because every completion hook calls into it.
            m_owner = owner;
        }

        /// <summary>
        /// 重定义索引器
        /// </summary>
        public INoteItem this[int index]
        {
            get
            {
                return (INoteItem)this.List[index];
            }
        }

        /// <summary>
        /// 添加数据项
        /// </summary>
        /// <param name="item">数据项</param>
        /// <returns>数据项的序号</returns>
        public int Add(INoteItem item)
        {
            return this.List.Add(item);
        }

        /// <summary>
        /// 取得数据项的序号, 不在集合中时为 -1
        /// </summary>
        public int IndexOf(object item)
        {
            return this.List.IndexOf(item);
        }

        /// <summary>
        /// 以新项替换指定位置的项
        /// </summary>
        internal void Replace(int index, INoteItem item)
        {
            // Writing through List raises OnSetComplete, so the owner sees a replacement as a
            // change, just as it sees an add or a remove.
            this.List[index] = item;
        }

        /// <summary>
        /// Each hook runs after the list has changed, so the owner sees the new contents when it
        /// checks which selected items still exist.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            m_owner.OnItemsChanged();
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            m_owner.OnItemsChanged();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            m_owner.OnItemsChanged();
        }

        /// <summary>
        /// Clear ends with one notification rather than one per removed item.
        /// </summary>
        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            m_owner.OnItemsChanged();
        }
    }
}
