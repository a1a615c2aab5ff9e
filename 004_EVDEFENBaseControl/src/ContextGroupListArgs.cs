/*
 * Event data for ContextGroupListBar events: a ContextGroupListBox and its GroupOwner, captured
 * when the args are built; both are null for a null group.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.Windows.Forms;

	public class ContextGroupListArgs : EventArgs
	{
		public Control GroupOwner
		{
			get{return m_groupOwner;}
		}

		public ContextGroupListBox Group
		{
			get{return m_group;}
		}

		private Control m_groupOwner = null;

		private ContextGroupListBox m_group = null;

		internal ContextGroupListArgs ( ContextGroupListBox group )
		{
			m_group = group;
			m_groupOwner = ( group == null ) ? null : group.GroupOwner;
		}
	}
}
