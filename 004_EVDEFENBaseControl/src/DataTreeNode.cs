/*
 * Tree node that carries a string ID and code alongside the usual text and tag. It exposes Text
 * and Tag through the IDevObject interface by passing them straight to the TreeNode members.
 */
using System.Windows.Forms;
using EVDEFEN.Base;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 自定义DataTreeNode
    /// </summary>
    public class DataTreeNode : System.Windows.Forms.TreeNode,IDevObject
    {
        private string m_id = "";
        private string m_code = "";

        /// <summary>
        /// 获取或设置节点ID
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
        /// 获取或设置节点编码
        /// </summary>
        public string Code
        {
            get
            {
                return m_code;
            }
            set
            {
                m_code = value;
            }
        }

        /// <summary>
        /// 构建DataTreeNode
        /// </summary>
        public DataTreeNode()
        {
        }

        /// <summary>
        /// 构建DataTreeNode
        /// </summary>
        public DataTreeNode(string strID)
        {
            // Code starts equal to the ID; the two can diverge later through the Code setter.
            m_id = strID;
            m_code = strID;
        }



        #region IDevObject 成员

        /// <summary>
        /// Explicit implementation, so these members are reached only through an IDevObject
        /// reference. Both read and write the node's own TreeNode Text and Tag.
        /// </summary>
        string IDevObject.Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        object IDevObject.Tag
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
