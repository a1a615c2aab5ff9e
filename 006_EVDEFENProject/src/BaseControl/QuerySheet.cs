/*
 * Builds a query form on top of the base edit sheet. Each field can get an operator combo box
 * (equal, less than, like and so on) placed at the left of its input control. CollectCondition
 * turns the filled-in inputs into condition arrays for a search. The create and location hooks
 * share the index-aligned arrays m_symBox and dataControls, so CreateSheet must size m_symBox
 * before the base class builds controls. Value changes, and Enter in an item, raise
 * ItemValueChanged. In ItemClearEffect mode, a change first clears the other items on the current
 * page.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVDEFEN.Collection;
using TSchema;
using EVDEFEN.BaseControl;

namespace EVDEFEN.Project.BaseControl
{
    /// <summary>
    /// 表单项目对象
    /// </summary>
    public class QuerySheet : EditSheet
    {

        /// <summary>
        /// Backing delegate for ItemValueChanged; the explicit add/remove accessors below combine
        /// and remove handlers on this field, and OnItemValueChanged invokes it.
        /// </summary>
        private ItemValueChangedHandler m_itemValueChanged;
        public event ItemValueChangedHandler ItemValueChanged
        {
            add
            {
                m_itemValueChanged += value;
            }
            remove
            {
                m_itemValueChanged -= value;
            }
        }
        private Container components = null;
        /// <summary>
        /// Operator boxes in the same index order as dataControls; an entry stays null when its
        /// column gets no operator, and every reader checks for that null.
        /// </summary>
        private BottomBorderComboBox[] m_symBox = null;
        /// <summary>
        /// Starts from the project-wide setting; it decides which items CollectCondition reads and
        /// whether a value change clears sibling items.
        /// </summary>
        private QueryAction m_queryAction = ProjectInfo.QueryAction;
        //是否屏蔽ItemValueChanged事件
        private bool m_freezeItemValueChanged = false;
        //是否响应“删除”菜单命令
        private bool m_dealDeleteCommand = true;

        /// <summary>
        /// A query sheet starts out neither new data nor in edit mode, with sunken item borders.
        /// </summary>
        public QuerySheet()
        {
            // 该调用是 Windows.Forms 设计器所必需的。
            InitializeComponent();

            isNewData = false;
            IsEditMode = false;
            ItemBodyBorderStyle = BodyBorderStyle.Sunken;
        }

        /// <summary>
        /// Each button's Tag is the command string that MenuButtonClick switches on; the first
        /// button's text and tag follow m_minState so it starts in the right show/hide state.
        /// </summary>
        protected override void InitStandardToolBar()
        {
            ToolBarButton newButton;
            string buttonCaption;

            //显示/隐藏填写栏
            buttonCaption = m_minState ? "显示填写栏" : "隐藏填写栏";
            newButton = new ToolBarButton(buttonCaption);
            newButton.Tag = m_minState ? "SHOW" : "HIDE";
            tbMenu.Buttons.Add(newButton);

            //清除
            newButton = new ToolBarButton("清空");
            newButton.Tag = "CLEAR";
            tbMenu.Buttons.Add(newButton);

            //查询
            newButton = new ToolBarButton("查询");
            newButton.Tag = "QUERY";
            tbMenu.Buttons.Add(newButton);

            //返回列表
            newButton = new ToolBarButton("返回");
            newButton.Tag = "RETURN";
            tbMenu.Buttons.Add(newButton);

            //分隔条
            newButton = new ToolBarButton("");
            newButton.Style = ToolBarButtonStyle.Separator;
            tbMenu.Buttons.Add(newButton);

            //退出按钮
            newButton = new ToolBarButton("退出");
            newButton.Tag = "CANCEL";
            tbMenu.Buttons.Add(newButton);
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed designer components are released when disposing is true; the base class
            // always gets the call.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // tbMenu
            // 
            this.tbMenu.Name = "tbMenu";
            // 
            // body
            // 
            this.body.Name = "body";
            //
            // QuerySheet
            //
            this.Name = "QuerySheet";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// 给数字字段填写符号
        /// </summary>
        /// <param name="fillBox"></param>
        protected void FillNumberSymbol(BottomBorderComboBox fillBox)
        {
            // A null box is ignored.
            if (fillBox == null) return;

            ArrayList dsItem = new ArrayList();
            dsItem.Add(new ArrayItem("等于", "="));
            dsItem.Add(new ArrayItem("小于", "<"));
            dsItem.Add(new ArrayItem("小于等于", "<="));
            dsItem.Add(new ArrayItem("大于", ">"));
            dsItem.Add(new ArrayItem("大于等于", ">="));
            dsItem.Add(new ArrayItem("不等于", "!="));
            // The list pairs display text with the operator token, and the token is the value that
            // CollectCondition later reads from the box.
            fillBox.DataSource = dsItem;
            fillBox.Value ="=";
            // The box is made exactly as wide as its longest caption, measured with the box font,
            // so every choice fits; the Graphics object is disposed once measured.
            Graphics g = this.CreateGraphics() ;
            Size actualStringSize = g.MeasureString("小于等于", fillBox.Font).ToSize();
            fillBox.Width =actualStringSize.Width;
            g.Dispose() ;
        }

        /// <summary>
        /// 给字符串字段填写符号
        /// </summary>
        /// <param name="fillBox"></param>
        protected void FillStringSymbol(BottomBorderComboBox fillBox)
        {
            // Same pattern as FillNumberSymbol, but with text operators; the default "%like%"
            // gives a contains search unless the user picks another.
            if (fillBox == null) return;

            ArrayList dsItem = new ArrayList();
            dsItem.Add(new ArrayItem("等于", "="));
            dsItem.Add(new ArrayItem("不等于", "!="));
            dsItem.Add(new ArrayItem("类似", "like%"));
            dsItem.Add(new ArrayItem("包含", "%like%"));
            fillBox.DataSource = dsItem;
            fillBox.Value = "%like%";
            Graphics g = this.CreateGraphics() ;
            // "不等于" is the longest caption in this list, so its measured width fits all four
            // choices.
            Size actualStringSize = g.MeasureString("不等于", fillBox.Font).ToSize();
            fillBox.Width=actualStringSize.Width ;
            g.Dispose() ;
        }

        /// <summary>
        /// 给布尔类型字段填写符号
        /// </summary>
        /// <param name="fillBox"></param>
        protected void FillSelectSymbol(BottomBorderComboBox fillBox)
        {
            // Used for picked and constant-list fields, which only allow equal or not equal; "="
            // is the default.
            if (fillBox == null) return;

            ArrayList dsItem = new ArrayList();
            dsItem.Add(new ArrayItem("等于", "="));
            dsItem.Add(new ArrayItem("不等于", "!="));
            fillBox.DataSource = dsItem;
            fillBox.Value = "=";
            Graphics g = this.CreateGraphics() ;
            Size actualStringSize = g.MeasureString("不等于", fillBox.Font).ToSize();
            fillBox.Width=actualStringSize.Width ;
            g.Dispose() ;
        }

        /// <summary>
        /// 显示符号
        /// </summary>
        protected virtual void ShowSymbol()
        {
            // Only acts while the sheet is visible, and only for items on the current page, so
            // boxes of other pages stay hidden.
            if (this.Visible)
            {
                SheetPage page =m_pages.CurrentPage;
                if (page == null) return;
                for (int i = page.StartIndex; i <= page.EndIndex; i++)
                {
                    if (m_symBox[i] != null) m_symBox[i].Visible = true;
                }
            }
        }

        /// <summary>
        /// 从数据源读取条件值
        /// </summary>
        /// <returns></returns>
        public virtual object[] CollectCondition(ref string strChecks)
        {
            // Returns null when no controls exist yet, that is, before CreateSheet.
            if (this.dataControls == null) return null;

            int _endIndex=0;
            int _startIndex=0;
            SheetPage curPage;

            // The four item/page modes read only the current page; any other mode reads every
            // item, from 0 to the last index.
            switch (m_queryAction)
            {
                case QueryAction.ItemEffect:
                case QueryAction.ItemClearEffect:
                case QueryAction.ItemsEffect:
                case QueryAction.PageEffect:
                    curPage = Pages.CurrentPage;
                    _endIndex = curPage.EndIndex;
                    _startIndex = curPage.StartIndex;
                    break;
                default:
                    _endIndex = dataControls.Length - 1;
                    _startIndex = 0;
                    break;
            }

            // strChecks is rebuilt on each call as concatenated "{FieldName:QuotatedValue}"
            // pieces, one for each non-empty check-point item.
            strChecks = "";

            ///建立tData来保存条件
            object objCondition = null;
            // The result is as long as dataControls, not just the scanned range, so each slot
            // matches its control index; slots outside the range or skipped stay null.
            object[] tData = new object[dataControls.Length];
            for (int i = _startIndex; i <= _endIndex; i++)
            {
                DataLabel dLab = Lab[i];
                BottomBorderRoot dataCtrl = dataControls[i];
                BottomBorderRoot dataSym = m_symBox[i];

                //完整性检查
                if (dataCtrl.IsCheckPoint && dataCtrl.Value.Trim() != "")
                {
                    strChecks = strChecks + "{" + dataCtrl.FieldName + ":" + dataCtrl.QuotatedValue + "}";
                }
                // A KeyKind 1 field is left out while its label's RowIndex is 0 or less; fields
                // with empty values are also left out.
                if (dataCtrl.KeyKind == 1 && dLab.RowIndex <= 0) continue;
                if (dataCtrl.Value.Trim()== "") continue;
                // Each condition is {FieldName, DataType, operator, value}, or {FieldName,
                // DataType, "-", low, high} for a range; for example a plain int box with "<" and
                // 5 gives {name, "int", "<", "5"}.
                switch (dataCtrl.DataType)
                {
                    // "smallmoney" is listed with the other numeric types, so a two-value box
                    // gives a range.
                    case "smallmoney":
                    case "int":
                    case "long":
                    case "bigint":
                    case "float":
                    case "decimal":
                    case "money":
                        //是否双记录数字
                        if(dataCtrl is DoubleNumberTextBox)
                        {
                            string _first= ((DoubleNumberTextBox)dataCtrl).FirstValue ;
                            string _next = ((DoubleNumberTextBox)dataCtrl).NextValue ;
                            objCondition = new object[] { dataCtrl.FieldName, dataCtrl.DataType, "-" ,_first,_next};
                        }
                        else
                        {
                            objCondition = new object[] { dataCtrl.FieldName, dataCtrl.DataType, dataSym==null?"=":dataSym.Value, dataCtrl.Value };
                        }
                        break;
                    case "smalldatetime":
                    case "datetime":
                        // The cast depends on OnBeforeCreateControl having created a
                        // DoubleDateTextBox for every date column; a range is built when at least
                        // one end is filled, and the empty end is passed on as it is.
                        string _startTime = ((DoubleDateTextBox)dataCtrl).StartTime;
                        string _endTime = ((DoubleDateTextBox)dataCtrl).EndTime;
                        if (_startTime.Trim() != "" || _endTime.Trim() != "")
                        {
                            objCondition = new object[] { dataCtrl.FieldName, dataCtrl.DataType, "-", _startTime, _endTime };
                        }
                        break;
                    default:
                        // Without an operator box the operator defaults to "=".
                        objCondition = new object[] { dataCtrl.FieldName, dataCtrl.DataType, dataSym==null?"=":dataSym.Value, dataCtrl.Value};
                        break;
                }

                tData[i] = objCondition;
            }

            return tData;
        }

        /// <summary>
        /// Single-item form of CollectCondition: it returns null for a missing sheet, an
        /// out-of-range index, or a KeyKind 1 field with no row; otherwise it returns a one-element
        /// array.
        /// </summary>
        public virtual object[] CollectCondition(ref string strChecks,int itemIndex)
        {
            if (dataControls == null || itemIndex < 0 || itemIndex >= dataControls.Length) return null;

            strChecks = "";
            object objCondition = null;

            DataLabel dLab = Lab[itemIndex];
            BottomBorderRoot dataCtrl = dataControls[itemIndex];
            BottomBorderRoot dataSym = m_symBox[itemIndex];
            // Unlike the list form, this key check comes before the check-point test, so a skipped
            // key field leaves strChecks empty.
            if (dataCtrl.KeyKind == 1 && dLab.RowIndex <= 0) return null;
            //完整性检查
            if (dataCtrl.IsCheckPoint && dataCtrl.Value.Trim() != "")
            {
                strChecks = strChecks + "{" + dataCtrl.FieldName + ":" + dataCtrl.QuotatedValue + "}";
            }
            // An empty value still returns an array, holding a single null, so a caller can tell
            // "no condition" apart from the null returned for an invalid item.
            if (dataCtrl.Value.Trim()== "") return new object[]{objCondition};
            // Same condition shapes and operator defaults as the list form above.
            switch (dataCtrl.DataType)
            {
                case "smallmoney":
                case "int":
                case "long":
                case "bigint":
                case "float":
                case "decimal":
                case "money":
                    //是否双记录数字
                    if(dataCtrl is DoubleNumberTextBox)
                    {
                        string _first= ((DoubleNumberTextBox)dataCtrl).FirstValue ;
                        string _next = ((DoubleNumberTextBox)dataCtrl).NextValue ;
                        objCondition = new object[] { dataCtrl.FieldName, dataCtrl.DataType, "-" ,_first,_next};
                    }
                    else
                    {
                        objCondition = new object[] { dataCtrl.FieldName, dataCtrl.DataType, dataSym==null?"=":dataSym.Value, dataCtrl.Value };
                    }
                    break;
                case "smalldatetime":
                case "datetime":
                    string _startTime = ((DoubleDateTextBox)dataCtrl).StartTime;
                    string _endTime = ((DoubleDateTextBox)dataCtrl).EndTime;
                    if (_startTime.Trim() != "" || _endTime.Trim() != "")
                    {
                        objCondition = new object[] { dataCtrl.FieldName, dataCtrl.DataType, "-", _startTime, _endTime };
                    }
                    break;
                default:
                    objCondition = new object[] { dataCtrl.FieldName, dataCtrl.DataType, dataSym==null?"=":dataSym.Value, dataCtrl.Value};
                    break;
            }

            return new object[]{objCondition};
        }

        /// <override>
        /// 从数据源获取数据子项
        /// </override>
        public override ColumnList GetEntityInfo()
        {
            // Reads the column list for m_sheetTable from the schema, disposes the schema object,
            // and turns off the body shadow before handing the columns back.
            DBSchema obDBSchema = new DBSchema() ;
            ColumnList colList= obDBSchema.GetColumnsInfo(this.m_sheetTable, false) ;
            obDBSchema.Dispose() ;
            this.body.ShadowVisible = false;
            return colList;
        }

        /// <override>
        /// 生成界面
        /// </override>
        public override void CreateSheet(ColumnList columns)
        {
            // The create and location hooks below index m_symBox, so it has to exist, sized to the
            // column count, before the base class builds the controls.
            m_symBox = new BottomBorderComboBox[(int)columns.Base.Count];
            base.CreateSheet (columns );
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Operator boxes become visible again once the sheet itself is shown.
            base.OnVisibleChanged (e);
            ShowSymbol();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // Enter is consumed here (true stops further key handling) and raises the
                // value-changed path for the active item, so Enter can start a query.
                case Keys.Enter:
                    InnerItemValueChanged(this.ActiveItem);
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        protected override void OnBeforeCreateControl(ColumnInfo column, int index)
        {
            // Replaces the default input for range-capable types before the base class handles the
            // column: numeric columns with EditKind below 10 get a two-value number box, and date
            // columns always get a read-only, emptied two-date box.
            switch (column.DataType)
            {
                case "int":
                case "long":
                case "bigint":
                case "float":
                case "decimal":
                case "money":
                case "smallmoney":
                    if (column.EditKind < 10)
                    {
                        dataControls[index] = new EVDEFEN.BaseControl.DoubleNumberTextBox();
                    }
                    break;
                case "smalldatetime":
                case "datetime":
                    dataControls[index] = new EVDEFEN.BaseControl.DoubleDateTextBox();
                    dataControls[index].ReadOnly = true;
                    dataControls[index].Value = "";
                    break;
            }
            base.OnBeforeCreateControl (column, index);
        }

        protected override void OnAfterCreateControl(ColumnInfo column, int index)
        {
            // Operator boxes and value-change wiring are only set up for columns whose HPos is
            // above 0.
            if (column.HPos > 0)
            {
                // Picked and constant-list fields only get equal/not-equal; otherwise numeric and
                // date types get the comparison list and "varchar" gets the text list; any other
                // type gets no operator box.
                switch (column.EditKind)
                {
                    case (short)EditType.DataPickedCombo:
                    case (short)EditType.ConstSelectedBox:
                        m_symBox[index] = new BottomBorderComboBox();
                        m_symBox[index].BodyBorderStyle = BodyBorderStyle.Sunken;
                        FillSelectSymbol(m_symBox[index]);
                        break;
                    default:
                        switch (column.DataType)
                        {
                            case "int":
                            case "long":
                            case "bigint":
                            case "float":
                            case "decimal":
                            case "money":
                            case "smallmoney":
                            case "smalldatetime":
                            case "datetime":
                                m_symBox[index] = new BottomBorderComboBox();
                                m_symBox[index].BodyBorderStyle = BodyBorderStyle.Sunken;
                                FillNumberSymbol(m_symBox[index]);
                                break;
                            case "varchar":
                                m_symBox[index] = new BottomBorderComboBox();
                                m_symBox[index].BodyBorderStyle = BodyBorderStyle.Sunken;
                                FillStringSymbol(m_symBox[index]);
                                break;
                        }
                        break;
                }

                // These edit kinds report changes through ValueChanged; the VButton combo variants
                // are cast to a combo box and hooked through SelectionChangeCommited instead, and
                // other kinds are not wired.
                switch (column.EditKind)
                {
                    case (short)EditType.IntegralTextBox:
                    case (short)EditType.DataPickedCombo:
                    case (short)EditType.ConstSelectedBox:
                    case (short)EditType.PeopleSelect:
                    case (short)EditType.DesktopSelect:
                    case (short)EditType.CalcuatorButton:
                        dataControls[index].ValueChanged += this.InnerItemValueChanged;
                        break;
                    case (short)EditType.DataPickedComboWithVButton:
                    case (short)EditType.ConstSelectedBoxWithVButton:
                        ((BottomBorderComboBox)dataControls[index]).SelectionChangeCommited += this.InnerItemValueChanged;
                        break;
                }
            }

            // New operator boxes start hidden inside the body and are shown only after
            // positioning, in OnAfterLocationControl.
            if (m_symBox[index] != null)
            {
                m_symBox[index].Visible = false;
                this.body.Controls.Add(m_symBox[index]);
            }

            base.OnAfterCreateControl (column, index);
        }

        protected override void OnBeforeLocationControl(int index, Label lab, BottomBorderRoot dataCtrl)
        {
            // Hidden while the base class moves controls, so a box is not seen at a stale
            // position.
            if (m_symBox[index] != null)
                m_symBox[index].Visible = false;
            base.OnBeforeLocationControl (index, lab, dataCtrl);
        }

        protected override void OnAfterLocationControl(int index, Label lab, BottomBorderRoot dataCtrl)
        {
            // The operator box takes the input's left slot, and the input is shifted right and
            // narrowed by the box width; for example an input at Left 100, Width 200 with a
            // 60-wide box ends at Left 160, Width 140.
            if (m_symBox[index] != null)
            {
                m_symBox[index].IconVisible = false;
                m_symBox[index].Left = dataControls[index].Left;
                m_symBox[index].Top = dataControls[index].Top;
                m_symBox[index].BackColor = dataControls[index].BackColor;
                dataCtrl.Left = m_symBox[index].Right;
                dataCtrl.Width -= m_symBox[index].Width;
                m_symBox[index].Visible = true;
            }
            base.OnAfterLocationControl (index, lab, dataCtrl);
        }

        protected override void MenuButtonClick(ToolBarButtonClickEventArgs e)
        {
            // The tag set in InitStandardToolBar chooses the action; QUERY, RETURN and any tag not
            // listed fall through to the base handler.
            string tag = e.Button.Tag.ToString();
            switch (tag)
            {
                case "CLEAR":
                    this.Clear();
                    break;
                // Hide and show flip the same button's tag and caption, so the next click does the
                // opposite.
                case "HIDE":
                    this.OnHideClicked();
                    e.Button.Tag = "SHOW";
                    e.Button.Text = "显示填写栏";
                    base.OnToolBarButtonClicked(e);
                    break;
                case "SHOW":
                    this.OnShowClicked();
                    e.Button.Tag = "HIDE";
                    e.Button.Text = "隐藏填写栏";
                    base.OnToolBarButtonClicked(e);
                    this.Body.Refresh();
                    break;
                // Page up/down commands are swallowed here and not passed to the base handler.
                case "MABC_PDOWN":
                case "MABC_PUP":
                    break;
                case "CANCEL":
                    // The hosting form is closed before the click is reported to the base class.
                    this.FindForm().Close();
                    base.OnToolBarButtonClicked(e);
                    break;
                case "DELETE":
                    // When DealDeleteCommand is false, delete is dropped without reaching the base
                    // handler.
                    if (!m_dealDeleteCommand)
                    {
                        return;
                    }
                    base.MenuButtonClick(e);
                    break;
                default:
                    base.MenuButtonClick(e);
                    break;
            }
        }

        /// <summary>
        /// Empties every input, not just the current page, except those holding a KeptValue, which
        /// keep their value.
        /// </summary>
        public override void Clear()
        {
            if (this.dataControls != null)
            {
                for (int i = 0; i < this.dataControls.Length; i++)
                {
                    if (this.dataControls[i].KeptValue == null)
                    {
                        this.dataControls[i].ChangeValue("");
                        this.dataControls[i].Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// 主动触发ItemValueChanged事件
        /// </summary>
        /// <param name="sender"></param>
        protected virtual void OnItemValueChanged(BottomBorderRoot sender)
        {
            // Subscribers receive the sheet as the first argument and the changed item as the
            // second; nothing is raised when there are none.
            if (m_itemValueChanged != null)
            {
                m_itemValueChanged(this, sender);
            }
        }

        /// <summary>
        /// 表单自定义事件的激发额外行为
        /// </summary>
        /// <param name="sender"></param>
        protected virtual void OnItemValueChangedEffect(BottomBorderRoot sender)
        {
            // Acts only in ItemClearEffect mode: changing one item empties the other items on the
            // current page.
            if (this.m_queryAction == QueryAction.ItemClearEffect)
            {
                // Guards against re-entry, so that if clearing a sibling raises its change
                // handler, the nested call returns at once; the finally block resets the flag even
                // when clearing throws.
                if (m_freezeItemValueChanged)
                {
                    return;
                }
                try
                {
                    m_freezeItemValueChanged = true;
                    // The sender's ID is used as its index in dataControls to skip the changed
                    // item itself.
                    int index = sender.ID;
                    SheetPage page = Pages.CurrentPage;
                    for (int i = page.StartIndex; i <= page.EndIndex; i++)
                    {
                        BottomBorderRoot b = dataControls[i];
                        // Key fields, items with a kept value, and items whose label has no row
                        // (RowIndex 0 or less) are left unchanged.
                        if (i != index && b.KeyKind != 1 && b.KeptValue == null
                            && Lab[i].RowIndex > 0)
                        {
                            b.ChangeValue("");
                            b.Text = "";
                        }
                    }
                }
                finally
                {
                    m_freezeItemValueChanged = false;
                }
            }
        }

        /// <summary>
        /// 固有控件值改变事件处理：激发一般和监测事件
        /// </summary>
        /// <param name="sender"></param>
        private void InnerItemValueChanged(BottomBorderRoot sender)
        {
            // The clearing effect runs before the public event, so subscribers see the siblings
            // already emptied.
            OnItemValueChangedEffect(sender);
            OnItemValueChanged(sender);
        }

        #region 属性

        /// <summary>
        /// 获取符号框
        /// </summary>
        [Browsable(false)]
        public BottomBorderComboBox[] SymbolBoxs
        {
            get
            {
                // Returns the internal array itself, so callers see the same boxes the sheet
                // positions and reads.
                return this.m_symBox;
            }
        }

        /// <summary>
        /// 获取或设置控件查询操作触发的方式
        /// </summary>
        [Browsable(true)]
        [Category("行为")]
        [DefaultValue(QueryAction.ItemEffect)]
        [Description("获取或设置控件查询操作触发的方式")]
        public QueryAction QueryAction
        {
            get
            {
                return m_queryAction;
            }
            set
            {
                // Takes effect on the next CollectCondition call or value change; nothing is
                // rebuilt here.
                m_queryAction = value;
            }
        }

        /// <summary>
        /// 是否响应“删除”菜单命令
        /// </summary>
        [DefaultValue(true)]
        [Category("行为")]
        [Browsable(false)]
        [Description("是否响应“删除”菜单命令")]
        internal bool DealDeleteCommand
        {
            get
            {
                // Read by MenuButtonClick; false makes the sheet ignore the "DELETE" command.
                return this.m_dealDeleteCommand;
            }
            set
            {
                m_dealDeleteCommand = value;
            }
        }

        #endregion 

    }
}
