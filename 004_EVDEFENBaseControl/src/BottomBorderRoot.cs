/*
 * Base user control that holds the data description of a single bordered input field, plus a
 * string value. The description covers field name, data type, length, nullability, default value,
 * lookup name and ID fields, and listener settings. Most properties only store into protected
 * internal fields, which derived controls read directly. Setting Value raises ValueChanged only
 * when the string changes, while ChangeValue writes the field silently. DefaultValue strips one
 * pair of surrounding parentheses and pushes the result through SetDefaultValue. CopyArribute
 * clones configuration from another instance, and Dispose fully releases any COM object held in
 * DataStr.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// BottomBorderRoot 的摘要说明。
	/// </summary>
	[DefaultEvent("ValueChanged")]
	public class BottomBorderRoot : System.Windows.Forms.UserControl
	{

		/// <summary>
		/// 当前的底部线性控件的编号
		/// </summary>


		protected internal int m_id= -1;
		/// <summary>
		/// Read directly by derived classes during layout and painting. The virtual BodyBorderStyle
		/// setter keeps it current.
		/// </summary>
		protected internal BodyBorderStyle m_bodyBorderStyle=BodyBorderStyle.Normal;
		/// <summary>
		/// Zero means no limit. BottomBorderTextBoxRoot truncates text only when this is positive.
		/// </summary>
		protected internal int maxTextLen=0;
		protected internal bool lowerSymbol = false;
		/// <summary>
		/// Cleared once BoderColor is set explicitly, so later style changes stop overwriting that
		/// colour.
		/// </summary>
		protected internal bool m_defaultBorderColor=true;
		/// <summary>
		/// Compared as an exact string. "money" changes how Value reads, and "varchar" enables the
		/// text length check.
		/// </summary>
		protected internal string dataType="varchar";
		protected internal string fieldName="";

		protected internal bool nullable=true;
		/// <summary>
		/// Value held on behalf of callers. The auto-ID box copies it into Value via ToString.
		/// </summary>
		protected internal object m_keptValue=null; 
		protected internal string m_value="";
		protected internal string m_defaultValue="";
		protected internal int editKind=0;
		protected internal int keyKind=0;
		protected internal object dataStr=null;
		protected internal object dataInfo=null;

		protected internal bool m_isCheckPoint = false;

		protected internal string nameCode="";
		protected internal string nameID="";
		protected internal object nameTableCode=0;
		/// <summary>
		/// Turned on whenever NameCode is set to non-blank text. It can also be set directly
		/// through ValueTextDiff.
		/// </summary>
		protected internal bool m_valueTextDiff=false;

		protected internal System.Drawing.Color m_boderColor=System.Drawing.Color.FromArgb(0,0,254);
		

		/// <summary>
		/// 状态的改变事件
		/// </summary>
		public event BottomBorderEventHandler ValueChanged;

		/// <summary>
		/// 获取或设置是否为数据监听器
		/// </summary>
		[Browsable(false),DefaultValue(false)]
		public bool IsSender
		{
			get{return m_isSender;}
			set{m_isSender=value;}
		}

		/// <summary>
		/// 获取或设置数据监听类型
		/// </summary>
		[Browsable(false),DefaultValue(ListenerType.NONE)]
		public ListenerType ListenerType
		{
			get{return m_listenerType;}
			set{m_listenerType=value;}
		}

		/// <summary>
		/// 获取或设置监听的数据源
		/// </summary>
		[Browsable(false),DefaultValue("")]
		public string ListenSenders
		{
			get{return m_listenSenders;}
			set{m_listenSenders=value;}
		}


		

		protected internal bool m_isSender=false;
		protected internal ListenerType m_listenerType=ListenerType.NONE;
		protected internal string m_listenSenders="";

		/// <summary>
		/// 获取或设置是否为检查点
		/// </summary>
		[Browsable(false),DefaultValue(false),Description(" 获取或设置是否为检查点")]
		public bool IsCheckPoint
		{
			get{return this.m_isCheckPoint;}
			set{m_isCheckPoint = value;}
		}

		/// <summary>
		/// 获取或设置数据标识
		/// </summary>
		[Browsable(false)]
		[DefaultValue(-1)]
		public int ID
		{
			get{return m_id;}
			set{m_id=value;}
		}

		/// <summary>
		/// 获取或设置界面整体构造样式
		/// </summary>
		[Category("外观"),Description("获取或设置控件整体样式")]
		[Browsable(true)]
		[DefaultValue(BodyBorderStyle.Normal)]
		public virtual BodyBorderStyle BodyBorderStyle
		{
			get{return m_bodyBorderStyle;}
			set{m_bodyBorderStyle=value;}
		}

		/// <summary>
		/// 外界请求保存的值
		/// </summary>
		[Browsable(false)]
		[Category("数据"),Description("获取或设置外界请求保存的值"),DefaultValue(null)]
		public virtual object KeptValue
		{
			get{return m_keptValue;}
			set
			{
				// Object == compares references, so two separate boxed copies of the same number
				// still count as different and the new one is stored.
				if(m_keptValue == value) return;
				m_keptValue=value;
			}
		}

		[Browsable(true)]
		[Description("获取或设置如果数据类型为数字,是否允许显示为负数"),DefaultValue(false)]
		[Category("数据")]
		public bool LowerSymbol
		{
			get
			{
				return this.lowerSymbol;
			}
			set
			{
				this.lowerSymbol=value;
			}
		}
		
		[Browsable(false)]
		[DefaultValue(null)]
		public object DataStr
		{
			get
			{
				return this.dataStr;
			}
			set
			{
				dataStr=value;
			}
		}
		
		[Browsable(true)]
		[DefaultValue("varchar")]
		[Category("数据")]
		[Description("获取或设置当前控件的数据类型")]
		public virtual string DataType
		{
			get
			{
				return dataType;
			}
			set
			{
				dataType=value;
			}
		}
		

		[Browsable(true)]
		[DefaultValue(true)]
		[Category("数据")]
		[Description("获取或设置可否为空")]
		public bool Nullable
		{
			get
			{
				return this.nullable;
			}
			set
			{
				this.nullable=value;
			}
		}
		
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("数据")]
		[Description("获取或设置当前控件的文本最大长度")]
		public int MaxTextLen
		{
			get
			{
				return this.maxTextLen;
			}
			set
			{
				this.maxTextLen=value;
			}
		}
	
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("数据")]
		[Description("获取或设置当前控件编辑类型")]
		public int EditKind
		{
			get
			{
				return this.editKind;
			}
			set
			{
				this.editKind=value;
			}
		}
		
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("数据")]
		[Description("获取或设置当前控件编辑的字段的类型")]
		public int KeyKind
		{
			get
			{
				return this.keyKind;
			}
			set
			{
				this.keyKind=value;
			}
		}
		
		[Browsable(true)]
		[DefaultValue("")]
		[Category("数据")]
		[Description("获取或设置当前控件的文本")]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text=value;
			}
		}

		[Browsable(true)]
		[DefaultValue("")]
		[Category("数据")]
		[Description("获取或设置当前控件的值")]
		public virtual string Value
		{
			get
			{
				// For the money type, a blank or whitespace-only value reads as "0"; for example,
				// "  " returns "0". All other types return the stored string as is.
				if(dataType=="money")
				{
					if(m_value.Trim() == "")
					{
						return "0";
					}
					else
					{
						return m_value;
					}
				}
				else
				{
					return m_value;
				}
			}
			set
			{
				// Strings compare by value, so assigning the same text twice raises ValueChanged
				// only once. Null and empty count as different.
				if(m_value != value)
				{
					m_value=value;
					OnValueChanged(this);
				}
			}
		}

		/// <summary>
		/// 返回处理了单引号的值
		/// </summary>
		[Browsable(false)]
		[Description("获取或设置返回处理了单引号的值")]
		public virtual string QuotatedValue
		{
			// Doubles each single quote, so it's becomes it''s. It reads the virtual Value, so the
			// money rule and any override still apply.
			get { return this.Value.Replace ("'","''"); }
		}
		
		[Browsable(false)]
		[DefaultValue(null)]
		[Description("获取或设置当前控件编辑的数据扩展信息")]
		public object DataInfo
		{
			get
			{
				return this.dataInfo;
			}
			set
			{
				this.dataInfo=value;
			}
		}

		
		[Browsable(true)]
		[DefaultValue("")]
		[Category("数据")]
		[Description("获取或设置当前控件编辑的数据的字段名字")]
		public string FieldName
		{
			get
			{
				return this.fieldName;
			}
			set
			{
				this.fieldName=value;
			}
		}

		
		[Browsable(false)]
		[Category("数据")]
		[DefaultValue("")]
		[Description("获取或设置当前控件引用的数据的名称字段")]
		public string NameCode
		{
			get{return this.nameCode;}
			set
			{
				this.nameCode=value;
				// A null value throws at Trim. Blank or whitespace-only text turns ValueTextDiff
				// off; anything else turns it on.
				if(value.Trim() != "")
				{
					m_valueTextDiff=true;
				}
				else
				{
					m_valueTextDiff=false;
				}
			}
		}

		[Browsable(false)]
		[Category("数据")]
		[DefaultValue("")]
		[Description("获取或设置当前控件引用的数据的标识字段")]
		public string NameID
		{
			get{return this.nameID;}
			set
			{
				this.nameID=value;
			}
		}
		[Browsable(false)]
		[Category("数据")]
		[DefaultValue("")]
		[Description("获取或设置当前控件引用的数据的标识")]
		public object NameTable
		{
			get{return this.nameTableCode;}
			set
			{
				this.nameTableCode=value;
			}
		}
		
		
				
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("数据")]
		[Description("获取或设置当前控件编辑的数据值和文本是否不相同")]
		public bool ValueTextDiff
		{
			get{return m_valueTextDiff;}
			set{m_valueTextDiff=value;}
		}

		

		[Browsable(true)]
		[Category("数据")]
		[DefaultValue("")]
		[Description("获取或设置当前控件编辑的数据的默认值")]
		public string DefaultValue
		{
			get{return this.m_defaultValue;}
			set
			{
				// An empty string is ignored, leaving the stored default and Value as they were.
				// Otherwise one outer pair of parentheses is removed, e.g. "(0)" becomes "0" and
				// "((1))" becomes "(1)". Value is then set to the result immediately.
				if(value != "")
				{
					if(value[0]=='(' && value[value.Length-1]==')')
					{
						//描述：处理小括号类型的定义
						m_defaultValue=value.Substring(1,value.Length-2);
					}
					else
					{
						m_defaultValue=value;
					}
					SetDefaultValue();
				}
			}
		}

		
		[Browsable(false)]
		public bool DefaultBorderStyle
		{
			get{return m_defaultBorderColor;}
			set{m_defaultBorderColor=value;}
		}

		[Browsable(true)]
		[Description("获取或设置是否只读")]
		[Category("行为")]
		[DefaultValue(false)]
		public virtual bool ReadOnly
		{
			// Here it always reports false and ignores writes. BottomBorderTextBoxRoot overrides
			// it to use its text box.
			get{return false;}
			set{}
		}
		

		[Browsable(true)]
		[Category("外观")]
		[Description("获取或设置边框颜色")]
		[DefaultValue("Color.FromArgb(0,0,254)")]
		public System.Drawing.Color BoderColor
		{
			get{return m_boderColor;}
			// Any explicit colour marks the border as custom, so later style changes no longer
			// reset it.
			set{m_boderColor=value;m_defaultBorderColor=false;}
		}

		public override System.Drawing.Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font=value;
			}
		}


		public BottomBorderRoot()
		{
			this.SetStyle(ControlStyles.SupportsTransparentBackColor,true);
			// Double buffering with user painting lets derived OnPaint draw borders without
			// flicker. Transparent back colour support lets the TransparentBottom style set
			// BackColor to Transparent.
			this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint,true);
			// 该调用是 Windows.Forms 设计器所必需的。
			InitializeComponent();
		}

	

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The COM object in DataStr is released repeatedly until its reference count reaches
			// zero, then the reference is dropped. This runs whether or not disposing is true.
			if(dataStr != null)
			{
				if(dataStr.GetType().IsCOMObject)
				{
					while(System.Runtime.InteropServices.Marshal.ReleaseComObject(dataStr) != 0)
					{
					}
				}
			}
			dataStr=null;
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region 组件设计器生成的代码//
		
		private System.ComponentModel.Container components = null;

		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{

			this.Size=new Size(280,21);
		}
		#endregion

		/// <summary>
		/// 根据定义设置当前的默认值
		/// </summary>
		public void SetDefaultValue()
		{
			// A null default yields an empty Value. Assigning through Value may raise
			// ValueChanged.
			if(m_defaultValue == null)
			{
				Value = "";
			}
			else
			{
				Value = m_defaultValue;
			}
		}

		/// <summary>
		/// 改变控件的值
		/// </summary>
		/// <param name="strValue"></param>
		public void ChangeValue(string strValue)
		{
			// Writes the backing field directly, skipping the change check and ValueChanged.
			this.m_value=strValue;
		}

		protected internal virtual void LayoutInit()
		{
			// Reassigning the current style runs the virtual setter again, so derived classes
			// reapply height, padding and colours for it.
			this.BodyBorderStyle=m_bodyBorderStyle;
		}

		public virtual void CopyArribute(BottomBorderRoot source)
		{
			// Copies configuration, data and listener settings, name, back colour, position and
			// size. Value, default value, KeptValue, DataStr, LowerSymbol, border colour and font
			// are not copied.
			this.IsCheckPoint=source.IsCheckPoint;
			this.BodyBorderStyle=source.BodyBorderStyle;
			// Appending "" turns a null source NameCode or NameID into an empty string before it
			// reaches the NameCode setter's Trim.
			this.NameCode = source.NameCode+"";
			this.NameID = source.NameID+"";
			this.NameTable=source.NameTable;
			this.ValueTextDiff=source.ValueTextDiff;
			this.Nullable=source.Nullable;
			this.DataInfo=source.DataInfo;
			this.FieldName=source.FieldName;
			this.ID=source.ID;
			this.EditKind=source.EditKind;
			this.KeyKind=source.KeyKind;

			this.ListenerType=source.ListenerType;
			this.ListenSenders=source.ListenSenders;
			this.IsSender = source.IsSender;

			this.DataType=source.DataType;
			this.MaxTextLen=source.MaxTextLen;
			this.Name = source.Name;
			this.BackColor = source.BackColor;
			this.Location = source.Location;
			this.TabIndex = source.TabIndex;
			// Size is copied last, after the BodyBorderStyle setter above may have changed Height,
			// so the source's size wins.
			this.Height=source.Height;
			this.Width=source.Width;
		}
		/// <summary>
		/// 当状态值发生改变的时候发生
		/// </summary>
		/// <param name="sender">值发生改变的控件</param>
		protected virtual void OnValueChanged(BottomBorderRoot sender)
		{
			// The handler receives the given sender rather than always this instance. Nothing is
			// raised when no one has subscribed.
			if (this.ValueChanged != null)
			{
				ValueChanged(sender);
			}
		}
	}


}
