/*
 * Hosts a vertical stack of collapsible bars, each with a title and items, and handles their
 * painting, scrolling, hit testing, mouse and keyboard input and expand or collapse animation.
 * Bars and items report their own state changes back through the Internal* methods, which keep a
 * single mouse-over, mouse-down and focus owner and trigger remeasure, scroll updates and repaint.
 * Measuring runs through MeasureItemParams before SetScroll, because the scroll range is built
 * from the measured bar heights; painting then lays the bars out top to bottom with a fixed gap.
 * Clicks are routed through the focused element to the BarClick, ItemClick, ItemDoubleClick and
 * NonBarClick events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	public class ListBarView : UserViewControl
	{
		#region EventHandlers
		public event ListBarClickEventHandler BarClick;
		public event ListBarItemClickEventHandler ItemClick;
		public event ListBarItemClickEventHandler ItemDoubleClick;
		public event ListItemClickEventHandler NonBarClick;
		#endregion

		#region Public Properties
		[Browsable(false)]
		public ToolTip ListToolTip
		{
			get
			{
				return toolTip;
			}
		}

		[Browsable(false)]
		public ListBarCollection Bars
		{
			get
			{
				return bars;
			}
		}
		
		[Category("行为"), DefaultValue(true), Browsable(true), Description("指示控件是否重画")]
		public bool Redraw
		{
			get
			{
				return redraw;
			}
			set
			{
				// Only a real change is acted on, and only switching back on repaints; while off,
				// OnPaint draws nothing at all.
				if (redraw != value)
				{
					redraw = value;
					if (value)
						Invalidate();
				}
			}
		}
		
		[Category("外观"), DefaultValue(ListBarViewStyle.System), Browsable(true), Description("指示控件绘制的方式")]
		public ListBarViewStyle DrawingStyle
		{
			get
			{
				return drawingStyle;
			}
			set
			{
				// The setter raises DrawingStyleChanged even when the value is unchanged,
				// reloading the bar bitmaps and recolouring AutoColorize watermarks each time.
				drawingStyle = value;
				DrawingStyleChanged(new EventArgs());
			}
		}
		
		[Category("外观"), DefaultValue(true), Browsable(true), Description("指示是否显示焦点框")]
		public bool ShowFocusRect
		{
			get
			{
				return showFocusRect;
			}
			set
			{
				showFocusRect = value;
				Invalidate();
			}
		}
		
		[Category("外观"), DefaultValue("Color.Empty"), Browsable(true), Description("控件背景颜色的开始颜色")]
		public Color BackColorStart
		{
			get
			{
				return backColorStart;
			}
			set
			{
				backColorStart = value;
				Invalidate();
			}
		}
		
		[Category("外观"), DefaultValue("Color.Empty"), Browsable(true), Description("控件背景颜色的结束颜色")]
		public Color BackColorEnd
		{
			get
			{
				return backColorEnd;
			}
			set
			{
				backColorEnd = value;
				Invalidate();
			}
		}
		
		[Category("外观"), DefaultValue(false), Browsable(true), Description("是否让控件的顶部显示渐进背景色")]
		public bool GradientTop
		{
			get
			{
				return m_gradientTop;
			}
			set
			{
				m_gradientTop = value;
			}
		}

		[Category("外观"), DefaultValue("Color.Empty"), Browsable(true), Description("控件的顶部显示渐进背景色的开始颜色")]
		public System.Drawing.Color TopStartColor
		{
			get
			{
				return m_topStartColor;
			}
			set
			{
				m_topStartColor = value;
			}
		}
		
		[Category("外观"), DefaultValue("null"), Browsable(true), Description("控件中项目栏从中获取图片的ImageList对象")]
		public ImageList ImageList
		{
			get
			{
				return itemImageList;
			}
			set
			{
				itemImageList = value;
				Invalidate();
			}
		}
		
		[Category("外观"), DefaultValue("null"), Browsable(true), Description("控件中标题栏从中获取图片的ImageList对象")]
		public ImageList TitleImageList
		{
			get
			{
				return titleImageList;
			}
			set
			{
				titleImageList = value;
				Invalidate();
			}
		}
		
		[Category("行为"), DefaultValue("null"), Browsable(true), Description("指示控件收缩或展开项目时是否以动画方式处理")]
		public bool AnimateStateChanges
		{
			get
			{
				return barAnimations;
			}
			set
			{
				barAnimations = value;
			}
		}
		
		[Browsable(false), Description("当前选中的项目")]
		public ListBarItem SelectedItem
		{
			get
			{
				return selectedItem;
			}
			set
			{
				// The first bar whose InternalSelect accepts the item wins; if none does,
				// selectedItem keeps its old value.
				foreach (ListBar bar in bars)
				{
					if (bar.InternalSelect(value))
					{
						selectedItem = value;
						break;
					}
				}
			}
		}
		#endregion
		
		#region Private Attributes
		private ListBarViewStyle drawingStyle = ListBarViewStyle.System;
		private bool showFocusRect = true;
		private Color backColorStart = Color.Empty;
		private Color backColorEnd = Color.Empty;

		/// <summary>
		/// Shared title images and colours for every bar; reloaded for the current style and handle
		/// in DrawingStyleChanged and recoloured in InternalOnBarRedraw.
		/// </summary>
		private BarImages barBitmaps;

		/// <summary>
		/// Two-state tree node images handed out by InternalChangeBarItemState: index 0 for
		/// collapsed, 1 for expanded.
		/// </summary>
		private ImageList imgTreeNode;
		private ImageList itemImageList = null;
		private ImageList titleImageList = null;

		private bool redraw = true;

		private ListBarCollection bars = null;
		private ToolTip toolTip = null;
		/// <summary>
		/// Screen position from the last unbuttoned mouse move, so hover hit testing is skipped
		/// when the pointer has not really moved.
		/// </summary>
		private Point lastCursorPosition;
		/// <summary>
		/// Size last seen by OnSizeChanged; width changes trigger remeasure and height changes only
		/// a scroll update.
		/// </summary>
		private int lastWidth = 0;
		private int lastHeight = 0;
		/// <summary>
		/// Pixel gap added above the first bar and after every bar, both in OnPaint layout and in
		/// the SetScroll total.
		/// </summary>
		private int internalBorder = 12;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Single owners of hover, press and focus state; the Internal* notifications clear the
		/// flag on the previous owner before recording the new one.
		/// </summary>
		private IListBar mouseOverItem = null;
		private IListBar mouseDownItem = null;
		private IListBar focusItem = null;

		private ListBarItem selectedItem = null;

		private bool barAnimations = true;
		/// <summary>
		/// Only non-null while InternalChangeBarState is animating; DrawItemParams passes it to the
		/// bars on each frame.
		/// </summary>
		private Bitmap animBitmap = null;

		// Gradient in title? 
		protected bool m_gradientTop = false;
		protected Color m_topStartColor;
		#endregion
		
		#region Constructor/Destructor

		public ListBarView()
		{
			bars = new ListBarCollection(this);
			InitializeComponent();
			
			// Window-style stuff
			TabStop = true;
			// DoubleBuffer with AllPaintingInWmPaint keeps the animation frames from flickering,
			// and ResizeRedraw repaints on every resize.
			SetStyle(ControlStyles.ContainerControl
				| ControlStyles.ResizeRedraw
				| ControlStyles.AllPaintingInWmPaint 
				| ControlStyles.DoubleBuffer, true);
				
			// Bitmap Manger
			barBitmaps = new BarImages();

		}

		protected override void 
			Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		
		#region Public Methods

		public void Show()
		{
			// Remeasures all bars and updates the scroll bar before showing; InternalOnBarResized
			// does nothing until the handle exists.
			InternalOnBarResized(null);
			base.Show();
		}

		public void SelectItem(string itemID)
		{
			foreach (ListBar bar in bars)
			{
				// Stops at the first bar that returns an item for the ID; nothing else happens
				// here if no bar knows it.
				ListBarItem item = bar.InternalSelect(itemID);
				if (item != null)
				{
					break;
				}
			}
		}

		public void SelectItem(ListBarItem item)
		{
			foreach (ListBar bar in bars)
			{
				if (bar.InternalSelect(item))
				{
					break;
				}
			}
		}
		#endregion

		#region Protected Methods
		
		protected override bool ProcessMnemonic(char charCode)
		{
			bool containsMnemonic = false;
			
			foreach (ListBar bar in bars)
			{
				// A bar mnemonic takes precedence over the item mnemonics of that same bar; either
				// match is treated like a click at the current cursor position with no mouse
				// button.
				if (bar.ContainsMnemonic(charCode))
				{
					bar.Focused = true;
					OnBarClick(new ListBarClickEventArgs(bar, System.Windows.Forms.MouseButtons.None,
						PointToClient(Cursor.Position)));
					containsMnemonic = true;
					break;
				}
				foreach (ListBarItem item in bar.Items)
				{
					if (item.ContainsMnemonic(charCode))
					{
						item.Focused = true;
						OnItemClick(new ListBarItemClickEventArgs(item, System.Windows.Forms.MouseButtons.None,
							PointToClient(Cursor.Position)));
						containsMnemonic = true;
						break;
					}
				}
			}
			
			if (containsMnemonic)
				return true;

			return base.ProcessMnemonic (charCode);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			// Shift held on entry is taken as backward tabbing, so focus lands on the last bar
			// instead of the first.
			if (bars.Count > 0)
			{
				if (ListBarShap.KeyIsPressed(Keys.ShiftKey))
				{
					bars[bars.Count - 1].Focused = true;
					return;
				}

				bars[0].Focused = true;
			}

		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			
			// Hover tracking only runs while no button is held, and bars are tested before items
			// because a bar title is checked first.
			if (e.Button == MouseButtons.None)
			{
				if (Cursor.Position != lastCursorPosition)
				{
					Point point = new Point(e.X, e.Y);
					ListBar bar = HitTestBar(point);

					if (bar != null)
					{
						bar.MouseOver = true;
						SetToolTip(bar.ToolTipText);
					}
					else
					{
						ListBarItem item = HitTestItem(point);

						if (item != null)
						{
							item.MouseOver = true;
							SetToolTip(item.ToolTipText);
						}
						else
						{
							// Over empty space the hover owner is cleared and the tool tip is set
							// to empty text.
							InternalOnItemMouseOver(null);
							SetToolTip("");
						}
					}
				}
				
				lastCursorPosition = Cursor.Position;
			}
		}
	
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			
			Point point = new Point(e.X, e.Y);
			ListBar bar = HitTestBar(point);

			if (bar != null)
			{
				bar.MouseOver = true;
				bar.MouseDown = true;
			}
			else
			{
				// A press on empty space clears the current hover highlight.
				ListBarItem item = HitTestItem(point);

				if (item != null)
				{
					item.MouseOver = true;
					item.MouseDown = true;
				}
				else if (mouseOverItem != null)
					mouseOverItem.MouseOver = false;
			}
		}
		
		protected override void OnMouseUp (MouseEventArgs e)
		{
			base.OnMouseUp (e);

			Point point = new Point(e.X, e.Y);
			bool hitItem = false;
			
			if (mouseDownItem != null)
			{
				// A click only counts when the element pressed is still under the pointer at
				// release; otherwise, or when nothing was pressed, NonBarClick is raised instead.
				if (mouseDownItem.HitTest(point, ClientRectangle.Width, VerticalScrollBar.Visible))
				{
					mouseDownItem.Focused = true;
					ActionFocusItem(e.Button, point);
					
					hitItem = true;
				}
			}

			if (!hitItem)
				OnNonBarClick(new ListItemClickEventArgs(e.Button, point));
				
			// Press state is cleared in every case so the next press starts fresh.
			if (mouseDownItem != null)
			{
				mouseDownItem.MouseDown = false;
				mouseDownItem = null;
			}
		}

		private void ActionFocusItem()
		{
			// Keyboard-style activation: no button and the current cursor position in client
			// coordinates.
			ActionFocusItem(MouseButtons.None, PointToClient(Cursor.Position));
		}

		private void ActionFocusItem(MouseButtons button, Point location)
		{
			// A focused bar toggles its state only for the left button or no button (keyboard or
			// mnemonic), but BarClick is raised for any button; a focused item raises ItemClick,
			// which also calls the item's own Click.
			if (focusItem != null && focusItem.Clickable)
			{
				if (typeof(ListBar).IsAssignableFrom(focusItem.GetType()))
				{
					if (button == MouseButtons.None || button == MouseButtons.Left)
					{
						if (focusItem.Clickable)
							InternalChangeBarState((ListBar)focusItem);
					}

					OnBarClick(new ListBarClickEventArgs((ListBar)focusItem, button, location));
				}
				else
					OnItemClick(new ListBarItemClickEventArgs((ListBarItem)focusItem, button, location));
			}			
		}

		protected override void OnMouseLeave (EventArgs e)
		{
			base.OnMouseLeave (e);
			
			if (mouseOverItem != null)
			{
				// Leaving the control drops the hover highlight so nothing stays lit.
				mouseOverItem.MouseOver = false;
				mouseOverItem = null;
			}
		}
		
		protected override void OnDoubleClick (EventArgs e)
		{
			base.OnDoubleClick (e);
			
			// Only a focused item, not a bar, produces ItemDoubleClick.
			if (focusItem != null && typeof(ListBarItem).IsAssignableFrom(focusItem.GetType()))
				OnItemDoubleClick(new ListBarItemClickEventArgs((ListBarItem)focusItem, 
					MouseButtons.None, PointToClient(Cursor.Position)));
		}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			// With no bars nothing is remeasured and lastWidth and lastHeight are left unchanged,
			// so the first size change after bars exist is always handled.
			if (bars.Count > 0)
			{
				if (Width != lastWidth)
				{
					// Width changes affect measured bar heights, so every bar is remeasured with a
					// temporary Graphics that is disposed right after.
					Graphics graphics = Graphics.FromHwnd(Handle);
					ListBarItemMeasureParams param = MeasureItemParams(graphics);
					foreach (ListBar bar in bars)
					{
						bar.InternalMeasureItem(param);
					}
					graphics.Dispose();
					lastWidth = Width;
					Invalidate();
				}

				if (Height != lastHeight)
				{
					SetScroll();
					lastHeight = Height;
				}
			}
			
			base.OnSizeChanged(e);
		}
		
		protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
		{
			bool isInputKey = false;
			
			// Tab, Enter and the arrow keys are claimed as input keys so they reach this control's
			// key events instead of being used for dialog navigation.
			switch (keyData)
			{
				case Keys.Tab:
				case Keys.Enter:
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					isInputKey = true;
					break;
				default:
					isInputKey = base.IsInputKey (keyData);
					break;
			}
			
			return isInputKey;
		}
		
		protected override void 
			OnSystemColorsChanged(EventArgs e)
		{
			base.OnSystemColorsChanged (e);

			// System colour changes can alter the style bitmaps and watermark tints, so they are
			// rebuilt like a style change.
			DrawingStyleChanged(e);
			Invalidate();
		}
		
		protected override void OnScroll(ViewScrollEventArgs e)
		{
			base.OnScroll (e);
			
			Invalidate();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			
			// BarImages.Load takes the window handle, so the style bitmaps are loaded again once
			// the handle exists.
			DrawingStyleChanged(e);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ListBarView));
			this.imgTreeNode = new System.Windows.Forms.ImageList(this.components);
			this.imgTreeNode.ImageSize = new System.Drawing.Size(16, 16);
			this.imgTreeNode.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgTreeNode.ImageStream")));
			this.imgTreeNode.TransparentColor = System.Drawing.Color.Transparent;
			this.Name = "ListBarView";
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			if (redraw)
			{   
				// The whole client area gets the background first; each bar then draws over it at
				// its own offset.
				DrawBackground(e.Graphics, ClientRectangle, drawingStyle, 
					backColorStart, backColorEnd);

				ListBarItemDrawParams param = DrawItemParams(e.Graphics);
				int top = param.Top;
				int height = 0;

				int bar_index = 0;

				top = param.Top;

				foreach (ListBar bar in bars)
				{
					// Bar height depends on whether the vertical scroll bar is showing, matching
					// the width the bars were laid out for.
					height = param.ScrollShowing ? bar.HeightWithScroll : bar.HeightWithoutScroll;

					// The optional top gradient covers only the first bar's title band and blends
					// from TopStartColor into BackColorStart.
					if ((0 == bar_index)  // First title
						&& m_gradientTop  // option is set
						&& Width > 0 && Height > 0)
					{
						Rectangle rtTopTitle = ClientRectangle;
						rtTopTitle.Height = bar.TitleHeightWithoutScroll;
						DrawBackground(e.Graphics, rtTopTitle, drawingStyle,
							m_topStartColor, BackColorStart);
					}

					// A bar is drawn only if any part of it falls inside the client area; bars
					// fully above or below have their hosted controls hidden. For example, with a
					// client height of 300, a bar at top -120 with height 100 ends at -20 and is
					// hidden.
					if (top < ClientRectangle.Height && ((top + height) >= 0))
					{
						bar.InternalDrawItem(param);
					}
					else
					{
						bar.InternalMakeControlsVisible(false);
					}

					// Each next bar starts after this bar's height plus the internal gap;
					// param.Top carries the value into the next bar's drawing.
					top += height;
					top += internalBorder;
					param.Top = top;

					++bar_index;
				}
			}
		}

		#endregion

		#region Protected internal Methods
		protected virtual void OnBarClick(ListBarClickEventArgs e)
		{
			if (BarClick != null)
				BarClick(this, e);
		}

		protected virtual void OnItemClick(ListBarItemClickEventArgs e)
		{
			// The item's own Click runs before subscribers are notified.
			e.Item.Click();
			if (ItemClick != null)
				ItemClick(this, e);
		}

		protected virtual void OnItemDoubleClick(ListBarItemClickEventArgs e)
		{
			e.Item.DoubleClick();
			if (ItemDoubleClick != null)
				ItemDoubleClick(this, e);
		}

		protected virtual void OnNonBarClick(ListItemClickEventArgs e)
		{
			if (NonBarClick != null)
				NonBarClick(this, e);
		}

		private void DrawingStyleChanged(EventArgs e)
		{
			// Style bitmaps are reloaded first because the watermark tint below takes its colour
			// from them.
			barBitmaps.Load(Handle, drawingStyle);

			foreach (ListBar bar in bars)
			{
				// Only AutoColorize watermarks depend on the style colours, so only those are
				// processed again.
				if (bar.Watermark != null && bar.WatermarkMode == ListBarWatermarkMode.AutoColorize)
					InternalOnBarWatermarkChanged(bar);
			}
				
			Invalidate();
		}
		
		internal void InternalOnItemMouseOver(IListBar item)
		{
			// Setting MouseOver to false on the old owner lets it repaint as unhovered; passing
			// the same item again is harmless.
			if (mouseOverItem != null && mouseOverItem != item)
				mouseOverItem.MouseOver = false;
				
			mouseOverItem = item;
		}

		internal void InternalOnItemMouseDown(IListBar item)
		{
			if (mouseDownItem != null && mouseDownItem != item)
				mouseDownItem.MouseDown = false;

			mouseDownItem = item;
		}

		internal void InternalOnItemFocus(IListBar item)
		{
			if (focusItem != null && focusItem != item)
				focusItem.Focused = false;

			// Focusing an item also makes it the selected item; focusing a bar leaves the
			// selection as it was.
			if (item is ListBarItem)
				selectedItem = item as ListBarItem;

			focusItem = item;
		}
		
		internal void InternalOnItemAdd(ListBarItem item)
		{
			// Only the bar that owns the new item is remeasured; an item with no owning bar causes
			// no work.
			ListBar bar = bars.BarForItem(item);
			
			if (bar != null)
			{
				using (Graphics g = Graphics.FromHwnd(Handle))
				{
					ListBarItemMeasureParams param = MeasureItemParams(g);
					bar.InternalMeasureItem(param);
				}
				
				SetScroll();
				Invalidate();
			}
		}
		
		public void OnItemControlChanged(ListBarItem item, Control oldControl, Control newControl)
		{			
			// The old control is hidden rather than removed from Controls, while the new one is
			// added so it can be shown over the item.
			if (oldControl != null)
				oldControl.Visible = false;
				
			if (newControl != null)
				Controls.Add(newControl);
		}
		
		internal void InternalOnItemSizeChanged(ListBarItem item)
		{
		}
		
		internal void InternalOnItemRedraw(ListBarItem item)
		{
			Invalidate();
		}
		
		internal void InternalOnBarResized(ListBar bar)
		{
			// Before the handle exists no Graphics can be made, so measuring waits until Show or a
			// later resize.
			if (Created)
			{
				Graphics graphics = System.Drawing.Graphics.FromHwnd(this.Handle);
				ListBarItemMeasureParams param = MeasureItemParams(graphics);
				foreach (ListBar bar1 in bars)
				{
					bar1.InternalMeasureItem(param);
				}
				
				graphics.Dispose();
				SetScroll();
				Invalidate();
			}			
		}
		
		internal void InternalEnsureVisible(ListBar bar)
		{
			// Without a scroll bar every bar already fits, so nothing is done.
			if (VerticalScrollBar.Visible)
			{
				int top = 0;
				int height = 0;
					
				foreach (ListBar currentBar in bars)
				{
					// Heights here include the gap after each bar, and top is the bar's offset in
					// scroll coordinates.
					height = currentBar.HeightWithScroll + internalBorder;
						
					if (bar == currentBar)
					{
						// Cases in order: bar starts above the view, so scroll up to its top; bar
						// fits below the current view, so leave it; bar fits in the view, so align
						// its bottom with a 6 pixel margin; otherwise show its top. For example,
						// top 300, height 112, client height 250, Value 0 gives 300+112+6 = 418 >
						// 250, and 118 < 250, so Value becomes 418-250 = 168.
						if (top < VerticalScrollBar.Value)
						{
							VerticalScrollBar.Value = top;
							Invalidate();
							break;
						}
						else if (top + height + 6 <= ClientRectangle.Height + VerticalScrollBar.Value)
						{
							// no action - item is visible
							break;
						}
						else if (height + 6 < ClientRectangle.Height)
						{
							VerticalScrollBar.Value = top + height + 6 - ClientRectangle.Height;
							Invalidate();
							break;
						}
						else
						{
							VerticalScrollBar.Value = top;
							Invalidate();
							break;
						}
					}
		
					top += height;
				}
			}
		}
		
		internal void InternalEnsureVisible(ListBarItem item)
		{
		}
		
		internal void InternalOnBarRemoved(ListBar bar)
		{
			// References to the removed bar are cleared so later mouse or focus handling never
			// touches it.
			if (mouseOverItem == bar)
				mouseOverItem = null;

			if (mouseDownItem == bar)
				mouseDownItem = null;

			if (focusItem == bar)
				focusItem = null;

			InternalOnBarResized(bar);
		}
		
		internal void InternalOnItemRemoved(ListBarItem item)
		{
			if (mouseOverItem == item)
				mouseOverItem = null;

			if (mouseDownItem == item)
				mouseDownItem = null;

			// A removed focused item also stops being the selected item; the owning bar is then
			// remeasured.
			if (focusItem == item)
			{
				focusItem = null;
				selectedItem = null;
			}

			InternalOnBarResized(item.Bar);
		}
		
		internal ListBar InternalBarForItem(ListBarItem item)
		{
			return bars.BarForItem(item);
		}

		internal void InternalOnBarRedraw(ListBar bar)
		{
			// Title colours are stored on the shared BarImages, one pair for special bars and one
			// pair for normal bars, not on each bar.
			if (bar.IsSpecial)
			{
				barBitmaps.SpecialTitleColorDark = bar.TitleBackColorEnd;
				barBitmaps.SpecialTitleColorLight = bar.TitleBackColorStart;
			}
			else
			{
				barBitmaps.NormalTitleColorDark = bar.TitleBackColorEnd;
				barBitmaps.NormalTitleColorLight = bar.TitleBackColorStart;
			}
			
			Invalidate();
		}
		
		internal void InternalOnBarWatermarkChanged(ListBar bar)
		{
			if (bar.Watermark != null)
			{
				// The tint is applied to a clone so the bar's original Watermark image stays
				// unchanged and can be processed again after a style change.
				bar.ProcessedWatermark = (Bitmap)bar.Watermark.Clone();
				Color color = ListBarShap.BarBackColor(bar.BackColor, drawingStyle, barBitmaps, bar.IsSpecial);
				ImageStyle.Watermark(bar.ProcessedWatermark, color);
			}
			else
				bar.ProcessedWatermark = null;

			Invalidate();
		}

		internal ImageList InternalChangeBarItemState(ListBarItem item)
		{
			// States other than Expanded and Collapsed leave the image index as it was; the same
			// image list is returned in every case.
			switch (item.State)
			{
				case (ListState.Expanded):
					item.InternalImageIndex = 1;
					break;
				case (ListState.Collapsed):
					item.InternalImageIndex = 0;
					break;
			}
			
			return imgTreeNode;
		}
		
		internal BarImages Bitmaps
		{
			get
			{
				return barBitmaps;
			}
		}
		#endregion

		#region Private Methods
		private void SetMouseDown(ListBarItem item)
		{
			item.MouseDown = true;
			item.Focused = true;
		}
		
		internal void InternalChangeBarState(ListBar bar)
		{
			// Heights are read for the scroll bar state at the start, so the animation runs
			// between matching measurements.
			bool vscrollBarVisible = VerticalScrollBar.Visible;
			int fromHeight = 0;
			int toHeight = 0;

			if (bar.State == ListState.Expanded)
			{
				fromHeight = vscrollBarVisible ? 
					bar.HeightWithScroll : bar.HeightWithoutScroll;
				toHeight = vscrollBarVisible ? 
					bar.TitleHeightWithScroll : bar.TitleHeightWithoutScroll;

				bar.InternalSetState(ListState.Collapsed);
			}
			else
			{
				fromHeight = vscrollBarVisible ? 
					bar.TitleHeightWithScroll : bar.TitleHeightWithoutScroll;
					
				bar.InternalSetState(ListState.Expanded);
				
				toHeight = vscrollBarVisible ? 
					bar.HeightWithScroll : bar.HeightWithoutScroll;
			}

			// Sign gives +1 for expanding, -1 for collapsing and 0 when both heights are equal; at
			// 0 the animation loop below never runs.
			double inOutDirection = System.Math.Sign(toHeight - fromHeight);
			
			// The scroll range is updated to the new state before animating, so the frames are
			// painted with the final scroll bar.
			SetScroll();

			if (bar.AnimateStateChanges && barAnimations)
			{
				// The frame buffer is as tall as the larger of the two heights and is converted to
				// 32 bpp ARGB so frames can be drawn with opacity.
				Bitmap bitmap = new Bitmap(ClientRectangle.Width, fromHeight > toHeight ? 
					fromHeight : toHeight);
				animBitmap = (Bitmap)bitmap.Clone(new Rectangle(0,0,bitmap.Width,bitmap.Height), 
					System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				bitmap.Dispose();
				bar.SetAnimationInformation(inOutDirection > 0, inOutDirection < 0);
				int animHeight = fromHeight;
				int animChange = (int)inOutDirection;
				//必须将animChange设小，才能保证动画效果
				animChange *= System.Math.Max(1, bar.Items.Count / 2);
				int animOpacity = 255;
				// Each frame moves the height, sets an offset from the final position and an
				// opacity from 0 to 255, then paints at once with Update; the step grows by the
				// direction each frame while the direction grows by 1.25, and the last step is
				// clamped to land exactly on toHeight. For example, expanding from 24 to 124 with
				// 8 items starts with a step of 4: heights 28, 33, 39, with opacity 255*4/100 = 10
				// on the first frame.
				while (animHeight != toHeight)
				{
					animHeight += animChange;

					if (inOutDirection > 0)
					{
						animOpacity = 255 * (animHeight - fromHeight) / (toHeight - fromHeight);
						bar.SetAnimationOffset(animHeight - toHeight, animOpacity);
					}
					else
					{
						animOpacity = 255 * (animHeight - toHeight) / (fromHeight - toHeight);
						bar.SetAnimationOffset(animHeight - fromHeight, animOpacity);
					}
					
					Invalidate();
					Update();
					animChange = (int)(animChange + inOutDirection);
					inOutDirection *= 1.25;
					
					if (inOutDirection > 0)
					{
						if (animHeight + animChange > toHeight)
							animChange = toHeight - animHeight;
					}
					else
					{
						if (animHeight + animChange < toHeight)
							animChange = toHeight - animHeight;
					}
				}
				
				// Animation flags are reset and the buffer released so ordinary paints no longer
				// use it.
				bar.SetAnimationInformation(false, false);
				animBitmap.Dispose();
				animBitmap = null;
			}
			
			// After the change the bar is scrolled into view if needed.
			bar.EnsureVisible();

			Invalidate();
		}
		
		private void SetScroll()
		{
			// Starts with the top gap plus one gap per bar. For example, two expanded bars of 200
			// and 150 pixels give 36+350 = 386 unscrolled; at a client height of 300 the scroll
			// bar shows and Max is the with-scroll total minus 300.
			int viewHeight = internalBorder + bars.Count * internalBorder;
			int clientHeight = viewHeight;
			
			foreach (ListBar bar in bars)
			{
				if (bar.State == ListState.Expanded)
				{
					viewHeight += bar.HeightWithScroll;
					clientHeight += bar.HeightWithoutScroll;
				}
				else
				{
					viewHeight += bar.TitleHeightWithScroll;
					clientHeight += bar.TitleHeightWithoutScroll;
				}
			}
			
			// Whether scrolling is needed is decided from the heights without a scroll bar, but
			// the range uses the heights with one.
			if (clientHeight > ClientRectangle.Height)
			{
				int max = viewHeight - ClientRectangle.Height;
				VerticalScrollBar.Visible = true;
				VerticalScrollBar.LargeChange = ClientRectangle.Height;
				VerticalScrollBar.Max = max;
				VerticalScrollBar.SmallChange = 24;
			}
			else
			{
				// Hiding the scroll bar also resets its position, so painting starts again at the
				// top gap.
				VerticalScrollBar.Value = 0;
				VerticalScrollBar.Visible = false;
			}
		}
		
		private void DrawBackground(Graphics gfx, Rectangle rect, ListBarViewStyle style, 
			Color backgroundStart, Color backgroundEnd)
		{
			// Classic and System styles use the flat window colour and ignore the given colours.
			if (style == ListBarViewStyle.Classic || style == ListBarViewStyle.System)
			{
				gfx.FillRectangle(SystemBrushes.Window, rect);
				return;
			}
			
			// Control system
			if (backgroundStart == Color.Empty)
				backgroundStart = SystemColors.Highlight;

			if (backgroundEnd == Color.Empty)
				backgroundEnd = Color.FromKnownColor(KnownColor.InactiveCaption);
			
			// An angle of 90 degrees runs the gradient from the start colour at the top to the end
			// colour at the bottom; empty colours fall back to Highlight and InactiveCaption.
			using (LinearGradientBrush brush1 = new LinearGradientBrush(rect, 
				backgroundStart, backgroundEnd, 90))
			{
				gfx.FillRectangle(brush1, rect);
			}
		}
		
		private ListBarItemDrawParams DrawItemParams (Graphics graphics)
		{
			int width = ClientRectangle.Width;
			int clientWidth = 0;
			bool scrollShow = false;
						
			// With the scroll bar showing, clientWidth is the client width and width adds the
			// scroll bar width; without it, width is the client width and clientWidth subtracts
			// it. For example, with a client width of 200 and a scroll bar width of 17, a shown
			// bar gives 217 and 200, a hidden one gives 200 and 183.
			if (VerticalScrollBar.Visible)
			{
				clientWidth = width;
				width += SystemInformation.VerticalScrollBarWidth;
				scrollShow = true;
			}
			else
			{
				clientWidth = width - SystemInformation.VerticalScrollBarWidth;
			}

			// The first bar starts below the top gap, shifted up by the scroll position: 12 - 40 =
			// -28 when scrolled by 40.
			int top = internalBorder - VerticalScrollBar.Value;

			ListBarItemDrawParams param = 
				new ListBarItemDrawParams(graphics, titleImageList, itemImageList, 
				Font, width, clientWidth, scrollShow, drawingStyle, 
				this.RightToLeft == System.Windows.Forms.RightToLeft.Yes,
				top, animBitmap, ShowFocusCues, ShowKeyboardCues);
			return param;
		}
		
		private ListBarItemMeasureParams MeasureItemParams (Graphics graphics)
		{
			int width = Size.Width;
			// Measuring always reserves room for a scroll bar, whether it is showing or not.
			int clientWidth = Size.Width- SystemInformation.VerticalScrollBarWidth;
			
			ListBarItemMeasureParams param = 
				new ListBarItemMeasureParams(graphics, titleImageList, itemImageList, 
				Font, width, clientWidth, drawingStyle);
			return param;
		}

		private void SetToolTip(string text)
		{
			// Once created, the tool tip is always updated, including to empty text; it is only
			// created for the first non-blank text.
			if (toolTip != null)
				toolTip.SetToolTip(this, text);
			else if (text != null && text.Trim() != "")
			{
				// The tool tip is added to components so Dispose releases it along with the image
				// list.
				toolTip = new ToolTip(components == null ? 
					components = new System.ComponentModel.Container() : 
					components);
				toolTip.SetToolTip(this, text);
			}
		}
		
		private ListBar HitTestBar(Point location)
		{
			ListBar container = null;

			// Returns the first bar whose title area contains the point, or null.
			foreach (ListBar bar in bars)
			{
				if (bar.HitTest(location, ClientRectangle.Width, 
					VerticalScrollBar.Visible))
				{
					container = bar;
					break;
				}
			}

			return container;
		}

		private ListBarItem HitTestItem(Point location)
		{
			ListBarItem container = null;

			// Only items of expanded bars are tested; item.HitTest fills container by reference
			// and the search stops at the first hit.
			foreach (ListBar bar in bars)
			{
				if (bar.State == ListState.Expanded)
				{
					foreach (ListBarItem item in bar.Items)
					{
						if (item.HitTest(location, ref container))
							break;
					}
				}
				
				if (container != null)
					break;
			}

			return container;
		}
		#endregion
	}
	
	/// <summary>
	/// Scroll event data that adds the scroll bar orientation to the standard arguments.
	/// </summary>
	public class ViewScrollEventArgs : System.Windows.Forms.ScrollEventArgs
    {
    	/// <summary>
    	/// Horizontal until the constructor assigns the real orientation.
    	/// </summary>
    	ScrollBarStyle orientation = ScrollBarStyle.Horizontal;
    	
    	internal ViewScrollEventArgs(ScrollBarStyle orientation, ScrollEventType type, int newValue)
			: base(type, newValue)
		{
			this.orientation = orientation;
		}
		
		public ScrollBarStyle Orientation
		{
			get
			{
				return orientation;
			}
		}
	}
}
