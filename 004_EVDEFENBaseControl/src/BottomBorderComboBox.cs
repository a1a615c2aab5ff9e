/*
 * Builds a combo box from three parts: a read-only text box (WorkTB from the base class), a button
 * docked to the right, and a hidden ComboBox that holds the items and shows the drop-down list.
 * Clicking the text box or the button, or pressing Down in list-only style, makes the hidden combo
 * box visible, focuses it and opens its list. Its SelectedValueChanged event flows back through
 * OnSelectedValueChanged, which copies the item text into WorkTB unless m_hasGiveText is set. It
 * also stores the item's key in m_value and raises ValueChanged when that key changes. DataSource,
 * ValueMember and DisplayMember decide whether items are ArrayItem objects with separate value and
 * text, which steers how Value finds an item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Security.Permissions;
using EVDEFEN.Collection;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// BottomBorderComboBox 的摘要说明。
	/// </summary>
    [DefaultEvent("ValueChanged")]
	public class BottomBorderComboBox : EVDEFEN.BaseControl.BottomBorderTextBoxRoot
	{
        #region 事件处理相关
        /// <summary>
        /// BoxClicked, ButtonClicked and SelectionChangeCommited pass only the sender; the others
        /// use the standard EventHandler signature with empty EventArgs.
        /// </summary>
        public event BottomBorderEventHandler BoxClicked;
        public event BottomBorderEventHandler ButtonClicked;
        public event BottomBorderEventHandler SelectionChangeCommited;
        public event EventHandler SelectedValueChanged;
        public event EventHandler DataSourceChanged;
        public event EventHandler DropDown;
        #endregion
        /// <summary>
        /// Hidden combo box that owns the items and the drop-down list; it is made visible only
        /// while ShowDropDown opens it.
        /// </summary>
        protected ComboBox DataCBox;
		/// <summary>
		/// Button docked right whose click opens the list; its width is 16 when shown and 0 when
		/// hidden.
		/// </summary>
		protected PopButton TSLB;
        private bool m_iconVisible = true;
		/// <summary>
		/// Set while a committed selection writes its text into WorkTB, so that OnTextChanged
		/// returns early instead of searching the list again.
		/// </summary>
		private bool m_commiteChange = false;
        /// <summary>
        /// While true, selection changes leave WorkTB's text alone. The Value setter sets it after
        /// selecting an item, and a mouse press on the text box clears it.
        /// </summary>
        protected internal bool m_hasGiveText = false;
        /// <summary>
        /// True when the bound list holds ArrayItem objects, so items are selected by key through
        /// SelectedValue instead of by their text.
        /// </summary>
        private bool m_itemIsArrayItem = false;
        private bool m_itemIsFullText = false;
		/// <summary>
		/// Member names kept here so DataSource can reapply them each time a list is bound.
		/// </summary>
		private string valueMember="";
		private string displayMember="";

        [Browsable(false)]
        public bool DroppedDown
        {
            get { return DataCBox.DroppedDown; }
            set { DataCBox.DroppedDown = value; }
        }

        [CategoryAttribute("外观"), Description("获取或设置是否显示按纽图标"),
        DefaultValue(true),Browsable(true)]
        public bool IconVisible
        {
            get { return TSLB.Visible; }
            set
            {
                // The flag is kept so SetIconVisible can apply the same state again during
                // LayoutInit.
                m_iconVisible = value;
                TSLB.Visible = value;
                if (value)
                {
                    TSLB.Width = 16;
                }
                else
                {
                    TSLB.Width = 0;
                }
            }
        }

        [CategoryAttribute("数据"), Description("获取或设置显示完全的Item文本(Value+\" \"+Text)"),
        Browsable(true),DefaultValue(false)]
        public bool ShowFullText
        {
            get { return this.m_itemIsFullText; }
            set
            {
                // Turning it on prefixes each bound item's text with its value, e.g. value "01"
                // and text "Apple" become "01 Apple". Repeating the same setting does nothing, so
                // the prefix is never added twice.
                if (value)
                {
                    if (this.m_itemIsFullText) return;
                    if (DataCBox.DataSource != null && m_itemIsArrayItem)
                    {
                        ArrayList oldItems = DataCBox.DataSource as ArrayList;
                        for (int i = 0; i < oldItems.Count; i++)
                        {
                            ArrayItem item = oldItems[i] as ArrayItem;
                            item.Text = item.Value + " " + item.Text;
                        }
                        // Clearing DataSource before binding the same list again makes the combo
                        // box rebuild its displayed items from the changed texts.
                        DataCBox.DataSource = null;
                        this.DataSource = oldItems;
                    }
                    this.m_itemIsFullText = true;
                }
                else
                {
                    if (!this.m_itemIsFullText) return;
                    if (DataCBox.DataSource != null && m_itemIsArrayItem)
                    {
                        ArrayList oldItems = DataCBox.DataSource as ArrayList;
                        for (int i = 0; i < oldItems.Count; i++)
                        {
                            ArrayItem item = oldItems[i] as ArrayItem;
                            string str = item.Value + " ";
                            // Removes the "Value " prefix again where present, e.g. "01 Apple"
                            // with value "01" gives "Apple".
                            if (item.Text.StartsWith(str))
                                item.Text = item.Text.Substring(str.Length);
                        }
                        DataCBox.DataSource = null;
                        this.DataSource = oldItems;
                    }
                    this.m_itemIsFullText = false;
                }
            }
        }

        public override bool ReadOnly
        {
            get
            {
                // Always reports false; assigned values are ignored, because the text box's
                // read-only state is driven by DropDownStyle.
                return false;
            }
            set
            {
            }
        }

        public override string Text
        {
            get { return WorkTB.Text.Trim(); }
            set
            {
                // Skipped while m_hasGiveText is set, so text shown for a selected item is not
                // replaced. When values and texts are the same thing, the text also becomes the
                // value.
                if (!m_hasGiveText && WorkTB.Text.Trim() != value)
                {
                    WorkTB.Text = value;
                    if (!m_valueTextDiff)
                    {
                        base.Value = value;
                    }
                }
            }
        }

        public override string Value
        {
            get { return m_value; }
            set
            {
                if (m_value != value)
                {
                    // For keyed items, selecting by SelectedValue may raise SelectedValueChanged,
                    // and OnSelectedValueChanged then stores the item's key in m_value. The text
                    // is shown and m_hasGiveText is set only when an item matched.
                    if (m_itemIsArrayItem)
                    {
                        DataCBox.SelectedValue = value;
                        if (DataCBox.SelectedIndex != -1)
                        {
                            WorkTB.Text = DataCBox.SelectedItem.ToString();
                            m_hasGiveText = true;
                        }
                    }
                    else
                    {
                        DataCBox.SelectedItem = value;
                        // FindStringExact matches the whole text and returns -1 when nothing
                        // matches, which clears the selection.
                        DataCBox.SelectedIndex = DataCBox.FindStringExact(value);
                        m_value = value;
                        OnValueChanged(this);
                    }
                }
                // A value that no item matched is still stored here and raises ValueChanged once;
                // when the selection already stored it, this check is false and no second event is
                // raised.
                if (m_value != value)
                {
                    m_value = value;
                    OnValueChanged(this);
                }
            }
        }

        public string ValueMember
        {
            get { return valueMember; }
            set
            {
                valueMember = value;
                // For example, ValueMember "Value" with DisplayMember "Text" gives true, so the
                // key and the displayed text are treated as separate.
                ValueTextDiff = (value != displayMember);
            }
        }

        public string DisplayMember
        {
            get { return displayMember; }
            set
            {
                displayMember = value;
                ValueTextDiff = (valueMember != value);
            }
        }

        [Browsable(false)]
        public object SelectedItem
        {
            get { return DataCBox.SelectedItem; }
            set { DataCBox.SelectedItem = value; }
        }

        public int ItemHeight
        {
            get { return DataCBox.ItemHeight; }
            set { DataCBox.ItemHeight = value; }
        }

        [Browsable(false)]
        public int SelectIndex
        {
            get { return DataCBox.SelectedIndex; }
            set { DataCBox.SelectedIndex = value; }
        }

        public int FindString(string strTxt)
        {
            return DataCBox.FindString(strTxt);
        }

        public ComboBoxStyle DropDownStyle
        {
            get { return DataCBox.DropDownStyle; }
            set
            {
                DataCBox.DropDownStyle = value;
                // Simple and DropDown let the user type into WorkTB; DropDownList makes it
                // read-only. Only in DropDownList style do a mouse press on the text box and the
                // Down key open the list.
                switch (value)
                {
                    case ComboBoxStyle.Simple:
                        WorkTB.ReadOnly = false;
                        WorkTB.Cursor = Cursors.IBeam;
                        break;
                    case ComboBoxStyle.DropDown:
                        WorkTB.ReadOnly = false;
                        WorkTB.Cursor = Cursors.IBeam;
                        break;
                    case ComboBoxStyle.DropDownList:
                        //只允许从列表中选择
                        WorkTB.ReadOnly = true;
                        WorkTB.Cursor = Cursors.Arrow;
                        break;
                }
            }
        }

        [Localizable(true),Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor",typeof(UITypeEditor)),DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ComboBox.ObjectCollection Items
        {
            get { return DataCBox.Items; }
        }

        [Browsable(false)]
		public object DataSource
		{
			get{return DataCBox.DataSource;}
			set
			{
                // The list counts as keyed when it is an ItemObjectList, or an ArrayList whose
                // first element is an ArrayItem; an empty ArrayList is never keyed.
                m_itemIsArrayItem = false;
                if (value is ItemObjectList)
                {
                    m_itemIsArrayItem = true;
                }
                else if (value is ArrayList)
                {
                    ArrayList list = (ArrayList)value;
                    m_itemIsArrayItem = list.Count > 0 && list[0] is ArrayItem;
                 }
				if(m_itemIsArrayItem)
				{
					// With no member names given, the ArrayItem properties "Value" and "Text" are
					// used as defaults and remembered for later bindings.
					if(valueMember==""&&displayMember=="")
					{
						valueMember="Value";
						displayMember="Text";
						DataCBox.ValueMember="Value";
						DataCBox.DisplayMember="Text";
					}
					else
					{
						DataCBox.ValueMember=valueMember;
						DataCBox.DisplayMember=displayMember;
					}
                    m_valueTextDiff = (valueMember != displayMember);
				}
				else
				{
                    m_valueTextDiff = false;
				}
				// Bound last, so that ValueMember and DisplayMember are already set when the combo
				// box reads the list.
				DataCBox.DataSource=value;
			}
		}
		private System.ComponentModel.Container components = null;

		#region 构造函数
		/// <summary>
		/// 构造函数
		/// </summary>
		public BottomBorderComboBox()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
			// Runs after InitializeComponent because it docks, wires and styles the controls
			// created there.
			InitializeComponentContinue();
		}
		/// <summary>
		/// Calls the default constructor first so DataCBox exists before the list is bound.
		/// </summary>
		public BottomBorderComboBox(object datasource):this()
		{
			DataSource=datasource;
		}
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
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


		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BottomBorderComboBox));
            this.DataCBox = new System.Windows.Forms.ComboBox();
            this.TSLB = new EVDEFEN.BaseControl.PopButton();
            this.SuspendLayout();
            // 
            // WorkTB
            // 
            this.WorkTB.Cursor = System.Windows.Forms.Cursors.Default;
            this.WorkTB.Name = "WorkTB";
            this.WorkTB.Size = new System.Drawing.Size(222, 16);
            this.WorkTB.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DataTB_MouseDown);
            // 
            // DataCBox
            // 
            this.DataCBox.Location = new System.Drawing.Point(0, -6);
            this.DataCBox.Name = "DataCBox";
            this.DataCBox.Size = new System.Drawing.Size(0, 20);
            this.DataCBox.TabIndex = 3;
            this.DataCBox.Text = "comboBox1";
            this.DataCBox.Visible = false;
            // 
            // TSLB
            // 
            this.TSLB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.TSLB.Image = ((System.Drawing.Image)(resources.GetObject("TSLB.Image")));
            this.TSLB.Location = new System.Drawing.Point(0, 0);
            this.TSLB.Name = "TSLB";
            this.TSLB.Size = new System.Drawing.Size(16, 16);
            this.TSLB.TabIndex = 12;
            this.TSLB.Click += new System.EventHandler(this.TSLB_Click);
            // 
            // BottomBorderComboBox
            // 
            this.Controls.Add(this.DataCBox);
            this.DockPadding.Bottom = 1;
            this.DockPadding.Left = 1;
            this.DockPadding.Right = 1;
            this.DockPadding.Top = 1;
            this.Name = "BottomBorderComboBox";
            this.Size = new System.Drawing.Size(224, 18);
            this.Controls.SetChildIndex(this.DataCBox, 0);
            this.Controls.SetChildIndex(this.WorkTB, 0);
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Docks the button right and WorkTB over the rest, with BringToFront fixing the docking
		/// order. It also hooks the hidden combo box's events into this control and starts in
		/// list-only style with a read-only text box.
		/// </summary>
		private void InitializeComponentContinue()
		{
			TSLB.Visible=true;
			TSLB.Dock=System.Windows.Forms.DockStyle.Right;
			TSLB.BringToFront();
			TSLB.BackColor=this.BackColor;

			WorkTB.Dock=System.Windows.Forms.DockStyle.Fill;
			WorkTB.BringToFront();
			WorkTB.ReadOnly = true;
			// The handler is attached to WorkTB's LostFocus, even though its name refers to
			// DataCBox.
			WorkTB.LostFocus+=new EventHandler(DataCBox_LostFocus);

			DataCBox.DropDown +=new EventHandler(DataCBox_DropDown);
			DataCBox.DataSourceChanged+=new EventHandler(DataCBox_DataSourceChanged);
			DataCBox.SelectedValueChanged+=new EventHandler(DataCBox_SelectedValueChanged);
			DataCBox.SelectionChangeCommitted +=new EventHandler(OnSelectionChangeCommitted);

			DataCBox.DropDownStyle=ComboBoxStyle.DropDownList;
			DataCBox.IntegralHeight=true;
			Controls.Add(TSLB);
			TSLB.MouseDown += new MouseEventHandler(TSLB_MouseDown);
			ValueTextDiff=false;
		}
		#endregion


        #region ...
        public void RemoveAt(int index)
        {
            DataCBox.Items.RemoveAt(index);
        }
		/// <summary>
		/// Removes only the first ArrayItem whose Value equals itemID; if nothing matches, nothing
		/// changes. A bound IList is edited and rebound, since a data-bound combo box's Items
		/// cannot be removed from directly.
		/// </summary>
		public void Remove(string itemID)
		{
			for(int i=0;i<DataCBox.Items.Count;i++)
			{
				if(DataCBox.Items[i] is ArrayItem)
				{
					ArrayItem item=DataCBox.Items[i] as ArrayItem;
					if(item.Value==itemID)
					{
						IList list = DataCBox.DataSource as IList;
						if(list != null)
						{
							list.RemoveAt(i);
							DataCBox.DataSource = null;
							this.DataSource = list;
							return;
						}
						DataCBox.Items.RemoveAt(i);
						return;
					}
				}
			}
		}
        #endregion

        #region 属性处理
        public override BodyBorderStyle BodyBorderStyle
        {
            get { return base.BodyBorderStyle; }
            set
            {
                // Keeps the button matching the control's background and docked right before the
                // style changes the layout.
                TSLB.BackColor = BackColor;
                TSLB.Dock = DockStyle.Right;
                m_bodyBorderStyle = value;
                switch (value)
                {
                    case BodyBorderStyle.Normal:
                        Height = Height > 32 ? Height : 18;
                        if (m_defaultBorderColor)
                        {
                            m_boderColor = Color.FromArgb(0, 0, 254);
                        }
                        // Normal style draws a one-pixel frame on all sides; TransparentBottom
                        // below clears only top, left and right, so the bottom padding stays as it
                        // was (1 from InitializeComponent).
                        DockPadding.All = 1;
                        break;
                    case BodyBorderStyle.None:
                        // 填满停靠时高度由父控件决定; 在 Mono 上强设高度会与父控件的布局来回改变而不停
                        if (Dock != DockStyle.Fill) Height = 16;
                        DockPadding.All = 0;
                        break;
                    case BodyBorderStyle.TransparentBottom:
                        Height = 16;
                        DockPadding.Top = 0;
                        DockPadding.Left = 0;
                        DockPadding.Right = 0;
                        BackColor = Color.Transparent;
                        if (m_defaultBorderColor)
                        {
                            m_boderColor = SystemColors.InactiveCaption;
                        }
                        break;
                }
            }
        }
		#endregion

        #region 消息处理
        protected internal override void LayoutInit()
        {
            base.LayoutInit();
            // Skipped until the handle exists and the control has a width. The combo box stays
            // hidden at the top-left, and its list is made as wide as the whole control.
            if (Created && Width > 0)
            {
                SetIconVisible();
                DataCBox.Left = 0;
                DataCBox.Top = -1;
                DataCBox.Visible = false;
                DataCBox.DropDownWidth = Width;
            }
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            switch (keyData)
            {
                // Returning true consumes Enter, so after closing the list the key goes no
                // further.
                case Keys.Enter:
                    DataCBox.DroppedDown = false;
                    return true;
                // Down opens the list only in list-only style and then still passes to the base
                // handling.
                case (Keys.Down):
                    if (DataCBox.DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        ShowDropDown();
                    }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Limits how many items the list shows so it fits above the bottom of the primary screen's
        /// working area, but never shows fewer than 8.
        /// </summary>
        protected virtual void ShowDropDown()
        {
            int maxItems = DataCBox.Items.Count;
            int dropDownTopPos = PointToScreen(DataCBox.Location).Y;
            int dropDownBottomPos = dropDownTopPos + maxItems * DataCBox.ItemHeight;
            // Example: 50 items of height 15 starting at screen y 700 would end at 1450; with a
            // working area 1040 high, the count becomes (1040 - 700) / 15 = 22.
            if (dropDownBottomPos > Screen.PrimaryScreen.WorkingArea.Height)
            {
                maxItems = Math.Abs(Screen.PrimaryScreen.WorkingArea.Height - dropDownTopPos) / DataCBox.ItemHeight; ;
            }
            if (maxItems < 8) maxItems = 8;
            // The hidden combo box must be visible and focused before it can open its list.
            DataCBox.Visible = true;
            DataCBox.Focus();
            DataCBox.MaxDropDownItems = maxItems;
            DataCBox.DroppedDown = true;
        }

        #region 事件触发
        protected virtual void OnButtonClicked()
        {
            if (ButtonClicked != null)
                ButtonClicked(this);
        }

        protected virtual void OnDropDown()
        {
            if (DropDown != null) DropDown(this, new EventArgs());
        }

        protected virtual void OnBoxClicked()
        {
            if (BoxClicked != null)
                BoxClicked(this);
        }

        /// <summary>
        /// BoxClicked is raised on every press, but the list opens only in DropDownList style,
        /// where typing is not possible.
        /// </summary>
        protected virtual void OnTextBoxMouseDown(MouseEventArgs e)
        {
            OnBoxClicked();
            if (DataCBox.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                ShowDropDown();
            }
        }


        protected virtual void OnLostFocus()
        {
            // The list closes only when focus has left both the text box and the combo box, so
            // moving focus from one to the other keeps it open.
            if (!WorkTB.Focused && !DataCBox.Focused)
            {
                DataCBox.DroppedDown = false;
                Refresh();
            }
        }

        protected virtual void OnSelectedValueChanged()
        {
            if (SelectedValueChanged != null)
                SelectedValueChanged(this, new EventArgs());
        }

        protected virtual void OnSelectedValueChanged(EventArgs e)
        {
            string id = "";
            string strLastValue = m_value;
            // While m_hasGiveText is set, the text already in WorkTB is kept.
            if (!m_hasGiveText)
            {
                if (DataCBox.SelectedItem != null)
                {
                    WorkTB.Text = DataCBox.SelectedItem.ToString();
                }
            }
            // The key is chosen in this order: the ArrayItem's Value, the combo box's non-blank
            // SelectedText, or WorkTB's text when value and text are the same or no list is bound.
            // Otherwise it stays "". Example: selecting an ArrayItem with value "01" stores "01".
            if (DataCBox.SelectedItem is ArrayItem)
            {
                ArrayItem item = (ArrayItem)DataCBox.SelectedItem;
                id = item.Value;
            }
            else if (DataCBox.SelectedText.Trim() != "")
            {
                id = DataCBox.SelectedText;
            }
            else if (!m_valueTextDiff || DataCBox.DataSource == null)
            {
                id = WorkTB.Text;
            }
            // SelectedValueChanged is raised on every call, while ValueChanged is raised only when
            // the key differs from the value before this call.
            OnSelectedValueChanged();
            if (strLastValue != id)
            {
                m_value = id;
                OnValueChanged(this);
            }
        }

        protected virtual void OnSelectionChangeCommitted(EventArgs e)
        {
            if (SelectionChangeCommited != null)
                SelectionChangeCommited(this);
        }

        protected virtual void OnSelectionChangeCommitted(object sender, EventArgs e)
        {
            if (DataCBox.SelectedItem != null)
            {
                // The flag brackets the text assignment so a text change triggered here does not
                // start another search in OnEnsureVisibleItem.
                m_commiteChange = true;
                string strText = DataCBox.SelectedItem.ToString();
                if (strText != WorkTB.Text)
                {
                    WorkTB.Text = strText;
                }
                m_commiteChange = false;
            }
            OnSelectionChangeCommitted(e);
        }
        protected virtual void OnDataSourceChanged(EventArgs e)
        {
            if (DataSourceChanged != null) DataSourceChanged(this, e);
        }

        /// <summary>
        /// Only in editable DropDown style: selects the first item whose text starts with the typed
        /// text. m_hasGiveText is raised meanwhile so the selection does not overwrite what the
        /// user typed.
        /// </summary>
        protected virtual void OnEnsureVisibleItem()
        {
            if (DataCBox.DropDownStyle == ComboBoxStyle.DropDown)
            {
                bool hasLastGiveTxt = m_hasGiveText;
                m_hasGiveText = true;
                int index = DataCBox.FindString(WorkTB.Text);
                DataCBox.SelectedIndex = index;
                // Without a match, or with unkeyed items, the typed text becomes the value.
                // Example: typing "Ap" with plain string items stores "Ap". A keyed match instead
                // gets its key from OnSelectedValueChanged.
                if ((index == -1 || !m_itemIsArrayItem) && m_value != WorkTB.Text)
                {
                    m_value = WorkTB.Text;
                    OnValueChanged(this);
                }
                m_hasGiveText = hasLastGiveTxt;
            }
        }
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            LayoutInit();
        }

        protected override void CheckChangedText(EventArgs e)
        {
            // Text-length checks run only when typing is possible and a maximum length is set.
            if (DataCBox.DropDownStyle != ComboBoxStyle.DropDownList && MaxTextLen > 0)
                base.CheckChangedText(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (m_commiteChange)
                return;
            base.OnTextChanged(e);
            OnEnsureVisibleItem();
        }

        #endregion


        #endregion

        #region 显示处理
        /// <summary>
        /// Reapplies the stored IconVisible state; the button's width is 16 when shown and 0 when
        /// hidden.
        /// </summary>
        private void SetIconVisible()
        {
            TSLB.Visible = m_iconVisible;
            if (m_iconVisible)
            {
                TSLB.Width = 16;
            }
            else
            {
                TSLB.Width = 0;
            }
        }
        #endregion

        #region 事件处理
        private void DataTB_MouseDown(object sender, MouseEventArgs e)
        {
            // A user click clears the flag, so the next selection writes its text into WorkTB
            // again.
            m_hasGiveText = false;
            OnTextBoxMouseDown(e);
        }

        private void DataCBox_LostFocus(object sender, EventArgs e)
        {
            // Mono 在焦点移到新的控件之前就引发 LostFocus: 等焦点移完再判断
            if (IsHandleCreated) BeginInvoke(new MethodInvoker(OnLostFocus)); else OnLostFocus();
        }

        #region  窗体处理
        private void DataCBox_DropDown(object sender, EventArgs e)
        {
            OnDropDown();
        }
        private void TSLB_Click(object sender, EventArgs e)
        {
            // ButtonClicked is raised first, then BoxClicked; the list then opens in every
            // DropDownStyle, unlike a click on the text box.
            OnButtonClicked();
            OnBoxClicked();
            ShowDropDown();
        }

        private void TSLB_MouseDown(object sender, MouseEventArgs e)
        {
            // Forwards presses on the button to this control's own mouse-down handling.
            base.OnMouseDown(e);
        }
        #endregion

        private void DataCBox_SelectedValueChanged(object sender, EventArgs e)
        {
            OnSelectedValueChanged(e);
        }

        private void DataCBox_DataSourceChanged(object sender, EventArgs e)
        {
            OnDataSourceChanged(e);
        }
        #endregion
    }
}
