/*
 * Event data carrying one PopButton, constructible only within this assembly.
 */
namespace EVDEFEN.BaseControl
{
	using System;

	public class GroupButtonArgs : EventArgs
	{
		public PopButton Button
		{
			get{return m_button;}
		}

		private PopButton m_button = null;

		internal GroupButtonArgs ( PopButton button )
		{
			m_button = button;
		}
	}
}
