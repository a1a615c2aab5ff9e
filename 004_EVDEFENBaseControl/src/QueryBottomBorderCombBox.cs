/*
 * Adds a comparison-operator selector in front of the base bottom-border combo box for query
 * forms. A read-only text box docked on the left shows the label of the chosen operator. Clicking
 * it drops down a hidden, zero-width ComboBox of ArrayItem label/operator pairs, and picking one
 * copies the label back into the text box. SymType chooses which operator set is loaded, and
 * Symbol returns the operator string of the current choice. The constructor must create both
 * helper controls before setting SymType, because the fill methods write to both.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVDEFEN.Collection;

namespace EVDEFEN.BaseControl
{
	public class QueryBottomBorderCombBox : BottomBorderComboBox
	{

    #region 属性方法

    [Description("获取或设置查询符号的类别"),Category("属性"),DefaultValue(SymbolType.None)]
    public SymbolType SymType
    {
      get{return m_type;}
      set
      {
        m_type = value ;
        // None leaves the current list in place. Selection loads the same four operators as
        // String.
        switch(value)
        {
          case SymbolType.Number:
            this.FillNumberSymbol();
            break;
          case SymbolType.String:
            this.FillStringSymbol();
            break;
          case SymbolType.Selection:
            this.FillStringSymbol();
            break;
        }
      }
    }

    /// <summary>
    /// 获取运算符值
    /// </summary>
    public string Symbol
    {
      get
      {
        // Returns an empty string when nothing is selected; otherwise returns the operator part,
        // e.g. "!=" for "不等于".
        if(m_symBox.SelectedIndex>-1)
        {
          ArrayItem item =  m_symBox.SelectedItem as ArrayItem;
          return item.Value ;
        }
        return "";
      }
    }

    #endregion

    #region 私有数据

		private System.ComponentModel.Container components = null;

    private SymbolType m_type=SymbolType.None;
    private CpTextBox m_symTextBox = null;
    private ComboBox m_symBox = null;

    #endregion

    //构造函数
    public QueryBottomBorderCombBox()
    {
			InitializeComponent();
      //初始化符号TextBox
      m_symTextBox = new CpTextBox();
      m_symTextBox.Multiline = true;
      m_symTextBox.ReadOnly = true;
      m_symTextBox.BorderStyle = BorderStyle.None;
      m_symTextBox.ForeColor = this.ForeColor;
      m_symTextBox.Visible = true ;
      m_symTextBox.Dock = DockStyle.Left;
      m_symTextBox.Cursor = this.Cursor;
      this.Controls.Add(m_symTextBox);
      m_symTextBox.MouseDown += new MouseEventHandler(m_symTextBox_MouseDown);
      //初始化计算符号ComboBox
      m_symBox = new ComboBox();
      m_symBox.SelectedIndex = -1;
      m_symBox.Visible = false;
      // The combo stays hidden and zero-width so that only its list shows when the text box click
      // sets DroppedDown.
      m_symBox.Width= 0;
      m_symBox.Location = new Point(0,-2);
      this.Controls.Add(m_symBox);
      m_symBox.SelectedIndexChanged += new EventHandler(m_symBox_SelectedIndexChanged);

      //计算符控件具备初始化功能
      m_symTextBox.SendToBack();
      this.WorkTB.BringToFront();
      this.TSLB.BringToFront();
      // Loads the string operators. This must run after both helper controls exist.
      this.SymType = SymbolType.String;
    }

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

		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion


    /// <summary>
    /// 填充数字查询符
    /// </summary>
    protected void FillNumberSymbol() 
    {
      ArrayList lst = new ArrayList();
      lst.Add(new ArrayItem("等于", "="));
      lst.Add(new ArrayItem("小于", "<"));
      lst.Add(new ArrayItem("小于等于", "<="));
      lst.Add(new ArrayItem("大于", ">"));
      lst.Add(new ArrayItem("大于等于", ">="));
      lst.Add(new ArrayItem("不等于", "!="));
      // A new DataSource replaces the previous set, and index 0 selects "=" so a choice exists
      // right after filling.
      m_symBox.DataSource = lst ;
      m_symBox.SelectedIndex = 0;
      Graphics gh = this.CreateGraphics();
      // The text box is sized to the longest label in this set ("小于等于") in the control's font, so
      // no label is cut off.
      Size SzInside = gh.MeasureString("小于等于",this.Font).ToSize();
      m_symTextBox.Width = SzInside.Width;
      gh.Dispose();
    }

    /// <summary>
    /// 填充选字符串查询符//
    /// </summary>
    protected void FillStringSymbol() 
    {
      ArrayList lst = new ArrayList();
      lst.Add(new ArrayItem("等于", "="));
      lst.Add(new ArrayItem("不等于", "!="));
      lst.Add(new ArrayItem("类似", "like%"));
      lst.Add(new ArrayItem("包含", "%like%"));
      m_symBox.DataSource = lst ;
      m_symBox.SelectedIndex = 0;
      Graphics gh = this.CreateGraphics();
      // "不等于" is the longest label here; the other labels are shorter.
      Size SzInside = gh.MeasureString("不等于",this.Font).ToSize();
      m_symTextBox.Width = SzInside.Width;
      gh.Dispose();
    }

    /// <summary>
    /// 填充选择项查询符//
    /// </summary>
    protected void FillSelectSymbol() 
    {
      ArrayList lst = new ArrayList();
      lst.Add(new ArrayItem("等于", "="));
      lst.Add(new ArrayItem("不等于", "!="));
      m_symBox.DataSource = lst ;
      m_symBox.SelectedIndex = 0;
      Graphics gh = this.CreateGraphics();
      // Both labels in this set fit the width of "不等于".
      Size SzInside = gh.MeasureString("不等于",this.Font).ToSize();
      m_symTextBox.Width = SzInside.Width;
      gh.Dispose();
    }
    
    #region 杂项内部函数

    private void m_symTextBox_MouseDown(object sender, MouseEventArgs e)
    {
      // Opens the hidden combo's list from a click on the visible label box.
      m_symBox.DroppedDown = true;
    }

    private void m_symBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      ArrayItem item = m_symBox.SelectedItem as ArrayItem;
      // Shows the label, not the operator, in the text box.
      m_symTextBox.Text = item.Text;
    }

    /// <summary>
    /// 重画控件
    /// </summary>
    protected internal override void LayoutInit()
    {
      base.LayoutInit ();
      // Lines the data combo up with WorkTB, just right of the operator box. Its dropdown gets the
      // remaining width, e.g. a 200-wide control with a 40-wide operator box gives 160.
      DataCBox.Left = WorkTB.Left;
      DataCBox.DropDownWidth = this.Width-m_symTextBox.Width;
      m_symBox.DropDownWidth = m_symTextBox.Width;
    }

		#endregion


  }
}
