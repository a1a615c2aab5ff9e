/*
 * Provides a from/to numeric range input: the inherited WorkTB holds the first number and tbNext
 * the second, with a "-" separator between them, docked left to right at equal widths. Text joins
 * the two with "至" and Value joins them with a comma; the setters split the string back. Edits in
 * tbNext pass through this control's OnTextChanged, which also raises the value-changed
 * notification. Mouse down and double click on tbNext are raised again as this control's own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVDEFEN.Collection;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 起止数值文本框
	/// </summary>
	public class DoubleNumberTextBox:BottomBorderTextBox
	{

    private CpTextBox tbNext;
    private Separator separatorLabel;
    private System.ComponentModel.Container components = null;


    public DoubleNumberTextBox()
		{
      // 该调用是设计器 Windows 窗体设计器所必需的
      InitializeComponent();
      WorkTB.Dock = DockStyle.Left;
      this.separatorLabel.Dock = DockStyle.Left;
      tbNext.Dock = DockStyle.Left;
      WorkTB.BringToFront();
      this.separatorLabel.BringToFront();
      tbNext.BringToFront();
      this.tbNext.TextChanged += new EventHandler(tbNext_TextChanged);
      this.tbNext.MouseDown += new MouseEventHandler(tbNext_MouseDown);
      this.tbNext.DoubleClick += new EventHandler(tbNext_DoubleClick);
    }

    public string FirstValue
    {
      get { return this.WorkTB.Text;}
      set { this.WorkTB.Text=value;}
    }

    public string NextValue
    {
      get { return this.tbNext.Text; }
      set { this.tbNext.Text = value; }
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

		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
      this.tbNext = new EVDEFEN.BaseControl.CpTextBox();
      this.separatorLabel = new EVDEFEN.BaseControl.Separator();
      this.SuspendLayout();
      // 
      // WorkTB
      // 
      this.WorkTB.Name = "WorkTB";
      this.WorkTB.Size = new System.Drawing.Size(374, 158);
      // 
      // tbNext
      // 
      this.Controls.Add(this.tbNext);
      this.Controls.Add(this.separatorLabel);
      this.tbNext.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tbNext.Location = new System.Drawing.Point(216, 8);
      this.tbNext.Multiline = true;
      this.tbNext.Name = "tbEndDate";
      this.tbNext.Size = new System.Drawing.Size(100, 21);
      this.tbNext.TabIndex = 14;
      this.tbNext.Text = "";
      // 
      // separatorLabel
      // 
      this.separatorLabel.Location = new System.Drawing.Point(192, 64);
      this.separatorLabel.Name = "separatorLabel";
      this.separatorLabel.Size = new System.Drawing.Size(10, 16);
      this.separatorLabel.TabIndex = 14;
      this.separatorLabel.Text = "-";
      this.separatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // DoubleDateTextBox
      // 
      this.Name = "DoubleDateTextBox";
      this.Size = new System.Drawing.Size(376, 160);
      this.ResumeLayout(false);
    }
		#endregion

    public override string Text
    {
      get
      {
        return FirstValue + "至" + NextValue;
      }
      set
      {

        if (value.Trim() == "")
        {
          FirstValue = "";
          NextValue = "";
          return;
        }

        string[] strTmp = value.Split('至');
        this.FirstValue = strTmp[0];
        if (strTmp.Length > 1)
        {
          this.NextValue = strTmp[1];
        }
      }
    }

    public override string Value
    {
      get
      {
        return FirstValue + "," + NextValue;
      }
      set
      {
        // The notification fires only when the raw string differs from m_value. It fires before
        // the boxes are updated, so handlers still see the old FirstValue and NextValue. Writing
        // to tbNext below can raise it again through tbNext_TextChanged.
        if(m_value != value)
        {
          m_value = value;
          OnValueChanged(this);
        }
        
        if (value.Trim() == "")
        {
          FirstValue = "";
          NextValue = "";
          return;
        }

        // "5,10" sets 5 and 10, while "5" replaces only the first value and keeps the second.
        string[] strTmp = value.Split(',');
        this.FirstValue = strTmp[0];
        if (strTmp.Length > 1)
        {
          this.NextValue = strTmp[1];
        }

      }
    }

    /// <summary>
    /// 重画控件
    /// </summary>
    protected internal override void LayoutInit()
    {
      base.LayoutInit();
      // Subtracts the one-pixel padding on each side and the separator, then halves, e.g. (376 - 2
      // - 10) / 2 = 182 per box.
      int w = (this.Width - 2 - separatorLabel.Width);
      w /= 2;

      WorkTB.Width = w;
      tbNext.Width = w;
    }

    protected override void OnLoad(EventArgs e)
    {
      this.LayoutInit();
      base.OnLoad (e);
    }

    #region 杂项内部函数

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged (e);
      // Every text change, including changes forwarded from tbNext, also counts as a value change.
      OnValueChanged(this);
    }
    /// <summary>
    /// Passes tbNext's change on as a change of the whole control.
    /// </summary>
    private void tbNext_TextChanged(object sender, System.EventArgs e)
    {
      this.OnTextChanged(e);
    }

    private void tbNext_MouseDown(object sender, MouseEventArgs e)
    {
      base.OnMouseDown (e);
    }

    private void tbNext_DoubleClick(object sender, EventArgs e)
    {
      base.OnDoubleClick (e);
    }    
		#endregion

	}
}
