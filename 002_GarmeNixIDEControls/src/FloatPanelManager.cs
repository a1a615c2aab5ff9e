/*
 * Implements an auto-hide tab strip: a narrow panel, PREFER_MIN_WIDTH wide, paints a vertical
 * column of tabs, one per registered FloatHostPanel, and shows the matching page on hover or
 * click. Float pages slide out through a separate animate panel placed in this control's parent;
 * timer1 widens it 20 pixels per tick and timer2 narrows it again. AutoHidden and pinned pages are
 * docked into the FixPanel supplied from outside. The mouse handlers, both timers and the public
 * show/hide methods share m_currentIndex and m_hideIndex as indexes into m_pages. FixPanel and
 * FloatSplit must be assigned before the show and hide paths run, since those paths dereference
 * them without checks.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using EVDEFEN.BaseControl;

namespace GarmeNix.IDE.Controls
{
	public class FloatPanelManager : System.Windows.Forms.Panel
	{
		#region event
        /// <summary>
        /// Raised when a slide-out animation finishes in timer1_Tick, and from UnFixHostPanel.
        /// </summary>
        public event EventHandler FloatSelectChanged;
		#endregion

        #region private variable
        /// <summary>
        /// Created hidden in the constructor. Each time a Float page is shown it is moved into this
        /// control's Parent, and it holds that page while the page slides.
        /// </summary>
        private Panel mAnimatePanel = null;
        /// <summary>
        /// Minimum height of a tab that has text; shorter tabs are padded up to this value in both
        /// HitTest and OnPaint.
        /// </summary>
        private const int PREFER_CMDBAR_HEIGHT=120;
        /// <summary>
        /// Collapsed width of the strip; also the padding on the tab side and the wrap width used
        /// when measuring tab text.
        /// </summary>
        private int PREFER_MIN_WIDTH = 22;
		/// <summary>
		/// First interval of timer1 when a show starts: 500 on hover, 1 on a click or Select, so
		/// hovering waits half a second before anything slides.
		/// </summary>
		private int m_delayTime = 500;
        /// <summary>
        /// Last width larger than the collapsed width; MinState false restores it and SplitMoved
        /// rewrites it.
        /// </summary>
        private int m_widthOfShow = 0;
        /// <summary>
        /// Index of the page timer2 is sliding in, or -1 when no hide animation is pending.
        /// </summary>
        private int m_hideIndex = -1;
        /// <summary>
        /// Index of the page that is shown or being shown, or -1 for none.
        /// </summary>
        private int m_currentIndex = -1;
        private bool m_waitMouseDown = false;
        /// <summary>
        /// Pages in registration order, which is also the top-to-bottom order of their tabs.
        /// </summary>
        private ArrayList m_pages = null;
        private DockStyle m_tabDirection = DockStyle.Right;
		/// <summary>
		/// Holds AutoHidden and pinned pages, docked with Fill.
		/// </summary>
		private Panel mFixPanel = null;
        #endregion
		
		#region public property
        [DefaultValue(-1),Browsable(false)]
        public int CurrentIndex
        {
            get{ return this.m_currentIndex; }
            set{ m_currentIndex = value; }
        }
        [DefaultValue(0),Browsable(false)]
        public int WidthOfShow
        {
            get{ return this.m_widthOfShow; }
            set{ m_widthOfShow = value; }
        }
        [DefaultValue(false),Browsable(false)]
        public bool MinState
        {
            // True exactly when Width equals the collapsed width. Setting true collapses the strip
            // and hides the splitter; setting false restores the remembered width and shows the
            // splitter.
            get{ return this.Width == PREFER_MIN_WIDTH; }
            set{	
				if(value)
				{
					// Only a wider width is remembered, so setting true twice does not overwrite
					// the saved width with 22.
					if(this.Width > PREFER_MIN_WIDTH)
						m_widthOfShow = this.Width;
					
					this.Width = PREFER_MIN_WIDTH;
					if(this.FloatSplit!=null)
						this.FloatSplit.Visible = false;
				}
				else
				{ 
					// m_widthOfShow stays 0 until the strip has been wider than collapsed, either
					// here or in OnSizeChanged.
					this.Width = m_widthOfShow; 
					if(this.FloatSplit!=null)
						this.FloatSplit.Visible = true;
				}
			}
        }
        [DefaultValue(false),Browsable(false)]
        public bool WaitMouseDown
        {
            get{ return this.m_waitMouseDown; }
            set{ m_waitMouseDown = value; }
        }
        [DefaultValue(false),Browsable(false)]
        public bool HasFloatPanel //是否含有浮动面板
        {
            get
            {
                // True only when a page is current and its FloatState is Float.
                if(m_currentIndex==-1 || m_pages.Count == 0)
                    return false;
                FloatHostPanel fp = (FloatHostPanel)m_pages[m_currentIndex];
                return fp.PageFloatState == FloatState.Float;
            }
        }
		[DefaultValue(false),Browsable(false)]
		public bool ContainCapture	// 是否包括捕获鼠标，用于在离开某个浮动面板时不隐藏的情况
		{
			get{
				// The cursor is read in screen coordinates and converted into the current page's
				// coordinates before testing its client area; with no current page the result is
				// false.
				Point pcapture = Control.MousePosition; 
				FloatHostPanel fp = (m_currentIndex == -1)? null:(FloatHostPanel)m_pages[m_currentIndex];
				if(fp != null)
				{
					return fp.ClientRectangle.Contains(fp.PointToClient(pcapture));
				}
				return false;
			}
		}
        public DockStyle TabDirection
        {
            get{ return this.m_tabDirection; }
            set
            {
                // Only Left and Right are accepted; any other value throws before any state
                // changes.
                if(value != DockStyle.Right && value != DockStyle.Left)
                    throw new System.Exception("无效的属性");
                m_tabDirection = value;
                // Padding is cleared first, then PREFER_MIN_WIDTH is reserved on the tab side
                // only, so docked children leave the tab column free.
                this.DockPadding.All = 0;
                switch(value)
                {
                    case DockStyle.Left:
                        this.DockPadding.Left = PREFER_MIN_WIDTH;
                        break;
                    case DockStyle.Right:
                        this.DockPadding.Right = PREFER_MIN_WIDTH;
                        break;
                }
            }
        }
		public Panel FixPanel
		{
			get{ return this.mFixPanel; }
			set{ this.mFixPanel = value; }
		}
		public Panel AnimatePanel
		{
			get{ return this.mAnimatePanel; }
		}

        public Splitter FloatSplit
        {
            set
            {
                // Assigning the same splitter does nothing. Otherwise the Paint handler moves from
                // the old splitter to the new one, and SplitMoved is attached to the new one.
                if(mFloatSplit != value)
                {
                    if(mFloatSplit != null)
                        mFloatSplit.Paint -= new PaintEventHandler(SplitPaint);
                    mFloatSplit = value;
                    if(mFloatSplit != null)
                        mFloatSplit.SplitterMoved += new SplitterEventHandler(SplitMoved);
                    if(mFloatSplit != null)
                        mFloatSplit.Paint += new PaintEventHandler(SplitPaint);
                }
            }

            get{ return mFloatSplit; }
        }
        #endregion
		
		/// <summary>
		/// The designer part creates both timers; the animate panel starts hidden and unparented,
		/// and the strip starts collapsed.
		/// </summary>
		public FloatPanelManager()
		{
			
            InitializeComponent();
			mAnimatePanel = new Panel();
			this.mAnimatePanel.BorderStyle = BorderStyle.None;
			this.mAnimatePanel.Visible = false;
			// Keeps the current page's size in step with the animate panel; see
			// mAnimatePanel_SizeChanged.
			this.mAnimatePanel.SizeChanged += new EventHandler(mAnimatePanel_SizeChanged);
		
            m_pages = new ArrayList();
            this.Width = PREFER_MIN_WIDTH;
		}
		protected override void Dispose( bool disposing )
		{
            // The splitter's Paint handler is detached whether or not disposing is true.
            if(mFloatSplit != null)
                mFloatSplit.Paint -= new PaintEventHandler(SplitPaint);
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		
		
		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer(components);
			this.timer2 = new System.Windows.Forms.Timer(components);
			
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
		}
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Splitter mFloatSplit;
		#endregion
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Timer timer2;
		
        #region 重载事件
        

        /// <summary>
        /// Slide-out step. The first tick (animate panel still hidden) sets up: it aborts if the
        /// cursor now rests on a different tab, cuts short any pending hide, places a zero-width
        /// animate panel and moves the page into it. Each tick, including that first one, widens
        /// the panel by 20 and lowers the interval by 5 down to 5 ms, until the panel is within 20
        /// of NomalSize width. It then snaps to full width, stops, and raises FloatSelectChanged.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
			if(m_currentIndex == -1)
			{
				timer1.Stop();
				return;
			}
			
			FloatHostPanel fp = (FloatHostPanel)m_pages[m_currentIndex];
			int width = fp.NomalSize.Width;
			// A zero NomalSize width falls back to 200, but only for the final snapped width.
			if(width == 0) width = 200;
			if(!this.mAnimatePanel.Visible)
			{
				Point pMouse = Control.MousePosition;
                pMouse = PointToClient(pMouse);
				FloatHostPanel hitfp = HitTest(new Point(pMouse.X, pMouse.Y));
				// A null hit, such as the cursor resting on the page itself, does not abort; only
				// a different tab does.
				if(hitfp != null && fp != hitfp)
				{
					timer1.Stop();
					return;
				}
								 
				// A hide still running for another page is finished at once: that page leaves its
				// parent, is hidden and marked Min.
				if(this.m_hideIndex != -1)
				{
					timer2.Stop();
					FloatHostPanel hidefp = (FloatHostPanel)m_pages[m_hideIndex];
					hidefp.Parent = null;
					hidefp.Visible = false;
					hidefp.PageSizeState = SizeState.Min;
					this.m_hideIndex = -1;
				}
				
				timer1.Interval = 50;
				mAnimatePanel.Controls.Clear();
				mAnimatePanel.Width = 0;
				mAnimatePanel.Height = this.Height;
				// For Left tabs the panel starts at Left + Width - width, otherwise at Left +
				// width; e.g. Left 0, Width 22, width 200 gives -178 or 200. Dock is then copied,
				// so when the strip is docked the parent's layout decides the final position.
				mAnimatePanel.Left = this.Left + ((m_tabDirection == DockStyle.Left)? this.Width - width : width);
				mAnimatePanel.Top = this.Top;
				mAnimatePanel.Visible = true;
				mAnimatePanel.Dock = this.Dock;
				mAnimatePanel.Parent = this.Parent;
				mAnimatePanel.BringToFront();

				fp.SizeSplitter.BringToFront();
				fp.PageSizeState = SizeState.Normal;
				fp.Parent = this.mAnimatePanel;
				fp.Dock = DockStyle.None;
				fp.Visible = true;
				// For Left tabs the page starts one full width to the left inside the panel and
				// moves right 20 per tick, so it appears to slide in; for Right it stays at 0 and
				// is revealed from its left edge.
				fp.Left = (this.m_tabDirection == DockStyle.Left)? -width : 0;
				fp.Top = 0;
			}
			int widthOfPanel = this.mAnimatePanel.Width;
			// With NomalSize width 200, the panel grows 0, 20, ... up to 180 over nine ticks, and
			// the next tick snaps it to 200. With NomalSize width 0, the test 0 < -20 fails, so
			// the panel snaps straight to the 200 fallback.
			if(widthOfPanel < fp.NomalSize.Width - 20)
			{
				// adjust the timer interval
				if(timer1.Interval > 5) timer1.Interval = timer1.Interval - 5;
				
				this.mAnimatePanel.Width += 20;
				fp.Left = (this.m_tabDirection == DockStyle.Left)? fp.Left + 20 : 0;
				//设置Splitter可见。
				this.FloatSplit.Visible=true;
				
			}
			else
			{
				this.mAnimatePanel.Width = width;
				fp.Left = 0;
				timer1.Enabled = false;

				// Raised only after the slide completes, not when it starts.
				OnFloatSelectChanged();
			}
        }
        /// <summary>
        /// Slide-in step. Each tick narrows the animate panel by 20 until its width is 20 or less,
        /// then removes the page through HideHostPanel. The first tick runs at the 300 ms set by
        /// HideHostPanelAnimate. On it, if the cursor is back on the same tab, the hide is
        /// cancelled and timer1 resumes growing from the current width.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            if(m_hideIndex == -1)
            {
                timer2.Stop();
                return;
            }
            FloatHostPanel fp = (FloatHostPanel)m_pages[m_hideIndex];
            if(this.mAnimatePanel.Width > 20)
            {
				Point pMouse = Control.MousePosition;
                // Only the first tick still has the 300 ms interval; it is then dropped to 50 so
                // later ticks pass this test.
                if(timer2.Interval > 100)
                {
                    // 检测离开时，重新进入某个浮动面板的情况
                    pMouse = PointToClient(pMouse);
                    FloatHostPanel hitfp = HitTest(new Point(pMouse.X, pMouse.Y));
                    if(fp == hitfp)
                    {
                        timer2.Stop();
                        timer1.Start();
                        return;
                    }
                    timer2.Interval = 50;
                }
                else if(timer1.Interval > 5) timer1.Interval = timer1.Interval - 5;
                
                pMouse = fp.PointToClient(pMouse);
                // While the page being hidden is still current, a cursor inside the page cancels
                // the hide and re-shows it.
                if(m_hideIndex == m_currentIndex)
				{
					//如果在当前面板内
					if(fp.ClientRectangle.Contains(pMouse))
					{
                        timer2.Stop();
						timer1.Start();
						return;
					}
                }
                this.mAnimatePanel.Width -= 20;                
                // For Left tabs the page moves left 20 in step with the shrink, so its right edge
                // stays on the panel's right edge.
                fp.Left = (this.m_tabDirection == DockStyle.Left)? fp.Left - 20 : 0;
            }
            else
            {
                timer2.Enabled = false;
                m_hideIndex = -1;
                // m_hideIndex is cleared first; HideHostPanel then picks the new current page.
                HideHostPanel(fp);
            }
			
			
        }

        /// <summary>
        /// Height always follows the animate panel. Width follows only when neither timer runs,
        /// because during animation the page keeps its full width and the panel just clips it.
        /// </summary>
        private void mAnimatePanel_SizeChanged(object sender, EventArgs e)
        {
            if(m_currentIndex != -1)
            {
                FloatHostPanel fp = (FloatHostPanel)this.m_pages[m_currentIndex];
                if(fp.Height != this.mAnimatePanel.Height)                
                    fp.Height = this.mAnimatePanel.Height;
                if(!timer1.Enabled && !timer2.Enabled)    
                    fp.Width = this.mAnimatePanel.Width;
            }
        }
        #endregion
		
        #region event handler
        /// <summary>
        /// Draws a one-pixel ControlDark line on the splitter's right edge when docked Left, or its
        /// left edge when docked Right; other docks draw nothing.
        /// </summary>
        private void SplitPaint(object sender, PaintEventArgs e)
        {
            using(Pen p = new Pen(SystemColors.ControlDark, 1f))
            {
                switch(mFloatSplit.Dock)
                {
                    case DockStyle.Left:
                        e.Graphics.DrawLine(p, mFloatSplit.Width - 1, 0, mFloatSplit.Width - 1, mFloatSplit.Height);
                        break;
                    case DockStyle.Right:
                        e.Graphics.DrawLine(p, 0, 0, 0, mFloatSplit.Height);
                        break;				
                }
            }
        }
        /// <summary>
        /// Takes the first page not in Min state and stores its width plus the collapsed width,
        /// e.g. 250 becomes 272. With no such page the saved width is unchanged.
        /// </summary>
        private void SplitMoved(object sender, SplitterEventArgs e)
        {
            for(int i = 0; i < m_pages.Count; ++i)
            {
                FloatHostPanel fp = m_pages[i] as FloatHostPanel;
                if(fp.PageSizeState != SizeState.Min)
                {
                    m_widthOfShow = fp.Width + PREFER_MIN_WIDTH;
                    return;
                }
            }
        }
        #endregion

        #region private function
        /// <summary>
        /// Collapses every registered page other than fp, except pages currently parented to
        /// FixPanel; those stay as they are.
        /// </summary>
        private void ResetVisible(FloatHostPanel fp)
        {
            for(int i = 0; i < m_pages.Count; ++i)
            {
                if(m_pages[i] is FloatHostPanel)
                {
                    FloatHostPanel phostpanel = m_pages[i] as FloatHostPanel;
                    if(phostpanel != fp && !this.mFixPanel.Equals(phostpanel.Parent))
                    {
                        phostpanel.PageSizeState = SizeState.Min;
                        phostpanel.Visible = false;
                    }
                }
            }
        }
		private void OnFloatSelectChanged()
		{
			if (this.FloatSelectChanged != null) 
			{
				FloatSelectChanged( this, 
					new System.EventArgs() );
			}
		}
        /// <summary>
        /// Returns the first other page that is visible, not Min and has a parent, or -1.
        /// HideHostPanel uses it to pick the new current page, and ShowHostPanelAnimate uses it to
        /// decide splitter visibility.
        /// </summary>
        private int GetExistOtherVisiblePanel(int currentIndex)
        {
            for(int i = 0; i < m_pages.Count; ++i)
            {
                if(m_pages[i] is FloatHostPanel && i != currentIndex)
                {
                    FloatHostPanel phostpane = m_pages[i] as FloatHostPanel;
                    if(phostpane.Visible && phostpane.PageSizeState != SizeState.Min
                        && phostpane.Parent != null)
                        return i;
                }
            }
            return -1;
        }        
        /// <summary>
        /// Returns the page whose tab contains p (client coordinates), using the same layout as
        /// OnPaint. The tab column is 20 wide at the right or left edge. A tab is 26 high for an
        /// icon, plus the measured text height padded to 120 when there is text, then a 10 gap.
        /// Example: icon plus text measuring 60 gives 86, padded to 120, so the tab covers y 0 to
        /// 120 and the next starts at 130.
        /// </summary>
        private FloatHostPanel HitTest(Point p)
        {
// 判断p是否是类似VS空间的坐标
            int x = (m_tabDirection == DockStyle.Right)? this.Width - 20 : 0;
            int height = 0;
            int prevHeight = 0;
            // Points outside the tab column return null before any Graphics is created.
            if(p.X > x + 20 || p.X < x)
                return null;
            Size sz = Size.Empty;
            Graphics g = this.CreateGraphics();
            Rectangle rc = Rectangle.Empty;
            for(int i = 0; i < m_pages.Count; ++i)
            {
                if(m_pages[i] is FloatHostPanel)
                {
                    prevHeight = height;
                    FloatHostPanel phostpanel = m_pages[i] as FloatHostPanel;
                    if(phostpanel.Icon != null)
                    {
                        height += 26;
                    }
                    if(phostpanel.Text.Trim() != "")
                    {
                        // The same text, suffix and wrap width as OnPaint, so hit areas match the
                        // drawn tabs.
                        sz = g.MeasureString(phostpanel.Text + "1", this.Font, this.PREFER_MIN_WIDTH).ToSize();
                        height += sz.Height;
                        if(height - prevHeight < PREFER_CMDBAR_HEIGHT)
                            height += (PREFER_CMDBAR_HEIGHT - (height - prevHeight));
                    }
                    rc = new Rectangle(x, prevHeight, 20, height - prevHeight);
                    if(rc.Contains(p))
                    {
                        // The Graphics object is disposed on both return paths.
                        g.Dispose();
                        return phostpanel;
                    }
                    height += 10;
                }
            }
            g.Dispose();
            return null;
        }
        #endregion

		#region 重载系统事件
//重载可视改变函数，如果为Visible，必须为所有非关闭Host设置显示，window的Splitter自动处理
		protected override void OnVisibleChanged(EventArgs e)  
		{
			// When the strip becomes visible, each page in Normal state gets a default size and is
			// shown again; m_currentIndex ends on the last such page.
			base.OnVisibleChanged(e);
			if (Visible)
			{
				for(int i = 0; i < m_pages.Count; ++i)
				{
					FloatHostPanel fp = (FloatHostPanel)m_pages[i];
					if(fp.PageSizeState == SizeState.Normal)
					{
						Size sz = fp.NomalSize;
						// Because of the else-if, the height is defaulted only when the width was
						// nonzero: (0,0) becomes (200,0).
						if(sz.Width == 0)
						{
							sz.Width = 200;
						}
						else if(sz.Height == 0)
							sz.Height = 200;
						this.m_currentIndex = i;
						fp.NomalSize = sz;
						this.ShowHostPanel(fp);
					}
				}
			}
		}

		//重载OnMouseDown事件，可以在该事件中Contains判断当前数组中每个类的ClientRectangle属性
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Handles clicks on tabs. The current AutoHidden Normal page is brought to front, with
			// width 0 widened to 200. A Min page is shown in a way that depends on its state:
			// Float slides out at once, AutoHidden goes into FixPanel, anything else is pinned.
			// Clicks on other Normal pages do nothing.
			base.OnMouseDown (e);

			//取当前点击的类
			FloatHostPanel current = this.HitTest(new System.Drawing.Point(e.X, e.Y));
			if(current != null)
			{
				int currentIndex = m_pages.IndexOf(current);
				//点击的是当前显示的类，将其置前
				if(current.PageFloatState == FloatState.AutoHidden && current.PageSizeState == SizeState.Normal &&
						m_currentIndex == currentIndex)
				{
					if(current.Width == 0)
					{
						current.Width = 200;
					}
					current.BringToFront();
				}
				else if(current.PageSizeState == SizeState.Min)
				{
					if(current.PageFloatState == FloatState.Float)
					{
						// Both timers are disabled first so that the Enabled guards in
						// HideHostPanelAnimate and ShowHostPanelAnimate pass. The 1 ms delay makes
						// the slide-out start almost at once, and its first tick then finishes the
						// hide started here.
						this.m_delayTime = 1;
						timer1.Enabled = false;
						timer2.Enabled = false;
						this.HideHostPanelAnimate();
						this.m_currentIndex = currentIndex;
						this.ShowHostPanelAnimate();
					}
					else if(current.PageFloatState == FloatState.AutoHidden)
					{
						this.ShowHostPanel(current);
					}
					else
						this.FixHostPanel(current);
				}
			}
		}

		//浮动面板管理类，都是以VS的浮动面板为主
		//鼠标移上去后，如果当前所有类状态为Close，那么，进行相应动画操作
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Hovering a different tab starts hiding the current Float page and makes the hovered
			// page current. Only a Float page then starts sliding out after 500 ms; other pages
			// become current without being shown.
			base.OnMouseMove (e);

			//取得鼠标当前位置所在的类
			FloatHostPanel current = this.HitTest(new System.Drawing.Point(e.X, e.Y));

			int currentIndex = (current == null)? -1 : m_pages.IndexOf(current);
			//处理动画,onmousemove事件只能针对浮动面板
			if(currentIndex != -1 && currentIndex != this.m_currentIndex)
			{
				this.HideHostPanelAnimate();
				this.m_currentIndex = currentIndex;
				if(current.PageFloatState == FloatState.Float)
				{
					this.m_delayTime = 500;
					this.ShowHostPanelAnimate();
				}
			}
		}

		//alt+TAB时会触发此事件
		protected override void OnMouseEnter(EventArgs e)
		{
			// Same logic as OnMouseMove; the position comes from the cursor because EventArgs
			// carries none.
			base.OnMouseEnter (e);
			Point p = Control.MousePosition;
			p = this.PointToClient(p);
			FloatHostPanel current = this.HitTest(new System.Drawing.Point(p.X, p.Y));
			int currentIndex = (current == null)? -1 : m_pages.IndexOf(current);
			//处理动画
			if(currentIndex != -1 && currentIndex != this.m_currentIndex)
			{
				this.HideHostPanelAnimate();
				this.m_currentIndex = currentIndex;;
				if(current.PageFloatState == FloatState.Float)
				{
					this.m_delayTime = 500;
					this.ShowHostPanelAnimate();
				}
			}
		}

		//鼠标移动出当前控件
		protected override void OnMouseLeave(EventArgs e)
		{
			// The hide starts only if the cursor really is outside the client area.
			base.OnMouseLeave (e);
			Point p = Control.MousePosition;
			p = this.PointToClient(p);
			if(!this.ClientRectangle.Contains(p))
				this.HideHostPanelAnimate();
		}

		//区分不同类型的control
		protected override void OnControlAdded(ControlEventArgs e)
		{
			// Any FloatHostPanel added as a child is registered automatically; other controls are
			// not.
			base.OnControlAdded (e);
			if(e.Control is FloatHostPanel)
				this.AddFloatPanel((FloatHostPanel)e.Control);
		}

		//控件创建时对Width的初始化
		protected override void OnCreateControl()
		{
			// Collapses the strip at run time only, leaving the designer width alone.
			base.OnCreateControl ();
			if(!this.DesignMode)
                this.Width = this.PREFER_MIN_WIDTH;
		}

		//大小改变，对Width进行初始化
		protected override void OnSizeChanged(EventArgs e)
		{
			// With no current page the splitter is hidden, and any width above collapsed is
			// remembered for MinState.
			base.OnSizeChanged (e);
		    if(this.m_currentIndex==-1&&FloatSplit!=null)
				this.FloatSplit.Visible=false;

			if(this.Width > this.PREFER_MIN_WIDTH)
				m_widthOfShow = this.Width;
		}

        //重写OnPaint，进行绘制
        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws each tab: an optional 16x16 icon at (x+2, y+2), the text vertically in a
            // 16-wide rectangle of measured height, and a 19-wide border over the whole tab. Any
            // change here needs the same change in HitTest.
            base.OnPaint (e);

            int x = (m_tabDirection == DockStyle.Right)? this.Width - 20 : 0;
            int height = 0;
            int prevHeight = 0;
            
            Size sz = Size.Empty;
            Graphics g = e.Graphics;
            Rectangle rc = Rectangle.Empty;

            for(int i = 0; i < m_pages.Count; ++i)
            {
                if(m_pages[i] is FloatHostPanel)
                {
                    prevHeight = height;
                    FloatHostPanel phostpanel = m_pages[i] as FloatHostPanel;
                    if(phostpanel.Icon != null)
                    {
                        rc = new Rectangle(x + 2, height + 2, 16, 16);
                        g.DrawImage(phostpanel.Icon, rc);
                        height += 26;
                    }
                    if(phostpanel.Text.Trim() != "")
                    {
                        sz = g.MeasureString(phostpanel.Text + "1", this.Font, this.PREFER_MIN_WIDTH).ToSize();
                        using(SolidBrush b = new SolidBrush(this.ForeColor))
                        {
                            using(StringFormat sf = new StringFormat())
                            {
                                sf.Alignment = StringAlignment.Near;
                                sf.LineAlignment = StringAlignment.Center;
                                sf.Trimming = StringTrimming.EllipsisCharacter;
                                sf.FormatFlags = StringFormatFlags.DirectionVertical;
                                rc = new Rectangle(x, height, 16, sz.Height);
                                g.DrawString(phostpanel.Text, this.Font, b, rc, sf);
                            }
                        }
                        
                        height += sz.Height;
                        // Padding to PREFER_CMDBAR_HEIGHT applies only to tabs with text; an
                        // icon-only tab stays 26 high.
                        if(height - prevHeight < PREFER_CMDBAR_HEIGHT)
                            height += (PREFER_CMDBAR_HEIGHT - (height - prevHeight));
                    }
                    using(Pen p = new Pen(SystemColors.ControlDark, 1f))
                    {
                        g.DrawRectangle(p, x, prevHeight, 19, height - prevHeight);
					}		
                    height += 10;
                }

            }
        }
        // 屏蔽定时器事件信息，对某些Class可能有用。
        protected override void WndProc(ref Message m)
        {
            // These three messages return before reaching base.WndProc, so this control never
            // processes them.
            switch(m.Msg)
            {
                case 0x02A1: // WM_MOUSEHOVER
                    return;
                case 0x0113: // WM_TIMER
                    return;
                case 0x02A3: // WM_MOUSELEAVE
                    return;
            }
            base.WndProc (ref m);
        }
		#endregion
		
		#region public function
        /// <summary>
        /// Selects a page from code. Nothing happens if fp is not registered, or if it is already
        /// current and Normal. A Float page slides out at once after the current page starts
        /// hiding; any other page is shown without animation.
        /// </summary>
        public void Select(FloatHostPanel fp)
        {
            for(int i = 0; i < m_pages.Count; ++i)
            {
                if(m_pages[i] == fp)
                {
                    if(i == m_currentIndex && fp.PageSizeState == SizeState.Normal)
						break;
                    else
                    {
                        if(fp.PageFloatState == FloatState.Float)
                        {
                            this.m_delayTime = 1;
                            timer1.Enabled = false;
                            timer2.Enabled = false;
                            this.HideHostPanelAnimate();
                            this.m_currentIndex = i;
                            this.ShowHostPanelAnimate();
                        }
                        else
                            this.ShowHostPanel(fp);
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Starts the slide-in of the current page with a 300 ms first tick. It does nothing if a
        /// hide is already running or the page is not Float. m_currentIndex is left unchanged.
        /// </summary>
        public void HideHostPanelAnimate()
        {
            if(m_currentIndex != -1 && !timer2.Enabled)
            {
				FloatHostPanel fp = (FloatHostPanel)m_pages[m_currentIndex];
				if(fp.PageFloatState == FloatState.Float)
				{
					this.m_hideIndex = m_currentIndex;
					this.timer2.Interval = 300;
					this.timer2.Start();
				}
            }
        }
        /// <summary>
        /// Prepares the current page and starts timer1 after m_delayTime; it does nothing while a
        /// show is already running. The page and animate panel are hidden and the panel emptied, so
        /// timer1's first tick runs its setup branch.
        /// </summary>
        public void ShowHostPanelAnimate()
        {
			if(m_currentIndex != -1 && !timer1.Enabled)
			{
					FloatHostPanel fp = (FloatHostPanel)m_pages[m_currentIndex];
				    fp.SizeSplitter=this.FloatSplit;
					fp.Visible = false;
					mAnimatePanel.Controls.Clear();
					mAnimatePanel.Visible = false;
					// The splitter stays visible only if some other page is still visible and
					// open.
					if(this.GetExistOtherVisiblePanel(m_currentIndex) == -1)
						FloatSplit.Visible = false;
					else
						FloatSplit.Visible = true;
					timer1.Interval = m_delayTime;
					timer1.Start();
			}
        }
        /// <summary>
        /// Removes fp without animation and marks it Min. FixPanel stays visible only while it
        /// still holds controls. The current page becomes another open page or -1, and the splitter
        /// follows.
        /// </summary>
        public void HideHostPanel(FloatHostPanel fp)
        {
            fp.Parent = null;
            fp.Visible = false;
            fp.PageSizeState = SizeState.Min;
            this.mAnimatePanel.Visible = false;
            // 保证如果FixPanel当前不含控件，则隐藏自身
            this.mFixPanel.Visible = this.mFixPanel.Controls.Count > 0;
            this.m_currentIndex = GetExistOtherVisiblePanel(this.m_pages.IndexOf(fp));
            this.FloatSplit.Visible = m_currentIndex == -1 ? false:true;
        }
        /// <summary>
        /// Shows fp without animation after collapsing the other pages. Float pages go into the
        /// animate panel at NomalSize; AutoHidden pages fill FixPanel sized to NomalSize. Pages in
        /// other states only have their hosted controls shown and become current.
        /// </summary>
        public void ShowHostPanel(FloatHostPanel fp)
        {
            this.ResetVisible(fp);
            if(fp.SizeSplitter==null)
				fp.SizeSplitter=this.FloatSplit;
            switch(fp.PageFloatState)
            {
				
                case FloatState.Float:
                    // FixPanel stays visible only if it holds controls and is not the panel fp is
                    // leaving.
                    this.mFixPanel.Visible = (this.mFixPanel.Controls.Count > 0) && 
                        (!this.mFixPanel.Equals(fp.Parent));
                    this.mAnimatePanel.Visible = false;
                    this.mAnimatePanel.Controls.Clear();
                    this.mAnimatePanel.Parent = this.Parent;
                    this.mAnimatePanel.Dock = this.Dock;
                    // For Left tabs the animate panel is offset by the page width; Dock is then
                    // copied as in timer1_Tick.
                    this.mAnimatePanel.Left = this.Left + ((this.m_tabDirection == DockStyle.Left)? fp.Width : 0);
                    this.mAnimatePanel.Size = fp.NomalSize;
                    this.mAnimatePanel.BringToFront();
                    // The page is hidden while it changes parent and shown once it is placed.
                    fp.Visible = false;
                    fp.Left = 0;
                    fp.Parent = this.mAnimatePanel;
                    fp.Dock = DockStyle.None;
                    fp.PageSizeState = SizeState.Normal;
                    fp.BringToFront();
                    fp.Visible = true;
                    this.mAnimatePanel.Visible = true;
                    break;
                case FloatState.AutoHidden:
                    this.mAnimatePanel.Visible = false;
                    this.mFixPanel.Left = fp.Left;
                    this.mFixPanel.Size = fp.NomalSize;
                    this.mFixPanel.Visible = true;
                    fp.Location = new Point(0, 0);
                    fp.Parent = this.mFixPanel;
                    fp.Dock = DockStyle.Fill;
                    fp.PageSizeState = SizeState.Normal;
                    fp.BringToFront();
                    fp.Visible = true;
                    break;
            }
            if(fp.HostedHeaderControl != null)
                fp.HostedHeaderControl.Visible = true; 
            if(fp.HostedControl != null)
                fp.HostedControl.Visible = true;

            // IndexOf gives -1 for an unregistered page, which leaves no current page.
            this.m_currentIndex = this.m_pages.IndexOf(fp);
            this.Width = PREFER_MIN_WIDTH;
        }

        /// <summary>
        /// Pins fp into FixPanel docked with Fill at NomalSize. Its hosted controls are hidden
        /// during the move and shown again at the end.
        /// </summary>
        public void FixHostPanel(FloatHostPanel fp)
        {
            this.mAnimatePanel.Visible = false;
            if(fp.HostedHeaderControl != null)
                fp.HostedHeaderControl.Visible = false; 
            if(fp.HostedControl != null)
                fp.HostedControl.Visible = false;
            if(fp.Parent != this.mFixPanel)
                fp.Parent = this.mFixPanel;
            this.Width = PREFER_MIN_WIDTH;
            this.mFixPanel.Left = fp.Left;
            this.mFixPanel.Size = fp.NomalSize;
            fp.Parent = this.mFixPanel;
            fp.Dock = DockStyle.Fill;
            fp.PageSizeState = SizeState.Normal;
            fp.BringToFront();
            fp.Visible = true;
            this.mFixPanel.Visible = true;
			if(fp.HostedHeaderControl != null)
				fp.HostedHeaderControl.Visible = true; 
			if(fp.HostedControl != null)
				fp.HostedControl.Visible = true;
		}
		/// <summary>
		/// Shows the page again according to its FloatState, then raises FloatSelectChanged.
		/// </summary>
		public void UnFixHostPanel(FloatHostPanel fp)
		{
			this.ShowHostPanel(fp);
			this.OnFloatSelectChanged();
		}

		public void MaxHostPanel(FloatHostPanel fp)
		{
			// Only the height changes, to the strip's height.
			fp.Height = this.Height;
		}
		public void MinHostPanel(FloatHostPanel fp)
		{
			this.HideHostPanel(fp);
		}
		public void NormalHostPanel(FloatHostPanel fp)
		{
            this.FixHostPanel(fp);
        }
        /// <summary>
        /// Always sets HostManager; a page already in the list is not added a second time.
        /// </summary>
        public void AddFloatPanel(FloatHostPanel fp)
        {
            fp.HostManager = this;
            if(!m_pages.Contains(fp))
                m_pages.Add(fp);
        }
        public void RemoveFloatPanel(FloatHostPanel fp)
        {
            fp.HostManager = null;
            // A page that is not in the list leaves the list unchanged; HostManager is cleared
            // either way.
            m_pages.Remove(fp);
        }

        /// <summary>
        /// Walks from the control owning handle up its parent chain. Returns true when any control
        /// on the way is this strip, the splitter or a registered page; a handle with no control
        /// gives false.
        /// </summary>
        public bool IsFamilyControl(IntPtr handle)
        {
            Control ctl = Control.FromHandle(handle);
            while(ctl != null)
            {
                if(this.Equals(ctl) || this.mFloatSplit.Equals(ctl) || this.m_pages.Contains(ctl))
                    return true;
				ctl = ctl.Parent;
			}
			return false;
		}

		#endregion

    }
}
