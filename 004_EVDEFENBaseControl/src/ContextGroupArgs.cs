/*
 * Event data holding a ContextGroupBox and its owner control, read once at construction; both are
 * null when the group is null.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.Windows.Forms;

	public class ContextGroupArgs : EventArgs
	{
		public Control GroupOwner
		{
			get{return m_groupOwner;}
		}

		public ContextGroupBox Group
		{
			get{return m_group;}
		}

		private Control m_groupOwner = null;

		private ContextGroupBox m_group = null;

		internal ContextGroupArgs ( ContextGroupBox group )
		{
			m_group = group;
			m_groupOwner = ( group == null ) ? null : group.GroupOwner;
		}
	}
}
