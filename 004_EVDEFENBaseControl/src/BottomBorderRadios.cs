/*
 * Builds a group of radio buttons from a list of items, each button keeping its item's value in
 * Tag. Value checks the button whose tag matches, or reads the tag of the checked one.
 * OnSizeChanged stacks the buttons vertically or lays them side by side, depending on the
 * control's height. CheckedChanged from each button built by ListNames is passed on through the
 * CheckChanged event.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using EVDEFEN.Collection;

	/// <summary> 
	/// 单选按纽组
	/// </summary>
	[ToolboxItem(false)]
	public class BottomBorderRadios : BottomBorderRoot
	{
		/// <summary>
		/// Raised with the individual RadioButton as sender. A change of selection usually raises
		/// it twice: once for the button that clears and once for the one that becomes checked.
		/// </summary>
		public new event EventHandler CheckChanged;
		// 必需的设计器变量
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Null until ListNames or Radios assigns it; Value and OnSizeChanged check for that.
		/// </summary>
		private RadioButton[] m_radios = null;

		/// <summary>
		/// 数据名称
		/// </summary>
		public ArrayList ListNames
		{
			set
			{
				// An empty list leaves the current buttons and array untouched.
				if (value.Count > 0)
				{
					m_radios = new RadioButton[value.Count];
					for (int i = 0; i < value.Count; i++)
					{
						// Each item's Value goes into Tag, which the Value property compares
						// against, and its Text becomes the label.
						ArrayItem item = value[i] as ArrayItem;
						m_radios[i] = new RadioButton();
						m_radios[i].Tag = item.Value;
						m_radios[i].Text = item.Text;
						// Copies the group's BackColor as it is at the moment the buttons are
						// built.
						m_radios[i].BackColor = this.BackColor;
						m_radios[i].CheckedChanged += new EventHandler(this.OnCheckedChanged);
						this.Controls.Add(m_radios[i]);
					}
				}
			}
		}
		/// <summary>
		/// 获取或设置数据
		/// </summary>
		public RadioButton[] Radios
		{
			get
			{
				return this.m_radios;
			}
			set
			{
				// Only swaps the array: the buttons are not added to Controls and CheckedChanged
				// is not hooked here.
				this.m_radios = value;
			}
		}
		public BottomBorderRadios()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		/// <summary>
		/// 获取或设置文本
		/// </summary>
		public override string Text
		{
			get
			{
				// Text is always empty and ignores assignment, so the selection is exposed only
				// through Value.
				return "";
			}
			set
			{
			}
		}
		/// <summary>
		/// 获取或设置值.该值能使单选框选择对应的项目
		/// </summary>
		public override string Value
		{
			set
			{
				if (this.m_radios != null && this.m_radios.Length > 0)
				{
					for (int i = 0; i < m_radios.Length; i++)
					{
						// Tag is trimmed but value is not, so a Tag of " 2 " matches "2". The
						// first match wins; if nothing matches, the current check state is left as
						// it is.
						if (m_radios[i].Tag.ToString().Trim() == value)
						{
							m_radios[i].Checked = true;
							break;
						}
					}
				}
			}
			get
			{
				if (this.m_radios != null && this.m_radios.Length > 0)
				{
					for (int i = 0; i < m_radios.Length; i++)
					{
						if (m_radios[i].Checked)
						{
							// Returns the untrimmed Tag of the first checked button. It returns ""
							// when no button is checked or there are none.
							return m_radios[i].Tag.ToString();
						}
					}
				}
				return "";
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			// The Created check skips layout until the control exists.
			if (this.Created && this.m_radios != null && this.m_radios.Length > 0)
			{
				// Example: with 3 buttons each 24 tall and a control 90 tall, 90 > 48, so each
				// button is docked Top with a height of 30. Otherwise each button is docked Left
				// with a width of Width/count.
				if (this.Height > this.m_radios[0].Height*2)
				{
					int height = this.Height/this.m_radios.Length;
					for (int i = 0; i < this.m_radios.Length; i++)
					{
						this.m_radios[i].Dock = DockStyle.Top;
						this.m_radios[i].Height = height;
					}
				}
				else
				{
					int width = this.Width/this.m_radios.Length;
					for (int i = 0; i < this.m_radios.Length; i++)
					{
						this.m_radios[i].Dock = DockStyle.Left;
						this.m_radios[i].Width = width;
					}
				}
			}
		}
	
		/// <summary>
		/// 触发CheckedChanged事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnCheckedChanged(object sender,EventArgs e)
		{
			if (this.CheckChanged != null)
				this.CheckChanged(sender,e);
		}
	}
}
