/*
 * A read-only date text box backed by a hidden DateTimePicker. On focus the picker is moved over
 * the text, given zero width and focused, and Alt+Down is sent so that only its calendar drops
 * down. Each picker change writes the stored value in dotted form and the shown text in Chinese
 * date form, then raises OnValueChanged. DataType picks date-only or date-and-time, and the Text
 * and Value setters reparse their input into those same two forms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	public class DateTimeTextBox : BottomBorderTextBoxRoot
	{
		protected System.Windows.Forms.DateTimePicker DateBox;
		private DateFormatType m_formatType = DateFormatType.Date;
		private string seletectedValue;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// 设置或获取时间类型
		/// </summary>
		public DateFormatType ValueFormatType 
		{
			get{return m_formatType;} 
			set {m_formatType = value;
				// Only Date and Time change the picker format; any other value, such as DateTime,
				// leaves its current Format.
				switch(value)
				{
					case DateFormatType.Date:
						DateBox.Format = DateTimePickerFormat.Short;
						break;
					case DateFormatType.Time :
						DateBox.Format = DateTimePickerFormat.Time;
						break;
				}
			}
		}

		public string SeletectedValue
		{
			get
			{
				return seletectedValue;
			}
			set
			{
				seletectedValue = value;
			}
		}
		/// <summary>
		/// 设置或获取某个字段是否作时间戳字段
		/// <para>值为true表示作为时间戳只读属性</para>
		/// </summary>
		public bool IsTimeStamp
		{
			get{return isTimeStamp;}
			// Setting true stamps the current time into the text and disables the control; setting
			// false does not enable it again.
			set{isTimeStamp=value;
				if(value)
				{
					this.WorkTB.Text = DateTime.Now.GetDateTimeFormats()[28];
					base.Enabled = false;
				}
			}
		}
		bool isTimeStamp = false;

		public DateTimeTextBox()
		{
			InitializeComponent();

			this.WorkTB.GotFocus += new EventHandler(WorkTB_GotFocus);
			this.WorkTB.Dock = DockStyle.Fill;
			this.WorkTB.ReadOnly = true;
			
			// Zero width keeps the picker from covering the text, so only its drop-down calendar
			// is seen.
			this.DateBox.Width = 0;
			this.DateBox.Visible = false;

			this.DateBox.CloseUp += new EventHandler(DateBox_CloseUp);
			this.ValueTextDiff = true;
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.DateBox = new System.Windows.Forms.DateTimePicker();
			this.SuspendLayout();
			// 
			// WorkTB
			// 
			this.WorkTB.Name = "WorkTB";
			// 
			// DateBox
			// 
			this.DateBox.Location = new System.Drawing.Point(2, 24);
			this.DateBox.Name = "DateBox";
			this.DateBox.TabIndex = 1;
			this.DateBox.Visible = false;
			this.DateBox.ValueChanged += new System.EventHandler(this.DateBox_ValueChanged);
			// 
			// DateTimeTextBox
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.DateBox});
			this.DockPadding.Bottom = 1;
			this.DockPadding.Left = 1;
			this.DockPadding.Right = 1;
			this.DockPadding.Top = 1;
			this.Name = "DateTimeTextBox";
			this.Size = new System.Drawing.Size(272, 18);
			this.Controls.SetChildIndex(this.DateBox, 0);
			this.Controls.SetChildIndex(this.WorkTB, 0);
			this.ResumeLayout(false);

		}
		#endregion

		private void WorkTB_MouseDown(object sender, MouseEventArgs e)
		{
			ShowDateBox();
		}

		private void WorkTB_GotFocus(object sender, System.EventArgs e)
		{
			ShowDateBox();
		}

		private void DateBox_ValueChanged(object sender, System.EventArgs e)
		{
			// The stored value uses dots and the shown text uses 年月日; in DateTime mode both also
			// get HH:mm:ss, so Value and Text differ by design.
			this.m_value = this.DateBox.Value.ToString(m_formatType==DateFormatType.Date ? "yyyy.MM.dd" : "yyyy.MM.dd HH:mm:ss");
			WorkTB.Text = DateBox.Value.ToString(m_formatType==DateFormatType.Date ? "yyyy年MM月dd日" : "yyyy年MM月dd日 HH:mm:ss");

			OnValueChanged(this);
		}

		private void DateBox_CloseUp(object sender, System.EventArgs e)
		{
			// If the calendar closes with no stored value, the picker's current date is committed,
			// because choosing the date already shown does not fire ValueChanged.
			if(m_value.Trim() == "")
			{
				DateBox_ValueChanged(sender,e);
			}
		}

		protected void ShowDateBox()
		{
			this.DateBox.Location = this.WorkTB.Location;
			this.DateBox.Width = 0;
			this.DateBox.Visible = true;
			this.DateBox.Focus();
			// SendKeys targets the focused control, so the Focus call must come first for Alt+Down
			// to open this picker.
			SendKeys.Send("%{DOWN}");
		}

		#region 重载三种属性
		public override string DataType
		{
			get
			{
				return base.DataType;
			}
			set
			{
				base.DataType = value;
				// Only "smalldatetime" gives a date-only format; every other type, including
				// "datetime", keeps the time too.
				ValueFormatType = (value == "smalldatetime" ? DateFormatType.Date : DateFormatType.DateTime);
			}
		}
		/// <summary>
		/// 显示文本
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// Whitespace clears the display; other input is parsed with DateTime.Parse under
				// the current culture and reformatted with the current format type, so DataType
				// should be set before Text. The stored value is not touched.
				if(value.Trim() != "")
				{
					DateTime dt = DateTime.Parse(value);
					WorkTB.Text = dt.ToString(m_formatType==DateFormatType.Date ? "yyyy年MM月dd日" : "yyyy年MM月dd日 HH:mm:ss");
				}
				else
					WorkTB.Text = "";
			}
		}

		public override string Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				// Like Text, this reformats with the current format type and leaves the display
				// text unchanged.
				if(value.Trim() != "")
				{
					DateTime dt = DateTime.Parse(value);
					m_value = dt.ToString(m_formatType==DateFormatType.Date ? "yyyy.MM.dd" : "yyyy.MM.dd HH:mm:ss");
				}
				else
					m_value = "";
			}
		}
		#endregion
	}
}
