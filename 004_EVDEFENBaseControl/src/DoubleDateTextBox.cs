/*
 * Builds a start/end date range input from the inherited WorkTB (start), a "-" separator and
 * tbEndDate (end), docked left to right at equal widths. Clicking either box records which end is
 * being edited in m_selType and opens the dropdown of a hidden DateTimePicker. When the picker's
 * value changes, the chosen date is formatted and written into that box, and a value-changed
 * notification is raised. Text joins the two ends with "至" and Value joins them with a comma; both
 * setters split the string back the same way.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVDEFEN.Collection;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 起止日期文本框
	/// </summary>
	public class DoubleDateTextBox:BottomBorderTextBoxRoot
	{
		private CpTextBox tbEndDate;
		private System.Windows.Forms.DateTimePicker dateBox;
    private Separator separatorLabel;

		#region 重载属性方法

    public override string DataType
    {
      get
      {
        return base.DataType;
      }
      set
      {
        base.DataType = value;
        // "smalldatetime" picks the date-only format; every other data type picks
        // ShortDateLongTime for picked dates.
        this.ValueFormatType = value == "smalldatetime" ? DateFormatType.Date : DateFormatType.ShortDateLongTime;
      }
    }
		public override string Text
		{
			get
			{
				return StartTime + "至" + EndTime;
			}
			set
			{
        // A blank or all-space string clears both ends.
        if (value.Trim() == "")
        {
          StartTime = "";
          EndTime = "";
          return;
        }

        // "a至b" puts a in the start box and b in the end box. Without "至", only the start is
        // replaced and the end keeps its old text. Pieces after the second are dropped.
        string[] strTmp = value.Split('至');
        this.StartTime = strTmp[0] ;
        if (strTmp.Length > 1)
        {
          this.EndTime = strTmp[1] ;
        }
			}
		}

		public override string Value
		{
			get
			{
				return StartTime + "," + EndTime;
			}
			set
			{
				base.Value = value;
        if (value.Trim() == "")
        {
          StartTime = "";
          EndTime = "";
          return;
        }

        // Same split on a comma, e.g. "a,b" fills both ends, while "a" replaces only the start.
        string[] strTmp = value.Split(',');
        this.StartTime = strTmp[0];
        if (strTmp.Length >1)
        {
          this.EndTime = strTmp[1];
        }
			
			}
		}

		#endregion

    private System.ComponentModel.Container components = null;

    /// <summary>
    /// While this is None, picker changes are ignored because dateBox_ValueChanged matches only
    /// Start or End.
    /// </summary>
    private SelecteDateType m_selType = SelecteDateType.None;
    private  DateFormatType m_formatType = DateFormatType.Date;

    public DateFormatType ValueFormatType
    {
      get { return m_formatType; }
      set { m_formatType = value; }
    }

    public string StartTime
    {
      get { return WorkTB.Text; }
      set { WorkTB.Text = value; ; }
    }

    public string EndTime
    {
      get { return tbEndDate.Text; }
      set { tbEndDate.Text = value; ; }
    }

		public DoubleDateTextBox()
		{
			// 该调用是设计器 Windows 窗体设计器所必需的
			InitializeComponent();
			WorkTB.MouseDown+=new MouseEventHandler(tbSartDate_MouseDown);
			tbEndDate.MouseDown+=new MouseEventHandler(tbEndDate_MouseDown);
      tbEndDate.DoubleClick += new EventHandler(tbEndDate_DoubleClick);
			dateBox.ValueChanged+=new EventHandler(dateBox_ValueChanged);
			dateBox.CloseUp+=new EventHandler(dateBox_CloseUp);
      WorkTB.Dock = DockStyle.Left;
      this.separatorLabel.Dock = DockStyle.Left;
      tbEndDate.Dock = DockStyle.Left;
      WorkTB.BringToFront();
      this.separatorLabel.BringToFront(); 
      tbEndDate.BringToFront();
      this.ValueTextDiff = true;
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
      this.tbEndDate = new EVDEFEN.BaseControl.CpTextBox();
      this.separatorLabel = new EVDEFEN.BaseControl.Separator();
      this.dateBox = new System.Windows.Forms.DateTimePicker();
      this.SuspendLayout();
      // 
      // WorkTB
      // 
      this.WorkTB.Name = "WorkTB";
      this.WorkTB.Size = new System.Drawing.Size(374, 158);
      // 
      // tbEndDate
      // 
      this.tbEndDate.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tbEndDate.Location = new System.Drawing.Point(216, 8);
      this.tbEndDate.Multiline = true;
      this.tbEndDate.Name = "tbEndDate";
      this.tbEndDate.Size = new System.Drawing.Size(100, 21);
      this.tbEndDate.TabIndex = 14;
      this.tbEndDate.Text = "";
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
      // dateBox
      // 
      this.dateBox.Location = new System.Drawing.Point(64, 112);
      this.dateBox.Name = "dateBox";
      this.dateBox.Size = new System.Drawing.Size(136, 21);
      this.dateBox.TabIndex = 16;
      // 
      // DoubleDateTextBox
      // 
      this.Controls.Add(this.dateBox);
      this.Controls.Add(this.tbEndDate);
      this.Controls.Add(this.separatorLabel);
      this.DockPadding.Bottom = 1;
      this.DockPadding.Left = 1;
      this.DockPadding.Right = 1;
      this.DockPadding.Top = 1;
      this.Name = "DoubleDateTextBox";
      this.Size = new System.Drawing.Size(376, 160);
      this.Controls.SetChildIndex(this.separatorLabel, 0);
      this.Controls.SetChildIndex(this.tbEndDate, 0);
      this.Controls.SetChildIndex(this.dateBox, 0);
      this.Controls.SetChildIndex(this.WorkTB, 0);
      this.ResumeLayout(false);

		}
		#endregion

    protected enum SelecteDateType
		{
      None,
			Start,
			End,
		}

		/// <summary>
		/// 重画控件
		/// </summary>
		protected internal override void LayoutInit()
		{
			base.LayoutInit();
			// Removes the one-pixel padding on each side and the separator, then halves. E.g.
			// width 376 with a 10-pixel separator gives (376 - 2 - 10) / 2 = 182 per box. A
			// negative result leaves the widths as they are.
			int w = (this.Width - 2 - separatorLabel.Width);
			w/=2;
			if(w<0)
			{return;}

			WorkTB.Width =w;
			tbEndDate.Width = w;
		}

		//下拉时间选择菜单
		protected void ShowDateBox(Point position)
		{
			// The picker keeps zero width so that only its calendar dropdown appears, under the
			// clicked box's X. It must have focus before Alt+Down ("%{DOWN}") is sent, because
			// that key opens the focused picker's dropdown.
			dateBox.Width =0;
			dateBox.Left =position.X;
			dateBox.Top = -5;
			dateBox.Visible=true;
			dateBox.Focus();
			System.Windows.Forms.SendKeys.Send("%{DOWN}");
		}

		protected override void OnLoad(EventArgs e)
		{
			this.LayoutInit();
			base.OnLoad (e);
		}

		#region 杂项内部函数

		private void tbSartDate_MouseDown(object sender, MouseEventArgs e)
		{
			ShowDateBox(WorkTB.Location);
		  m_selType = SelecteDateType.Start;
		}

		private void tbEndDate_MouseDown(object sender, MouseEventArgs e)
		{
			// Raises this control's own MouseDown for clicks on the end box; the coordinates in e
			// are relative to tbEndDate.
			base.OnMouseDown (e);
			ShowDateBox(tbEndDate.Location);
		  m_selType = SelecteDateType.End;
		}

    private void tbEndDate_DoubleClick(object sender, EventArgs e)
    {
      base.OnDoubleClick (e);
    }

		private void dateBox_ValueChanged(object sender, EventArgs e)
		{
		  switch (m_selType)
		  {
		    case SelecteDateType.Start:
		      // GetDateTimeFormats() returns every standard text form of the date. The numeric
		      // value of m_formatType picks one of them. m_value receives only this end's text,
		      // not the joined range.
		      m_value = dateBox.Value.GetDateTimeFormats()[(int) this.m_formatType];
		      WorkTB.Text = m_value;
          this.OnValueChanged(this);
		      break;
		    case SelecteDateType.End:
		      m_value = dateBox.Value.GetDateTimeFormats()[(int) this.m_formatType];
		      tbEndDate.Text = m_value;
          this.OnValueChanged(this);
		      break;
		  }
		}

		private void dateBox_CloseUp(object sender, EventArgs e)
		{
			// Closing the dropdown without changing the date does not raise ValueChanged, so an
			// empty box is filled here from the picker's current value.
			switch(m_selType)
		  {
		    case SelecteDateType.Start:
          if (WorkTB.Text.Trim()== "")
          {
            //关闭后无值赋1、值赋1的方法取的已是当前值，故不可赋1
            dateBox_ValueChanged(sender, e); 
          }
          break;
        case SelecteDateType.End:
          if (tbEndDate.Text.Trim() == "")
          {
            //关闭后无值赋1、值赋1的方法取的已是当前值，故不可赋1
            dateBox_ValueChanged(sender, e); 
          }
          break;
      }
		}

		#endregion
	
	}
}
