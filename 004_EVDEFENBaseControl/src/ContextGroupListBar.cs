/*
 * Manages ContextGroupListBox popups attached to the buttons of a ButtonGroup and re-raises their
 * Popup, Closed and ValueChanged events as its own, carrying ContextGroupListArgs. Groups enter
 * through the nested GroupListContextCollection, which forwards to private methods that keep them
 * in a growable array, place them on the bar's parent and subscribe to their events. With the
 * Sizable3D border style a popping group is moved into one shared top-most Form placed at its
 * PopLocation; with other styles the remaining groups are hidden and it shows in place. Clicks on
 * another button or on the parent hide groups, and moving the parent's form drags the popup form
 * along.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Windows.Forms;

	public class ContextGroupListBar : ButtonGroup
	{
		/// <summary>
		/// Backing array; only the first groupCount slots are live, later slots are spare and kept
		/// null by RemoveAt. It is null until the first insert and again after Clear.
		/// </summary>
		private ContextGroupListBox[] groups;

		public event ContextGroupListHandler Popup;

		public event ContextGroupListHandler Closed;

		public event ContextGroupListHandler ValueChanged;

		/// <summary>
		/// Number of live entries in groups; Count reports it, and every insert appends at it or
		/// shifts relative to it.
		/// </summary>
		private int groupCount = 0;

		private ContextGroupListBar.GroupListContextCollection groupContextCollection = null;

		#region    Public Property

		/// <summary>
		/// Read by ContextGroupPopup on every popup, so changing it between popups switches between
		/// the shared form and in-place display.
		/// </summary>
		public ContextBorderStyle BorderStyle
		{
			get { return m_borderStyle; }
			set { m_borderStyle = value; }
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		MergableProperty(false),
		Localizable(true)
		]
		public ContextGroupListBar.GroupListContextCollection Groups
		{
			get
			{
				return this.groupContextCollection;
			}
		}

		#endregion

		private ContextBorderStyle m_borderStyle = ContextBorderStyle.Sizable3D;
		/// <summary>
		/// Popup window for the Sizable3D style, created on the first popup and reused afterwards;
		/// ContextGroupClosed only hides it.
		/// </summary>
		private Form m_form = null;

		public ContextGroupListBar()
		{
			// 
			// groupcontextCollection
			//
			this.groupContextCollection = new ContextGroupListBar.GroupListContextCollection(this);
		}

		#region    Public Method

		/// <summary>
		/// Hides every visible group whatever its owner; the shared popup form itself is not hidden
		/// here.
		/// </summary>
		public void HideContextGroup()
		{
			if(groups != null)
			{
				for(int i = 0; i < groups.Length; ++i)
				{
					if((groups[i] != null)&&(groups[i].Visible))
					{
						groups[i].Visible = false;
					}
				}
			}
		}

		#endregion
		
		#region    Protected Method

		/// <summary>
		/// Unsubscribes from the parent form and from every group before base disposal; all array
		/// slots are walked, and the null spare ones are skipped by DettachContextGroupEvent.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(Parent != null)
			{
				Form form = Parent.FindForm();
				if(form != null)
				{
					form.LocationChanged -= new EventHandler(this.FormLocationChanged);
				}
			}

			if ( groups != null )
			{
				for ( int i = 0; i < groups.Length; ++i )
				{
					this.DettachContextGroupEvent( groups[i] );
					groups[i] = null;
				}
			}
			
			groups = null;
			groupContextCollection = null;
			
			base.Dispose( disposing );
		}

		/// <summary>
		/// After the base handling, hides each visible group owned by a different button, so the
		/// clicked button's own group is left as it is.
		/// </summary>
		protected override void OnButtonClick(PopButton button)
		{
			base.OnButtonClick(button);
			if(groups != null)
			{
				for(int i = 0; i < groups.Length; ++i)
				{
					if((groups[i] != null)&&(groups[i].Visible)&&(!groups[i].GroupOwner.Equals(button)))
					{
						groups[i].Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Moves subscriptions from the old parent and its form to the new ones and reparents every
		/// stored group so the groups follow the bar.
		/// </summary>
		protected override void OnParentChanged(Control oldParent)
		{
			base.OnParentChanged(oldParent);
			if(oldParent != null)
			{
				// This runs after the parent has changed, so the old parent is unhooked here.
				oldParent.Click -= new EventHandler(this.Parent_Click);
				Form form = oldParent.FindForm();
				if(form != null)
				{
					form.LocationChanged -= new EventHandler(this.FormLocationChanged);
				}
				oldParent = null;
			}

			if(this.Parent != null)
			{
				// Removing before adding keeps exactly one Click subscription even if the handler
				// is already attached.
				this.Parent.Click -= new EventHandler(this.Parent_Click);
				this.Parent.Click += new EventHandler(this.Parent_Click);
				Form form = this.Parent.FindForm();
				if(form != null)
				{
					form.LocationChanged -= new EventHandler(this.FormLocationChanged);
					form.LocationChanged += new EventHandler(this.FormLocationChanged);
				}
			}
			if(groups != null)
			{
				for(int i = 0; i < groups.Length; ++i)
				{
					if(groups[i] != null)
					{					
						groups[i].Parent = this.Parent;
					}
				}
			}
		}

		/// <summary>
		/// Subscribes to the form's LocationChanged again once the parent's handle exists, so a
		/// form reachable only now is also tracked; the removal first keeps a single subscription.
		/// </summary>
		protected override void OnParentHandleCreated()
		{
			base.OnParentHandleCreated();
			if(this.Parent != null)
			{
				Form form = this.Parent.FindForm();
				if(form != null)
				{
					form.LocationChanged -= new EventHandler(this.FormLocationChanged);
					form.LocationChanged += new EventHandler(this.FormLocationChanged);
				}
			}
		}

		/// <summary>
		/// Popup, Closed and ValueChanged are raised only when a handler is attached, and each call
		/// builds fresh ContextGroupListArgs from the group.
		/// </summary>
		protected virtual void OnPopup(ContextGroupListBox group)
		{
			if (Popup != null)
			{
				Popup(this,new ContextGroupListArgs(group));
			}
		}

		protected virtual void OnClosed(ContextGroupListBox group)
		{
			if (Closed != null)
			{
				Closed(this,new ContextGroupListArgs(group));
			}
		}

		protected virtual void OnValueChanged(ContextGroupListBox group)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this,new ContextGroupListArgs(group));
			}
		}

		#endregion

		#region    Collection Method

		/// <summary>
		/// Always appends: the returned position is the count before the insert, e.g. 0 for the
		/// first group and 2 when two are already present.
		/// </summary>
		private int InternalAddContextGroup(ContextGroupListBox group)
		{
			if ( group == null )
			{
				throw new ArgumentNullException( "group", "添加的组对象不能为空" );
			}
			
			int insertPos = groupCount;
			Insert(insertPos, group);
			
			return insertPos;
		}

		/// <summary>
		/// Shared by Add and Insert. The array starts at 4 slots and is regrown to groupCount+4
		/// once groupCount reaches Length-1, so the shift below has a free slot; e.g. 3 groups in 4
		/// slots grow to 7 slots before the fourth is stored.
		/// </summary>
		private void Insert(int index, ContextGroupListBox groupBox)
		{
			// Groups live beside the bar on its parent; OnParentChanged keeps this in step when
			// the bar moves.
			groupBox.Parent = this.Parent;
			// 
			// groups
			//
			if (groups == null)
			{
				groups = new ContextGroupListBox[4];
			}
			else if (groupCount >= groups.Length-1)
			{
				ContextGroupListBox[] newGroups = new ContextGroupListBox[groupCount+4];
				System.Array.Copy(groups, 0, newGroups, 0, groupCount);
				groups = newGroups;
			}
			// Inserting before the end shifts slots index..groupCount-1 up by one; appending
			// (index == groupCount) skips the copy.
			if (index < groupCount)
			{
				System.Array.Copy(groups, index, groups, index+1, groupCount-index);
			}
			this.AttachContextGroupEvent( groupBox );
			groups[index] =groupBox;
			groupCount ++;
		}

		/// <summary>
		/// Validation for the public Insert: while the array exists, index may range over
		/// 0..groupCount, with groupCount meaning append; a negative index always throws.
		/// </summary>
		private void InsertGroup ( int index, ContextGroupListBox value )
		{
			if ( value == null )
			{
				throw new ArgumentNullException( "value", "值不能为空" );
			}
			if ( index < 0 || ( groups != null && index > groupCount ) )
			{
				throw new ArgumentOutOfRangeException( "index", "索引超出数组界限");
			}
			
			Insert(index, value);
		}

		/// <summary>
		/// Used by the collection's indexer setter: subscribes the new group and stores it in the
		/// slot, leaving the group's Parent and groupCount unchanged, unlike Insert.
		/// </summary>
		private void InternalSetGroup ( int index, ContextGroupListBox value )
		{
			AttachContextGroupEvent( value );
			groups[index] = value;
		}
			
		/// <summary>
		/// Each += is preceded by -= so attaching the same group twice still yields one
		/// subscription per event.
		/// </summary>
		private void AttachContextGroupEvent ( ContextGroupListBox value )
		{
			if ( value != null )
			{
				value.Popup -= new EventHandler( this.ContextGroupPopup );
				value.Popup += new EventHandler( this.ContextGroupPopup );
				value.Closed -= new EventHandler( this.ContextGroupClosed );
				value.Closed += new EventHandler( this.ContextGroupClosed );
				value.ValueChanged -= new EventHandler(this.ContextGroupValueChanged);
				value.ValueChanged += new EventHandler(this.ContextGroupValueChanged);
			}
		}

		private void DettachContextGroupEvent ( ContextGroupListBox value )
		{
			if ( value != null )
			{
				value.Popup -= new EventHandler( this.ContextGroupPopup );
				value.Closed -= new EventHandler( this.ContextGroupClosed );
				value.ValueChanged -= new EventHandler(this.ContextGroupValueChanged);
			}
		}

		/// <summary>
		/// Clears the slot, shifts later groups down by one and lowers groupCount.
		/// </summary>
		private void RemoveAt ( int index )
		{
			// The removed group is also taken off the parent's controls, since Insert placed it
			// there.
			if ( groups[index] != null )
			{
				DettachContextGroupEvent ( groups[index] );
				if ( Parent != null )
				{
					Parent.Controls.Remove(  groups[index] );
				}
				groups[index] = null;
			}
			if ( index < groupCount - 1 )
			{
				System.Array.Copy( groups, index + 1, groups, index, groupCount - index - 1 );
			}
			// After the shift the old last slot holds a duplicate, and clearing it keeps the spare
			// tail null; e.g. with count 3, removing index 0 moves slots 1..2 to 0..1, count
			// becomes 2 and slot 2 is nulled.
			groupCount --;
			groups[groupCount] = null;
		}

		#endregion

		#region    ContextGroup Event Method

		/// <summary>
		/// Hides all stored groups except the given one, whose visibility is left untouched.
		/// </summary>
		private void HideExcept ( GroupBox except )
		{
			if ( groups != null )
			{
				for ( int i = 0; i < groups.Length; ++i )
				{
					if ( (groups[i] != null) && (!groups[i].Equals( except )) )
						groups[i].Visible = false;
				}
			}
		}

		/// <summary>
		/// Empties the shared form of every control except the given group, hiding each before
		/// removal; walking backwards keeps the remaining indexes valid as controls are removed.
		/// </summary>
		private void HideGroupBox ( GroupBox except )
		{
			if ( m_form != null )
			{
				for ( int i = m_form.Controls.Count - 1; i >= 0; --i )
				{
					if ( !m_form.Controls[i].Equals( except ) )
					{
						m_form.Controls[i].Visible = false;
						m_form.Controls.RemoveAt( i );
					}
				}
			}
		}

		/// <summary>
		/// Reached through each group's Popup event; both branches clear away other groups before
		/// raising the bar's Popup.
		/// </summary>
		private void ContextGroupPopup(object sender,EventArgs e)
		{
			ContextGroupListBox group = (ContextGroupListBox)sender;
			if ( m_borderStyle != ContextBorderStyle.Sizable3D )
			{
				// 二级菜单直接显示
				this.HideExcept( group );
				this.OnPopup( group );
			}
			else
			{
				//创建窗体显示菜单
				this.HideGroupBox( group );
				this.OnPopup( group );

				if ( m_form == null )
				{
					m_form = new Form();
					m_form.Text = "";
					m_form.ControlBox = false;
					m_form.Owner = Parent == null ? null : Parent.FindForm();
					m_form.ShowInTaskbar = false;
					m_form.TopMost = true;
					m_form.BackColor = SystemColors.Control;
					m_form.StartPosition = FormStartPosition.Manual;
				}
				// PopLocation is taken in the coordinates of the owner button's parent and
				// converted to screen coordinates for the top-level form.
				Point loc = group.GroupOwner.Parent.PointToScreen( group.PopLocation );
				m_form.Location = loc;
				// The form is four 3D-border sizes larger than the group on each axis; e.g. a
				// 100×60 group with a 2×2 border size gives a 108×68 form.
				m_form.Width = group.Width + SystemInformation.Border3DSize.Width * 4;
				m_form.Height = group.Height + SystemInformation.Border3DSize.Height * 4;
				// Reparenting into the form takes the group off its previous parent; Dock Fill
				// then makes it occupy the form's client area.
				group.Parent = m_form;
				group.Visible = true;
				group.Dock = DockStyle.Fill;
				m_form.Show();
				m_form.BringToFront();
			}
		}

		/// <summary>
		/// Only hides the shared form so the next popup reuses it, then raises the bar's Closed.
		/// </summary>
		private void ContextGroupClosed(object sender,EventArgs e)
		{
			if ( m_form != null )
			{
				m_form.Visible = false;
			}	
			this.OnClosed( (ContextGroupListBox)sender );
		}

		private void ContextGroupValueChanged(object sender,EventArgs e)
		{
			this.OnValueChanged( (ContextGroupListBox)sender );
		}

		private void Parent_Click(object sender,EventArgs e)
		{
			if(groups != null)
			{
				for(int i = 0; i < groups.Length; ++i)
				{
					if((groups[i] != null)&&(groups[i].Visible))
					{
						groups[i].Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Keeps the popup form below its owner button while the parent form moves. The scan stops
		/// at the first visible ContextGroupBox; if none is visible the last one found is used, and
		/// with none at all nothing moves.
		/// </summary>
		private void FormLocationChanged(object sender,EventArgs e)
		{
			if ( ( m_form != null ) && ( m_form.Visible ) )
			{
				ContextGroupBox group = null;
                int i;
				for ( i = 0; i < m_form.Controls.Count; ++i )
				{
					if ( m_form.Controls[i] is ContextGroupBox )
					{
						group = (ContextGroupBox)m_form.Controls[i];
						if ( group.Visible )
							break;
					}
				}
				Control groupOwner = ( group == null ) ? null : group.GroupOwner;
				if ( ( groupOwner != null ) && ( groupOwner.Parent != null ) )
				{
					Point p = groupOwner.Parent.PointToScreen( groupOwner.Location );
					m_form.Left = p.X;
					// One pixel below the owner's bottom edge and aligned with its left edge, in
					// screen coordinates.
					m_form.Top = p.Y + groupOwner.Height + 1;
				}
			}
		}

		#endregion

		#region    Inner Class

		/// <summary>
		/// List view over the bar's array that the designer serializes as content; changes go
		/// through the owner's private methods so events, parenting and groupCount stay in step.
		/// </summary>
		public class GroupListContextCollection : IList
		{
			private ContextGroupListBar owner;

			public GroupListContextCollection(ContextGroupListBar  owner)
			{
				this.owner = owner;
			}

			public int Add ( ContextGroupListBox group )
			{
				int pos = owner.InternalAddContextGroup( group );
				return pos;
			}

			/// <summary>
			/// Adds in array order; a null element throws from InternalAddContextGroup after the
			/// earlier elements have already been added.
			/// </summary>
			public void AddRange ( ContextGroupListBox[] groups )
			{
				if (groups == null)
				{
					throw new ArgumentNullException(nameof(groups));
				}
				foreach(ContextGroupListBox group in groups)
				{
					this.Add(group);
				}
			}

			/// <summary>
			/// Removes from the last index down so each RemoveAt needs no shifting, then drops the
			/// array so the next insert starts again at 4 slots.
			/// </summary>
			public void Clear()
			{
				if (owner.groups != null)
				{
					for(int index = owner.groupCount - 1; index >= 0; index--)
					{
						owner.RemoveAt (index);
					}
					owner.groups = null;
					owner.groupCount = 0;
				}
			}

			public bool Contains ( ContextGroupListBox group )
			{
				return (this.IndexOf(group) != -1);
			}

			public IEnumerator GetEnumerator()
			{
                return new ArraySubsetEnumerator(owner.groups, owner.groupCount);
			}

			/// <summary>
			/// Linear scan of the live entries using ==, returning -1 when absent; Contains and
			/// Remove rely on that value.
			/// </summary>
			public int IndexOf(ContextGroupListBox group)
			{
				for(int index = 0; index < this.Count; ++index)
				{
					if(this[index] == group)
					{
						return index;
					}
				}
				return -1;
			}

			public void Insert(int index, ContextGroupListBox group)
			{
				owner.InsertGroup(index, group);
			}

			/// <summary>
			/// An absent group is ignored rather than reported.
			/// </summary>
			public void Remove(ContextGroupListBox group)
			{
				int index = this.IndexOf(group);
				if (index != -1)
				{
					this.RemoveAt(index);
				}
			}

			/// <summary>
			/// Bounds-checks against the live count, treating a missing array as empty, before the
			/// owner shifts the later groups down.
			/// </summary>
			public void RemoveAt(int index)
			{
				int groupCount = (owner.groups == null ) ? 0 : owner.groupCount;
				if (index < 0 || index >= groupCount)
				{
					throw new ArgumentOutOfRangeException("index", "索引超出界限");
				}
				owner.RemoveAt(index);
			}

			/// <summary>
			/// Copies only the live entries, not the spare tail; nothing is copied when the list is
			/// empty.
			/// </summary>
			void ICollection.CopyTo(Array dest, int index)
			{
				if ( owner.groupCount > 0 )
				{
					Array.Copy( owner.groups, 0, dest, index, owner.groupCount);
				}
			}

			/// <summary>
			/// Casts directly, so a value of another type throws InvalidCastException, whereas
			/// IList.Insert throws ArgumentException and IList.Remove ignores it.
			/// </summary>
			int IList.Add(object group)
			{
				return this.Add((ContextGroupListBox)group);
			}

			bool IList.Contains(object group)
			{
				return this.Contains((ContextGroupListBox)group);
			}

			int IList.IndexOf(object group)
			{
				return this.IndexOf((ContextGroupListBox)group);
			}

			void IList.Insert(int index, object group)
			{
				if (!(group is ContextGroupListBox))
				{
					throw new ArgumentException("group");
				}
				this.Insert(index, (ContextGroupListBox)group);
			}

			void IList.Remove(object group)
			{
				if (group is ContextGroupListBox)
				{
					this.Remove((ContextGroupListBox)group);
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
				get{return false;}
			}

			/// <summary>
			/// While the array exists, index must lie in 0..Count-1; the setter also rejects null
			/// and stores through InternalSetGroup.
			/// </summary>
			public virtual ContextGroupListBox this[int index]
			{
				get
				{
					if (index < 0 || ( owner.groups != null && index >= owner.groupCount ) )
					{
						throw new ArgumentOutOfRangeException( "index", "索引超出数组界限");
					}
					return owner.groups[index];
				}
				set
				{
					if (index < 0 || ( owner.groups != null && index >= owner.groupCount ) )
					{
						throw new ArgumentOutOfRangeException("index", "索引超出数组界限");
					}
					if ( value == null )
					{
						throw new ArgumentNullException("value", "值不能为空");
					}
					owner.InternalSetGroup (index, value);
				}
			}

			bool ICollection.IsSynchronized
			{
				get { return false; }
			}

			object ICollection.SyncRoot
			{
				get { return this; }
			}

			bool IList.IsFixedSize
			{
				get{return false;}
			}

			object IList.this[int index]
			{
				get { return this[index]; }
				set
				{
					if (!(value is ContextGroupListBox))
					{
						throw new ArgumentException("value");
					}
					this[index] = (ContextGroupListBox)value;
				}
			}
		}
		#endregion
	}
}	
