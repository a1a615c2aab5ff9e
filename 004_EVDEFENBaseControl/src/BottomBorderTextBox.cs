/*
 * Edits text in WorkTB and checks it against the column type in dataType, reporting each problem
 * in a message box and rewriting the text to a valid form. Character types are cut to maxTextLen,
 * integer types are kept to digits within the int range, and float types must parse and stay
 * within the float range. When m_valueTextDiff is false, the value follows the text and a change
 * is reported through OnValueChanged. The box turns multiline when taller than 22 pixels and gets
 * a default context menu on right click.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms; 
using System.Data;
namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 可以根据文本内容自判断长度的文本编辑框,支持文本数据内容检验,可以做为文本编辑框使用
	/// </summary>
	public class BottomBorderTextBox : EVDEFEN.BaseControl.BottomBorderTextBoxRoot
	{
		/// <summary>
		/// 必须的设计器变量
		/// </summary>
		private System.ComponentModel.Container components = null;
		protected bool m_tabKeyEditable = false;

		public BottomBorderTextBox()
		{
			// Windows 窗体设计器支持所需的
			InitializeComponent();
			WorkTB.Dock = DockStyle.Fill;
			WorkTB.SizeChanged +=new EventHandler(WorkTB_SizeChanged);
			WorkTB.MouseUp +=new MouseEventHandler(WorkTB_MouseUp);
		}
		/// <summary>
		/// 释放所有正在使用的资源
		/// </summary>
		private void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 设计器生成的代码
		/// <summary>
		///  设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
		/// <summary>
		/// 获取或设置所有者控件用于显示密码字符的字符
		/// </summary>
		[Category("行为"),Browsable(true),DefaultValue('\0'),Description("获取或设置指示密码输入显示的字符")]
		public char PassWordChar
		{
			get{return WorkTB.PasswordChar;}
			set{this.WorkTB.PasswordChar = value;}
		}

		[Category("外观"),Browsable(true),DefaultValue(System.Windows.Forms.ScrollBars.None),Description("获取或设置指示对于多行编辑控件,将为此控件显示那些滚动条")]
		public System.Windows.Forms.ScrollBars ScrollBars
		{
			get{return WorkTB.ScrollBars;}
			set{WorkTB.ScrollBars = value;}
		}

		protected override void CheckChangedText(EventArgs e)
		{
			// Nothing is checked when nameCode holds non-blank text.
			if(nameCode.Trim()!="")return;
			//若编辑框尾部存在的无效字符,则强行消除,注意此无效字符为字母
			int pos = 0;
			string strMt = "";
			switch(dataType)
			{
				case "char":
				case "varchar":
					//如果限制的最大半角长度为0则完全放纵
					if(this.maxTextLen == 0)
						return;
					// For example, with maxTextLen 10 and 12 characters typed, the text is cut to
					// its first 10 characters and the caret is put after them.
					int len = this.WorkTB.Text.Trim().Length;
					//如果输入的内容超过了限制的文本长度
					if(len>this.maxTextLen)
					{
						//发出错误消息
						MessageBox.Show("你输入的字符数超过了数据库可以容纳的数目","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
						//强行消除编辑框中累加的文本
						this.WorkTB.Text = this.WorkTB.Text.Substring(0,maxTextLen);
						this.WorkTB.Focus();
						this.WorkTB.Select(maxTextLen,0);
					}
					break;
				case "int":
				case "bit":
				case "bigint":
					strMt = this.WorkTB.Text;
					if(strMt == "")return;
					//如果是负数,第一位必须为'-'
					if(lowerSymbol)
					{
						// With lowerSymbol set, the text must start with '-', so one is added in
						// front.
						if(strMt[0]!='-')
						{
							//重设文本时再次进入本检查, 由它检查新文本
							this.WorkTB.Text = strMt.Insert(0,"-");
							return;
						}
					}
					else//正数第一位不容许为'-'
					{
						if(!Char.IsNumber(strMt[0]))
						{
							MessageBox.Show("请输入数字","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
							this.WorkTB.Text = GetNumberString(ref strMt,false);
							this.WorkTB.Focus();
							this.WorkTB.Select(strMt.Length,0);
							return;
						}
					}					
					// The scan starts after the first character, since that one was checked above;
					// after the loop pos equals the text length.
					pos = 1;
					for(;pos<strMt.Length;pos++)
					{
						if(!Char.IsNumber(strMt[pos]))
						{
							MessageBox.Show("请输入数字","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
							this.WorkTB.Text = GetNumberString(ref strMt,false);
							this.WorkTB.Focus();
							this.WorkTB.Select(strMt.Length,0);
							return;
						}
					}
					if(strMt == "-")return;
					long num;
					// A value too long for long clamps to long.MinValue or MaxValue, so it still
					// fails the int range test below.
					if(!long.TryParse(strMt,out num))
						num = strMt[0]=='-' ? long.MinValue : long.MaxValue;
					//如果输入的值比int的上限还大
					if(num>int.MaxValue)
					{
						MessageBox.Show("输入数字太大","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
						// pos - 1 is the last character, so "2147483648" becomes "214748364".
						this.WorkTB.Text = strMt.Remove(pos-1,1);
						this.WorkTB.Focus();
						this.WorkTB.Select(strMt.Length,0);
						return;
					}
					//如果输入的值比int的下限还小
					else if(num<int.MinValue)
					{
						MessageBox.Show("输入数字太小","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
						this.WorkTB.Text = strMt.Remove(pos-1,1);
						this.WorkTB.Focus();						
						this.WorkTB.Select(pos,0);
						return;
					}
					break;
				case "money":
				case "float":
				case "real":
				case "decimal":
					strMt = this.WorkTB.Text;
					//若极其不正常的域,跳过不处理
					if(strMt == "" || strMt.Trim()==".")
						return;
					if(strMt.Trim() == ".")
						strMt = ".00";
					//如果是负数,第一位必须为'-'
					if(lowerSymbol)
					{						
						// Only the box text gets the '-'; the checks below still use the text as
						// it was read.
						if(strMt[0]!='-')
							this.WorkTB.Text = strMt.Insert(0,"-");						
					}
					//如果字符不可转换为数值类型
					try
					{
						// Text that does not parse as a float is cut down by GetNumberString to
						// digits and a single '.'.
						float.Parse(strMt);
					}
					catch
					{
						MessageBox.Show("请输入数字","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
						this.WorkTB.Text = GetNumberString(ref strMt,true);
						this.WorkTB.Select(strMt.Length,0);
						this.WorkTB.Focus();
						return;
					}					
					//如果输入的值比float的上限还大
					if(double.Parse(strMt)>float.MaxValue)
					{
						MessageBox.Show("输入数目太大","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
						this.WorkTB.Text = strMt.Remove(strMt.Length-1,1);
						this.WorkTB.Focus();
						this.WorkTB.Select(strMt.Length,0);
					}
					//如果输入的值比float的下限还小
					else if(double.Parse(strMt)<float.MinValue)
					{
						MessageBox.Show("输入数目太小","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
						this.WorkTB.Text = strMt.Remove(strMt.Length-1,1);
						this.WorkTB.Focus();
						this.WorkTB.Select(strMt.Length,0);
					}
					break;
				default:
					break;
			}
		}
		protected override void OnTextChanged(EventArgs e)
		{
			// Only when value and text are linked, and only on a real change, is the value updated
			// and OnValueChanged raised.
			if(!this.m_valueTextDiff && (this.m_value!=this.WorkTB.Text))
			{
				this.m_value = this.WorkTB.Text;
				base.OnValueChanged(this);
			}
			base.OnTextChanged(e);
		}
		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged (e);
			if(this.WorkTB != null)
				this.WorkTB.Multiline = base.Height>22;
		}
		/// <summary>
		/// 得到一个合法的数字类型字符串
		/// </summary>
		protected string GetNumberString(ref string text,bool isDotNumber)
		{
			// Removes each character that is not a digit, keeping a leading '-' when lowerSymbol
			// is set and, if isDotNumber is true, the first '.'; i-- looks again at the character
			// moved into the removed slot. For example, "1a2.3.4" with dots allowed becomes
			// "12.34".
			int mCount = 0;
			for(int i=0;i<text.Length;i++)
			{
				if(i==0 && this.lowerSymbol && text[0]=='-')continue;
				if(isDotNumber && text[i]=='.')
				{
					mCount ++;
					if(mCount>1)
					{
						text = text.Remove(i,1);
						i--;
					}
					continue;
				}
				if(!Char.IsNumber(text[i]))
				{
					text = text.Remove(i,1);
					i--;
				}
			}
			return text;
		}
		#region 当编辑框大小改变时设置是否为多行
		private void WorkTB_SizeChanged(object sender, System.EventArgs e)
		{
			this.WorkTB.Multiline = (base.Height>22);
		}
		#endregion

		#region 响应鼠标右键WorkTB_MouseUp
		private void WorkTB_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//只有在非密码输入模式和无关联菜单情况下才绑定默认菜单
			if(e.Button == MouseButtons.Right && this.WorkTB.PasswordChar ==0 && WorkTB.ContextMenu == null)
			{
				TextBoxContextMenu.Bind(this.WorkTB);
				this.WorkTB.ContextMenu.Show(this.WorkTB, this.WorkTB.PointToClient(Control.MousePosition));
			}
		}
		#endregion

		public override string Value
		{
			set
			{
				// When value and text are linked, setting the text also updates m_value through
				// OnTextChanged.
				if(!this.m_valueTextDiff)
					base.WorkTB.Text = value;
				else base.Value = value;
			}
			get
			{
				switch(dataType)
				{
					case "int":
					case "long":
						break;
					case "money":
					case "float":
					case "decimal":
						// A blank money, float or decimal value is read as "0.00"; all other types
						// return the text or base value as stored.
						if((this.m_valueTextDiff?base.Value:this.WorkTB.Text).Trim() == "")
							return "0.00";
						break;
					default:
						break;
				}
				if(!this.m_valueTextDiff)
					return WorkTB.Text;
				else return base.Value;
			}
		}
	}
}
