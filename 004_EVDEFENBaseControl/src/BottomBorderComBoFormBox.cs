/*
 * Shows the list part of a bottom-border combo box in a separate borderless top-most window placed
 * just under the control, instead of a normal drop-down. The ShowList property is the centre: it
 * creates that window on first use, moves DataCBox into it, sizes and places it, and hides it
 * again. Key handlers on the edit box and the list, mouse clicks, focus loss, visibility changes
 * and movement of the owning form all drive the list through ShowList. A selection is committed by
 * Enter, by Escape from the list, or by a double click that the class detects itself with its
 * stored click time and point.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 指示BottomBorderComboBox4的列表会在弹出顶层窗口中的组合编辑框
    /// </summary>
    public class BottomBorderComBoFormBox : BottomBorderComboBox
    {
        /// <summary>
        /// 必须的设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Time of the last list click, split into fields; -1 means no click is stored, so the
        /// first click never pairs into a double click.
        /// </summary>
        private int m_hour = -1;
        private int m_minutes = -1;
        private int m_seconds = -1;
        private int m_millisecond = -1;
        /// <summary>
        /// The popup window; null until ShowList is first set to true, and reset to null when it is
        /// closed.
        /// </summary>
        private Form m_form = null;
        /// <summary>
        /// Screen-independent client point of the last list click, used as the corner of the
        /// double-click area.
        /// </summary>
        private Point m_preClick = Point.Empty;
        /// <summary>
        /// 标识组合框底下的编辑文本框标题
        /// </summary>
        private string m_caption = "";
        /// <summary>
        /// 计算当前弹出窗口框中最合适的弹出项数目
        /// </summary>
        private int MaxDropDownItems
        {
            get
            {
                // Counts the items that fit between the control's bottom edge and the bottom of
                // the primary screen's working area; for example with y = 700, a working height of
                // 800, ItemHeight 20 and 10 items, 700 + 200 = 900 overflows, so (800 - 700) / 20
                // = 5 items are returned.
                int dropDownItemCount = DataCBox.Items.Count;
                int y = base.PointToScreen(new System.Drawing.Point(0, base.Height)).Y;
                int downPoint = y + dropDownItemCount * DataCBox.ItemHeight;
                if (downPoint > (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height))
                {
                    dropDownItemCount = System.Math.Abs(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - y) / DataCBox.ItemHeight;
                }
                return dropDownItemCount;
            }
        }
        ///<summary>
        ///标识组合框底下的编辑文本框标题
        ///</summary>
        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }

        /// <summary>
        /// 初始化一个<see cref="BottomBorderComBoFormBox"/>组合编辑框
        /// </summary>
        public BottomBorderComBoFormBox()
        {
            InitializeComponent();
            // Turning off IntegralHeight lets the list fill any popup height, not only whole
            // multiples of the item height.
            DataCBox.IntegralHeight = false;
            DataCBox.MouseUp += new MouseEventHandler(ListRectangleMouseUp);
            DataCBox.KeyUp += new KeyEventHandler(ListRectangleKeyUp);
            // Detaches any matching handler, so a selection is committed only by the explicit
            // calls on Enter, Escape and double click.
            DataCBox.SelectionChangeCommitted -= new EventHandler(OnSelectionChangeCommitted);
            DataCBox.VisibleChanged += new EventHandler(DataCBox_VisibleChanged);
            WorkTB.KeyDown += new KeyEventHandler(BoxKeyDown);
            WorkTB.KeyUp += new KeyEventHandler(BoxKeyUp);
            IconVisible = false;
        }
        /// <summary>
        /// 在初始化<see cref="BottomBorderComBoFormBox"/>同时绑定数据源
        /// </summary>
        public BottomBorderComBoFormBox(object datasource)
            : this()
        {
            DataSource = datasource;
        }
        /// <summary>
        /// 释放所有正在使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            // The popup is a separate top-level window, so it is closed here whatever the
            // disposing flag says.
            if (m_form != null)
            {
                m_form.Close();
                m_form = null;
            }
            base.Dispose(disposing);
        }

        #region 设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        /// <summary>
        /// 获取或设置一个值,该值指示组合框弹出框是否显示(置显示时若弹出窗口还没有创建则会现场创建窗口)
        /// </summary>
        protected virtual bool ShowList
        {
            // True only while the popup window exists and is visible.
            get { return ((m_form != null) && m_form.Visible); }
            set
            {
                // The owning form becomes the popup's Owner and its LocationChanged is watched,
                // since a moved form would leave the popup floating at the old spot.
                Form wifaform = base.FindForm();
                if (value)
                {
                    //如果将要显示弹出列表框，且弹出form对象不存在则创建弹出窗口
                    if (null == m_form)
                    {
                        // The form and the re-parenting of DataCBox happen once; later shows reuse
                        // the same window.
                        m_form = new Form();
                        m_form.Text = "";
                        m_form.Width = base.Width;
                        //窗口无控制依附栏
                        m_form.ControlBox = false;
                        m_form.Owner = wifaform;
                        m_form.ShowInTaskbar = false;
                        //窗口永远放置在最上端
                        m_form.TopMost = true;
                        m_form.StartPosition = FormStartPosition.Manual;
                        //设置填充距离为负数
                        m_form.DockPadding.Top = -21;
                        //将弹出列表框整个放入父窗口中
                        DataCBox.Parent = m_form;
                        //让列表框中的控件填充满整个弹出窗口
                        DataCBox.Dock = DockStyle.Fill;
                        //将列表框设为简单样式,列表始终展开
                        DataCBox.DropDownStyle = ComboBoxStyle.Simple;
                    }
                    DataCBox.Visible = true;
                    //当组合框的父元素获得鼠标事件时隐藏弹出框
                    base.Parent.Click += new EventHandler(OnHideList);
                    //改变最高窗体的位置就要将弹出窗口隐藏
                    wifaform.LocationChanged += new EventHandler(OnHideList);

                    //重新确定窗口的显示位置和最大高度,如果需要的话
                    System.Drawing.Point pt = this.PointToScreen(new System.Drawing.Point(0, base.Height));
                    // Position and height are recomputed on every show, because the control or its
                    // form may have moved since the last one.
                    int max = this.MaxHeight(pt);
                    if (m_form.Location != pt)
                        m_form.Location = pt;
                    if (m_form.Height != max)
                        m_form.Height = max;//得到最合适的窗口高度
                    // Focus goes back to the edit box, so typing keeps reaching the key handlers
                    // while the popup is visible.
                    if (!WorkTB.Focused)
                        WorkTB.Focus();//让编辑框获得输入焦点
                    if (!m_form.Visible)
                        m_form.Show();//显示弹出顶层窗口
                }
                else
                {
                    //如果将要隐藏弹出列表框
                    if ((null != m_form) && m_form.Visible)
                    {
                        // Handlers are removed only when a visible popup is actually hidden;
                        // hiding an already hidden list changes nothing.
                        m_form.Visible = false;
                        if ((base.Parent != null))
                            base.Parent.Click -= new EventHandler(OnHideList);
                        if ((wifaform != null))
                            wifaform.LocationChanged -= new EventHandler(OnHideList);
                    }
                }
                wifaform = null;
            }
        }
        /// <summary>
        /// 得到最大弹出顶层窗口的高度,如果超过桌面的边界则需要减小弹出列表中显示项的数目
        /// </summary>
        protected virtual int MaxHeight(System.Drawing.Point showPoint)
        {
            //列表包括至少最大行项外加一个滚动条的高度和
            int dropItemCount = DataCBox.Items.Count + 1;
            //弹出窗口的位置
            int y = showPoint.Y;
            //得到窗口的最大预高度
            int maxHeight = dropItemCount * DataCBox.ItemHeight
                    + System.Windows.Forms.SystemInformation.FrameBorderSize.Height * 2;
            //弹出窗口超过了桌面的高度,可大小仍需调整
            if ((maxHeight + y) > (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height))
            {
                // Height is clipped to the space left below the popup's top; e.g. 5 items of
                // height 16 with a frame border of 4 give 6 * 16 + 8 = 104, and at y = 700 on a
                // working height of 768 it becomes 68.
                maxHeight = System.Math.Abs(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - y);
            }
            return maxHeight;
        }
        /// <summary>
        /// 此方法仅当编辑框中按键抬起事件是才注入<see cref="BottomBorderComBoFormBox"/>组合框的逻辑
        /// </summary>
        protected virtual void OnBoxKeyUp(KeyEventArgs e)
        {
            // Runs after the key has already changed the edit box text, so the text length seen
            // here includes the typed character.
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Escape:
                    //隐藏弹出框,取消当前所作的修改
                    ShowList = false;
                    break;
                case System.Windows.Forms.Keys.Enter:
                    //隐藏弹出框,清除编辑框中可能有的无效换行符,并注入选择项改变尾部值
                    ShowList = false;
                    // Enter commits before any trailing line break that a multiline edit box may
                    // have taken in is removed, and the caret is set to the new end of the text.
                    OnSelectionChangeCommitted(this, new EventArgs());
                    int len = WorkTB.Text.Length;

                    if (WorkTB.Text.EndsWith("\r\n"))
                    {
                        WorkTB.Text = WorkTB.Text.Remove(len - 2, 2);
                        WorkTB.SelectionStart = len - 2;
                    }
                    else if (WorkTB.Text.EndsWith("\n"))
                    {
                        WorkTB.Text = WorkTB.Text.Remove(len - 1, 1);
                        WorkTB.SelectionStart = len - 1;
                    }
                    else
                        WorkTB.SelectionStart = len;
                    //触发值改变
                    base.OnValueChanged(this);
                    break;
                // Navigation and modifier keys leave the popup as it is; Up and Down are handled
                // on key down.
                case System.Windows.Forms.Keys.Tab:
                case System.Windows.Forms.Keys.CapsLock:
                case System.Windows.Forms.Keys.End:
                case System.Windows.Forms.Keys.Home:
                case System.Windows.Forms.Keys.Left:
                case System.Windows.Forms.Keys.Up:
                case System.Windows.Forms.Keys.Right:
                case System.Windows.Forms.Keys.Down:
                case System.Windows.Forms.Keys.Delete:
                case System.Windows.Forms.Keys.BrowserBack:
                case System.Windows.Forms.Keys.Shift:
                case System.Windows.Forms.Keys.Control:
                    break;
                default:
                    int iPosLast = WorkTB.Text.Length;
                    // Any other key opens the list while there is text and hides it when the box
                    // has become empty.
                    ShowList = (iPosLast > 0);
                    if (!WorkTB.Focused)
                    {
                        WorkTB.SelectionStart = iPosLast;
                        WorkTB.Focus();
                    }
                    break;
            }
        }
        /// <summary>
        /// 按键逻辑注入,注入包括更改选定项中的选项和弹出文本框
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnBoxKeyDown(KeyEventArgs e)
        {
            // Up and Down move the list selection, clamped to the first and last item, and the
            // caret is always put at the end of the text.
            int index = -1;
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Up:
                    if (ShowList)
                    {
                        index = DataCBox.SelectedIndex;
                        if (index > 0)
                            DataCBox.SelectedIndex = index - 1;
                    }
                    WorkTB.SelectionStart = WorkTB.Text.Length;
                    break;
                case System.Windows.Forms.Keys.Down:
                    // The first Down only opens the list; the following presses move the
                    // selection.
                    if (!ShowList)
                        ShowList = true;
                    else
                    {
                        index = DataCBox.SelectedIndex;
                        if (index < (DataCBox.Items.Count - 1))
                            DataCBox.SelectedIndex = index + 1;
                    }
                    WorkTB.SelectionStart = WorkTB.Text.Length;
                    break;
                default:
                    break;
            }
        }
        protected override void OnLostFocus()
        {
            // Focus moving from the edit box into the popup list must not close it, so the list is
            // hidden only when neither has focus.
            if ((!WorkTB.Focused) && (!DataCBox.Focused))
                ShowList = false;
        }
        /// <summary>
        /// OnVisibleChanged事件的可能覆盖注入点
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!this.Visible)
            {
                this.ShowList = false;
            }
        }
        protected override void OnTextBoxMouseDown(MouseEventArgs e)
        {
            // A click in the edit box always opens the list and keeps input focus in the box.
            OnBoxClicked();
            this.ShowList = true;
            if (!WorkTB.Focused)
                WorkTB.Focus();
        }
        protected override void OnButtonClicked()
        {
            base.OnButtonClicked();
            ShowList = true;
        }

        protected override void OnEnsureVisibleItem()
        {
            // Works only once the popup has been built; it selects the first item starting with
            // the typed text, or clears the selection with -1 when none does, and copies the text
            // into m_value.
            if (DataCBox.DropDownStyle == ComboBoxStyle.Simple)
            {
                bool textFlag = this.m_hasGiveText;
                // m_hasGiveText is forced to true while the index is set and then restored, so the
                // selection change is handled in that mode without changing the caller's setting.
                m_hasGiveText = true;
                int index = DataCBox.FindString(WorkTB.Text);
                DataCBox.SelectedIndex = index;
                if (m_value != WorkTB.Text)
                    m_value = WorkTB.Text;
                //恢复原来是否以文本为附加信息的标记
                this.m_hasGiveText = textFlag;
            }
        }

        /// <summary>
        /// Left empty, so nothing is done on this path; the list appears only through ShowList.
        /// </summary>
        protected override void ShowDropDown()
        {
        }
        protected override void DestroyHandle()
        {
            base.DestroyHandle();
            if (m_form != null)
            {
                // Removing the children first keeps DataCBox from being disposed together with the
                // popup form when it closes.
                m_form.Controls.Clear();
                m_form.Visible = false;
                m_form.Close();
                m_form = null;
            }
        }
        private void OnHideList(object sender, EventArgs e)
        {
            ShowList = false;
        }
        private void ListRectangleKeyUp(object sender, KeyEventArgs e)
        {
            // Unlike Escape in the edit box, Escape in the list commits the current selection,
            // just as Enter does.
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Enter:
                case System.Windows.Forms.Keys.Escape:
                    //隐藏弹出框
                    ShowList = false;
                    OnSelectionChangeCommitted(this, new EventArgs());
                    int il = WorkTB.Text.Length;
                    if (WorkTB.Text.EndsWith("\r\n"))
                    {
                        WorkTB.Text = WorkTB.Text.Remove(il - 2, 2);
                        WorkTB.SelectionStart = il - 2;
                    }
                    else if (WorkTB.Text.EndsWith("\n"))
                    {
                        WorkTB.Text = WorkTB.Text.Remove(il - 1, 1);
                        WorkTB.SelectionStart = il - 1;
                    }
                    break;
                case System.Windows.Forms.Keys.Up:
                    //如果当前选择的是第一个,且编辑框没有获得焦点则重新让其获得输入焦点
                    if ((DataCBox.SelectedIndex == 0) && (!WorkTB.Focused))
                    {
                        // Up on the first item hands focus back to the edit box, with the caret at
                        // the end of the text.
                        WorkTB.SelectionStart = WorkTB.Text.Length;
                        WorkTB.Focus();
                    }
                    break;
            }
        }
        private void ListRectangleMouseUp(object sender, MouseEventArgs e)
        {
            //忽略鼠标右键的点击
            if (e.Button == MouseButtons.Right)
                return;
            // Two clicks pair only within the same clock second; a change of hour, minute or
            // second just stores the new click and returns.
            Point p = new Point(e.X, e.Y);
            //初始化两个标记
            if (m_hour != DateTime.Now.Hour)
            {
                m_hour = DateTime.Now.Hour;
                m_minutes = DateTime.Now.Minute;
                m_seconds = DateTime.Now.Second;
                m_millisecond = DateTime.Now.Millisecond;
                m_preClick = p;
                return;
            }
            if (m_minutes != DateTime.Now.Minute)
            {
                m_minutes = DateTime.Now.Minute;
                m_seconds = DateTime.Now.Second;
                m_millisecond = DateTime.Now.Millisecond;
                m_preClick = p;
                return;
            }
            if (m_seconds != DateTime.Now.Second)
            {
                m_seconds = DateTime.Now.Second;
                m_millisecond = DateTime.Now.Millisecond;
                m_preClick = p;
                return;
            }
            int milli = DateTime.Now.Millisecond;
            //如果是首次鼠标单击
            if (m_millisecond != -1)
            {
                // The wrap branch covers a current millisecond not later than the stored one; for
                // clicks at .100 and .400 of the same second the gap is 300.
                int sub = milli <= m_millisecond ? 1000 - m_millisecond + milli : milli - m_millisecond;
                // With the usual double-click time of 500 ms the limit is 700 ms; a time below 10
                // ms falls back to 800 ms.
                int mindouble = SystemInformation.DoubleClickTime < 10 ? 10 * 80 : SystemInformation.DoubleClickTime + 200;
                if (sub <= mindouble)
                {
                    //得到相应的矩阵坐标
                    System.Drawing.Rectangle r = new Rectangle(m_preClick, SystemInformation.DoubleClickSize);
                    if (r.Contains(p))
                    {
                        // Clearing the stored millisecond after a pair makes a third quick click
                        // start a new pair instead of committing again.
                        m_millisecond = -1;
                        m_preClick = Point.Empty;
                        ShowList = false;
                        OnSelectionChangeCommitted(this, new EventArgs());
                    }
                    else
                    {
                        // Too far away: this click is stored, but the -1 means the next click only
                        // records itself.
                        m_preClick = p;
                        m_millisecond = -1;
                    }
                }
                else
                {
                    m_preClick = p;
                    m_millisecond = milli;
                }
            }
            else
            {
                m_preClick = p;
                m_millisecond = milli;
            }
        }
        private void BoxKeyDown(Object sender, KeyEventArgs e)
        {
            OnBoxKeyDown(e);
        }

        private void BoxKeyUp(Object sender, KeyEventArgs e)
        {
            OnBoxKeyUp(e);
        }
        #region DataCBox_VisibleChanged
        private void DataCBox_VisibleChanged(object sender, EventArgs e)
        {
            if (!DataCBox.Visible)
            {
                ShowList = false;
            }
        }
        #endregion
    }
}
