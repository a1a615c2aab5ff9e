/*
 * Wraps a borderless RichTextBox that fills the control. Text exposes the plain text, and Value
 * exposes the RTF markup. Edits and mouse presses in the inner box are reported as this control's
 * own value changes and mouse downs.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.ComponentModel; 
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// 底线边富文本框
	/// </summary>
    public class BottomBorderRichTextBox : BottomBorderRoot
	{
		private System.Windows.Forms.RichTextBox richTextBox;
		public RichTextBox TextBox
		{
			get
			{
				return this.richTextBox;
			}
		}

		private System.ComponentModel.Container components = null;

		public BottomBorderRichTextBox()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();

			// Relays the inner box's text edits and mouse-downs, so listeners attached to this
			// control see them.
			this.richTextBox.TextChanged += new EventHandler(RichBox_TextChanged);
			this.richTextBox.MouseDown +=new MouseEventHandler(RichBox_MouseDown);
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
			this.richTextBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// richTextBox
			// 
			this.richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox.Location = new System.Drawing.Point(0, 0);
			this.richTextBox.Name = "richTextBox";
			this.richTextBox.Size = new System.Drawing.Size(808, 304);
			this.richTextBox.TabIndex = 0;
			this.richTextBox.Text = "";
			// 
			// BottomBorderRichBox
			// 
			this.Controls.Add(this.richTextBox);
			this.Name = "BottomBorderRichBox";
			this.Size = new System.Drawing.Size(808, 304);
			this.ResumeLayout(false);

		}
		#endregion

		public override string Text
		{
			get
			{
				return richTextBox.Text;
			}
			set
			{
				// Assigning an unchanged string raises no notification. A changed one notifies
				// here and again through the TextChanged handler.
				if (richTextBox.Text != value)
				{
					richTextBox.Text = value;
					this.OnValueChanged(this);
				}
			}
		}

		public override string Value
		{
			get
			{
				// Value is the RTF markup, so it keeps formatting that Text drops.
				return richTextBox.Rtf;
			}
			set 
			{
				if (richTextBox.Rtf != value)
				{
					richTextBox.Rtf = value;
					this.OnValueChanged(this);
				}
			}
		}
		private void RichBox_TextChanged(object sender, EventArgs e)
		{
			this.OnValueChanged(this);
		}


		private void RichBox_MouseDown(object sender, MouseEventArgs e)
		{
			// Forwards the MouseEventArgs unchanged, so its coordinates are relative to the inner
			// box.
			this.OnMouseDown(e);
		}
	}
}
