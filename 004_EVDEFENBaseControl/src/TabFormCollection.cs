/*
 * Keeps the ordered list of TabFormAgent objects for an AppMdiManager and finds them by ID or by
 * reference. Removing an agent through Remove reaches OnRemoveComplete, which tells the parent the
 * position that was vacated. Clear instead disposes every owner form, empties the list and asks
 * the parent to clear its MDI list in one call. Width totals the tab widths last set by drawing.
 */
using System;
using System.Collections;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 包含所有TabFormAgent的集合
    /// </summary>
    public class TabFormCollection : CollectionBase
    {
        #region Private Variables

        private AppMdiManager m_parent;

        #endregion

        #region Construct

        public TabFormCollection(AppMdiManager parent)
        {
            this.m_parent = null;
            this.m_parent = parent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 获取或设置父容器
        /// </summary>
        public AppMdiManager Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
            }
        }

        /// <summary>
        /// 重定义索引器
        /// </summary>
        public TabFormAgent this[int index]
        {
            get
            {
                // The as cast returns null for an entry that is not a TabFormAgent; an index
                // outside 0..Count-1 throws from the list.
                return this.List[index] as TabFormAgent;
            }
        }

        /// <summary>
        /// 根据ID查找出TabFormAgent对象
        /// </summary>
        /// <param name="formId">选项卡标识</param>
        /// <returns></returns>
        public TabFormAgent FindAgent(string formId)
        {
            TabFormAgent agent = null;
            int index = this.IndexOf(formId);
            // A missing ID gives -1 and therefore a null result.
            if (index > -1 && index < this.List.Count)
            {
                agent = this[index];
            }
            return agent;
        }
        #endregion

        #region public Method

        /// <summary>
        /// 查找ID在集合中的索引位置
        /// </summary>
        /// <param name="formId">选项卡标识</param>
        /// <returns>如果存在返回该ID的索引位置从0开始计算，如果不存在返回-1</returns>
        public int IndexOf(string formId) // overload
        {
            int index = -1;

            for (int i = 0; i < this.Count; ++i)
            {
                // Returns the first match, so when IDs repeat, later agents are never found by ID.
                if (this[i].ID == formId)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// 获得选项卡对象在集合中的索引
        /// </summary>
        /// <param name="agent">选项卡对象</param>
        /// <returns></returns>
        public int IndexOf(TabFormAgent agent)
        {
            int index = -1;

            for (int i = 0; i < this.Count; ++i)
            {
                // Casting to object forces a reference comparison, so only the identical agent
                // instance matches.
                if ((object)this[i] == (object)agent)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// 添加选项卡对象到集合
        /// </summary>
        /// <param name="agent">选项卡对象</param>
        public void Add(TabFormAgent agent)
        {
            this.List.Add(agent);
        }

        /// <summary>
        /// 从集合中移除选项卡对象
        /// </summary>
        /// <param name="agent">选项卡对象</param>
        public void Remove(TabFormAgent agent)
        {
            // CollectionBase throws ArgumentException when the agent is not in the list; on
            // success, OnRemoveComplete runs with the agent's former index.
            this.List.Remove(agent);
        }

        /// <summary>
        /// 重写Clear方法
        /// </summary>
        public new void Clear()
        {                     
            // Clear is declared with new rather than override, so only calls made through a
            // TabFormCollection reference dispose the forms; calling Clear through CollectionBase
            // skips this.
            foreach (TabFormAgent tab in this.List)
            {
                // 释放这个窗体
                if (tab.OwnerForm != null)
                {
                    tab.OwnerForm.Dispose();
                }
            }
            // List.Clear raises OnClear and OnClearComplete, not OnRemoveComplete, so
            // RemoveTabForm is not called per tab; the parent is cleared in one call below.
            this.List.Clear();

            this.m_parent.ClearMdiList();
        }

        /// <summary>
        /// 集合对象大小
        /// </summary>
        public int Width
        {
            get
            {
                // Sums the widths last set by each agent's Draws; tabs of 60, 85 and 70 give 215.
                int w = 0;
                for (int i = 0; i < this.List.Count; ++i)
                {
                    TabFormAgent tab = (TabFormAgent)this.List[i];
                    w += tab.Width;
                }
                return w;
            }
        }
        #endregion

        #region Override Method

        /// <summary>
        /// 重写
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        protected override void OnRemoveComplete(int index, Object value)
        {
            base.OnRemoveComplete(index, value);
            // Passes the position the agent held before removal.
            this.m_parent.RemoveTabForm(index);
        }
        #endregion
    }
}
