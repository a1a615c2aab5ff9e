/*
 * Event data for a limited mouse move: position and direction are fixed at construction, and
 * Cancel starts false and is the only member a handler can change.
 */
using System;

namespace EVDEFEN.BaseControl
{
	public class MouseMoveLimitedArgs : EventArgs
	{
		private int x;              
		private int y;             
		private bool cancel;
		private MoveDirection direction;

		public MouseMoveLimitedArgs(int x, int y,MoveDirection direction)
		{
			this.x = x;
			this.y = y;
			this.cancel = false;
			this.direction = direction;
		}
		public int X { get { return x; } }
		public int Y { get { return y; } }
		public bool Cancel
		{ 
			get{return cancel;}
			set{cancel = value;}
		}
		public MoveDirection Direction { get{return direction;} }
	}
}
