namespace EVDEFEN.BaseControl
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// <p class="py">--DragDesigner--</p>
    /// 控件拖动调整的实现
    /// 
    /// 1.增加了组拖拽的功能
    /// 设计控件拖动功能
    /// 对绑定对象
    /// 1.外观上:重绘容器子对象，调整子对象的大小位置，,及绘图区域
    /// 2.功能上:重载容器对象的鼠标事件，鼠标位置和类型，改变容器对象大小位置及重绘操作
    /// </summary>
    public partial class DragDesigner : Control
    {
        #region Event Fields

        /// <summary>
        /// 设计结束
        /// </summary>
        public event EventHandler EndDesign;

        /// <summary>
        /// 绑定对像已改变
        /// </summary>
        public event EventHandler BindChanged;

        /// <summary>
        /// 已选择的对象群已改变
        /// </summary>
        public event EventHandler SelectRangeChanged;

        /// <summary>
        /// 拖动中
        /// </summary>
        public event MouseEventHandler Draging;

        /// <summary>
        /// 停止拖动
        /// </summary>
        public event MouseEventHandler EndDrag;

        /// <summary>
        /// 绑定项发生位置改变前
        /// </summary>
        public event MouseEventHandler BeforeLocation;

        #endregion

        #region Fields

        /// <summary>
        /// 边框矩形大小
        /// </summary>
        public const int RectSize = 6;
        
        /// <summary>
        /// Cached array copy of m_selectedControlList, built by SelectedControls on demand; every
        /// method that changes the list sets this to null so the next read rebuilds it.
        /// </summary>
        private Control[] m_selectedControls = null;

        /// <summary>
        /// 被选择的对象列表
        /// </summary>
        private ArrayList m_selectedControlList = null;

        /// <summary>
        /// 鼠标状态
        /// </summary>
        private MouseState m_mouseState = MouseState.None;

        /// <summary>
        /// 被设计的控件的可视区域
        /// </summary>
        private Rectangle m_bindControlClient = Rectangle.Empty;

        /// <summary>
        /// 被选择区域
        /// </summary>
        private Rectangle m_selectedRange = Rectangle.Empty;

        /// <summary>
        /// 控件的事件模式,需要全局统一
        /// </summary>
        private EVDEFEN.BaseControl.EventMode m_eventMode = EventMode.Default;

        /// <summary>
        /// 拖动方式
        /// </summary>
        private DragMode m_dragMode = DragMode.Single;

        /// <summary>
        /// 八个调整大小的方块
        /// </summary>
        private Rectangle[] m_sizeHandles;

        /// <summary>
        /// 拖动状态，据此判断拖动是否结束
        /// OnMouseUp和KeyPress事件时状态如果还是false则拖动结束
        /// </summary>
        public bool ComDragFlag;

        /// <summary>
        /// 开始拖动时的控件坐标,单选与拖选共用
        /// </summary>
        private Point ComStartPoint = Point.Empty;

        /// <summary>
        /// 开始拖动设计控件时的坐标
        /// </summary>
        private Point m_startPoint = Point.Empty;

        /// <summary>
        /// 结束拖动设计控件时的坐标
        /// </summary>
        private Point m_endPoint = Point.Empty;

        /// <summary>
        /// 移动状态，用于重绘对象
        /// </summary>
        private int m_moveState = 0;

        /// <summary>
        /// 选择区域大小
        /// </summary>
        private int SelDragDirect = (int)SizeDirection.None;

        /// <summary>
        /// 锁定X轴
        /// </summary>
        private bool m_holdX = false;

        /// <summary>
        /// 锁定Y轴
        /// </summary>
        private bool m_holdY = false;

        /// <summary>
        /// 绘制边框及8个方向的矩形区域,大小设置
        /// </summary>
        private bool m_sizeable = true;

        /// <summary>
        /// 取消鼠标移动时的光标
        /// </summary>
        private bool m_holdCursor = false;

        /// <summary>
        /// 取消设计，在调用unDesign后再调用paint时使用
        /// </summary>
        private bool m_cancelDesign = false;

        /// <summary>
        /// 固定高度
        /// </summary>
        private bool m_fixHeight = false;

        /// <summary>
        /// 固定宽度
        /// </summary>
        private bool m_fixWidth = false;

        /// <summary>
        /// 设计器锁定
        /// </summary>
        private bool m_holdSelection = false;

        /// <summary>
        /// 控件原本的光标
        /// </summary>
        private Cursor m_bindCursor;

        /// <summary>
        /// 选择范围启用
        /// </summary>
        private bool m_selectRangeable = false;

        /// <summary>
        /// 绑定对象
        /// </summary>
        private Control mBindControl;

        private System.ComponentModel.Container components = null;
        #endregion

        /// <summary>
        /// Single sends mouse handling to the TrackCom_* handlers, which act on the bound control
        /// through the overlay; Group sends it to the TrackRange_* handlers, which act on the
        /// selected child controls.
        /// </summary>
        enum DragMode
        {
            Single = 0,
            Group,
        }

        /// <summary>
        /// DragRange is set while a rubber band is being drawn, HoverRange while the cursor is
        /// inside the 6-pixel ring around a selected child, and HoverSingle while it is over one of
        /// the overlay's own size handles.
        /// </summary>
        enum MouseState
        {
            None = 0,
            DragRange,
            HoverRange,
            HoverSingle,
        }

        /// <summary>
        /// 构造
        /// </summary>
        public DragDesigner()
        {
            //限制背景重绘
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.DoubleBuffer,
                true);
            // Turning off Selectable keeps the overlay from taking focus when clicked, and
            // ResizeRedraw repaints the frame and handles after every size change.
            SetStyle(ControlStyles.Selectable | ControlStyles.FixedHeight, false);
            SetStyle(ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            Visible = true;
        }

        /// <summary>
        /// 启用/禁用选择范围
        /// </summary>
        public bool SelectRangeable
        {
            get { return m_selectRangeable; }
            // Enabling creates the selection list only if it does not exist yet, so an existing
            // selection survives; disabling clears it. While this is false, OnMouseDown always
            // chooses single mode.
            set
            {
                m_selectRangeable = value;
                if (value)
                {
                    if (m_selectedControlList == null)
                    {
                        m_selectedControlList = new ArrayList();
                        m_selectedControls = null;
                    }
                }
                else
                {
                    if (m_selectedControlList != null)
                    {
                        //对象集合清除
                        m_selectedControlList.Clear();
                        m_selectedControls = null;
                    }
                }
            }
        }

        /// <summary>
        /// 固定控件的高度
        /// </summary>
        public bool FixHeight
        {
            get { return m_fixHeight; }
            set { m_fixHeight = value; }
        }

        /// <summary>
        ///  固定控件的宽度
        /// </summary>
        public bool FixWidth
        {
            get { return m_fixWidth; }
            set { m_fixWidth = value; }
        }

        /// <summary>
        /// 锁定X轴
        /// </summary>
        public bool HoldX
        {
            get { return m_holdX; }
            set { m_holdX = value; }
        }

        /// <summary>
        /// 锁定Y轴
        /// </summary>
        public bool HoldY
        {
            get { return m_holdY; }
            set { m_holdY = value; }
        }

        /// <summary>
        /// 取消鼠标移动时的光标
        /// </summary>
        public bool HoldCursor
        {
            get { return m_holdCursor; }
            set { m_holdCursor = value; }
        }

        /// <summary>
        /// 设计器被激活时锁定（阻止选择控件的群选方式）
        /// </summary>
        public bool HoldSelection
        {
            get { return m_holdSelection; }
            set { m_holdSelection = value; }
        }

        /// <summary>
        /// 勾选了多个项
        /// </summary>
        public bool IsSelectedRange
        {
            // Returns false rather than failing when the list was never created, so callers can
            // test it before range selection is enabled.
            get { return m_selectedControlList != null && m_selectedControlList.Count > 0; }
        }

        /// <summary>
        /// OnMouseMove中时拖动
        /// </summary>
        public bool DragNow
        {
            get { return ComDragFlag; }
            // Setting true while the left button is down records the current mouse position, in
            // overlay coordinates, as the drag origin. The resize direction is reset to a plain
            // move unless range selection is on and the cursor is hovering a selected child's
            // ring, where the direction chosen during hover is kept.
            set
            {
                ComDragFlag = value;
                if (value && Control.MouseButtons == MouseButtons.Left)
                {
                    if (!m_selectRangeable)
                    {
                        SelDragDirect = (int)SizeDirection.None;
                    }
                    else if (MouseState.HoverRange != m_mouseState)
                    {
                        SelDragDirect = (int)SizeDirection.None;
                    }

                    Point p = PointToClient(Control.MousePosition);
                    ComStartPoint = p;
                }
            }
        }

        /// <summary>
        /// 绘制边框及8个方向的矩形区域
        /// </summary>
        public bool Sizeable
        {
            get { return m_sizeable; }
            set { m_sizeable = value; }
        }

        /// <summary>
        /// 拖拽结束点
        /// </summary>
        public Point EndPoint
        {
            get { return m_endPoint; }
            set { m_endPoint = value; }
        }

        /// <summary>
        /// 拖拽开始点
        /// </summary>
        public Point StartPoint
        {
            get { return m_startPoint; }
            set { m_startPoint = value; }
        }

        /// <summary>
        /// 获取或设置设计器的事件模式
        /// </summary>
        public EVDEFEN.BaseControl.EventMode EventMode
        {
            get { return m_eventMode; }
            set { m_eventMode = value; }
        }

        /// <summary>
        /// 获取选择的矩形范围
        /// </summary>
        public Rectangle SelectedRange
        {
            get
            {
                // Normalizes the two corners in whichever order the drag produced them: StartPoint
                // (50,40) and EndPoint (20,70) give X=20, Y=40, Width=30, Height=30.
                int X = (StartPoint.X < EndPoint.X) ? StartPoint.X : EndPoint.X;
                int Y = (StartPoint.Y < EndPoint.Y) ? StartPoint.Y : EndPoint.Y;
                int Width = Math.Abs(StartPoint.X - EndPoint.X);
                int Height = Math.Abs(StartPoint.Y - EndPoint.Y);

                return new Rectangle(X, Y, Width, Height);
            }
        }

        /// <summary>
        /// 获取选择矩形的哪个方向被拖动
        /// </summary>
        public SizeDirection SizeDirection
        {
            get { return (SizeDirection)SelDragDirect; }
        }

        /// <summary>
        /// 获取选择的范围内控件集合
        /// </summary>
        public Control[] SelectedControls
        {
            get
            {
                // Needs the selection list to exist; the array is copied only when a mutation has
                // cleared the cache, so repeated reads during a drag return the same array.
                if (m_selectedControls == null)
                {
                    m_selectedControls = new Control[m_selectedControlList.Count];
                    m_selectedControlList.CopyTo(m_selectedControls, 0);
                }
                return m_selectedControls;
            }
        }

        /// <summary>
        /// 获取目标绑定控件
        /// </summary>
        public Control BindControl
        {
            get { return mBindControl; }
        }
        
        /// <summary>
        /// 获取或设置容器的绘图区域
        /// </summary>
        public Rectangle DragControlClient
        {
            // Rectangle.Empty is ignored. Otherwise the overlay is placed 6 pixels outside the
            // given area, so (100,50,200,80) gives Left 94, Top 44, Width 212, Height 92; the size
            // change then runs OnSizeChanged, which resizes any bound control to match.
            set
            {
                if (value != Rectangle.Empty)
                {
                    m_bindControlClient = value;

                    Left = value.Left - RectSize;
                    Top = value.Top - RectSize;
                    Width = value.Width + RectSize * 2;
                    Height = value.Height + RectSize * 2;
                }
            }
        }

        #region Public Method

        /// <summary>
        /// 组织设计,而且设计器是群
        /// </summary>
        /// <param name="ctrl">被绑定或开始设计的控件</param>
        public void Design(Control ctrl)
        {
            //不能绑定自身,被设计的控件不允许时,本设计器的父对像，以及绑定对象重复
            if (ctrl.Equals(this) || ctrl.Parent.Equals(this) || ctrl.Equals(mBindControl)) return;
            // Refuses the overlay itself, a child of the overlay and the control already bound;
            // OnBindControl unbinds any previous control first.
            OnBindControl(ctrl);
        }

        /// <summary>
        /// 组织设计,而且设计器是群
        /// </summary>
        /// <param name="ctrl">被绑定或开始设计的控件</param>
        public void Design(Control ctrl, bool bindControlStyle)
        {
            //不能绑定自身,被设计的控件不允许时,本设计器的父对像，以及绑定对象重复
            if (ctrl.Equals(this) || ctrl.Parent.Equals(this) || ctrl.Equals(mBindControl)) return;
            OnBindControl(ctrl);
            // Runs after binding because it reads the FixedWidth and FixedHeight styles from the
            // newly bound control.
            BindControlStyle();
        }

        /// <summary>
        /// 解除设计
        /// </summary>
        public void UnDesign()
        {
            // Does nothing when no control is bound. The handler removals use the same methods
            // that were added, so they detach them, and removing the mouse handlers is harmless
            // when a non-default event mode never added them.
            if (mBindControl != null)
            {
                //有己选择的项的时候清除
                if (m_selectedControlList != null)
                {
                    // The selection frames are drawn straight onto the bound control, so it is
                    // invalidated to repaint them away.
                    m_selectedControls = null;
                    m_selectedControlList.Clear();
                    mBindControl.Invalidate();
                }

                ComDragFlag = false;
                Visible = false;
                mBindControl.KeyPress -= new KeyPressEventHandler(TrackCom_KeyPress);
                mBindControl.MouseUp -= new MouseEventHandler(TrackCom_MouseUp);
                mBindControl.MouseMove -= new MouseEventHandler(TrackCom_MouseMove);
                mBindControl.MouseDown -= new MouseEventHandler(TrackCom_MouseDown);
                mBindControl.DockChanged -= new EventHandler(TrackCom_DockChanged);
                // Restores the cursor saved at bind time, which OnCursorChanged has been
                // overwriting while the control was bound.
                mBindControl.Cursor = m_bindCursor;
                Parent = null;
                Dock = DockStyle.None;
                // Makes OnPaint draw the handles in transparent colours if the overlay paints
                // again after being unbound.
                m_cancelDesign = true;

                ///当解绑的时候需要Disgroup
                if (mBindControl is IDragGroupContainer)
                {
                    ((IDragGroupContainer)mBindControl).DisGroup();
                }

                // EndDesign is raised before mBindControl is cleared, so handlers can still read
                // BindControl.
                if (EndDesign != null)
                {
                    EndDesign(this, new EventArgs());
                }
                mBindControl = null;
            }
        }

        /// <summary>
        /// 更新拖拽控件的大小
        /// </summary>
        public void UpdateSize()
        {
            // Refits the overlay around the bound control's current bounds, the reverse of
            // UpdatePosition; the key press and dock change handlers use it.
            if (mBindControl != null)
            {
                //重新设计位置
                SetThisSize(mBindControl);
            }
        }

        /// <summary>
        /// 设置设计器位置
        /// </summary>
        public void UpdatePosition()
        {
            // Moves the bound control to the overlay's location plus 6: an overlay at (94,44) puts
            // the control at (100,50). The control is hidden while its location changes, and any
            // exception from moving or reparenting is swallowed, leaving the control where it was.
            if (BindControl != null)
            {
                try
                {
                    int x = Left + RectSize;
                    int y = Top + RectSize;

                    if (x != mBindControl.Left || y != mBindControl.Top)
                    {
                        mBindControl.Visible = false;
                        mBindControl.Location = new Point(x, y);
                        mBindControl.Visible = true;
                    }

                    // Keeps the bound control in the same container as the overlay whenever the
                    // overlay has a parent.
                    if (mBindControl.Parent != Parent && Parent != null)
                    {
                        mBindControl.Parent = Parent;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 设置绑定控件的拖动属性
        /// </summary>
        public void BindControlStyle()
        {
            // GetStyle is protected on Control, so it is reached through reflection with NonPublic
            // and Instance to read another control's styles. If the call fails, the exception is
            // caught and FixWidth and FixHeight keep their earlier values.
            MethodInfo mi = typeof(Control).GetMethod("GetStyle", BindingFlags.NonPublic | BindingFlags.Instance);

            try
            {
                FixWidth = (bool)mi.Invoke(mBindControl, new object[] { ControlStyles.FixedWidth });
                FixHeight = (bool)mi.Invoke(mBindControl, new object[] { ControlStyles.FixedHeight });
            }
            catch
            {
            }
        }

        /// <summary>
        /// 清除所有被选择列表
        /// </summary>
        public void ClearSelectedControls()
        {
            // Needs the selection list to exist.
            m_selectedControlList.Clear();
            m_selectedControls = null;
        }

        /// <summary>
        /// 选择一个已类群的控件
        /// </summary>
        /// <param name="ctrl"></param>
        public void Select(Control ctrl)
        {
            // The cache is cleared before the list changes. The bound control itself is never
            // added and a control already in the list is not added twice.
            m_selectedControls = null;
            if (m_selectedControlList == null)
            {
                m_selectedControlList = new ArrayList();
            }

            //不能选择绑定对象自身
            if (!ctrl.Equals(mBindControl))
            {
                if (!m_selectedControlList.Contains(ctrl))
                {
                    m_selectedControlList.Add(ctrl);
                }
            }
        }

        /// <summary>
        /// 选择一组已类群的控件
        /// </summary>
        /// <param name="ctrls"></param>
        public void Select(Control[] ctrls)
        {
            // Unlike the single-control overload, this one does not skip the bound control; it
            // only skips duplicates.
            m_selectedControls = null;
            if (m_selectedControlList == null)
            {
                m_selectedControlList = new ArrayList();
            }

            for (int i = 0; i < ctrls.Length; i++)
            {
                if (!m_selectedControlList.Contains(ctrls[i]))
                {
                    m_selectedControlList.Add(ctrls[i]);
                }
            }
        }

        /// <summary>
        /// 移除已群组的控件
        /// </summary>
        /// <param name="ctrl"></param>
        public void RemoveSelect(Control ctrl)
        {
            // Needs the list to exist; removing a control that is not in the list leaves the list
            // unchanged.
            m_selectedControls = null;
            m_selectedControlList.Remove(ctrl);
        }

        /// <summary>
        /// 将容器移动指定的位置偏移量
        /// </summary>
        /// <param name="x">x偏移量</param>
        /// <param name="y">y偏移量</param>
        public void Offset(int x, int y)
        {
            // With a selection, each undocked selected child moves by (x, y), HoldX and HoldY are
            // not checked, and the bound control is invalidated so the frames repaint. Without
            // one, the overlay moves on the axes that are not held and UpdatePosition drags the
            // control along: Offset(3, 0) takes the overlay from Left 94 to 97 and the control
            // from 100 to 103.
            if (IsSelectedRange)
            {
                Control[] ctrls = SelectedControls;
                for (int i = 0; i < ctrls.Length; i++)
                {
                    if (ctrls[i].Dock == DockStyle.None)
                    {
                        if (x != 0)
                        {
                            ctrls[i].Left += x;
                        }
                        if (y != 0)
                        {
                            ctrls[i].Top += y;
                        }
                    }
                }
                mBindControl.Invalidate();
            }
            else
            {
                if (mBindControl != null && mBindControl.Dock == DockStyle.None)
                {
                    if (x != 0 && !m_holdX)
                    {
                        this.Left += x;
                    }
                    if (y != 0 && !m_holdY)
                    {
                        this.Top += y;
                    }
                    UpdatePosition();
                }
            }
        }

        /// <summary>
        /// 更改容器对象的大小
        /// </summary>
        /// <param name="width">宽度偏移量</param>
        /// <param name="height">高度偏移量</param>
        public void UpdateSize(int width, int height)
        {
            // Both arguments are deltas. Children docked Left can still grow in width and children
            // docked Top in height; FixWidth and FixHeight apply only to the single bound control,
            // whose new size comes from resizing the overlay and running OnSizeChanged.
            if (IsSelectedRange)
            {
                Control[] ctrls = SelectedControls;
                for (int i = 0; i < ctrls.Length; i++)
                {
                    //宽度，布局，停靠方式
                    if (width != 0)
                    {
                        if (ctrls[i].Dock == DockStyle.None || ctrls[i].Dock == DockStyle.Left)
                        {
                            ctrls[i].Width += width;
                        }
                    }
                    //高度
                    if (height != 0)
                    {
                        if (ctrls[i].Dock == DockStyle.None || ctrls[i].Dock == DockStyle.Top)
                        {
                            ctrls[i].Height += height;
                        }
                    }
                }
                mBindControl.Invalidate();
            }
            else
            {
                if (mBindControl != null)
                {
                    //宽度，设计控件不允许改变宽度，而且布局方式为None时
                    if (width != 0 && !m_fixWidth)
                    {
                        if (mBindControl.Dock == DockStyle.None || mBindControl.Dock == DockStyle.Left)
                        {
                            this.Width += width;
                        }
                    }
                    //高度
                    if (height != 0 && !m_fixHeight)
                    {
                        if (mBindControl.Dock == DockStyle.None || mBindControl.Dock == DockStyle.Top)
                        {
                            this.Height += height;
                        }
                    }
                    UpdatePosition();
                }
            }
        }

        /// <summary>
        /// 重置集合
        /// </summary>
        public void Reset()
        {
            // Returns to the idle single-mode state with no band and no selection; needs the
            // selection list to exist.
            ComStartPoint = Point.Empty;
            m_startPoint = Point.Empty;
            m_endPoint = Point.Empty;
            m_mouseState = MouseState.None;
            m_dragMode = DragMode.Single;
            m_selectedControlList.Clear();
            m_selectedControls = null;
        }

        /// <summary>
        /// 指定的控制器是否已被选择
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        public bool IsSelected(Control ctrl)
        {
            // Needs the selection list to exist.
            return m_selectedControlList.Contains(ctrl);
        }

        #endregion

        #region Override

        /// <summary>
        /// 对拖拽时的Dock等变化进行处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            // Zero sizes are skipped, which would otherwise give the bound control a negative
            // inner size. Otherwise the bound control is resized to the overlay minus the 6-pixel
            // margins, and the overlay's region is cut back to the frame ring.
            base.OnSizeChanged(e);

            if (Width > 0 && Height > 0)
            {
                SetRect();
                //重新设计Bind项大小以及大小边
                SetBindSize();
                SetBindRegion();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Before the overlay goes away, the bound control is put back into the overlay's
            // container at the overlay's position plus 6, so it stays where the frame showed it.
            if (Parent != null && mBindControl != null)
            {
                mBindControl.Parent = Parent;
                mBindControl.Top = Top + RectSize;
                mBindControl.Left = Left + RectSize;
                mBindControl = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A key pressed on the overlay goes through the same handler as a key pressed on the bound
        /// control.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            TrackCom_KeyPress(this, e);
        }

        /// <summary>
        /// Right clicks are ignored here. Single mode (0) is picked when range selection is off,
        /// when hovering a selected child's ring on one of its handles (a group resize), or when
        /// hovering one of the overlay's own handles; every other case, including the body of a
        /// child's ring and plain clicks, uses Group mode (1). The &amp;&amp; binds tighter than
        /// the ||.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            //更改拖放模式，确定使用何种方式拖放
            int mode;
            if (!m_selectRangeable)
            {
                mode = 0;
            }
            else
            {
                if (m_mouseState == MouseState.HoverRange && SelDragDirect != (int)SizeDirection.None || m_mouseState == MouseState.HoverSingle)
                {
                    mode = 0;
                }
                else
                {
                    mode = 1;
                }
            }
            SwitchMode((DragMode)mode);

            switch (m_dragMode)
            {
                case DragMode.Single: TrackCom_MouseDown(this, e); break;
                case DragMode.Group: TrackRange_MouseDown(this, e); break;
            }

            //控件改变时移动矩形区域而不会确定本容器位置,重新设定光标
            if (m_mouseState == MouseState.HoverRange)
            {
                // Pressing on a selected child's ring repaints the bound control and gives it the
                // overlay's current resize or move cursor for the length of the drag.
                mBindControl.Invalidate();
                mBindControl.Cursor = this.Cursor;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Any non-empty selection forces the group handler, whatever m_dragMode is, so a group
            // resize started in single mode still reaches TrackRange.
            switch (m_selectedControlList != null && m_selectedControlList.Count != 0 ? DragMode.Group : m_dragMode)
            {
                case DragMode.Single:
                    TrackCom_MouseMove(this, e);
                    break;
                case DragMode.Group:
                    TrackRange_MouseMove(this, e);
                    break;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                return;
            }
            // Uses the mode chosen at mouse down, so the release is handled by the same handler
            // family that started the drag.
            switch (m_dragMode)
            {
                case DragMode.Single: TrackCom_MouseUp(this, e); break;
                case DragMode.Group: TrackRange_MouseUp(this, e); break;
            }

            //拖动只是移动矩形区域而没有确定本容器位置,以及重新设置设计器
            if (m_mouseState == MouseState.HoverRange)
            {
                // TrackRange_MouseUp resets the state to None, so this is reached only through the
                // single-mode path, that is, a press that began on a selected child's resize
                // handle; the handles are redrawn at the new size and the bound control's own
                // cursor is restored.
                DrawSelectedControls();
                mBindControl.Cursor = m_bindCursor;
            }
        }

        /// <summary>
        /// Every cursor change on the overlay is copied to the bound control unless HoldCursor is
        /// set, so both show the same resize or move cursor.
        /// </summary>
        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);
            if (!HoldCursor)
            {
                //实时更新design对象的cursor
                if (mBindControl != null)
                {
                    mBindControl.Cursor = Cursor;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // While children are selected, the overlay draws their frames on the bound control
            // instead of its own frame.
            if (IsSelectedRange)
            {
                DrawSelectedControls();
                return;
            }

            Graphics g = e.Graphics;

            //绘制边线
            if (m_sizeable)
            {
                using (Pen p = new Pen(SystemColors.ControlDark, 1))
                {
                    p.DashStyle = DashStyle.Custom;
                    p.DashPattern = new float[2] { 2, 1 };
                    // Draws three dashed rectangles, each Width-6 by Height-6, offset by 0, 2 and
                    // 4 pixels; with Width 212 they span x 0–206, 2–208 and 4–210, filling the
                    // 6-pixel margin with a band of dashes.
                    for (int i = 0; i < 6; i += 2)
                    {
                        g.DrawRectangle(p, i, i, Width - 6, Height - 6);
                    }
                }
                //绘制方框
                using (Pen p = new Pen(Color.Black, 1))
                {
                    // After UnDesign the handle outline and fill are drawn transparent, so a late
                    // paint leaves no visible handles.
                    if (m_cancelDesign)
                    {
                        p.Color = Color.Transparent;
                    }
                    using (SolidBrush b = new SolidBrush(Color.White))
                    {
                        if (m_cancelDesign)
                        {
                            b.Color = Color.Transparent;
                        }
                        // The handles are drawn only when m_sizeHandles holds the eight
                        // rectangles, indexed 0 to 7; while it is null, painting stops after the
                        // frame.
                        if (m_sizeHandles == null) return;
                        for (int i = 0; i < 8; i++)
                        {
                            g.FillRectangle(b, m_sizeHandles[i]);
                            g.DrawRectangle(p, m_sizeHandles[i]);
                        }
                    }
                }
            }
            else
            {
                // A non-sizeable overlay has no handles and is instead covered with a 50% black
                // hatch over a fully transparent background.
                using (HatchBrush b = new HatchBrush(HatchStyle.Percent50, Color.Black, Color.FromArgb(0)))
                {
                    g.FillRectangle(b, DisplayRectangle);
                }
            }
        }

        /// <summary>
        /// 绑定项位置改变前
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="e"></param>
        protected virtual void OnBeforeLocation(int x, int y, MouseEventArgs e)
        {
            // The event's X and Y carry the proposed new Left and Top of the overlay, not the
            // mouse position; button, click count and wheel delta are copied from the mouse event.
            if (BeforeLocation != null) BeforeLocation(this, new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta));
        }

        /// <summary>
        /// 组拖动
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="direction"></param>
        protected virtual void TrackRange(int x, int y, SizeDirection direction)
        {
            // x and y are deltas since the last call. The switch reads SelDragDirect rather than
            // direction. Each case changes the selected children directly in the bound control's
            // coordinates.
            Control[] ctrls = SelectedControls;
            switch (SelDragDirect)
            {
                case (int)SizeDirection.None:
                    // Clearing Region makes the whole overlay rectangle take mouse input while the
                    // group moves.
                    Region = null;
                    for (int i = 0; i < ctrls.Length; i++)
                    {
                        Control ctrl = ctrls[i];
                        // Reversible frames are XOR-drawn, so drawing one again erases it.
                        // m_moveState counts the steps: steps 0 and 1 draw nothing, step 2 draws a
                        // frame at the new position, and from step 3 on the old frame is erased
                        // before the new one is drawn. TrackRange_MouseUp erases the last frame
                        // when the count is above 2.
                        if (m_moveState > 2)
                        {
                            ControlPaint.DrawReversibleFrame(ctrl.RectangleToScreen(ctrl.ClientRectangle), Color.White, FrameStyle.Thick);
                        }

                        ctrl.Left += x;
                        ctrl.Top += y;

                        if (m_moveState > 1)
                        {
                            ControlPaint.DrawReversibleFrame(ctrl.RectangleToScreen(ctrl.ClientRectangle), Color.White, FrameStyle.Thick);
                        }
                    }
                    m_moveState++;
                    // Shifting both band corners keeps SelectedRange over the group after it
                    // moves.
                    m_startPoint.Offset(x, y);
                    m_endPoint.Offset(x, y);
                    DrawSelectedControls();
                    break;
                // The left edge moves by x and the width shrinks by the same amount, so the right
                // edge stays put: Left 100, Width 50 and x=-10 give Left 90, Width 60, right edge
                // still 150. The top and height work the same way.
                case (int)SizeDirection.Left_Top://left top
                    for (int i = 0; i < ctrls.Length; i++)
                    {
                        ctrls[i].Left += x;
                        ctrls[i].Width -= x;
                        ctrls[i].Top += y;
                        ctrls[i].Height -= y;
                    }
                    break;
                case (int)SizeDirection.Top://top
                    for (int i = 0; i < ctrls.Length; i++)
                    {
                        ctrls[i].Top += y;
                        ctrls[i].Height -= y;
                    }
                    break;
                // The right edge follows x through Width while the top moves and the bottom stays
                // fixed.
                case (int)SizeDirection.Right_Top://right top
                    for (int i = 0; i < ctrls.Length; i++)
                    {
                        ctrls[i].Width += x;
                        ctrls[i].Top += y;
                        ctrls[i].Height -= y;
                    }
                    break;
                case (int)SizeDirection.Left://left
                    for (int i = 0; i < ctrls.Length; i++)
                    {
                        ctrls[i].Left += x;
                        ctrls[i].Width -= x;
                    }
                    break;
                case (int)SizeDirection.Right://right
                    for (int i = 0; i < ctrls.Length; i++)
                    {
                        ctrls[i].Width += x;
                    }
                    break;
                // The left edge moves with the right edge fixed, and the bottom follows y through
                // Height.
                case (int)SizeDirection.Left_Bottom://left bottom
                    for (int i = 0; i < ctrls.Length; i++)
                    {
                        ctrls[i].Left += x;
                        ctrls[i].Width -= x;
                        ctrls[i].Height += y;
                    }
                    break;
                case (int)SizeDirection.Bottom://bottom
                    for (int i = 0; i < ctrls.Length; i++)
                    {
                        ctrls[i].Height += y;
                    }
                    break;
                case (int)SizeDirection.Right_Bottom://right bottom
                    for (int i = 0; i < ctrls.Length; i++)
                    {
                        ctrls[i].Width += x;
                        ctrls[i].Height += y;
                    }
                    break;
            }
        }

        /// <summary>
        /// 组件被拖动过程的中间过程，被拖动了几个就检测是否符合条件后是否重绘
        /// </summary>
        /// <param name="dragPoint"></param>
        /// <param name="selectedRange"></param>
        protected virtual void SelectDragedRangeControls(Point dragPoint, Rectangle selectedRange)
        {
            //通过鼠标位置判断与Label是否有交集
            dragPoint = PointToScreen(dragPoint);
            // Both the drag point and the band are converted to screen coordinates so they can be
            // compared with each child's screen rectangle.
            selectedRange = RectangleToScreen(selectedRange);
            m_selectedControls = null;

            // Each visible child of the bound control is added when it contains the mouse or
            // intersects the band and removed otherwise, so the selection shrinks as well as grows
            // as the band changes; hidden children are neither added nor removed.
            foreach (Control ctrl in mBindControl.Controls)
            {
                if (ctrl != null && ctrl.Visible)
                {
                    Rectangle crect = ctrl.RectangleToScreen(ctrl.DisplayRectangle);
                    if (crect.Contains(dragPoint) || selectedRange.IntersectsWith(crect))
                    {
                        if (!m_selectedControlList.Contains(ctrl))
                        {
                            m_selectedControlList.Add(ctrl);
                        }
                    }
                    else
                    {
                        m_selectedControlList.Remove(ctrl);
                    }
                }
            }
        }

        /// <summary>
        /// 绘制选中的框
        /// </summary>
        protected virtual void DrawSelectedControls()
        {
            // Draws straight onto the bound control's surface through CreateGraphics, so the
            // frames are not part of its own painting and disappear whenever it repaints.
            using (Graphics g = mBindControl.CreateGraphics())
            {
                //获取Graph的状态
                GraphicsState restore = g.Save();
                try
                {
                    DrawSelectedControls(g);
                }
                finally
                {
                    //绘图内容还原
                    g.Restore(restore);
                }
            }
        }

        /// <summary>
        /// 把指定的选中块框画出来
        /// </summary>
        /// <param name="g"></param>
        protected void DrawSelectedControls(Graphics g)
        {
            // Each child's rectangle is in the bound control's client coordinates, the same space
            // as the Graphics. The loop draws three dashed rectangles at offsets -6, -4 and -2,
            // each 6 pixels larger: a child at (100,50,40,20) gets (94,44,46,26), (96,46,46,26)
            // and (98,48,46,26). GetRects(r) supplies the eight handles, indexed 0 to 7.
            if (IsSelectedRange)
            {
                ///绘制边线
                using (Pen p = new Pen(SystemColors.ControlDark, 1))
                {
                    p.DashStyle = DashStyle.Custom;
                    p.DashPattern = new float[2] { 2, 1 };
                    using (Pen black = new Pen(Color.Black, 1))
                    {
                        using (SolidBrush sb = new SolidBrush(Color.White))
                        {
                            black.DashStyle = DashStyle.Solid;
                            foreach (Control ctrl in SelectedControls)
                            {
                                Rectangle r = new Rectangle(ctrl.Location, ctrl.Size);
                                int k = r.X - 6;//与向左0扩展的位置偏移量两像素
                                int l = r.Top - 6;//与向左0扩展的位置偏移量两像素
                                while (k < r.X)
                                {
                                    g.DrawRectangle(p, k, l, r.Width + 6, r.Height + 6);
                                    k += 2;
                                    l += 2;
                                }
                                Rectangle[] rect = GetRects(r);
                                for (int i = 0; i < 8; i++)
                                {
                                    g.FillRectangle(sb, rect[i]);
                                    g.DrawRectangle(black, rect[i]);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// 范围选择已更换
        /// </summary>
        private void OnSelectRangeChanged()
        {
            // Raised once when a rubber band drag ends, after the list already holds the final
            // selection.
            if (SelectRangeChanged != null)
            {
                SelectRangeChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// 拖动结束
        /// </summary>
        /// <param name="e"></param>
        private void OnEndDrag(MouseEventArgs e)
        {
            // The sender is the bound control, not the overlay.
            if (EndDrag != null)
            {
                EndDrag(mBindControl, e);
            }
        }

        /// <summary>
        /// 绑定指定对象
        /// </summary>
        /// <param name="ctrl"></param>
        private void OnBindControl(Control ctrl)
        {
            // Unbinding first detaches the previous control, which also sets m_cancelDesign and
            // clears Parent; both are restored here before the new control is bound.
            UnDesign();
            m_cancelDesign = false;
            Visible = false;

            //设计器随着绑定对象改变所在层，父对象，大小位置
            this.Parent = ctrl.Parent;
            // Index 0 is the top of the z-order, so the overlay sits above the target and its
            // siblings.
            Parent.Controls.SetChildIndex(this, 0);

            //保存原来的光标图片
            m_bindCursor = ctrl.Cursor;

            // Runs while mBindControl is still null, so the OnSizeChanged it triggers cannot
            // resize the new target; the overlay simply takes its size from it.
            SetThisSize(ctrl);

            mBindControl = ctrl;

            //绑定鼠标及按键相应事件
            mBindControl.KeyPress += new KeyPressEventHandler(TrackCom_KeyPress);
            mBindControl.DockChanged += new EventHandler(TrackCom_DockChanged);

            // Only the default event mode hooks the target's mouse events; in other modes mouse
            // handling comes only from the overlay's own overrides, while KeyPress and DockChanged
            // are hooked either way.
            if (m_eventMode == EventMode.Default)
            {
                mBindControl.MouseUp += new MouseEventHandler(TrackCom_MouseUp);
                mBindControl.MouseMove += new MouseEventHandler(TrackCom_MouseMove);
                mBindControl.MouseDown += new MouseEventHandler(TrackCom_MouseDown);
            }

            SetRect();
            Visible = true;
            OnBindChanged();
        }

        /// <summary>
        /// 绑定控件已改变
        /// </summary>
        private void OnBindChanged()
        {
            if (BindChanged != null)
            {
                BindChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// 绘制选择的范围区域
        /// </summary>
        /// <param name="recentRange"></param>
        private void DrawSelectedRange(Rectangle recentRange)
        {
            // The rubber band is XOR-drawn: recentRange, the band from the previous move or Empty
            // on the first one, is drawn again to erase it, then the current SelectedRange is
            // drawn. Both are clipped to the client area inset by 6, so a 212 by 92 overlay keeps
            // the band inside (6,6,200,80).
            Graphics g = this.CreateGraphics();
            GraphicsState restore = g.Save();
            try
            {
                ///实现从右下角向下拉动与左上角向左拉动非对称Bug
                ///刚开始拉动时(两种情况都是一致的)是一致的从(0,0,0,0)-->(墙-6,墙-6,墙-6,墙-6)范围，下面的recentRange.Intersect(wall)
                ///作用只是让它们增大到(墙-6)的极值，而下面的这句messy := SelectedRange
                ///向右下角拉动时, messy := recentRange.
                ///向左上角拉动时，messy := SelectedRange.
                Rectangle messy = Rectangle.Empty;
                Rectangle wall = Rectangle.Empty;
                wall = this.ClientRectangle;
                wall.Inflate(-RectSize, -RectSize);
                recentRange.Intersect(wall);
                ControlPaint.DrawReversibleFrame(RectangleToScreen(recentRange), Color.White, FrameStyle.Dashed);
                recentRange = messy = SelectedRange;
                recentRange.Intersect(wall);
                ControlPaint.DrawReversibleFrame(RectangleToScreen(recentRange), Color.White, FrameStyle.Dashed);
                //绘图区域使虚线不需擦除
                GraphicsPath gp = new GraphicsPath();
                gp.AddLine(messy.X, messy.Y, messy.X, messy.Bottom);
                gp.AddLine(messy.X, messy.Y, messy.Right, messy.Y);
                gp.AddLine(messy.Right, messy.Y, messy.Right, messy.Bottom);
                gp.AddLine(messy.X, messy.Bottom, messy.Right, messy.Bottom);
                Region newRegion = new Region(gp);
                newRegion.MakeEmpty();
                newRegion.Union(Region);
                Region = newRegion;
            }
            finally
            {
                g.Restore(restore);
            }
        }

        /// <summary>
        /// 绘制选择的范围区域框
        /// </summary>
        private void DrawSelectedRangeReversibeFrame()
        {
            // Draws the last band once more at mouse up to erase it; if the mouse never moved, the
            // end point is still Empty and an empty rectangle is drawn.
            Rectangle r = m_endPoint.Equals(Point.Empty) ? Rectangle.Empty : SelectedRange;
            Rectangle wall = this.ClientRectangle;
            wall.Inflate(-RectSize, -RectSize);
            r.Intersect(wall);

            ControlPaint.DrawReversibleFrame(RectangleToScreen(r),
                Color.White, FrameStyle.Dashed);
        }

        /// <summary>
        /// 绘制被选择的范围区域内的各矩形区域
        /// </summary>
        private void DrawSelectedControlsReversibleFrame()
        {
            //绘制已选择控件的边框
            foreach (Control ctrl in SelectedControls)
            {
                // Erases the thick XOR frames left by the last step of a group move in TrackRange.
                ControlPaint.DrawReversibleFrame(ctrl.RectangleToScreen(ctrl.ClientRectangle),
                    Color.White, FrameStyle.Thick);
            }
        }

        /// <summary>
        /// 重新设计本对象（Design.Size - ctrl.Size = 12）
        /// </summary>
        private void SetBindSize()
        {
            if (mBindControl != null)
            {
                // Keeps the bound control 12 pixels smaller than the overlay in each dimension: an
                // overlay of 212 by 92 gives 200 by 80.
                mBindControl.Width = Width - RectSize * 2;
                mBindControl.Height = Height - RectSize * 2;

                Invalidate();
            }
        }

        /// <summary>
        /// 重新设置绑定对象可见区域
        /// </summary>
        private void SetBindRegion()
        {
            // The region is the full overlay minus the inner rectangle, leaving a 6-pixel ring;
            // the inner area is not part of the window, so the bound control shows through and
            // receives clicks there. For 212 by 92 the hole is (6,6,200,80).
            Region r = new Region(new Rectangle(RectSize, RectSize, Width - RectSize * 2, Height - RectSize * 2));
            Region mask = new Region(DisplayRectangle);
            mask.Exclude(r);
            Region = mask;
        }

        /// <summary>
        /// 重新设置本类对象大小
        /// </summary>
        /// <param name="ctrl"></param>
        private void SetThisSize(Control ctrl)
        {
            // The reverse of SetBindSize: a control at (100,50,200,80) gives an overlay at
            // (94,44,212,92).
            Top = ctrl.Top - RectSize;
            Left = ctrl.Left - RectSize;
            Width = ctrl.Width + RectSize * 2;
            Height = ctrl.Height + RectSize * 2;
        }

        /// <summary>
        /// 重新设置本类对象的父控件及层次
        /// </summary>
        /// <param name="ctrl"></param>
        private void SetThisParent(Control ctrl)
        {
            // Reads the control's z-order index before the overlay joins the same collection, then
            // puts the overlay at that index.
            int index = ctrl.Parent.Controls.GetChildIndex(ctrl);
            Parent = ctrl.Parent;
            Parent.Controls.SetChildIndex(this, index);
        }

        /// <summary>
        /// 根据矩形区域判断是水平还是垂直方向
        /// </summary>
        /// <param name="rects">对应8个矩形区域</param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool SetSizeDirection(Rectangle[] rects, MouseEventArgs e)
        {
            // The handle order is top-left, top, top-right, left, right, bottom-left, bottom,
            // bottom-right, and the first handle that contains the point wins. When none does, the
            // direction is left at None, the cursor is unchanged and false is returned.
            SelDragDirect = (int)SizeDirection.None;
            if (rects[0].Contains(e.X, e.Y))
            {
                SelDragDirect = (int)SizeDirection.Left_Top;
                Cursor = Cursors.SizeNWSE;
                return true;
            }
            else if (rects[1].Contains(e.X, e.Y))
            {
                SelDragDirect = (int)SizeDirection.Top;
                Cursor = Cursors.SizeNS;
                return true;
            }
            else if (rects[2].Contains(e.X, e.Y))
            {
                SelDragDirect = (int)SizeDirection.Right_Top;
                Cursor = Cursors.SizeNESW;
                return true;
            }
            else if (rects[3].Contains(e.X, e.Y))
            {
                SelDragDirect = (int)SizeDirection.Left;
                Cursor = Cursors.SizeWE;
                return true;
            }
            else if (rects[4].Contains(e.X, e.Y))
            {
                SelDragDirect = (int)SizeDirection.Right;
                Cursor = Cursors.SizeWE;
                return true;
            }
            else if (rects[5].Contains(e.X, e.Y))
            {
                SelDragDirect = (int)SizeDirection.Left_Bottom;
                Cursor = Cursors.SizeNESW;
                return true;
            }
            else if (rects[6].Contains(e.X, e.Y))
            {
                SelDragDirect = (int)SizeDirection.Bottom;
                Cursor = Cursors.SizeNS;
                return true;
            }
            else if (rects[7].Contains(e.X, e.Y))
            {
                SelDragDirect = (int)SizeDirection.Right_Bottom;
                Cursor = Cursors.SizeNWSE;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 更改宽度
        /// </summary>
        /// <param name="X"></param>
        private void ChangeWidth(int X)
        {
            // X is the mouse position in overlay coordinates, and the new width is Width plus the
            // mouse travel since ComStartPoint: Width 212, origin X 210 and mouse 220 give 222.
            // The right edge follows the mouse without moving the overlay's origin, so the origin
            // is advanced to X to keep the next delta incremental. Widths of 12 or less are
            // rejected and the origin is left unchanged.
            if (!m_fixWidth)
            {
                int wid = (Width - ComStartPoint.X + X);
                if (wid > 12 && wid < int.MaxValue)
                {
                    Width = wid;
                    ComStartPoint.X = X;
                }

            }
        }

        /// <summary>
        /// 更改高度
        /// </summary>
        /// <param name="Y"></param>
        private void ChangeHeight(int Y)
        {
            // Same rule as ChangeWidth for the bottom edge: Height 92, origin Y 90 and mouse 95
            // give 97; heights of 12 or less are rejected.
            if (!m_fixHeight)
            {
                int hei = (Height - ComStartPoint.Y + Y);
                if (hei > 12 && hei < int.MaxValue)
                {
                    Height = hei;
                    ComStartPoint.Y = Y;
                }

            }
        }

        /// <summary>
        /// 更改top
        /// </summary>
        /// <param name="Y"></param>
        private void ChangeTop(int Y)
        {
            // The proposed top is Top plus the mouse travel, and the bottom b stays fixed; it is
            // accepted only while at least 12 pixels remain. Moving the top also moves the
            // overlay's origin, so the mouse keeps its client Y and ComStartPoint is not updated.
            // Top 44, Bottom 136, origin Y 3 and mouse -2 give top 39 and height 97, and the
            // control goes to top 45 with height 85. With FixHeight set nothing changes.
            if (!m_holdY)
            {
                int y;
                int b = Bottom;
                if ((y = Top - ComStartPoint.Y + Y) < b - 12)
                {
                    //不固定控件高度
                    if (!m_fixHeight)
                    {
                        this.SetBounds(Left, y, Width, b - y);
                        mBindControl.SetBounds(mBindControl.Left, y + 6, mBindControl.Width, Height - 12);
                    }
                }
            }
        }

        /// <summary>
        /// 更改left
        /// </summary>
        /// <param name="X"></param>
        private void ChangeLeft(int X)
        {
            // Same idea as ChangeTop for the left edge. With FixWidth the overlay and control move
            // sideways with the width unchanged; otherwise the right edge r stays fixed, so Left
            // 94, Right 306, origin X 3 and mouse -7 give x 84, width 222 and a control at 90 with
            // width 210.
            if (!m_holdX)
            {
                int x;
                int r = Right;
                if ((x = Left - ComStartPoint.X + X) < r - 12)
                {
                    if (m_fixWidth)
                    {
                        this.SetBounds(x, Top, Width, Height);
                        mBindControl.SetBounds(x + 6, mBindControl.Top, mBindControl.Width, mBindControl.Height);
                    }
                    else
                    {
                        this.SetBounds(x, Top, r - x, Height);
                        mBindControl.SetBounds(x + 6, mBindControl.Top, Width - 12, mBindControl.Height);
                    }
                }
            }
        }

        /// <summary>
        /// 切换拖动模式
        /// </summary>
        /// <param name="mode"></param>
        private void SwitchMode(DragMode mode)
        {
            // Single mode turns double buffering and user painting back on, restores the bound
            // control's cursor, cuts the region back to the frame ring and repaints; Group mode
            // turns them off and brings the overlay to the front over the children it will track.
            m_dragMode = mode;

            switch (mode)
            {
                case DragMode.Single:
                    SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint, true);
                    mBindControl.Cursor = m_bindCursor;
                    SetBindRegion();
                    Invalidate(false);
                    break;
                case DragMode.Group:
                    SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint, false);
                    if (IsSelectedRange)
                    {
                        mBindControl.Invalidate();
                    }
                    BringToFront();
                    break;
            }
        }

        /// <summary>
        /// 组拖拉开始
        /// </summary>
        private void TrackRange_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a group interaction. Coordinates from the bound control
            // are converted to overlay coordinates.
            if (e.Button != MouseButtons.Left)
                return;

            ComDragFlag = true;

            //被拖动控件的当前窗口的坐标（可能不是最上层容器的窗口坐标）
            Point mousePoint = Point.Empty;
            if (!this.Equals(sender))
            {
                Control ctrl = (Control)sender;
                mousePoint = ctrl.PointToScreen(new Point(e.X, e.Y));
                //转换成为本容器的坐标系对像（本坐标系，以容器的最上层为原点的窗口）
                mousePoint = PointToClient(mousePoint);
            }
            else
            {
                mousePoint = new Point(e.X, e.Y);
            }

            if (m_selectedControlList == null)
            {
                m_selectedControlList = new ArrayList();
                m_selectedControls = null;
            }

            // When the press lands on a selected child's ring, only the origin is recorded, so the
            // existing selection is moved or resized by the deltas that follow.
            if (m_mouseState == MouseState.HoverRange)
            {
                //此处用于当有选择项后.不再次确定StartPoint与EndPoint,就可以随意拖动
                //当m_mouseState==MouseState.HoverRange时才执行一次
                ComStartPoint = mousePoint;
            }
            else if (!m_holdSelection) ///Designer未锁定
            {
                //拖选的开始坐标
                m_startPoint = mousePoint;
                ///m_endPoint == m_startPoint导致SelectedRange永远占据先前被选择得控件创造出来的区域
                m_endPoint = Point.Empty;
                //清除需要的项
                m_selectedControlList.Clear();
                m_selectedControls = null;
                //拖动状态
                m_mouseState = MouseState.DragRange;
                ComStartPoint = Point.Empty;
            }
        }

        /// <summary>
        /// Events from the bound control are rewritten into overlay coordinates so e.X and e.Y
        /// match mousePoint below.
        /// </summary>
        private void TrackRange_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePoint = Point.Empty;
            Rectangle cRange = Rectangle.Empty;
            if (this.Equals(sender))
            {
                mousePoint = new Point(e.X, e.Y);
            }
            else
            {
                //被拖动控件的当前窗口的坐标
                Control ctrl = (Control)sender;
                mousePoint = ctrl.PointToScreen(new Point(e.X, e.Y));
                mousePoint = PointToClient(mousePoint);

                e = new MouseEventArgs(e.Button, e.Clicks, mousePoint.X, mousePoint.Y, e.Delta);
            }
            switch (e.Button)
            {
                case MouseButtons.Left:
                    {
                        // A move that does not change the mouse position is ignored.
                        if (m_endPoint.Equals(mousePoint))
                        {
                            return;
                        }
                        else if (m_mouseState == MouseState.DragRange)
                        {
                            // The previous band is captured before m_endPoint changes, so
                            // DrawSelectedRange can XOR it off before drawing the new one.
                            Rectangle recentRange = m_endPoint.Equals(Point.Empty) ? Rectangle.Empty : SelectedRange;
                            m_endPoint = mousePoint;
                            m_selectedRange = cRange = SelectedRange;

                            SelectDragedRangeControls(mousePoint, cRange);//当设计器是群组时，组件Select事件触发func发生在这里
                            DrawSelectedRange(recentRange);
                        }
                        else if (m_mouseState == MouseState.HoverRange)
                        {
                            //SelDragDirect==-1则拖动后重新划定范围区域，此时mouseButton==Left
                            TrackRange(e.X - ComStartPoint.X, e.Y - ComStartPoint.Y, (SizeDirection)SelDragDirect);
                            //新的坐标点
                            ComStartPoint = mousePoint;
                            m_endPoint = mousePoint;
                        }
                    }
                    break;
                case MouseButtons.None:
                    {
                        // With no button down this detects hovering. The mouse is converted into
                        // the bound control's coordinates, the space its children live in, and is
                        // checked against a ring extending 6 pixels around each selected child: a
                        // child at (100,50,40,20) has the outer rectangle (94,44,52,32), so the
                        // point (96,60) is in the ring but (110,60) is not.
                        m_mouseState = MouseState.None;
                        mousePoint = PointToScreen(mousePoint);
                        mousePoint = mBindControl.PointToClient(mousePoint);

                        ///考虑Dock时ctrl.Top必然等于主容器border，Label不再相交即鼠标不在Label区域中
                        ///(鼠标在组容器的border，ctrl.Top等于主容器边界是不成立，此时还需排除鼠标不在组件的判断)
                        foreach (Control ctrl in SelectedControls)//找到鼠标正在哪个选中项边界上
                        {
                            cRange = new Rectangle(ctrl.Left - 6, ctrl.Top - 6, ctrl.Width + 12, ctrl.Height + 12);
                            Rectangle controlRange = new Rectangle(ctrl.Left, ctrl.Top, ctrl.Width, ctrl.Height);
                            if (cRange.Contains(mousePoint) && !controlRange.Contains(mousePoint))
                            {
                                m_mouseState = MouseState.HoverRange;
                                mousePoint = mBindControl.PointToScreen(ctrl.Location);
                                // The handles are rebuilt in overlay coordinates, the same space
                                // as e, before checking whether the mouse is on one; off the
                                // handles, the ring means a group move.
                                Rectangle[] rects = GetRects(new Rectangle(base.PointToClient(mousePoint), ctrl.Size));
                                if (!SetSizeDirection(rects, e))
                                {
                                    Cursor = Cursors.SizeAll;
                                    SelDragDirect = (int)SizeDirection.None;
                                }
                                break;
                            }
                        }
                    }
                    break;
            }
        }

        private void TrackRange_MouseUp(object sender, MouseEventArgs e)
        {
            //设计器是群设计时,同一时间内只能有一个组件被拖动,不管哪个容器发生的事件这里都接受.
            if (e.Button != MouseButtons.Left)
                return;
            // A rubber band ends by erasing its last frame and announcing the new selection; a
            // group move or resize erases any remaining move frames and redraws the handles on the
            // bound control.
            switch (m_mouseState)
            {
                case MouseState.DragRange:
                    DrawSelectedRangeReversibeFrame();
                    OnSelectRangeChanged();
                    break;
                case MouseState.HoverRange:
                    if (m_moveState > 2)
                        DrawSelectedControlsReversibleFrame();
                    DrawSelectedControls();
                    break;
            }

            //终止拖动
            ComDragFlag = false;
            m_mouseState = MouseState.None;
            m_moveState = 0;
            Cursor = Cursors.Arrow;
            // Switching back to single mode restores the overlay's region and painting, so the
            // next press starts from the single-control state.
            SwitchMode(DragMode.Single);
            OnEndDrag(e);
        }

        /// <summary>
        /// 单个控件拖拉开始
        /// </summary>
        private void TrackCom_MouseDown(object sender, MouseEventArgs e)
        {
            // Records the drag origin in overlay coordinates for any button; right clicks are
            // filtered by OnMouseDown only when they hit the overlay itself.
            if (!this.Equals(sender))
            {
                Control ctrl = (Control)sender;
                Point p = ctrl.PointToScreen(new Point(e.X, e.Y));
                //转换成为本容器的坐标系对像
                p = PointToClient(p);
                e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
            }
            ComStartPoint.X = e.X;
            ComStartPoint.Y = e.Y;
            ComDragFlag = true;
        }

        private void TrackCom_MouseMove(object sender, MouseEventArgs e)
        {
            ///绑定项为空或Dock为Fill时不拖动
            if (e.Button == MouseButtons.Left)
            {
                // Nothing moves while unbound or while the control fills its container.
                if (mBindControl == null || mBindControl.Dock == DockStyle.Fill)
                {
                    return;
                }

                if (!this.Equals(sender))
                {
                    Control ctrl = (Control)sender;
                    Point p = ctrl.PointToScreen(new Point(e.X, e.Y));
                    p = PointToClient(p);
                    e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
                }

                // The first left-button move without a started drag only records the origin.
                if (!ComDragFlag)///拖动开始
                {
                    ComDragFlag = true;
                    ComStartPoint.X = e.X;
                    ComStartPoint.Y = e.Y;
                }
                else if (e.X != ComStartPoint.X || e.Y != ComStartPoint.Y)///拖动改变已经发生
                {
                    // The proposed Left and Top are the overlay's position plus the mouse travel
                    // since the origin. Because a move shifts the overlay with the mouse, the
                    // mouse keeps its client position and the origin does not need updating: Left
                    // 94, origin X 10 and mouse 15 give Left 99, and the mouse is back at client X
                    // 10.
                    int x = this.Left + e.X - ComStartPoint.X;
                    int y = this.Top + e.Y - ComStartPoint.Y;

                    OnBeforeLocation(x, y, e);

                    switch (SelDragDirect)
                    {
                        case (int)SizeDirection.None://move
                            //更改双坐标轴锁定
                            //处于拖放状态时，MouseMove导致的Dock不为None时发生错误
                            if (mBindControl == null || mBindControl.Dock != DockStyle.None)
                            {
                                return;
                            }
                            // Only the axes that are not held move; with both held, nothing moves.
                            // During a move only the overlay changes, and the bound control jumps
                            // to it at mouse up through UpdatePosition.
                            if (m_holdX && !m_holdY)
                            {
                                this.Top = y;
                            }
                            else if (!m_holdX && m_holdY)
                            {
                                this.Left = x;
                            }
                            else if (!m_holdX && !m_holdY)
                            {
                                this.Left = x;
                                this.Top = y;
                            }
                            if (!m_holdCursor)
                            {
                                Cursor = Cursors.SizeAll;
                            }
                            break;
                        case (int)SizeDirection.Left_Top:
                            // Resizing from the left or top sets the bound control's bounds
                            // directly, while resizing from the right or bottom changes the
                            // overlay's size and lets OnSizeChanged resize the control.
                            ChangeLeft(e.X);
                            ChangeTop(e.Y);
                            break;
                        case (int)SizeDirection.Top:
                            ChangeTop(e.Y);
                            break;
                        case (int)SizeDirection.Right_Top:
                            ChangeWidth(e.X);
                            ChangeTop(e.Y);
                            break;
                        case (int)SizeDirection.Left:
                            ChangeLeft(e.X);
                            break;
                        case (int)SizeDirection.Right:
                            ChangeWidth(e.X);
                            break;
                        case (int)SizeDirection.Left_Bottom:
                            ChangeLeft(e.X);
                            ChangeHeight(e.Y);
                            break;
                        case (int)SizeDirection.Bottom:
                            ChangeHeight(e.Y);
                            break;
                        case (int)SizeDirection.Right_Bottom:
                            ChangeWidth(e.X);
                            ChangeHeight(e.Y);
                            break;
                    }

                    ///触发Draging事件
                    if (Draging != null)
                    {
                        // The sender is the bound control and e is in overlay coordinates.
                        Draging(mBindControl, e);
                    }
                }
            }
            else if (m_sizeHandles != null)
            {
                if (m_sizeable)
                {
                    // With no left button, hovering one of the overlay's handles picks the resize
                    // direction and cursor; anywhere else means a move.
                    if (SetSizeDirection(m_sizeHandles, e))
                    {
                        m_mouseState = MouseState.HoverSingle;
                        return;
                    }
                }
                m_mouseState = MouseState.None;
                if (!m_holdCursor)
                {
                    Cursor = Cursors.SizeAll;
                }
            }
        }

        private void TrackCom_MouseUp(object sender, MouseEventArgs e)
        {
            ComDragFlag = false;
            // Applies the overlay's position to the bound control, which a move left behind during
            // the drag, before EndDrag is raised.
            UpdatePosition();
            OnEndDrag(e);

            //sender Invalidate DragDeigner 会不能跟随鼠标
            BringToFront();
            Invalidate();
        }

        private void TrackCom_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (ComDragFlag)
            {
                // A key press during a drag fits the designer back around the bound control and
                // ends the drag.
                UpdateSize();
                ComDragFlag = false;
            }
        }

        private void TrackCom_DockChanged(object sender, EventArgs e)
        {
            // Docking changes the control's bounds without going through the overlay, so the
            // overlay is refitted to the control's new bounds.
            UpdateSize();
        }

        #endregion
    }
}
