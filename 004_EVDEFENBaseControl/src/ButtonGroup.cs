/*
 * Lays out a row or column of PopButton controls on a host control and turns their separate Click
 * events into one ButtonClick event that carries the clicked button. Buttons live in a growable
 * array whose first buttonCount slots are in use. The nested ListButtonCollection is the
 * designer-facing list: it edits that array through Insert, RemoveAt and InternalSetButton, then
 * calls UpdateButtons to reposition everything from X and Y. Click handlers are attached only once
 * the parent's handle exists, so Parent_HandleCreated does that wiring and a full layout.
 * Subclasses extend the parent-changed, handle-created and click steps through the three protected
 * virtual hooks.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace EVDEFEN.BaseControl
{
	public class ButtonGroup : Component
	{
		/// <summary>
		/// Origin of the layout: UpdateButtons puts the first button at (x, y) and steps the rest
		/// on from there.
		/// </summary>
		private int y = 0;
		private int x = 0;
		/// <summary>
		/// Button size given to every button while m_autoSize is true; Bottom uses height even when
		/// AutoSize is off.
		/// </summary>
		private int width = 36;
		private int height = 18;
		/// <summary>
		/// Gap in pixels added after each button along the orientation axis.
		/// </summary>
		private int m_separate = 0;
		/// <summary>
		/// Number of used slots at the front of buttons; slots from buttonCount to the end of the
		/// array are spare and null.
		/// </summary>
		private int buttonCount = 0;
		private bool m_autoSize = true;
		private Control m_parent = null;
		private GroupButtonHandler buttonClickHandler = null;
		private ListButtonCollection buttonsCollection = null;
		/// <summary>
		/// Backing array, null until the first insert and again after the collection's Clear.
		/// </summary>
		private PopButton[] buttons;
		private Orientation m_orient = Orientation.Horizontal;

		#region "构造函数"
		public ButtonGroup()
		{
			buttonsCollection = new ListButtonCollection(this);
		}
		#endregion

		#region "事件定义"
		/// <summary>
		/// Stored in a private delegate so OnButtonClick can raise it with the group as sender.
		/// </summary>
		public event GroupButtonHandler ButtonClick
		{
			add
			{
				buttonClickHandler += value;
			}
			remove
			{
				buttonClickHandler -= value;
			}
		}
		#endregion

		#region "属性定义"
		public int X
		{
			get
			{
				return x;
			}
			set
			{
				// Relayout happens only on a real change, so assigning the current value does
				// nothing.
				if (x != value)
				{
					x = value;
					this.UpdateButtons();
				}
			}
		}

		public int Y
		{
			get
			{
				return y;
			}
			set
			{
				if (y != value)
				{
					y = value;
					this.UpdateButtons();
				}
			}
		}

		public int Bottom
		{
			get
			{
				// Height of the stack, taken from the height field rather than the buttons' actual
				// heights. For example, vertical with 3 buttons, height 18 and Separate 2 gives y
				// + 54 + 4 = y + 58; horizontal or empty gives y + height.
				if (m_orient == Orientation.Vertical && buttonCount > 0)
				{
					return y + buttonCount * height + (buttonCount - 1) * m_separate;
				}
				return y + height;
			}
		}

		/// <summary>
		/// Scans backwards for the last non-null slot. With no buttons it falls back to X.
		/// </summary>
		public int Right
		{
			get
			{
				if (buttonCount == 0)
				{
					return x;
				}
				for (int i = buttonCount - 1; i >= 0; i--)
				{
					if (buttons[i] != null)
					{
						return buttons[i].Right;
					}
				}
				return x;
			}
		}

		public int Separate
		{
			get
			{
				return m_separate;
			}
			set
			{
				if (m_separate != value)
				{
					m_separate = value;
					UpdateButtons();
				}
			}
		}

		public bool AutoSize
		{
			get
			{
				return m_autoSize;
			}
			set
			{
				if (m_autoSize != value)
				{
					m_autoSize = value;
					// Turning AutoSize off does not relayout, so buttons keep the size they last
					// got; turning it on resizes them all at once.
					if (value)
					{
						UpdateButtons();
					}
				}
			}
		}

		public Control Parent
		{
			get
			{
				return m_parent;
			}
			set
			{
				if (m_parent != value)
				{
					// Kept so OnParentChanged can unhook anything a subclass attached to the
					// previous parent.
					Control oldParent = m_parent;
					if (m_parent != null)
					{
						// The HandleCreated hook is moved to the new parent, because click wiring
						// and the first full layout wait for that event unless the handle exists.
						m_parent.HandleCreated -= new EventHandler(this.Parent_HandleCreated);
					}
					m_parent = value;
					if (m_parent != null)
					{
						m_parent.HandleCreated += new EventHandler(this.Parent_HandleCreated);
						if (m_parent.IsHandleCreated)
						{
							// HandleCreated will not fire again for a handle that already exists,
							// so the clicks are wired now.
							BindEvent(true);
						}
					}
					// Runs before the relayout, so an override sees the new parent while the
					// buttons are not yet moved onto it.
					OnParentChanged(oldParent);
					// The bool overload moves each button onto the new parent, or detaches them
					// all when the parent is now null, and lays them out without waiting for the
					// parent to be created.
					UpdateButtons(true);
				}
			}
		}

		public Size ButtonSize
		{
			get
			{
				return new Size(width, height);
			}
			set
			{
				// Counts the changed sides so that a change to width, height or both triggers a
				// single relayout.
				int changedSides = 0;
				if (width != value.Width)
				{
					changedSides += 1;
					this.width = value.Width;
				}
				if (height != value.Height)
				{
					changedSides += 1;
					this.height = value.Height;
				}
				if (changedSides != 0)
				{
					this.UpdateButtons();
				}
			}
		}

		public Orientation Orientation
		{
			get
			{
				return m_orient;
			}
			set
			{
				if (m_orient != value)
				{
					m_orient = value;
					UpdateButtons();
				}
			}
		}

		/// <summary>
		/// Content serialization makes the designer write out the buttons held in this collection
		/// rather than the collection object itself.
		/// </summary>
		[
		MergableProperty(false),
		Localizable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ListButtonCollection Buttons
		{
			get
			{
				return buttonsCollection;
			}
		}
		#endregion

		#region "帮助程序"
		/// <summary>
		/// Sets the button's parent, grows the array, shifts later slots right and stores the
		/// button. The array always keeps at least one free slot: it grows to count + 4 once count
		/// reaches Length - 1. For example, with Length 4 and count 3, it becomes 7. Click is wired
		/// here only when the parent handle already exists; otherwise BindEvent does that later.
		/// </summary>
		private void Insert(int index, PopButton button)
        {
			// The button is put on the parent at once, before it has a slot or a layout position.
			button.Parent = m_parent;
			if (m_parent != null && m_parent.IsHandleCreated)
			{
				// Removing first keeps a repeated insert of the same button from hooking the
				// handler twice.
				button.Click -= new EventHandler(this.InnerButtonClick);
				button.Click += new EventHandler(this.InnerButtonClick);
			}
            if (buttons == null)
            {
                // The first insert starts with four slots.
                buttons = new PopButton[4];
            }
            else if (buttonCount >= (buttons.Length - 1))
            {
                PopButton[] newButtons = new PopButton[buttonCount + 4];
                System.Array.Copy(buttons, 0, newButtons, 0, buttonCount);
                buttons = newButtons;
            }
            if (index < buttonCount)
            {
                // Shifts the slots from index to buttonCount-1 up by one; with count 3 and index
                // 1, slots 1 and 2 move to 2 and 3.
                Array.Copy(buttons, index, buttons, index + 1, (buttonCount - index));
            }                                                                                                               
            buttons[index] = button;
            buttonCount++;
		}

		/// <summary>
		/// 在指定位置插入按纽
		/// </summary>
		/// <param name="index">插入位置</param>
		/// <param name="value">按纽</param>
		private void InsertButton(int index, PopButton value)
		{
			if (value == null)
			{
			    throw new ArgumentNullException("value", "值不能为空");
			}
			// An index equal to buttonCount is allowed and appends. While the array has not been
			// created, only negative indexes are rejected.
			if (index < 0 || (buttons != null && index > buttonCount))
			{
			    throw new ArgumentOutOfRangeException("index", "索引超出数组界限");
			}
			Insert(index, value);
			UpdateButtons();
		}

		/// <summary>
		/// 内部添加按纽
		/// </summary>
		/// <param name="button"></param>
		private int InternalAddButton(PopButton button)
		{
			if (button == null)
			{
				throw new ArgumentNullException("button", "添加的按纽不能为空");
			}
			// Appends at the end; the caller, ListButtonCollection.Add, decides whether to
			// relayout.
			int index = buttonCount;
			Insert(index, button);
			return index;
		}

		/// <summary>
		/// The new button takes over the old one's position, and the old one is detached from the
		/// parent. The two bool arguments are not read. Click moves to the new button when the
		/// parent handle already exists.
		/// </summary>
		private void InternalSetButton(int index, PopButton value, bool recreate, bool updateText)
		{
			// Position is copied before the old button is detached, while its Top and Left still
			// hold the laid-out values; size is not copied and no relayout follows.
			value.Top = buttons[index].Top;
			value.Left = buttons[index].Left;
			buttons[index].Parent = null;
			buttons[index].Click -= new EventHandler(this.InnerButtonClick);
			buttons[index] = value;
			buttons[index].Parent = m_parent;
			if (m_parent != null && m_parent.IsHandleCreated)
			{
				value.Click -= new EventHandler(this.InnerButtonClick);
				value.Click += new EventHandler(this.InnerButtonClick);
			}
		}

		/// <summary>
		/// Unhooks and detaches the button, shifts later slots left and decrements buttonCount.
		/// </summary>
		private void RemoveAt(int index)
		{
			if (buttons[index] != null)
			{
				buttons[index].Click -= new System.EventHandler(this.InnerButtonClick);
				buttons[index].Parent = null;
			}
			// Count drops first so that buttonCount - index is the number of later slots; e.g.
			// count 4, remove index 1: count becomes 3, slots 2 and 3 move to 1 and 2.
			buttonCount--;
			if (index < buttonCount)
			{
				Array.Copy(buttons, index + 1, buttons, index, buttonCount - index);
			}
			// Clears the now duplicated last slot so UpdateButtons, which walks the whole array,
			// does not place that button twice.
			buttons[buttonCount] = null;
		}

		private void UpdateButtons()
		{
			// Nothing to place without buttons or a host.
			if (buttonCount == 0 || m_parent == null)
			{
				return;
			}
			// At run time layout waits until the parent control is created, and
			// Parent_HandleCreated does it then; in the designer it proceeds at once.
			if (!DesignMode && !m_parent.Created)
			{
				return;
			}
			// Running position. Horizontal example: X 10, width 36, Separate 4 puts buttons at
			// left 10, 50 and 90, all with top Y.
			int left = x, top = y;
			// Walks the whole array, not just buttonCount, because spare slots are null and get
			// skipped.
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i] != null)
				{
					buttons[i].Top = top;
					buttons[i].Left = left;
					if (m_autoSize)
					{
						buttons[i].Width = width;
						buttons[i].Height = height;
					}
					switch (m_orient)
					{
						case Orientation.Horizontal:
							// Uses the button's current Width, so with AutoSize off, buttons of
							// different sizes still sit edge to edge plus the gap.
							left += buttons[i].Width + m_separate;
							break;
						case Orientation.Vertical:
							top += buttons[i].Height + m_separate;
							break;
					}
				}
			}
		}

		/// <summary>
		/// 更新按纽状态
		/// </summary>
		/// <param name="parentChanged">父控件是否改变</param>
		private void UpdateButtons(bool parentChanged)
		{
			// Same layout as UpdateButtons() but without the Created check; parentChanged also
			// moves each button onto m_parent.
			if (buttonCount == 0)
			{
				return;
			}
			if (m_parent == null)
			{
				// Parent became null: take every button off its old parent.
				if (parentChanged && buttons != null)
				{
					for (int i = 0; i < buttons.Length; i++)
					{
						if (buttons[i] != null)
						{
							buttons[i].Parent = null;
						}
					}
				}
				return;
			}
			int left = x, top = y;
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i] != null)
				{
					if (parentChanged)
						buttons[i].Parent = m_parent;
					buttons[i].Top = top;
					buttons[i].Left = left;
					if (m_autoSize)
					{
						buttons[i].Width = width;
						buttons[i].Height = height;
					}
					switch (m_orient)
					{
						case Orientation.Horizontal:
							left += buttons[i].Width + m_separate;
							break;
						case Orientation.Vertical:
							top += buttons[i].Height + m_separate;
							break;
					}
				}
			}
		}

		/// <summary>
		/// true re-hooks every stored button's Click, removing first so it is never hooked twice;
		/// false only unhooks.
		/// </summary>
		private void BindEvent(bool attarch)
		{
			if (buttons == null)
				return;
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i] != null)
				{
					if (attarch)
					{
						buttons[i].Click -= new EventHandler(this.InnerButtonClick);
						buttons[i].Click += new EventHandler(this.InnerButtonClick);
					}
					else
						buttons[i].Click -= new EventHandler(this.InnerButtonClick);
				}
			}
		}
		#endregion

		#region "释放资源"
		/// <summary>
		/// Unhooks from the parent and from each button, then drops the array and the collection.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_parent != null)
			{
				m_parent.HandleCreated -= new EventHandler(this.Parent_HandleCreated);
			}
			if (buttons != null)
			{
				for (int i = 0; i < buttons.Length; i++)
				{
					if (buttons[i] != null)
					{
						buttons[i].Click -= new EventHandler(this.InnerButtonClick);
					}
					buttons[i] = null;
				}
			}
			buttons = null;
			buttonsCollection = null;
			base.Dispose(disposing);
		}
		#endregion

		#region "事件方法"
		protected virtual void OnButtonClick(PopButton button)
		{
			if (buttonClickHandler != null)
			{
				// The sender is the group, not the button; the button travels in GroupButtonArgs.
				buttonClickHandler(this, new GroupButtonArgs(button));
			}
		}
		/// <summary>
		/// Hook for subclasses, called from the Parent setter after m_parent changes; oldParent may
		/// be null.
		/// </summary>
		protected virtual void OnParentChanged(Control oldParent)
		{
		}
		protected virtual void OnParentHandleCreated()
		{
		}
		#endregion

		#region "事件响应"
		/// <summary>
		/// Wires clicks and does the full layout once the parent's handle exists, then lets
		/// subclasses react.
		/// </summary>
		private void Parent_HandleCreated(object sender, EventArgs e)
		{
			BindEvent(true);
			UpdateButtons(true);
			OnParentHandleCreated();
		}

		private void InnerButtonClick(object sender, EventArgs e)
		{
			// Only PopButtons are hooked, through Insert, InternalSetButton and BindEvent, so the
			// cast holds.
			OnButtonClick((PopButton)sender);
		}
		#endregion

		#region "ListGroupCollection 实现"
		/// <summary>
		/// Designer-visible list view over the owner's button array. Count is the owner's
		/// buttonCount.
		/// </summary>
		public class ListButtonCollection : IList
		{
			private ButtonGroup owner;
            /// <summary>
            /// Set during AddRange so each Add skips its relayout and a single layout runs at the
            /// end.
            /// </summary>
            private bool suspendUpdate;

			public ListButtonCollection(ButtonGroup owner)
			{
				this.owner = owner;
			}
            /// <summary>
            /// Convenience overload that wraps the text in a new PopButton.
            /// </summary>
            public int Add(string text)
            {
                PopButton option = new PopButton();
                option.Text = text;
                return this.Add(option);
            }
            public int Add(PopButton  button)
            {
                int result = owner.InternalAddButton(button);
                if (!this.suspendUpdate)
                    owner.UpdateButtons();
                return result;
            }
            public void AddRange(PopButton[] buttons)
            {
                if (buttons == null)
                    throw new ArgumentNullException("buttons");
                try
                {
                    this.suspendUpdate = true;
                    foreach (PopButton button in buttons)
                    {
                        this.Add(button);
                    }
                }
                finally
                {
                    // The finally block restores updates and lays out once even if a null element
                    // throws partway through; buttons added before it stay added.
                    this.suspendUpdate = false;
                    owner.UpdateButtons();
                }
            }
            public void Clear()
           {
               if (owner.buttons != null)
               {
                   // Removes from the end so no slots shift; each removal unhooks and detaches its
                   // button.
                   for (int i = owner.buttonCount - 1; i >= 0; --i)
                   {
                       owner.RemoveAt(i);
                   }
                   // Resets the array so the next insert starts again with four slots;
                   // UpdateButtons then returns at once because the count is zero.
                   owner.buttons = null;
                   owner.buttonCount = 0;
                   owner.UpdateButtons();
               }
           }
			public bool Contains(PopButton button)
			{
				return (this.IndexOf(button) != -1);
			}
			public IEnumerator GetEnumerator()
			{
				return new ArraySubsetEnumerator(this.owner.buttons, this.owner.buttonCount);
			}
			public int IndexOf(PopButton button)
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (this[i] == button)
					{
						return i;
					}
				}
				return -1;
			}
			public void Insert(int index, PopButton button)
			{
				owner.InsertButton(index, button);
			}
			public void Remove(PopButton button)
			{
				int index = IndexOf(button);
				if (index != -1)
				{
					RemoveAt(index);
				}
			}
			public void RemoveAt(int index)
			{
				// Treats an unallocated array as empty, so every index throws.
				int buttonCount = (owner.buttons == null) ? 0 : owner.buttonCount;
				if (index < 0 || index >= buttonCount)
				{
					throw new ArgumentOutOfRangeException("index", "索引超出界限");
				}
				owner.RemoveAt(index);
				// Relayout closes the gap left by the removed button.
				owner.UpdateButtons();
			}
			void ICollection.CopyTo(Array dest, int index)
			{
				if (owner.buttonCount > 0)
				{
					Array.Copy(owner.buttons, 0, dest, index, owner.buttonCount);
				}
			}
			int IList.Add(object button)
			{
				return this.Add((PopButton)button);
			}
			bool IList.Contains(object button)
			{
				return this.Contains((PopButton)button);
			}
			int IList.IndexOf(object button)
			{
				return this.IndexOf((PopButton)button);
			}
			void IList.Insert(int index, object button)
			{
				if ((button is PopButton) == false)
				{
					throw new ArgumentException("button");
				}
				this.Insert(index, (PopButton)button);
			}
			void IList.Remove(object button)
			{
				if ((button is PopButton))
				{
					this.Remove((PopButton)button);
				}
			}
			[Browsable(false)]
			public int Count
			{
				get
				{
					return owner.buttonCount;
				}
			}
			public bool IsReadOnly
			{
				get
				{
					return false;
				}
			}
			public virtual PopButton this[int index]
			{
				get
				{
					// While the array is null, only negative indexes are rejected here.
					if (index < 0 || (owner.buttons != null && index >= owner.buttonCount))
					{
						throw new ArgumentOutOfRangeException("index", "索引超出数组界限");
					}
					return owner.buttons[index];
				}
				set
				{
					if (index < 0 || (owner.buttons != null && index >= owner.buttonCount))
					{
						throw new ArgumentOutOfRangeException("index", "索引超出数组界限");
					}
					if (value == null)
					{
						throw new ArgumentNullException("value", "值不能为空");
					}
					// Replaces in place without relayout; the new button takes the old one's
					// position.
					owner.InternalSetButton(index, value, true, true);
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
					if ((value is PopButton) == false)
					{
						throw new ArgumentException("value");
					}
					this[index] = (PopButton)value;
				}
			}
		}
		#endregion

	}
}
