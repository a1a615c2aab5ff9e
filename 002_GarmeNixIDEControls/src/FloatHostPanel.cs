/*
 * Dockable tool panel that wraps a hosted control under a caption bar carrying an auto-hide (fix)
 * button and a close button. The constructor builds the caption, an optional top frame line and
 * the buttons, and all panels share one static caption image list. Size is driven by
 * PageSizeState: while the state is Normal, every resize is saved as the normal size so it can be
 * restored later. The buttons report to an optional FloatPanelManager through UnFixHostPanel,
 * FixHostPanel and HideHostPanel. Docking order is rebuilt with BringToFront calls so that the
 * hosted control, docked to Fill, takes whatever space the top-docked caption, header and frame
 * line leave.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EVDEFEN.BaseControl;

namespace GarmeNix.IDE.Controls
{
    /// <summary>
    /// Summary description for FloatHostPanel.
    /// </summary>
    public class FloatHostPanel : Panel
    {
        #region ----- 构造/析构函数 -----
        public FloatHostPanel()
            : base()
        {
            // Lets the panel itself take focus.
            SetStyle(ControlStyles.Selectable, true);
            InitializeComponent();
            // A 2-pixel strip docked to the top, hidden until DrawHostedFrame is turned on; its
            // Paint handler draws the two-tone line.
            m_topFrameLine = new Label();
            m_topFrameLine.Text = "";
            m_topFrameLine.BackColor = SystemColors.ControlDark;
            m_topFrameLine.Size = new Size(Width, 2);
            m_topFrameLine.Visible = false;
            m_topFrameLine.Dock = DockStyle.Top;
            m_topFrameLine.Paint += new PaintEventHandler(m_topFrameLine_Paint);
            Controls.Add(m_topFrameLine);
            // Added after the frame line, so it sits behind it in z-order; WinForms docks
            // back-most controls first, which puts the caption at the very top.
            m_caption = new Label();
            m_caption.Text = "";
            m_caption.Dock = DockStyle.Top;
            m_caption.Size = new Size(Width, 18);
            m_caption.BackColor = SystemColors.Highlight;
            m_caption.ForeColor = SystemColors.ActiveCaptionText;
            m_caption.TextAlign = ContentAlignment.MiddleLeft;
            m_caption.Visible = true;
            Controls.Add(m_caption);
            // A 31-pixel container docked to the right of the caption holding both 14-pixel
            // buttons, at Left 1 and Left 16; that spans 1 to 30 and fits the width.
            Label system = new Label();
            system.Width = 31;
            system.Visible = true;
            system.BackColor = Color.Transparent;
            system.Dock = DockStyle.Right;
            m_caption.Controls.Add(system);
            // CaptionImages is static, so the bitmap is loaded by the first panel built and reused
            // by later ones while the field stays non-null; the load is passed a 12 by 11 size and
            // a point of (0,0).
            if (CaptionImages == null)
            {
                CaptionImages = new ResourceRequest().LoadBitmapStrip(System.Type.GetType("GarmeNix.IDE.Controls.FloatHostPanel"),
                    "GarmeNix.IDE.Controls.Images.FloatePanelImages.bmp",
                    new System.Drawing.Size(12, 11), new Point(0, 0));
            }
            // Builds a color remap from black to the active caption text color and gives it to
            // both buttons through their ImageAttribute.
            System.Drawing.Imaging.ColorMap cmap = new System.Drawing.Imaging.ColorMap();
            cmap.OldColor = Color.Black;
            cmap.NewColor = System.Drawing.SystemColors.ActiveCaptionText;
            System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes();
            attr.SetRemapTable(new System.Drawing.Imaging.ColorMap[] { cmap }, System.Drawing.Imaging.ColorAdjustType.Bitmap);
            mFixButton = new PopButton();
            mFixButton.Size = new System.Drawing.Size(14, 14);
            mFixButton.Image = CaptionImages.Images[4];
            mFixButton.ImageAlign = ContentAlignment.MiddleCenter;
            mFixButton.Left = 1;
            // Centers the button vertically in the system container, using the container's height
            // at this moment.
            mFixButton.Top = system.Height / 2 - mFixButton.Height / 2;
            mFixButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            mFixButton.ToolTipText = "自动隐藏";
            mFixButton.BackColor = Color.Transparent;
            system.Controls.Add(mFixButton);
            mCloseButton = new PopButton();
            mCloseButton.Size = new System.Drawing.Size(14, 14);
            mCloseButton.Image = CaptionImages.Images[0];
            mCloseButton.ImageAlign = ContentAlignment.MiddleCenter;
            mCloseButton.Left = 16;
            mCloseButton.Top = system.Height / 2 - mFixButton.Height / 2;
            mCloseButton.ToolTipText = "关闭";
            mCloseButton.Text = "";
            mCloseButton.BackColor = Color.Transparent;
            system.Controls.Add(mCloseButton);
            mFixButton.ImageAttribute = attr;
            mCloseButton.ImageAttribute = attr;
            mFixButton.Click += new EventHandler(mFixButton_Click);
            mCloseButton.Click += new EventHandler(mCloseButton_Click);
            // Field initializers have already set the state to Normal, so this records the 368 by
            // 328 size set in InitializeComponent as the normal size.
            if (m_pageSizeState == SizeState.Normal)
            {
                m_normalSize = Size;
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion ----- 构造/析构函数 -----

        #region ----- 类成员属性 -----
        public FloatPanelManager HostManager
        {
            get
            {
                return mHostManager;
            }
            set
            {
                mHostManager = value;
            }
        }
        ///<summary>获取/设置显示序号</summary>
        public int ShowIndex
        {
            get
            {
                return m_showIndex;
            }
            set
            {
                m_showIndex = value;
            }
        }
        ///<summary>边条序号</summary>
        public int Index
        {
            get
            {
                return m_index;
            }
            set
            {
                m_index = value;
            }
        }
        ///<summary>是否画边框</summary>
        public bool DrawHostedFrame
        {
            get
            {
                return m_drawHostedFrame;
            }
            set
            {
                m_drawHostedFrame = value;
                // A 1-pixel padding on the left, right and bottom leaves the room OnPaint uses to
                // draw a frame around the hosted control; the top edge comes from the frame line
                // instead.
                if (value)
                {
                    DockPadding.Left = 1;
                    DockPadding.Right = 1;
                    DockPadding.Bottom = 1;
                    m_topFrameLine.Visible = true;
                }
                else
                {
                    DockPadding.Left = 0;
                    DockPadding.Right = 0;
                    DockPadding.Bottom = 0;
                    m_topFrameLine.Visible = false;
                }
            }
        }
        ///<summary>是否显示固定按钮</summary>
        public bool FixButtonVisible
        {
            get
            {
                return mFixButton.Visible;
            }
            set
            {
                mFixButton.Visible = value;
            }
        }
        ///<summary>显示图标</summary>
        public Image Icon
        {
            get
            {
                return m_icon;
            }
            set
            {
                m_icon = value;
            }
        }
        ///<summary>正常模式下的尺寸</summary>
        public System.Drawing.Size NomalSize
        {
            get
            {
                return m_normalSize;
            }
            set
            {
                m_normalSize = value;
            }
        }
        ///<summary>工具栏尺寸及状态</summary>
        public SizeState PageSizeState
        {
            get
            {
                return m_pageSizeState;
            }
            set
            {
                m_pageSizeState = value;
                // The state field is set before Size changes, so OnSizeChanged does not save the
                // Min size of 0 by 0 as the normal size.
                switch (value)
                {
                    case SizeState.Min:
                        {
                            Size = new Size(0, 0);
                            if (mSplitter != null)
                            {
                                mSplitter.Visible = false;
                            }
                            break;
                        }
                    case SizeState.Normal:
                        {
                            // Missing dimensions fall back to 200; for example, a saved normal
                            // size of 0 by 150 restores to 200 by 150.
                            if (m_normalSize.Width == 0)
                            {
                                m_normalSize.Width = 200;
                            }
                            if (m_normalSize.Height == 0)
                            {
                                m_normalSize.Height = 200;
                            }
                            Size = m_normalSize;
                            if (mSplitter != null)
                            {
                                mSplitter.Visible = true;
                            }
                            break;
                        }
                    case SizeState.Max:
                        {
                            // Max applies the saved normal size without the 200-pixel fallback, so
                            // an empty saved size gives a 0 by 0 panel.
                            Size = m_normalSize;
                            if (mSplitter != null)
                            {
                                mSplitter.Visible = true;
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }
        ///<summary>工具栏停靠状态</summary>
        public FloatState PageFloatState
        {
            get
            {
                return m_pageFloatState;
            }
            set
            {
                // This only changes the fix button image and does not notify HostManager; the
                // button's click handler is the path that calls the manager.
                m_pageFloatState = value;
                switch (value)
                {
                    case FloatState.UnFloating:
                        {
                            mFixButton.Image = CaptionImages.Images[3];
                            break;
                        }
                    case FloatState.Floating:
                        {
                            mFixButton.Image = CaptionImages.Images[4];
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }
        /// <summary>获取标题栏区域矩形</summary>
        public Rectangle CaptionRectangle
        {
            get
            {
                // DisplayRectangle is in the caption label's own coordinates, not the panel's.
                return m_caption.DisplayRectangle;
            }
        }
        ///<summary>获取/设置尺寸可调边</summary>
        public Splitter SizeSplitter
        {
            get
            {
                return mSplitter;
            }
            set
            {
                mSplitter = value;
            }
        }
        ///<summary>获取或设置宿主控件</summary>
        public System.Windows.Forms.Control HostedControl
        {
            get
            {
                return mHostedControl;
            }
            set
            {
                mHostedControl = value;
                if (value != null)
                {
                    // The control is moved into this panel; the Fill docking and BringToFront are
                    // skipped in the designer.
                    mHostedControl.Parent = this;
                    if (!DesignMode)
                    {
                        mHostedControl.Dock = DockStyle.Fill;
                        mHostedControl.BringToFront();
                    }
                }
            }
        }
        ///<summary>获取或设置标题栏控件</summary>
        public System.Windows.Forms.Control HostedHeaderControl
        {
            get
            {
                return mHostedHeaderControl;
            }
            set
            {
                // Unlike HostedControl, this setter does not reparent the control, so the caller
                // has to put it inside the panel.
                mHostedHeaderControl = value;
                if (!DesignMode)
                {
                    if (value != null)
                    {
                        mHostedHeaderControl.Dock = DockStyle.Top;
                        mHostedHeaderControl.BringToFront();
                        if (mHostedControl != null)
                        {
                            // The hosted control is brought to the front again so that, as the
                            // front-most control, it is docked last and its Fill takes only the
                            // space left below the header.
                            mHostedControl.BringToFront();
                        }
                    }
                }
            }
        }
        #endregion ----- 类成员属性 -----

        #region ----- 覆盖方法 -----
        ///<summary>设置标题栏文本</summary>
        [DefaultValue(""), CategoryAttribute("属性"), BrowsableAttribute(true), DescriptionAttribute("设置标题栏文本")]
        public override string Text
        {
            get
            {
                return m_caption.Text;
            }
            set
            {
                // Caption text is stored only in the caption label; the base Text is not used.
                m_caption.Text = value;
            }
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Each time the panel becomes visible after its handle exists, the dock order is
            // rebuilt from back to front: caption, header, frame line, then the Fill control.
            if (Created && Visible)
            {
                m_caption.Invalidate(true);
                m_caption.Dock = DockStyle.Top;
                if (mHostedHeaderControl != null)
                {
                    mHostedHeaderControl.Dock = DockStyle.Top;
                    mHostedHeaderControl.BringToFront();
                }
                if (m_drawHostedFrame)
                {
                    m_topFrameLine.Dock = DockStyle.Top;
                    m_topFrameLine.BringToFront();
                    m_topFrameLine.Visible = true;
                }
                if (mHostedControl != null)
                {
                    mHostedControl.Dock = DockStyle.Fill;
                    mHostedControl.BringToFront();
                }               
            }
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Only sizes reached in the Normal state are remembered, so Min and Max sizes never
            // overwrite the size that Normal restores.
            if (m_pageSizeState == SizeState.Normal)
            {
                m_normalSize = Size;
            }
        }
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // When the panel is removed from its parent it collapses to Min and hides, which also
            // hides the splitter.
            if (Parent == null)
            {
                PageSizeState = SizeState.Min;
                Visible = false;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics gp = e.Graphics;
            // With DrawHostedFrame on, the caption color is continued down both sides of the
            // caption. For example, a caption at X = 1 with width 100 gives vertical lines at x =
            // 0 and x = 101; each line runs from the caption's Y down to a y value equal to the
            // caption's height.
            if (m_drawHostedFrame)
            {
                using (Pen redPen = new Pen(m_caption.BackColor, 1))
                {
                    // 在标题栏两侧画竖线
                    Rectangle rcCaption = new Rectangle(m_caption.Location, m_caption.Size);
                    rcCaption.X -= 1;
                    rcCaption.Width += 1;
                    gp.DrawLine(redPen, rcCaption.X, rcCaption.Y, rcCaption.X, rcCaption.Height);
                    gp.DrawLine(redPen, rcCaption.Right, rcCaption.Y, rcCaption.Right, rcCaption.Height);
                    if (mHostedControl != null)
                    {
                        redPen.Color = SystemColors.ControlDark;
                        // Grows the hosted control's bounds by one pixel up and to the left;
                        // DrawRectangle adds one more pixel on the right and bottom, so the border
                        // lies in the 1-pixel padding just outside the control.
                        rcCaption = new Rectangle(mHostedControl.Location.X - 1, mHostedControl.Location.Y - 1,
                            mHostedControl.Width + 1, mHostedControl.Height + 1);
                        gp.DrawRectangle(redPen, rcCaption);
                    }
                }
            }
        }
        /// <summary>
        /// This hides Control.BringToFront instead of overriding it, so the splitter follows only
        /// when the call is made through a FloatHostPanel reference.
        /// </summary>
        public new void BringToFront()
        {
            base.BringToFront();
            if (mSplitter != null)
            {
                // Keeps the splitter in front of the panel in z-order.
                mSplitter.BringToFront();
            }
        }
        #endregion ----- 覆盖方法 -----

        #region ----- Component Designer generated code -----
        private void InitializeComponent()
        {
            Name = "UserControl1";
            Size = new System.Drawing.Size(368, 328);
        }
        #endregion ----- Component Designer generated code -----

        #region ----- 按钮事件 -----
        private void mFixButton_Click(object sender, System.EventArgs e)
        {
            // Without a manager the button does nothing and the float state stays unchanged.
            if (mHostManager != null)
            {
                switch (m_pageFloatState)
                {
                    case FloatState.UnFloating:
                        { //浮动
                            mFixButton.Image = CaptionImages.Images[4];
                            // The field is set directly rather than through PageFloatState, and
                            // the image is set here by hand, before the manager is told about the
                            // change.
                            m_pageFloatState = FloatState.Floating;
                            mHostManager.UnFixHostPanel(this);
                            break;
                        }
                    case FloatState.Floating:
                        { //不浮动
                            mFixButton.Image = CaptionImages.Images[3];
                            m_pageFloatState = FloatState.UnFloating;
                            mHostManager.FixHostPanel(this);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }
        private void mCloseButton_Click(object sender, System.EventArgs e)
        {
            // Same effect as setting PageSizeState to Min, with the state set before Size so
            // OnSizeChanged keeps the previous normal size, followed by a hide request to the
            // manager.
            m_pageSizeState = SizeState.Min;
            Size = new Size(0, 0);
            if (mSplitter != null)
            {
                mSplitter.Visible = false;
            }
            if (mHostManager != null)
            {
                mHostManager.HideHostPanel(this);
            }
        }
        #endregion ----- 按钮事件 -----

        #region ----- 标题线绘制 -----
        private void m_topFrameLine_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Draws a two-tone line: row 0 in the control color across the full width, then row 1
            // in the dark control color starting at x = 1.
            if (m_topFrameLine.Visible)
            {
                using (Pen aPen = new Pen(SystemColors.Control, 1))
                {
                    e.Graphics.DrawLine(aPen, 0, 0, m_topFrameLine.Width, 0);
                    aPen.Color = SystemColors.ControlDark;
                    e.Graphics.DrawLine(aPen, 1, 1, m_topFrameLine.Width, 1);
                }
            }
        }
        #endregion ----- 标题线绘制 -----

        #region ----- 类成员变量 -----
        ///<summary>顶部边框线</summary>
        private Label m_topFrameLine;
        ///<summary>标题栏</summary>
        private Label m_caption;
		///<summary>浮动面板管理器</summary>
        private FloatPanelManager mHostManager = null;
		///<summary>显示序号</summary>
		private int m_showIndex = -1;
		///<summary>边条序号</summary>
		private int m_index = -1;
		///<summary>画边框</summary>
		private bool m_drawHostedFrame = false;
		///<summary>显示图标</summary>
		private Image m_icon = null;
		///<summary>标准尺寸</summary>
		private Size m_normalSize = Size.Empty;
		///<summary>尺寸状态</summary>
        private SizeState m_pageSizeState = SizeState.Normal;
		///<summary>停靠状态</summary>
        private FloatState m_pageFloatState = FloatState.Floating;
        ///<summary>标题栏控件</summary>
        private Control mHostedHeaderControl = null;
        ///<summary>宿主控件</summary>
        private Control mHostedControl = null;
        ///<summary>固定按钮</summary>
        private PopButton mFixButton = null;
        ///<summary>尺寸可调边</summary>
        private Splitter mSplitter = null;
        ///<summary>关闭按钮</summary>
        private PopButton mCloseButton = null;
        ///<summary>标题栏位图</summary>
		public static ImageList CaptionImages = null;
        private System.ComponentModel.Container components = null;
        #endregion ----- 类成员变量 -----
    }
}
