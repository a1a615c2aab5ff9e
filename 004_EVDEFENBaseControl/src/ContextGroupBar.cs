/*
 * Extends the button group with drop-down group boxes. Each ContextGroupBox is tied to an owning
 * button through GroupOwner and is stored in a second growable array kept the same way as the
 * button array. When a box raises Popup, the bar either shows it in place among the parent's
 * controls after hiding the other boxes, or, with the Sizable3D style, moves it into one shared
 * top-most form placed at the box's PopLocation in screen coordinates. A click on the parent or on
 * another button hides open boxes, moving the parent's form drags the floating form along under
 * the owning button, and a box's Closed event hides that form.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace EVDEFEN.BaseControl
{
	public class ContextGroupBar : ButtonGroup
	{
		/// <summary>
		/// Backing delegates for Popup and Closed, raised by OnPopup and OnClosed with the bar as
		/// sender.
		/// </summary>
		private ContextGroupHandler popupHandler = null;
		private ContextGroupHandler closedHandler = null;
		/// <summary>
		/// Used slots at the front of groups; later slots are null.
		/// </summary>
		private int groupCount = 0;
		private ContextGroupBox[] groups;
		private GroupContextCollection groupContextCollection=null;
		/// <summary>
		/// Selects how a popped-up box is shown; only Sizable3D uses the floating form.
		/// </summary>
		private ContextBorderStyle m_borderStyle = ContextBorderStyle.Sizable3D;
		/// <summary>
		/// Floating host form, created on the first Sizable3D popup and reused after that.
		/// </summary>
		private Form m_form = null;

		#region "构造函数"
		public ContextGroupBar()
		{
			groupContextCollection = new GroupContextCollection(this);
		}
		#endregion

		#region "事件定义"
		public event ContextGroupHandler Popup
		{
			add
			{
				popupHandler += value;
			}
			remove
			{
				popupHandler -= value;
			}
		}

		public event ContextGroupHandler Closed
		{
			add
			{
				closedHandler += value;
			}
			remove
			{
				closedHandler -= value;
			}
		}
		#endregion

		#region "属性定义"
        public ContextBorderStyle BorderStyle
        {
            get
            {
                return m_borderStyle;
            }
            // Read at each popup, so a change affects the next box shown and leaves an open one
            // where it is.
            set
            {
                m_borderStyle = value;
            }
        }

        /// <summary>
        /// 弹出组
        /// </summary>
        [
        MergableProperty(false),
        Localizable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public GroupContextCollection Groups
        {
            get
            {
                return groupContextCollection;
            }
        }
		#endregion

		#region "方法定义"
		/// <summary>
		/// 隐藏所有弹出组
		/// </summary>
		public void HideContextGroup()
		{
			// Only hides; boxes stay in their current parent, including the floating form.
			if (groups != null)
			{
				for (int i = 0; i < groups.Length; i++)
				{
					if (groups[i] != null && groups[i].Visible)
					{
						groups[i].Visible = false;
					}
				}
			}
		}
		#endregion

		#region "帮助程序"
		private int InternalAddContextGroup(ContextGroupBox group)
		{
			if (group == null)
			{
				throw new ArgumentNullException("group", "添加的组对象不能为空");
			}
			// Appends; groups get no layout step, since their place comes from PopLocation or
			// their own bounds.
			int index = groupCount;
			Insert(index, group);
			return index;
		}

		private void Insert(int index, ContextGroupBox groupBox)
        {
            // Boxes start on the bar's parent, the same host as the buttons.
            groupBox.Parent = Parent;
            if (groups == null)
            {
                groups = new ContextGroupBox[4];
            }
            else if (groupCount >= groups.Length - 1)
            {
                ContextGroupBox[] newGroups = new ContextGroupBox[groupCount + 4];
                System.Array.Copy(groups, 0, newGroups, 0, groupCount);
                groups = newGroups;
            }
            if (index < groupCount)
            {
                Array.Copy(groups, index, groups, index + 1, (groupCount - index));
            }
            // Hooked before storing, remove-then-add, so a box inserted twice still raises each
            // event once.
            AttachContextGroupEvent(groupBox);
            groups[index] = groupBox;
            groupCount++;
		}

		/// <summary>
		/// 在指定位置插入组
		/// </summary>
		/// <param name="index">插入位置</param>
		/// <param name="value">组对象</param>
		private void InsertGroup(int index, ContextGroupBox value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value", "值不能为空");
			}
			// An index equal to groupCount appends; with no array yet, only negative indexes are
			// rejected.
			if (index < 0 || (groups != null && index > groupCount))
			{
				throw new ArgumentOutOfRangeException("index", "索引超出数组界限");
			}
			Insert(index, value);
		}

		private void InternalSetGroup(int index, ContextGroupBox value)
		{
			// Only the new box's events are hooked here; its parent is left as it is.
			AttachContextGroupEvent(value);
			groups[index] = value;
		}

		private void AttachContextGroupEvent(ContextGroupBox value)
		{
			if (value != null)
			{
				value.Popup -= new System.EventHandler(this.ContextGroupPopup);
				value.Popup += new System.EventHandler(this.ContextGroupPopup);
				value.Closed -= new System.EventHandler(this.ContextGroupClosed);
				value.Closed += new System.EventHandler(this.ContextGroupClosed);
			}
		}

		private void DettachContextGroupEvent(ContextGroupBox value)
		{
			if (value != null)
			{
				value.Popup -= new System.EventHandler(this.ContextGroupPopup);
				value.Closed -= new System.EventHandler(this.ContextGroupClosed);
			}
		}

		/// <summary>
		/// Unhooks the box and removes it from the parent's controls, but it stays in m_form if it
		/// is hosted there. Later groups move down one slot and groupCount is decremented.
		/// </summary>
		private void RemoveAt(int index)
		{
			if (groups[index] != null)
			{
				DettachContextGroupEvent(groups[index]);
				if (this.Parent != null)
				{
					this.Parent.Controls.Remove(groups[index]);
				}
				groups[index] = null;
			}
			groupCount--;
			if (index < groupCount)
			{
				Array.Copy(groups, index + 1, groups, index, groupCount - index);
			}
			groups[groupCount] = null;
		}

		/// <summary>
		/// 隐藏除了指定组之外的其它组
		/// </summary>
		/// <param name="except">除了指定的组</param>
		private void HideExcept(GroupBox except)
		{
			if (groups != null)
			{
				for (int i = 0; i < groups.Length; i++)
				{
					// Used for in-place popups: every box other than the given one is hidden.
					if (groups[i] != null && groups[i].Equals(except) == false)
					{
						groups[i].Visible = false;
					}
				}
			}
		}

		private void HideGroupBox(GroupBox except)
		{
			if (m_form != null)
			{
				// Walks backwards because RemoveAt shifts later controls down, and a forward walk
				// would skip one after each removal.
				for (int i = m_form.Controls.Count - 1; i >= 0; i--)
				{
					if (m_form.Controls[i].Equals(except) == false)
					{
						// Every other control on the floating form is hidden and taken off it, so
						// only the popping box remains hosted there.
						m_form.Controls[i].Visible = false;
						m_form.Controls.RemoveAt(i);
					}
				}
			}
		}
		#endregion

		#region "释放资源"
		protected override void Dispose(bool disposing)
		{
			if (Parent != null)
			{
				// The LocationChanged hook was placed on the form found through the same FindForm
				// call.
				Form f = Parent.FindForm();
				if (f != null)
				{
					f.LocationChanged -= new EventHandler(this.FormLocationChanged);
				}
			}
			if (groups != null)
			{
				for (int i = 0; i < groups.Length; i++)
				{
					DettachContextGroupEvent(groups[i]);
					groups[i] = null;
				}
			}
			groups = null;
			groupContextCollection = null;
			base.Dispose(disposing);
		}
		#endregion

		#region "事件方法"
		protected override void OnButtonClick(PopButton button)
		{
			// Base raises ButtonClick first; then every visible box owned by another button is
			// hidden, so clicking a box's own button leaves it open.
			base.OnButtonClick(button);
			if (groups != null)
			{
				for (int i = 0; i < groups.Length; i++)
				{
					if (groups[i] != null && groups[i].Visible && groups[i].GroupOwner.Equals(button) == false)
					{
						groups[i].Visible = false;
					}
				}
			}
		}
		protected override void OnParentChanged(Control oldParent)
		{
			base.OnParentChanged(oldParent);
			if (oldParent != null)
			{
				oldParent.Click -= new System.EventHandler(this.Parent_Click);
				Form f = oldParent.FindForm();
				if (f != null)
				{
					f.LocationChanged -= new EventHandler(this.FormLocationChanged);
				}
				oldParent = null;
			}
			if (this.Parent != null)
			{
				this.Parent.Click -= new System.EventHandler(this.Parent_Click);
				this.Parent.Click += new System.EventHandler(this.Parent_Click);
				// FindForm returns null while the parent is not yet on a form;
				// OnParentHandleCreated repeats this hookup later.
				Form form1 = Parent.FindForm();
				if (form1 != null)
				{
					form1.LocationChanged -= new System.EventHandler(this.FormLocationChanged);
					form1.LocationChanged += new System.EventHandler(this.FormLocationChanged);
				}
			}
			// Boxes follow the buttons onto the new parent; a box currently on the floating form
			// is moved off it as well.
			if (groups != null)
			{
				for (int i = 0; i < groups.Length; i++)
				{
					if (groups[i] != null)
					{
						groups[i].Parent = this.Parent;
					}
				}
			}
		}
		protected override void OnParentHandleCreated()
		{
			base.OnParentHandleCreated();
			if (Parent != null)
			{
				Form f = Parent.FindForm();
				if (f != null)
				{
					// Remove-then-add, since OnParentChanged may already have hooked the same
					// form.
					f.LocationChanged -= new EventHandler(FormLocationChanged);
					f.LocationChanged += new EventHandler(FormLocationChanged);
				}
			}
		}

		protected virtual void OnPopup(ContextGroupBox group)
		{
			if (popupHandler != null)
			{
				popupHandler(this, new ContextGroupArgs(group));
			}
		}

		protected virtual void OnClosed(ContextGroupBox group)
		{
			if (closedHandler != null)
			{
				closedHandler(this, new ContextGroupArgs(group));
			}
		}
		#endregion

		#region 事件响应
		private void ContextGroupPopup(object sender, EventArgs e)
		{
			ContextGroupBox group = (ContextGroupBox)sender;
			// With non-Sizable3D styles the box is shown in place inside the parent, and the
			// floating form is not used.
			if (m_borderStyle != ContextBorderStyle.Sizable3D)
			{
				HideExcept(group);
				OnPopup(group);
				return;
			}
			// Clears the floating form of every other control before this box is placed on it.
			HideGroupBox(group);
			
			// Raised before the form is prepared or the box moves, so handlers see the box still
			// in its previous parent.
			OnPopup(group);

			//获取弹出窗口
			if (m_form == null)
			{
				m_form = new Form();
				m_form.Text = "";
				m_form.ControlBox = false;
				m_form.Owner = (this.Parent == null) ? null : Parent.FindForm();
				m_form.ShowInTaskbar = false;
				m_form.TopMost = true;
				m_form.BackColor = System.Drawing.SystemColors.Control;
				// Manual start position so the Location set below is honoured.
				m_form.StartPosition = FormStartPosition.Manual;
			}
			// PopLocation is read in the coordinates of the owning button's parent and converted
			// to screen coordinates for the form.
			Point ptSceen = group.GroupOwner.Parent.PointToScreen(group.PopLocation);
			m_form.Location = ptSceen;
			// Four 3D border widths of slack on each axis; if Border3DSize is 2 by 2, a 200 by 120
			// box gives a 208 by 128 form.
			m_form.Width = group.Width + SystemInformation.Border3DSize.Width * 4;
			m_form.Height = group.Height + SystemInformation.Border3DSize.Height * 4;
			group.Parent = m_form;
			group.Visible = true;
			// Fill docking makes the box take the whole client area of the form.
			group.Dock = DockStyle.Fill;
			m_form.Show();
			m_form.BringToFront();
		}

		private void ContextGroupClosed(object sender, EventArgs e)
		{
			if (m_form != null)
			{
				// Hides rather than closes, so the same form is reused on the next popup.
				m_form.Visible = false;
			}
			OnClosed((ContextGroupBox)sender);
		}

		/// <summary>
		/// A click on the host surface dismisses every open box.
		/// </summary>
		private void Parent_Click(object sender, EventArgs e)
		{
			if (groups != null)
			{
				for (int i = 0; i < groups.Length; i++)
				{
					if (groups[i] != null && groups[i].Visible)
					{
						groups[i].Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Keeps the floating form under its owning button when the host form moves.
		/// </summary>
		private void FormLocationChanged(object sender, EventArgs e)
		{
			if (m_form != null && m_form.Visible)
			{
				ContextGroupBox group = null;
				//获取第一个可见的组框
				int i = 0;
				// Stops at the first visible ContextGroupBox; if none is visible, group ends up as
				// the last box seen.
				for (i = 0; i < m_form.Controls.Count; i++)
				{
					if (m_form.Controls[i] is ContextGroupBox)
					{
						group = (ContextGroupBox)m_form.Controls[i];
						if (group.Visible)
							break;
					}
				}
				Control c = (group == null)?null:group.GroupOwner;
				if(c != null && c.Parent != null)
				{
					// Example: an owner button at screen (100, 40) with height 18 puts the form at
					// (100, 59), one pixel below it.
					Point pt = c.Parent.PointToScreen(c.Location);
					m_form.Left = pt.X ;
					m_form.Top = pt.Y + c.Height + 1;
				}
			}
		}
		#endregion

		#region "GroupContextCollection 实现"
		public class GroupContextCollection : IList
		{
			private ContextGroupBar owner;

			public GroupContextCollection(ContextGroupBar owner)
			{
				this.owner = owner;
			}
			/// <summary>
			/// Unlike the button collection, adding triggers no layout.
			/// </summary>
			public int Add(ContextGroupBox group)
            {
                int result = owner.InternalAddContextGroup(group);
                return result;
            }
            public void AddRange(ContextGroupBox[] groups)
            {
                if (groups == null)
                    throw new ArgumentNullException("groups");
                foreach (ContextGroupBox group in groups)
                {
                    this.Add(group);
                }
            }
            public void Clear()
           {
               if (owner.groups != null)
               {
                   // Removes from the end so no slots shift; each box is unhooked and taken off
                   // the parent.
                   for (int i = owner.groupCount - 1; i >= 0; --i)
                   {
                       owner.RemoveAt(i);
                   }
                   // The next insert allocates four fresh slots.
                   owner.groups = null;
                   owner.groupCount = 0;
               }
           }
			public bool Contains(ContextGroupBox group)
			{
				return (this.IndexOf(group) != -1);
			}
			public IEnumerator GetEnumerator()
			{
				return new ArraySubsetEnumerator(this.owner.groups, this.owner.groupCount);
			}
			public int IndexOf(ContextGroupBox group)
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (this[i] == group)
					{
						return i;
					}
				}
				return -1;
			}
			public void Insert(int index, ContextGroupBox group)
			{
				owner.InsertGroup(index, group);
			}
			public void Remove(ContextGroupBox group)
			{
				int index = IndexOf(group);
				if (index != -1)
				{
					RemoveAt(index);
				}
			}
			public void RemoveAt(int index)
			{
				// Treats an unallocated array as empty, so every index throws.
				int groupCount = (owner.groups == null) ? 0 : owner.groupCount;
				if (index < 0 || index >= groupCount)
				{
					throw new ArgumentOutOfRangeException("index", "索引超出界限");
				}
				owner.RemoveAt(index);
			}
			void ICollection.CopyTo(Array dest, int index)
			{
				if (owner.groupCount > 0)
				{
					Array.Copy(owner.groups, 0, dest, index, owner.groupCount);
				}
			}
			int IList.Add(object group)
			{
				return this.Add((ContextGroupBox)group);
			}
			bool IList.Contains(object group)
			{
				return this.Contains((ContextGroupBox)group);
			}
			int IList.IndexOf(object group)
			{
				return this.IndexOf((ContextGroupBox)group);
			}
			void IList.Insert(int index, object group)
			{
				if ((group is ContextGroupBox) == false)
				{
					throw new ArgumentException("group");
				}
				this.Insert(index, (ContextGroupBox)group);
			}
			void IList.Remove(object group)
			{
				if ((group is ContextGroupBox))
				{
					this.Remove((ContextGroupBox)group);
				}
			}
			[Browsable(false)]
			public int Count
			{
				get
				{
					return owner.groupCount;
				}
			}
			public bool IsReadOnly
			{
				get
				{
					return false;
				}
			}
			public virtual ContextGroupBox this[int index]
			{
				get
				{
					if (index < 0 || (owner.groups != null && index >= owner.groupCount))
					{
						throw new ArgumentOutOfRangeException("index", "索引超出数组界限");
					}
					return owner.groups[index];
				}
				set
				{
					if (index < 0 || (owner.groups != null && index >= owner.groupCount))
					{
						throw new ArgumentOutOfRangeException("index", "索引超出数组界限");
					}
					if (value == null)
					{
						throw new ArgumentNullException("value", "值不能为空");
					}
					// Hooks the new box's events and stores it at the index.
					owner.InternalSetGroup(index, value);
				}
			}
			bool ICollection.IsSynchronized
			{
				get
				{
					return false;
				}
			}
			object ICollection.SyncRoot
			{
				get
				{
					return this;
				}
			}
			bool IList.IsFixedSize
			{
				get
				{
					return false;
				}
			}
			object IList.this[int index]
			{
				get
				{
					return this[index];
				}
				set
				{
					if ((value is ContextGroupBox) == false)
					{
						throw new ArgumentException("value");
					}
					this[index] = (ContextGroupBox)value;
				}
			}
		}
		#endregion
	}
}
