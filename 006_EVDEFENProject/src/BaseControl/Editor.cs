/*
 * Builds a data-entry form at run time from column metadata, places a label and an input control
 * for each column on an inner panel, groups them into pages, fills them from a data row, and keeps
 * linked fields in step. On the first ShowSheet call, GetEntityInfo loads the columns and
 * CreateSheet builds the controls, registers senders and listeners, and records each page's index
 * range and height through SetPaintArgs. Later ShowSheet calls hide everything, reset unpinned
 * items, generate keys for new data, and lay out the current page again. FillData writes a row
 * into the controls while sender propagation is switched off, then replays the senders. The lab
 * and dataControls arrays are parallel, so one index names the same column in both. The
 * m_senderUseful flag decides whether InternalSenderTextChanged reacts at all.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using TSchema;
using TComponentBase;

using EVDEFEN.BaseControl ;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// Editor 的摘要说明。
	/// </summary>
	public class Editor : System.Windows.Forms.UserControl, IInputCaller, IInputRangeProvider
	{
		/// <summary>
		/// Set when the page changes or the control loads. SetCurrrentPage measures and resizes
		/// only while this is true, then clears it, so repeated layout calls do not resize again.
		/// </summary>
		private bool m_invalidatePageHeight = true;
		/// <summary>
		/// Set once in OnLoad. Before that, SetCurrrentPage does nothing, so page height sizing
		/// waits until the control has loaded.
		/// </summary>
		private bool m_hasLoad = false;
		/// <summary>
		/// True only after InternalCreateSheet has finished building every control. OnLoad checks
		/// it so it does not size a sheet that is only half built.
		/// </summary>
		private bool m_created = false;

		#region 成员变量

		public const string INPUT_VARIABLE = "101"; //外部传入的变量
		public const string PARENT_ID = "102";      //父表主键

		/// <summary>
		/// Passed as the parent argument to GetID when a primary key value is generated, both when
		/// controls are created and when ShowSheet runs for new data.
		/// </summary>
		private string m_parentID = "";
		private string m_inputVarable = "";

		/// <summary>
		/// Layout reads the margins as follows. The top margin offsets row 1 and starts every page
		/// height. The bottom margin is added to each page height once all controls exist. The left
		/// and right margins narrow the usable width in InternalDataControlLocation.
		/// </summary>
		protected internal int m_topMargin = 20;       //编辑区的上边距
		protected internal int m_leftMargin = 20;      //编辑区的左边距
		protected internal int m_bottomMargin = 16;    //编辑区的下边距
		protected internal int m_rightMargin = 20;     //编辑区的右边距

		protected internal	bool m_isEditMode = true; //编辑方式

		private BodyBorderStyle m_itemBodyBorderStyle = BodyBorderStyle.Flat;

		//当前编辑控件的页序号,不同的序号,组织显示不同的编辑项
		protected internal int m_pageIndex = 0 ; 

		/// <summary>
		/// Gap between a label and its input, added only at the start of a row or after a label
		/// that has width. It reaches layout through HorLabelControlSpace.
		/// </summary>
		private int hLabelControlSpace = 3; //编辑项内部Lab与Control距离

		/// <summary>
		/// Horizontal gap between items in the same row. ColSpan also uses it to place an item to
		/// the right of a multi-row block.
		/// </summary>
		private int hEntityControlSpace = 10; //编辑项间的距离
		/// <summary>
		/// Added once per row to the page height, included in the row pitch AppendV, and placed
		/// between the stacked rows of a multi-row control.
		/// </summary>
		protected internal int vEntityControlSpace = 5 ; //编辑控件纵向之间的间距，可以设置此值，以使界面更加紧簇

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Labels, index-aligned with dataControls. Both arrays are created together with one slot
		/// per column in InternalCreateSheet.
		/// </summary>
		private DataLabel[] lab;
		internal BottomBorderRoot[] dataControls = null ;
		/// <summary>
		/// When true, ShowSheet and creation generate key and code values. Both FillData overloads
		/// set it to false before loading.
		/// </summary>
		protected internal bool isNewData = true;
		/// <summary>
		/// Table identifier passed to every schema, business and download call. ShowSheet replaces
		/// it with its argument.
		/// </summary>
		protected internal object m_sheetTable = 0;
		
		//表单床高
		protected internal int m_requireHeight = 0;

		/// <summary>
		/// Panel that hosts every label and input. InitializeComponent docks it to the top and the
		/// constructor switches it to Fill.
		/// </summary>
		protected internal CpPanel body = null ;
		/// <summary>
		/// Kept in step with the key control by IDValueTextChanged. The file and picture download
		/// calls use it to find the record.
		/// </summary>
		protected internal string dataIdenty = "" ; //表单当前编辑的数据标识，即是主键的值


		//表单所有的编辑页
		protected internal	PageCollection m_pages = null;

		/// <summary>
		/// Used as the condition string when FillData() loads the record through the business
		/// object.
		/// </summary>
		private string m_dataStr = ""; //sql命令或类型改变后Inputbox的获取数据的信息	

		/// <summary>
		/// Set when a primary key column uses edit kind 3. A listener update regenerates its value
		/// only while its CheckAutoBox is set, and FillData clears its KeptValue so the loaded key
		/// can go in.
		/// </summary>
		protected internal BottomBordAutoIDBox m_autoIdBox = null ; //自动生成ID的编辑框

		/// <summary>
		/// Indices into dataControls of the columns marked as senders. The list stays null until
		/// one appears, and SenderChanges replays them in the order they were added.
		/// </summary>
		private ArrayList m_sender = null;              //联动数据的标量数是，此字段保持位置
		/// <summary>
		/// Indices into dataControls of the columns marked as listeners. InternalSenderTextChanged
		/// scans all of them on each sender change.
		/// </summary>
		private ArrayList m_listener = null;           //联动数据的接收器，此字段保持位置
		//接收器索引与发送器索引

		private bool m_senderUseful = false; //发送器是否可用
		
		//发送器的值改变是，是否改变监听器的值，(只适合于"选择"项和"普通文本框")
		//发送器当前值是来至于监听器时，可以设置为false，以防出现死循环
		private bool m_listenSenderNewValue = true; 

		/// <summary>
		/// Controls whether the stamp is visible on access and whether its height counts toward
		/// RequireHeight.
		/// </summary>
		protected internal bool m_showStampLabel = true ; //是否显示印章标签
		/// <summary>
		/// Created on first use of SheetStamp. The stamp edit kinds -1 to -4 register their boxes
		/// on it.
		/// </summary>
		internal StampLabel m_stampLabel = null;

		//当前正在输入数据的附加输入框
		private BottomInputDataBox m_currentInputBox = null;

		public event System.EventHandler IDValueChanged;
		public event DataButtonClick QueryButtonClick;
		public event CreateSheetHandler BeforeCreateSheet;
		public event System.EventHandler AutoChecked;
		public event BeforeShowHandler BeforShow;
		public event CreateControlHandler BeforeCreateControl;
		public event CreateControlHandler AfterCreateControl;
		public event LocationControlHandler BeforeLocationControl;
		public event LocationControlHandler AfterLocationControl;

		# endregion 成员变量

		#region 构造函数
		/// <summary>
		/// InitializeComponent creates the body panel docked to the top. The constructor docks it
		/// to Fill instead and forwards MouseDown from the body to this control's own OnMouseDown,
		/// so handlers attached to the Editor also see clicks on the sheet.
		/// </summary>
		public Editor()
		{
			this.InitializeComponent() ;
			this.DockPadding.Bottom = 1 ;
			this.m_pages = new PageCollection() ;
			this.body.Width = this.Width ;
			this.body.Dock = DockStyle.Fill ;
			this.body.ShadowVisible = true;
			
			this.body.MouseDown += new MouseEventHandler(SheetMouseDown) ;
		}

		private void SheetMouseDown(object sender, MouseEventArgs e)
		{
			base.OnMouseDown(e) ;
		}

		#endregion 构造函数



		#region 成员属性

		/* 说明：
		 * 除了内部使用的属性外，编辑方式下控件级的属性(如ReadOnly等)和控件外观的属性(如：Visible,Backcolor,ReadOnly等)都有效。
		 * */

		#region 背景


		/// <summary>
		/// 获取或设置编辑背景颜色渐进的变化角度,以x轴顺时针计算
		/// </summary>
		[DefaultValue(0)]
			[Category("编辑背景")]
			[Browsable(true)]
			[Description("获取或设置编辑背景颜色渐进的变化角度,以x轴顺时针计算")]
		public float SheetColorAngle
		{
			get
			{
				return m_sheetColorAngle ;
			}
			set
			{
				m_sheetColorAngle = value ;
				this.body.Angle = value ;
			}
		}
		private float m_sheetColorAngle = 0F ;

		/// <summary>
		/// 获取或设置是否显示渐进背景
		/// </summary>
		[DefaultValue(false)]
			[Category("编辑背景")]
			[Browsable(true)]
			[Description("获取或设置是否显示渐进背景")]
		public bool GradientSheet
		{
			get
			{
				return this.body.Gradient ;
			}
			set
			{
				// The panel is invalidated only in design mode, so the designer repaints at once
				// after the toggle.
				if( this.body.Gradient != value )
				{
					this.body.Gradient = value ;
					if( this.DesignMode )
					{
						this.body.Invalidate() ;
					}
				}
			}
		}

		[DefaultValue("Color.Empty")]
		[Category("编辑背景")]
		[Browsable(true)]
		[Description("获取或设置表单背景结束颜色")]
		public Color SheetEndColor
		{
			get
			{
				return m_sheetEndColor ;
			}
			set
			{
				m_sheetEndColor = value ;
				this.body.EndColor = value ;
			}
		}
		private Color m_sheetEndColor = System.Drawing.Color.Empty ;
		/// <summary>
		/// 获取或设置表单背景开始颜色
		/// </summary>
		[DefaultValue("Color.Empty")]
			[Category("编辑背景")]
			[Browsable(true)]
			[Description("获取或设置表单背景开始颜色")]
		public Color SheetStartColor
		{
			get
			{
				return m_sheetStartColor ;
			}
			set
			{
				m_sheetStartColor = value ;
				this.body.StartColor = value ;
			}
		}
		private Color m_sheetStartColor = System.Drawing.Color.Empty ;

		/// <summary>
		/// 获取或设置编辑区的边框颜色
		/// </summary>
		[DefaultValue("Color.Empty")]
			[Category("编辑背景")]
			[Browsable(true)]
			[Description("获取或设置编辑区的边框颜色")]
		public Color SheetBorderColor
		{
			get
			{
				return this.body.BorderColor ;
			}
			set
			{
				this.body.BorderColor = value ;
			}
		}

		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				// The body takes the plain back color only while the gradient is off. With the
				// gradient on, the panel draws from its start and end colors instead.
				if( !this.body.Gradient)
				{
					this.body.BackColor = value;
					if( this.DesignMode )
					{
						this.body.Invalidate() ;
					}
				}
			}
		}
		#endregion //背景

		#region 外观

		/// <summary>
		/// 获取或设置顶端边距
		/// </summary>
		[ DefaultValue(20)]
			[Category("外观")]
			[Browsable(true)]
			[Description("获取或设置顶端边距")]
		public int TopMargin
		{
			get
			{
				return this.m_topMargin ;
			}
			set
			{
				this.m_topMargin = value ;
			}
		}

		/// <summary>
		/// 获取或设置左端边距
		/// </summary>
		[ DefaultValue(20)]
			[Category("外观")]
			[Browsable(true)]
			[Description("获取或设置左端边距")]
		public int LeftMargin
		{
			get
			{
				return this.m_leftMargin ;
			}
			set
			{
				this.m_leftMargin = value ;
			}
		}

		/// <summary>
		/// 获取或设置底端边距
		/// </summary>
		[ DefaultValue(16)]
			[Category("外观")]
			[Browsable(true)]
			[Description("获取或设置底端边距")]
		public int BottomMargin
		{
			get
			{
				return this.m_bottomMargin ;
			}
			set
			{
				this.m_bottomMargin = value ;
			}
		}

		/// <summary>
		/// 获取或设置右端边距
		/// </summary>
		[DefaultValue(20)]
			[ Category("外观")]
			[Browsable(true)]
			[Description("获取或设置右端边距")]
		public int RightMargin
		{
			get
			{
				return this.m_rightMargin ;
			}
			set
			{
				this.m_rightMargin = value ;
			}
		}

		/// <summary>
		/// 获取或设置编辑项的边框样式
		/// </summary>
		[DefaultValue(BodyBorderStyle.Flat)]
			[Category("外观")]
			[Browsable(true)]
			[Description("获取或设置编辑项的边框样式")]
		public BodyBorderStyle ItemBodyBorderStyle
		{
			get
			{
				return this.m_itemBodyBorderStyle ;
			}
			set
			{
				// Flat resets every margin and spacing to its default, which overwrites custom
				// values. Grid tightens only the values still at their defaults: a left margin of
				// 20 becomes 0 with the shadow or -2 without, while a custom left margin of 12
				// stays 12. The margins are adjusted even when the style does not change.
				switch( value )
				{
					case BodyBorderStyle.Flat:
						this.m_leftMargin = 20 ;
						this.m_rightMargin = 20 ;
						this.m_topMargin = 20 ;
						this.m_bottomMargin = 16 ;
						this.vEntityControlSpace = 5 ;
						this.hEntityControlSpace = 10 ;
						break ;
					case BodyBorderStyle.Grid:
						//仅调整仍为默认值的边距，使界面更加紧簇
						if( this.m_leftMargin == 20 )
						{
							this.m_leftMargin = this.ShadowVisible ? 0 : -2 ;
						}
						if( this.m_rightMargin == 20 )
						{
							this.m_rightMargin = 5 ;
						}
						if( this.m_topMargin == 20 )
						{
							this.m_topMargin = 5 ;
						}
						if( this.m_bottomMargin == 16 )
						{
							this.m_bottomMargin = 5 ;
						}
						if( this.vEntityControlSpace == 5 )
						{
							this.vEntityControlSpace = 1 ;
						}
						break ;
				}
				// Existing controls get the new style. Flat restores the control back color. Grid
				// clears the label border and matches the label to the body color, which undoes
				// the yellow highlight SetEditItemStyle applies in Flat mode.
				if( this.m_itemBodyBorderStyle != value )
				{
					this.m_itemBodyBorderStyle = value ;
					if( this.dataControls != null )
					{
						for( int i = 0 ; i < this.dataControls.Length ; i++ )
						{
							this.dataControls[i].BodyBorderStyle = value ;
							if( value == BodyBorderStyle.Flat )
							{
								this.dataControls[i].BackColor = System.Drawing.SystemColors.ActiveCaptionText ;
							}
							else
							{
								this.lab[i].BorderStyle = BorderStyle.None ;
								this.lab[i].BackColor = this.body.BackColor ;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 获取或设置是否显示三维阴影
		/// </summary>
		[ DefaultValue(true)]
			[ Category("外观")]
			[Browsable(true)]
			[Description("获取或设置是否显示为立体三维外观")]
		public bool ShadowVisible
		{
			get
			{
				return body.ShadowVisible ;
			}
			set
			{
				body.ShadowVisible = value ;
			}
		}

		/// <summary>
		/// 获取表单合适的高度
		/// </summary>
		[Browsable(false)]
			[Description("获取表单合适的高度")]
		public int RequireHeight
		{
			get
			{
				return this.m_requireHeight ;
			}
		}

		protected override Size DefaultSize
		{
			get
			{
				return new Size(200, 150) ;
			}
		}

		#endregion //外观

		#region 行为

		/// <summary>
		/// 获取或设置是编辑模式还是查询模式
		/// </summary>
		[Category("行为")]
			[Browsable(true)]
			[DefaultValue(true)]
			[Description("获取或设置是编辑模式还是查询模式")]
		public virtual bool IsEditMode
		{
			get
			{
				return this.m_isEditMode ;
			}
			set
			{
				this.m_isEditMode = value ;
			}
		}

		#endregion //行为

		#region 布局

		/// <summary>
		/// 获取或设置编辑项内部标签和输入控件之间的间隔
		/// </summary>
		[Browsable(true)]
			[Category("布局")]
			[DefaultValue(3)]
			[Description("获取或设置编辑项内部标签和输入控件之间的间隔")]
		public int HorLabelControlSpace
		{
			get
			{
				return this.hLabelControlSpace ;
			}
			set
			{
				this.hLabelControlSpace = value ;
			}
		}
	
		/// <summary>
		/// 获取或设置当前编辑控件的页序号,不同的序号,组织显示不同的编辑项
		/// </summary>
		[Browsable(true)]
			[Category("布局")]
			[DefaultValue(0)]
			[Description("获取或设置当前编辑控件的页序号，不同的序号，组织显示不同的编辑项")]
		public int PageIndex
		{
			get
			{
				return this.m_pageIndex ;
			}
			set
			{
				// The items of the old page are hidden before the switch. Items on the new page
				// become visible only at the next layout pass (ShowSheet or DataControlLocation),
				// and the height is recomputed at the next SetCurrrentPage.
				if( this.m_pageIndex != value )	
				{
					//原来的页的内容不可见
					SheetPage currPage = this.m_pages.CurrentPage ;
					if( currPage != null )
					{
						for( int i = currPage.StartIndex ; i <= currPage.EndIndex ; i++ )
						{
							this.lab[i].Visible = false ;
							this.dataControls[i].Visible = false ;
						}
					}

					this.m_pageIndex = value ;
					this.m_pages.CurrentPageIndex = value ;

					this.m_invalidatePageHeight = true;
				}
			}
		}

		/// <summary>
		/// 获取或设置编辑项之间的间隔
		/// </summary>
		[Browsable(true)]
			[Category("布局")]
			[DefaultValue(10)]
			[Description("获取或设置编辑项之间的间隔")]
		public int HorEntityControlSpace
		{
			get
			{
				return this.hEntityControlSpace ;
			}
			set
			{
				this.hEntityControlSpace = value ;
			}
		}

		/// <summary>
		/// 获取或设置编辑控件纵向之间的间距，可以设置此值，以使界面更加紧簇
		/// </summary>
		[Browsable(true)]
			[Category("布局")]
			[DefaultValue(5)]
			[Description("获取或设置编辑控件纵向之间的间距，可以设置此值，以使界面更加紧簇")]
		public int VerControlSpace
		{
			get
			{
				return this.vEntityControlSpace ;
			}
			set
			{
				this.vEntityControlSpace = value ;
			}
		}

		#endregion //布局

		#region 编辑项

		[Browsable(false)]
			[Description("获取或设置外部传入的变量")]
		public string InputVarable
		{
			get
			{
				return this.m_inputVarable ;
			}
			set
			{
				this.m_inputVarable = value ;
			}
		}

		[Browsable(false)]
			[Description("获取或设置父表主键")]
		public string ParentID
		{
			get
			{
				return m_parentID;
			}
			set
			{
				m_parentID = value;
			}
		}

		/// <summary>
		/// 获取或设置数据项的标签
		/// </summary>
		[ Browsable(false)]
		public DataLabel[] Lab
		{
			get
			{
				return this.lab ;
			}
			set
			{
				this.lab = value ;
			}
		}

		/// <summary>
		/// 获取或设置是否是新增数据
		/// </summary>
		[Browsable(false)]
			[Description("获取或设置是否是新增数据")]
		public bool IsNewData
		{
			get
			{
				return this.isNewData ;
			}
			set
			{
				this.isNewData = value;
			}
		}

		/// <summary>
		/// 获取或设置所有的编辑项
		/// </summary>
		[Browsable(false)]
			[Description("获取或设置所有的编辑项")]
		public BottomBorderRoot[] DataControls
		{
			get
			{
				return this.dataControls ;
			}
			set
			{
				this.dataControls = value ;
			}
		}

		[Browsable(false)]
		public object SheetTable
		{
			get
			{
				return this.m_sheetTable  ;
			}
		}

		public CpPanel Body
		{
			get
			{
				return this.body ;
			}
		}

		/// <summary>
		/// 获取是否存在数据标签控件
		/// </summary>
		[Browsable(false)]
			[Description("获取是否存在数据标签控件")]
		public bool HasStamp
		{
			get
			{
				return this.m_stampLabel != null ;
			}
		}

		/// <summary>
		/// 获取编辑表单印章，不存在时创建
		/// </summary>
		[Browsable(false)]
			[Description("获取编辑表单印章")]
		internal StampLabel SheetStamp
		{
			get
			{
				// The stamp is created lazily and docked at the bottom of the Editor itself, below
				// the body, not inside it. Its visibility is re-applied from m_showStampLabel on
				// every access.
				if( this.m_stampLabel == null )
				{
					this.m_stampLabel = new StampLabel() ;
					this.m_stampLabel.TextAlign = ContentAlignment.TopRight ;
					this.m_stampLabel.BackColor = this.m_sheetEndColor ;
					this.m_stampLabel.Height = 18 ;
					this.Controls.Add( this.m_stampLabel ) ;
					this.m_stampLabel.Dock = DockStyle.Bottom ;
				}
				this.m_stampLabel.Visible = this.m_showStampLabel ;
				return this.m_stampLabel ;
			}
		}

		#endregion //编辑项

		#region 数据

		/// <summary>
		/// 获取或设置当前表单编辑的数据的标识,即主键的值
		/// </summary>
		[Browsable(false)]
			[Description("获取或设置当前表单编辑的数据的标识,即主键的值")]
		public string DataIdenty
		{
			get
			{
				return this.dataIdenty ;
			}
			set
			{
				if( this.dataIdenty == value )
				{
					return ;
				}
                this.dataIdenty = value ;
			}
		}

		/// <summary>
		/// 获取编辑页集合
		/// </summary>
		[Browsable(false)]
			[Description("获取编辑页集合")]
		public PageCollection Pages
		{
			get
			{
				return this.m_pages  ;
			}
		}

		/// <summary>
		/// 获取或设置SQL部分查询语句或获取辅助数据的信息
		/// </summary>
		[Browsable(false)]
			[Description("获取或设置SQL部分查询语句或获取辅助数据的信息")]
		public string DataStr
		{
			get
			{
				return this.m_dataStr ;
			}
			set
			{
				this.m_dataStr = value ;
			}
		}

		#endregion //数据

		/// <summary>
		/// Blank or whitespace-only text returns 0, and anything else goes to int.Parse, which
		/// throws on non-numeric text. A null argument throws at Trim.
		/// </summary>
		protected int C2I(string valStr)
		{
			if( valStr.Trim() == "" )
			{
				return 0 ;
			}
			return int.Parse(valStr) ;
		}

		/// <summary>
		/// Same rule as C2I, but float.Parse follows the current culture's decimal separator.
		/// </summary>
		protected float C2F(string valStr)
		{
			if( valStr.Trim() == "" )
			{
				return 0f ;
			}
			return float.Parse(valStr) ;
		}

		/// <summary>
		/// 获取编辑项用于条件语句的值，字符和日期类型加上引号
		/// </summary>
		protected string S(int index)
		{
			// Wraps QuotatedValue in single quotes when the data type is empty, varchar, datetime
			// or smalldatetime. Other types and a null type come back bare: a varchar value abc
			// gives 'abc', an int value 5 gives 5. DeleteLongByteData uses this to build its key
			// condition.
			string val = this.dataControls[index].QuotatedValue ;
			string dataType = this.dataControls[index].DataType ;
			if( dataType != null )
			{
				if( dataType == "" || dataType == "varchar" || dataType == "datetime" || dataType == "smalldatetime" )
				{
					val = "'" + val + "'" ;
				}
			}
			return val ;
		}
		
		#endregion 成员属性

		#region 索引

		public BottomBorderRoot this[string fieldName]
		{
			get
			{
				// Matching ignores case and surrounding spaces, and the first match wins. Null
				// slots are skipped and the getter returns null when nothing matches. A null
				// fieldName throws here, while the setter tolerates it.
				fieldName = fieldName.Trim().ToLower()  ;
				for(int i = 0 ; i < this.dataControls.Length ; i++ )
				{
					if( this.dataControls[i] == null )
					{
						continue ;
					}
					if( this.dataControls[i].FieldName.ToLower().Trim() == fieldName  )
					{
						return this.dataControls[i] ;
					}
				}
				return null ;
			}
			set
			{
				// Replaces only the first matching slot, and no match is ignored silently. The
				// control hosted in body is not swapped, so the new control must be added there
				// separately.
				if( fieldName != null )
				{
					fieldName = fieldName.Trim().ToLower() ;
				}
				for(int i = 0 ; i < this.dataControls.Length ; i++ )
				{
					if( this.dataControls[i] == null )
					{
						continue ;
					}
					if( this.dataControls[i].FieldName.ToLower().Trim() == fieldName )
					{
						this.dataControls[i] = value ;
						return ;
					}
				}
			}
		}

		public BottomBorderRoot this[int index]
		{
			get
			{
				return this.dataControls[index] ;
			}
			set
			{
				this.dataControls[index] = value ;
			}
		}

		/// <summary>
		/// 获取当前正在编辑的编辑项的输入控件
		/// </summary>
		[Browsable(false)]
			[Description("获取当前正在编辑的编辑项的输入控件")]
		public BottomBorderRoot ActiveItem
		{
			get
			{
				// Walks up from the focused control through its parents to the nearest
				// BottomBorderRoot. It returns null when there is no focus or no such ancestor.
				Control curCtrl = this.ActiveControl ;
				while( curCtrl != null )
				{
					if( curCtrl is BottomBorderRoot )
					{
						break ;
					}
					curCtrl = curCtrl.Parent ;
				}
				return (BottomBorderRoot)curCtrl ;
			}
		}

		#endregion //索引

		#region 编辑表单数据相关方法和事件

		#region 表现数据的方法

		public virtual void ShowSheet(object strEditeTable)
		{
			DBSchema dbSchema = null;
			ColumnList columns = null;

			try
			{
				// An existing dataControls array selects the reshow path. Otherwise the form is
				// built for the first time.
				this.m_sheetTable = strEditeTable ;
				//重新显示表单
				if( this.dataControls != null )
				{
					// Senders are disabled while values are reset, and every body child is hidden,
					// including items on other pages. Only the current page's items are shown
					// again below.
					this.m_senderUseful = false ;
					for( int i = 0 ; i < this.body.Controls.Count ; i++ )
					{
						this.body.Controls[i].Visible = false ;
					}

					//的显示本页的编辑控件

					SheetPage currPage = this.m_pages.CurrentPage;
					// A schema object is needed only for new data, because only that path
					// generates IDs. It is disposed in the finally block.
					if( this.isNewData )
					{
						dbSchema = new DBSchemaClass();
					}

					for( int i = currPage.StartIndex ; i <= currPage.EndIndex ; i++ )
					{
						BottomBorderRoot dataControl = this.dataControls[i];

						// Items with RowIndex 0 or below, such as stamp fields, stay hidden.
						if( this.lab[i].RowIndex > 0 )
						{
							this.lab[i].Visible = true ;
							dataControl.Visible = true ;
						}
						// A null KeptValue means the item is not pinned, so it returns to its
						// default and its text is cleared. Pinned items, such as the current-user
						// box or a generated auto ID, keep their value.
						if( dataControl.KeptValue == null )
						{
							dataControl.SetDefaultValue() ;
							dataControl.Text = "" ;
						}

						if( isNewData )
						{
							// Key kinds 51 and 53 keep only their default. Kind 1, marked as the
							// primary key, is regenerated according to its edit kind. Kinds 5, 50,
							// 52 and 54 get a fresh GetID value for edit kinds 2 and 3.
							switch( dataControl.KeyKind )
							{
									//生成的编辑项只有表现数据的功能，而不现实加载的数据,
									// 加载项数据可以设置其默认值来显示一个初始值
								case 51:
									continue ;
								case 53:
									continue ;

								// Edit kind 1 is left for manual entry. Kind 2 is generated unless
								// a listener will supply it, and becomes read-only. Kind 3 is
								// generated only without a listener and is pinned in KeptValue.
								// Kind 4 takes a series ID and becomes read-only. Any other edit
								// kind throws at run time but is allowed in the designer.
								case 1: //主键
									dataControl.Value = "" ;
									dataControl.Text = "" ;
									dataControl.Enabled = true ;
									switch( dataControl.EditKind )
									{
										case 1 :
										{
											continue ;
										}
										case 2:
										{
											if( dataControl.ListenerType == ListenerType.NoListen )
											{
												dataControl.Value = dbSchema.GetID(
													this.m_sheetTable,
													dataControl.FieldName,"",
													this.ParentID ) ;
											}

											dataControl.ReadOnly = true ;
											continue ;
										}

										case 3 :
										{
											if( dataControl.ListenerType != ListenerType.NoListen)
											{
												continue ;
											}
											dataControl.Value = dbSchema.GetID(
												this.m_sheetTable,
												dataControl.FieldName,"",
												this.ParentID) ;
											dataControl.KeptValue = dataControl.Value ;

											continue ;
										}
										case 4 :
										{
											((BottomBorderTextBox)dataControl).Value = dbSchema.GetSeriesID(
												this.m_sheetTable,
												dataControl.FieldName ) ;
											((BottomBorderTextBox)dataControl).ReadOnly = true ;
											continue ;
										}
										default:
										{
											if( this.Site != null && this.Site.DesignMode )
											{
												continue ;
											}
											throw new Exception("主键“" + this.lab[i].Text +
												"[" + dataControl.FieldName +"]”的控件类型必须是“文本框”或“编码框”") ;
										}
											
									}

								case 5:
								case 50:
								case 52:
								case 54:
									// These key kinds call GetID with an empty condition and
									// parent. Other edit kinds keep the values just reset.
									switch( dataControl.EditKind )
									{
										case 2:
										{
											dataControl.Value = dbSchema.GetID(
												this.m_sheetTable,
												dataControl.FieldName,"","" );
											dataControl.ReadOnly = true ;
											break ;
										}

										case 3 :
										{
											dataControl.Value = dbSchema.GetID(
												this.m_sheetTable,
												dataControl.FieldName,"","" );

											break ;
										}
									}
									break ;
							}
						}
					}

					// Senders are enabled again, then SenderChanges pushes each sender's current
					// value to its listeners, so generated keys and defaults reach dependent
					// fields.
					this.m_senderUseful = true ;
					this.SenderChanges();

					//设置印章
					if( m_stampLabel != null )
					{
						// A reshown form stamps the current user and the present time as creator.
						// The display text uses the fifth entry of the culture's date format list.
						m_stampLabel.CreateManBox.Text = Current.Param.UserName  ;
						m_stampLabel.CreateManBox.Value = Current.Param.UserID ;
						m_stampLabel.CreateDateBox.Text = DateTime.Now.GetDateTimeFormats()[4] ;
						m_stampLabel.CreateDateBox.Value = DateTime.Now.ToString() ;
						m_stampLabel.Refresh() ;
					}

					// The page index and height are synced before layout, so
					// InternalDataControlLocation works on the page now selected.
					this.SetCurrrentPage() ;
					this.DataControlLocation() ;
				}
				else
				{
					//第一次显示

					//生成印章本来显示，但记得
					//在外层添加到父窗体时，属性Visible = false。
					//当调用GetStampControl()时,
					//在赋给父窗体印章时会变为false

					this.m_created = false ;
					// First display: the height is zeroed so paint and resize skip layout, the
					// body is emptied, and the columns are fetched and turned into controls.
					this.m_requireHeight = 0 ;
					this.body.Controls.Clear() ;
					columns= this.GetEntityInfo();
					this.CreateSheet(columns);
				}
			}
			catch(Exception e)
			{
				// Any failure is wrapped with a generic message and keeps the original as the
				// inner exception.
				throw new Exception("响应事件", e);
			}
			finally
			{
				// The schema object and the column list's base are released even when building
				// fails.
				if( dbSchema != null )
				{
					dbSchema.Dispose() ;
					dbSchema = null ;
				}
				if( columns != null )
				{
					columns.Base.Dispose() ;
					columns = null ;
				}
			}
		}




		/// <summary>
		/// 当前发送器改变，监听器自我更新，释放事件及相关资源
		/// </summary>
		protected void SenderChanges()
		{
			// Replays each sender in the order it was registered, and each call scans all
			// listeners. Nothing happens when there are no senders or while m_senderUseful is
			// false.
			if( this.m_sender != null )
			{
				for( int iSender = 0 ; iSender < this.m_sender.Count ; iSender++ )
				{
					int iSenderIndex = (int)this.m_sender[iSender] ;
					this.InternalSenderTextChanged(this.dataControls[iSenderIndex]) ;
				}
			}
		}


		public virtual void FillData()
		{
			BussinessBase bussBase = null ;
			BussinessObject bussObj = null ;
			try
			{
				// The business object loads the record using m_dataStr as the condition, and only
				// the first row is used. An empty result leaves the controls untouched, but
				// isNewData is already false.
				this.isNewData = false ;
				bussObj = ( new AppBusObjectClass() ) as BussinessObject ;
				bussBase = bussObj.NewObj( 0) ;
				object missing = Type.Missing ;

				DataTable theTable = bussBase.LoadData(
					ref EVDEFEN.Data.CDataTable.NewObj.Table,
					this.m_sheetTable,
					ref missing, 
					this.m_dataStr) as DataTable ;

				if( theTable.Rows.Count > 0 )
				{
					this.FillData(theTable.Rows[0]) ;
				}
			}
			catch(Exception e)
			{
				throw new Exception("设置初始值出错！", e ) ;
			}
			finally
			{
				bussBase = null ;
				bussObj = null ;
			}
		}

		/// <summary>
		/// 填充表单数据
		/// </summary>
		/// <param name="row"></param>
		public virtual void FillData(DataRow row)
		{
			/*
			 * 1、此方法用来填充表单数据
			 * 2、数据项的值由非表示自已的主键的字段表示，即是对表示自已
			 * 的主键字段做排除处理，这样表示自已的主键项只用一个属性就保
			 * 存了值和显示的文本
			 * */

			try
			{
			
				if( this.dataControls != null )
				{

					// Order of steps: disable senders and listener recomputation, unpin the auto
					// ID box, fill every item, show stamps, re-enable senders and replay them,
					// then refill listeners from the row so the loaded values win over anything
					// SenderChanges wrote.
					this.isNewData = false ;

                    //加载的数据不进行发送值和接收值的动作
					this.m_senderUseful = false ;
					this.m_listenSenderNewValue = false ;

					// Without this, the pinned generated key would block FillEditItemData from
					// loading the stored key.
					if( this.m_autoIdBox != null )
					{
						this.m_autoIdBox.KeptValue = null ;
					}
					if( row != null )
					{
						//发送项对齐自已的处理
						for( int i = 0 ; i < this.dataControls.Length ; i++ )
						{
							FillEditItemData(row, this.dataControls[i] );
						}

						ShowSheetStampsText() ;

						//恢复发送器的可用性
						this.m_senderUseful = true ;
						// m_listenSenderNewValue is still false here, so HasListen listeners only
						// record the sender values in their ListenSenders slots and run no lookup.
						this.SenderChanges();

						this.FillListenerData(row);
					}
					else
					{
						// A null row clears the unpinned visible items instead.
						this.Clear();
					}
				}
			}
			finally
			{
				// Both flags are restored even when filling throws, so later user edits still
				// propagate.
				this.m_senderUseful = true ;
				this.m_listenSenderNewValue = true ;
			}

		}
		
		/// <summary>
		/// Pinned items are skipped. DBNull becomes empty value and text. Otherwise the value comes
		/// from FieldName and the text is chosen from the first source that fits.
		/// </summary>
		protected void FillEditItemData(DataRow row, BottomBorderRoot editItem)
		{
			if( editItem.KeptValue == null )
			{
				try 
				{
					object fieldValue = row[editItem.FieldName];
					if( fieldValue == System.DBNull.Value )
					{
						editItem.Value = "";
						editItem.Text = "";
					}
					else
					{
						editItem.Value = fieldValue.ToString().Trim() ;
						
						// Text source order: with no NameCode, or with NameID equal to NameCode,
						// the value field is used. Next the NameCode column, then the column
						// FieldName+NameCode (for example dept plus name gives deptname). Failing
						// those, GetNameCodeText runs a lookup, except for the stamp person kinds
						// -1 and -3, which ShowSheetStampsText fills.
						if( editItem.NameCode.Trim() == "" || editItem.NameID.Trim() == editItem.NameCode.Trim() )
						{
							editItem.Text = row[editItem.FieldName].ToString().Trim() ;
						}
						else if( row.Table.Columns.Contains( editItem.NameCode ) )
						{
							editItem.Text = row[editItem.NameCode].ToString().Trim() ;

						}
						else if( row.Table.Columns.Contains( 
							editItem.FieldName + editItem.NameCode  ) )
						{
							editItem.Text = row[
								editItem.FieldName + 
								editItem.NameCode  ].ToString().Trim() ;
						}
						else
						{
							if( editItem.EditKind != -1 && 
								editItem.EditKind != -3  )
							{
								//用ID号加载
								editItem.Text = this.GetNameCodeText(editItem.NameTable , editItem.NameID , editItem.NameCode ,editItem.Value ).Trim() ;
							}
						}

					}
				}
				catch
				{
					// A column missing from the row makes the indexer throw, and that error is
					// ignored for this item. If the column does exist, the error came from
					// elsewhere and is rethrown.
					if( row.Table.Columns.Contains( editItem.FieldName )  )
					{
						throw ;
					}
				}

				// In edit mode a loaded primary key is disabled so it cannot change. For key kind
				// 6, a picture box downloads its bytes by table and dataIdenty and marks them as a
				// temporary file.
				if( m_isEditMode )
				{
					//设置特殊属性的控件
					switch( editItem.KeyKind )
					{
						case 1:
							editItem.Enabled = false ;
							break;

						case 6:
							if( editItem is BottomBorderPictureBox )
							{
								BottomBorderPictureBox picBox = editItem as BottomBorderPictureBox ;
								picBox.LoadLongData(
									EVDEFEN.Data.DataGet.DownLoadFile(
									this.m_sheetTable,
									dataIdenty )
									) ;
								picBox.IsTempFile = true ;

							}
							break;
					}
				}
			}
		}
	
		/// <summary>
		/// 为所有的监听器赋值
		/// </summary>
		/// <param name="row"></param>
		protected void FillListenerData(DataRow row)
		{
			// Runs after SenderChanges in FillData, so listeners finish with the row's values
			// rather than values derived from senders.
			if( this.m_listener == null)
			{
				return ;
			}

			for( int iLisIndex = 0 ; iLisIndex < this.m_listener.Count ; iLisIndex++ )
			{
				int lisIndex = (int)this.m_listener[iLisIndex] ;
				BottomBorderRoot lisDataCtrl = this.dataControls[lisIndex];
				FillEditItemData(row, lisDataCtrl );
			}
		}

		/// <summary>
		/// 显示表单印章
		/// </summary>
		protected void ShowSheetStampsText()
		{
			// The creator and modifier boxes hold user IDs, and their display names are resolved
			// here. The current user's name is used directly without a query. Other IDs are
			// collected into a list and looked up in one query, with a per-ID fallback for names
			// still blank.
			if( m_stampLabel != null )
			{
				//文本框中应该被取出数据
				bool hasCreateMan = true ;
				bool hasModifyMan = true ;

				// A blank creator is treated as the current user. A blank modifier, by contrast,
				// is left without a name.
				if( m_stampLabel.CreateManBox.Value.Trim() == "" || 
					m_stampLabel.CreateManBox.Value.Trim() == Current.Param.UserID  )
				{
					hasCreateMan = false ;
					m_stampLabel.CreateManBox.Text = Current.Param.UserName ;

				}
				if( m_stampLabel.ModifyManBox.Value.Trim() == Current.Param.UserID )
				{
					hasModifyMan = false ;
					m_stampLabel.ModifyManBox.Text = Current.Param.UserName ;
				}

				if( m_stampLabel.ModifyManBox.Value.Trim() == "" )
				{
					hasModifyMan = false ;
				}
				string resultManID = "" ;
				string lastSpatorID = "" ;

				// The IDs form a quoted, comma-separated list with embedded quotes doubled, for
				// example 'u1','u2'. Text is cleared first so the fallback runs if no row matches.
				if( hasCreateMan )
				{
					lastSpatorID = "," ;
					m_stampLabel.CreateManBox.Text = "" ;
					resultManID = resultManID + "'" + m_stampLabel.CreateManBox.Value.Trim().Replace("'", "''") + "'";
				}
				if( hasModifyMan )
				{
					m_stampLabel.ModifyManBox.Text = "" ;
					resultManID = resultManID + lastSpatorID + "'" + m_stampLabel.ModifyManBox.Value.Trim().Replace("'", "''") + "'"  ;
				}

				//涉及创建人或修改人未初始化,从输入获取名称
				if( hasCreateMan || hasModifyMan )
				{
					DBSchema dbSchema = null ;
					try
					{

						object nameTange= m_stampLabel.CreateManBox.NameTable;
						string nameCode = m_stampLabel.CreateManBox.NameID;
						dbSchema = new DBSchemaClass() ;
						// The in-list query runs against the creator box's NameTable only when
						// that table is not null and not the integer 0. Rows are matched back to
						// each box by the NameID column.
						if( nameTange != null && !nameTange.Equals( 0 ) )
						{
							DataTable theTable = dbSchema.LoadStamps(
								ref EVDEFEN.Data.CDataTable.NewObj.Table,
								nameCode + " in (" +  resultManID + ")") as DataTable ;
							int rowCount = theTable == null ? 0 : theTable.Rows.Count ;
							for( int i = 0 ; i < rowCount ; i++ )
							{
								if( hasCreateMan )
								{
									if( theTable.Rows[i][nameCode].ToString().Trim() == m_stampLabel.CreateManBox.Value )
									{
										m_stampLabel.CreateManBox.Text = theTable.Rows[i][ m_stampLabel.CreateManBox.NameCode ].ToString()  ;
									}
								}
								if( hasModifyMan )
								{
									if( theTable.Rows[i][nameCode].ToString().Trim() == m_stampLabel.ModifyManBox.Value )
									{
										m_stampLabel.ModifyManBox.Text = theTable.Rows[i][ m_stampLabel.ModifyManBox.NameCode ].ToString()  ;
									}
								}
							}
						}
						//从系统获取名称
						if( hasCreateMan && m_stampLabel.CreateManBox.Text.Trim() == "" )
						{
							// The per-ID lookup runs only for names still blank after the batch
							// query.
							m_stampLabel.CreateManBox.Text = dbSchema.LoadStampText(m_stampLabel.CreateManBox.Value ) ;
						}
						if( hasModifyMan && m_stampLabel.ModifyManBox.Text.Trim() == "" )
						{
							m_stampLabel.ModifyManBox.Text = dbSchema.LoadStampText(m_stampLabel.ModifyManBox.Value   ) ;
						}
					}
					finally
					{
						if( dbSchema != null )
						{
							dbSchema.Dispose() ;
							dbSchema = null ;
						}
					}
				}
				m_stampLabel.Refresh() ;
			}
		}

		/// <summary>
		/// Returns the NameCode column of the first row whose IDCode equals the value. The
		/// condition is built as IDCode='value' with quotes doubled, and a null value gives ''. It
		/// returns empty when dataID is null or 0, or when no row matches. Load errors are wrapped.
		/// </summary>
		protected string GetNameCodeText(object dataID , string strIDCode ,string strNameCode , string strIDValue )
		{
			BussinessBase bussBase = null ;
			BussinessObject bussObj = null ;
			try
			{
				if( dataID != null && !dataID.Equals( 0 ) )
				{
					bussObj = ( new AppBusObjectClass() ) as BussinessObject ;
					bussBase = bussObj.NewObj( 0) ;
					object missing = Type.Missing ;

					DataTable theTable = bussBase.LoadData(
						ref EVDEFEN.Data.CDataTable.NewObj.Table,
						dataID ,
						ref missing,
						strIDCode + "='" + (strIDValue + "").Replace("'", "''") + "'"  ) as DataTable ;

					if( theTable.Rows.Count == 0 )
					{
						return "" ;
					}
					return theTable.Rows[0][strNameCode].ToString() ;

				}
			}
			catch(Exception e)
			{
				throw new Exception("获取名称值出错！", e ) ;
			}
			finally
			{
				bussBase = null ;
				bussObj = null ;
			}
			return "" ;

		}

		/// <summary>
		/// 用于在内部使用
		/// </summary>
		/// <param name="sheetTable"></param>
		internal  void SetSheetTable(object sheetTable)
		{
			this.m_sheetTable = sheetTable ;
		}

		/// <summary>
		/// 当IsEditSet为真时，包含所有结构样式的项，否则只含有物理存在的项
		/// </summary>
		/// <returns></returns>
		public virtual ColumnList GetEntityInfo()
		{

			// The edit-mode flag is passed to the schema call. The caller owns the returned list
			// and must dispose its base, as ShowSheet does.
			DBSchema dbSchema = new DBSchemaClass() ;
			ColumnList clist = dbSchema.GetColumnsInfo( this.m_sheetTable , this.m_isEditMode);
			dbSchema.Dispose() ;
			dbSchema = null ;
			return clist;

		}

		protected virtual void MeasureRequireHeight()
		{
			try
			{
				// A null current page surfaces as an exception saying no page index was set.
				// Example: a 120-pixel page with an 18-pixel visible stamp gives a RequireHeight
				// of 138.
				this.m_requireHeight = this.m_pages.CurrentPage.Height ;
			}
			catch(Exception e)
			{
				throw new Exception("未指定表单当前页序号", e)  ;
			}
			if( this.m_stampLabel != null && this.m_showStampLabel )
			{
				this.m_requireHeight += this.m_stampLabel.Height ;
			}
		}

		/// <summary>
		/// 描述在何时调用
		/// </summary>
		/// <returns></returns>
		protected virtual void ShowHeight()
		{
			// The body takes the page height and the control takes the required height. The
			// difference leaves room for the stamp docked at the bottom.
			this.body.Height = this.m_pages.CurrentPage.Height ;
			this.Height = m_requireHeight ;
		}

		protected void SetCurrrentPage()
		{
			// Before OnLoad this is a no-op. InternalCreateSheet calls it anyway, and OnLoad
			// repeats it once m_created is true.
			if( this.m_hasLoad )
			{
				// The PageIndex setter already syncs the collection. This catches m_pageIndex
				// values set elsewhere, such as the first page found by SetPaintArgs.
				if( this.m_pageIndex != this.m_pages.CurrentPageIndex )
				{
					this.m_pages.CurrentPageIndex = this.m_pageIndex ;
					this.m_invalidatePageHeight = true;
				}
			
				if( this.m_invalidatePageHeight )
				{
					this.m_invalidatePageHeight = false;
					this.MeasureRequireHeight() ;
					this.ShowHeight();

					// BeforShow fires only once the window handle exists, so handlers can rely on
					// a live control.
					if( this.Created )
					{
						this.OnBeforeShow( this );
					}
				}
			}
		}

		/// <summary>
		/// Builds the page list while the controls are being created. Columns must arrive grouped
		/// by page, because a new page entry starts whenever PageIndex differs from the previous
		/// column's. Heights add the control height plus vertical space for each new row.
		/// </summary>
		private void SetPaintArgs(ColumnInfo column,ref int pgIndex,ref int pgItemIndex, int index ,
			ref int rowIndex, ref int colIndex, ref int height )
		{

			DataLabel lab = this.lab[index];
			// Columns with a negative page index join no page and leave the running counters
			// unchanged.
			if( column.PageIndex < 0 )  //生成的编辑项所在的页
			{
				return ;
			}
			// Same page: a new row adds a control height plus spacing. Example: top margin 20,
			// controls 21 high and spacing 5 give 46 after row 1 and 72 after row 2, and the
			// bottom margin of 16 later makes it 88.
			if( pgIndex == column.PageIndex )
			{
				if( lab.RowIndex > 0 )
				{
					if( lab.RowIndex == rowIndex )
					{
						colIndex = colIndex + 1;
					}
					else
					{
						colIndex = 1;
						rowIndex = lab.RowIndex;
						height += this.dataControls[index].Height + this.vEntityControlSpace;
					}
				}

				this.m_pages[pgItemIndex].EndIndex = index ;
				this.m_pages[pgItemIndex].Height = height ;

			}
			else
			{
				// First item of a new page: an item with no row starts the height at the top
				// margin alone, and a placed item also counts its own row.
				if( lab.RowIndex <= 0 )
				{
					colIndex = 0 ;
					rowIndex = 0 ;
					height = this.m_topMargin ;
				}
				else
				{
					height = this.m_topMargin + this.dataControls[index].Height + this.vEntityControlSpace;
					colIndex = 1;
					rowIndex = lab.RowIndex;
				}
				// The first page met becomes the displayed page while m_pageIndex is still 0.
				if( pgIndex == -1 && m_pageIndex == 0 )
				{
					m_pageIndex = column.PageIndex ;
				}
				pgIndex = column.PageIndex  ;
				pgItemIndex = m_pages.Count ;
				// The new page begins and ends at this index, and later items on the same page
				// extend EndIndex and Height.
				m_pages.Add( column.PageName, column.PageIndex , 
					index , index , height  ) ;
			}
			lab.ColIndex = colIndex ;
			lab = null ;
		}

		protected virtual void DataControlLocation()
		{
			this.InternalDataControlLocation() ;
		}

		private void InternalDataControlLocation()
		{
			int currLeft = 0, len= 0, labLeft = 0 ;
			int appendLeed = 0 ; int topS = 0;
			int rowIndex  = 0;

			// Row pitch is fixed per style (18 for Flat, otherwise 16) plus vertical spacing, not
			// the real control height. With Flat, spacing 5 and top margin 20, row 3 sits at 20 +
			// 23 × 2 = 66.
			int AppendV  = ( this.ItemBodyBorderStyle == BodyBorderStyle.Flat ? 18 : 16 ) + vEntityControlSpace ;
			// Usable width after the margins. With the shadow, the left edge moves in by
			// ShadowMargin and the width loses twice ShadowMargin plus the shadow size.
			int wWidth = (this.body.Width - this.m_leftMargin - this.m_rightMargin) ;
			
			int preRowIndex = 0 ;

			int leftSide = this.m_leftMargin ;
			if( this.body.ShadowVisible )
			{
				leftSide += this.body.ShadowMargin ;
				wWidth -=  this.body.ShadowMargin  * 2  + this.body.ShowdowSize ;
			}

			int appendWord = leftSide ;
			DataLabel precLab = null ;
			// Sentinel span with no Front and BottomRowIndex -1. Any positive row pops it at once,
			// leaving only real multi-row spans in the chain.
			ColSpan colSpan = new ColSpan(null);
			colSpan.Left = leftSide ;


			SheetPage currPage = this.m_pages.CurrentPage;
			if( currPage == null )
			{
				return ;
			}
			// Only the current page's index range is laid out, and a null label is skipped.
			for( int i = currPage.StartIndex ; i <= currPage.EndIndex ; i++  )
			{
				DataLabel dLabel = this.lab[i] ;
				if( dLabel == null )
				{
					continue ;
				}
				len = 0 ;
				int entityControlSpace = dLabel.Position;
				rowIndex = dLabel.RowIndex ;
				BottomBorderRoot dataControl = dataControls[i];
				this.OnBeforeLocationControl( i , dLabel , dataControl ) ;
				// Items outside the form rows are hidden instead of placed.
				if( rowIndex <= 0 )
				{
					dLabel.Visible = false ;
					// 同 ShowSheet 重新显示时: 不在表单行上的项 (印章等) 不显示 (Mono 给宽为 0 的控件以宽度, 它会盖住第一行)
					dataControl.Visible = false ;
					continue ;
				}
				if( ! ( rowIndex ==  preRowIndex ))
				{
					topS = 0 ;
					if( colSpan != null )
					{
						// On a new row, spans whose last row lies above this row are dropped from
						// the chain head.
						while( colSpan != null && rowIndex > colSpan.BottomRowIndex)
						{
							colSpan = colSpan.Front;
						}
					}
					if( colSpan == null )
					{
						appendLeed = 0;
						currLeft = leftSide ; 
					}
					else
					{
						currLeft = leftSide ;
						colSpan.GetCurrentLocation( rowIndex , entityControlSpace, ref currLeft );
						// When a span pushes the row start away from the left edge, an extra item
						// gap is counted against this item's width.
						appendLeed = currLeft == leftSide ? 0 : this.hEntityControlSpace;
					}
					appendWord = this.HorLabelControlSpace  ;
					topS = this.m_topMargin + AppendV * ( rowIndex - 1 );
					labLeft = currLeft ;
					len += appendLeed ;
					len += appendWord;
					preRowIndex = rowIndex ;
				}
				else
				{
					// Same row: the label starts after the previous item's share of the width,
					// ColPercent of wWidth, plus the item gap. A label with no width and no align
					// width gets no label gap.
					appendWord = ( dLabel.Width == 0 && dLabel.AlignWidth == 0 ) ? 0 : this.HorLabelControlSpace ;
					labLeft = precLab.Left - precLab.AlignMargin - appendLeed + wWidth * precLab.ColPercent / 100 + hEntityControlSpace ;
					// A span is consulted when this item's position is less than two above the
					// span's position, so it can sit beside or after the span block.
					if( colSpan != null && entityControlSpace - colSpan.Position < 2 )
					{
						colSpan.GetCurrentLocation(rowIndex , entityControlSpace , ref labLeft );
					}
					len += this.HorEntityControlSpace ;
					len += appendWord;
					appendLeed = this.hEntityControlSpace;

				}
				dLabel.LocationAt( new Point(labLeft ,  topS + 1) , dataControl.Height);
				dataControl.Left = labLeft + dLabel.AlignWidth  + appendWord ;
				dataControl.Top = topS  ;
				// Width is wWidth × ColPercent/100 × WidthPercent/100 in integer math, minus the
				// align width and the gaps. Example: wWidth 560, ColPercent 50, WidthPercent 100
				// gives 280. Minus align width 60 and a label gap of 3, the control is 217 wide.
				dataControl.Width =  100 * wWidth * dLabel.ColPercent * dLabel.WidthPercent/1000000 - dLabel.AlignWidth - len;


				//开始行和结束行都记录下来，以检测以后的col
				if( dLabel.RowNumber > 1 )
				{
					// A multi-row item pushes a span covering its rows: an item on row 2 spanning
					// 3 rows ends at row 4. Later rows use Left, Right and Position to flow around
					// it.
					ColSpan theSpan = new ColSpan(colSpan);
					theSpan.Top = topS ;
					theSpan.Left = labLeft ;

					theSpan.ItemIndex = i ;
					theSpan.Right = dataControl.Right ;
					theSpan.Position = dLabel.Position ;
					theSpan.Owner = this ;
					theSpan.BottomRowIndex = rowIndex  + dLabel.RowNumber - 1 ;
					colSpan = theSpan ;

				}

				this.OnAfterLocationControl( i , dLabel , dataControl );
				dataControl.Visible = true ;
				dLabel.Visible = true ;

				// Remembered so the next item in the same row can start after this one.
				precLab = dLabel ;
				dLabel = null ;
			}
			
		}

		protected virtual void OnBeforeLocationControl(int index ,
			Label lab, BottomBorderRoot dataCtrl) 
		{
			if( this.BeforeLocationControl != null )
			{
				this.BeforeLocationControl( index ,  lab, dataCtrl ) ;
			}
		}

		protected virtual void OnAfterLocationControl(int index ,
			Label lab, BottomBorderRoot dataCtrl) 

		{
			if( this.AfterLocationControl != null )
			{
				this.AfterLocationControl( index ,  lab, dataCtrl ) ;
			}
		}

		#endregion 表现数据的方法

		#region 表现数据的方法

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(this.components != null)
				{
					this.components.Dispose();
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
			this.body = new EVDEFEN.BaseControl.CpPanel();
			this.SuspendLayout();
			// 
			// body
			// 
			this.body.Location = new System.Drawing.Point(0, 0);
			this.body.Name = "body";
			this.body.Size = new System.Drawing.Size(312, 268);
			this.body.Dock = System.Windows.Forms.DockStyle.Top;
			this.body.TabIndex = 2;
			// 
			// Editor
			// 
			this.Controls.Add(this.body);
			this.Name = "EditSheet";
			this.Size = new System.Drawing.Size(200, 150);
			this.ResumeLayout(false);

		}
		#endregion 组件设计器生成的代码

		public virtual void CreateSheet(ColumnList columns)
		{
			// Virtual so derived editors can build the sheet differently. ShowSheet reaches
			// creation through here.
			this.InternalCreateSheet(columns ) ;
		}

		public virtual void CreateControl(int index , int iKeyKind  , int iEditKind, 
			bool bIsListener, string strColCode , string strDataType , 
			DataStringObject dsObj )
		{
			// InternalCreateSheet calls this virtual. An override must put its control in
			// dataControls[index] and add it to body, because the caller reads that slot right
			// after the call.
			this.InternalCreateControl(index , iKeyKind , iEditKind ,
				bIsListener , strColCode , strDataType , dsObj ) ;
		}


		/// <summary>
		/// 创建表单控件
		/// </summary>
		/// <param name="columns"></param>
		private  void InternalCreateSheet(ColumnList columns)
		{
			try
			{

				// The event is raised before the empty check. An empty column list returns and
				// leaves the arrays untouched.
				this.OnBeforeCreateSheet( columns ) ;
				if( columns.Base.Count <= 0 )
				{
					return ;
				}

				int colIndex = 0 , rowIndex = 0  , pgIndex = -1 , pgItemIndex = -1 ;

				#region 控件属性设置

				int height = 0 ;
				// Both arrays are sized to the column count. The columns.Item cursor starts at
				// MoveHeader and advances with MoveNext at the end of each pass, so it must stay
				// in step with i.
				this.dataControls = new BottomBorderRoot[columns.Base.Count];
				this.lab = new DataLabel[columns.Base.Count];


				//对表单控件的结构进行赋值
				this.m_created = false;
				this.m_senderUseful = false ;
				columns.Base.MoveHeader() ;
				for (int i = 0;i<columns.Base.Count;i++)
				{
					DataLabel dataLab = new DataLabel();
					this.lab[i] = dataLab ;
					dataLab.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft ;
					dataLab.TextAlign = this.m_isEditMode ? System.Drawing.ContentAlignment.MiddleRight: System.Drawing.ContentAlignment.BottomRight ;
					dataLab.Text = columns.Item.ColName.Trim()  ;
					dataLab.CaptionLength = columns.Item.TextLength ;
					dataLab.RowIndex  = columns.Item.HPos ;
					dataLab.RowNumber = columns.Item.RowNum ;
					dataLab.Position = columns.Item.VPos ;
					dataLab.AlignLenth = (int)columns.Item.AlignWidth ;
					dataLab.ColPercent = (int)columns.Item.WPercent  ;
					dataLab.WidthPercent = (int)columns.Item.IPercent ;
					dataLab.LabelAlign = (LabelAlign)columns.Item.LabelAlign ;
					// Inputs take TabIndex 100+i and labels 200+i, so tabbing visits inputs in
					// column order.
					dataLab.TabIndex = 200 + i ;
					dataLab.Visible = false ;
					this.body.Controls.Add(dataLab);

					//在构造标签后，以便于自动标签占用真实的ID
					this.OnBeforeCreateControl( columns.Item , i ) ;
					// A BeforeCreateControl handler may have placed its own control in this slot
					// already. In that case built-in creation is skipped, and the editor only
					// hooks key changes and adds the control to body.
					BottomBorderRoot dataControl = this.dataControls[i];
					if(dataControl == null)
					{

						this.CreateControl( i , columns.Item.KeyKind , columns.Item.EditKind , 
							columns.Item.IsListener , columns.Item.ColCode ,
							columns.Item.DataType , 
							columns.Item.ReferData );
						dataControl = this.dataControls[i];

						// When code-name metadata exists, the lookup settings are copied to the
						// control, and a non-blank display name replaces the label text.
						string tableName = columns.Item.CodeNameID + "" ;
						if( tableName.Trim() != "" )
						{
							dataControl.NameID = tableName ;
							dataControl.NameCode = columns.Item.CodeNameCode ;
							dataControl.NameTable = columns.Item.ParentTable ;

							tableName = columns.Item.CodeNameName ;
							if( tableName.Trim() != "" )
							{
								dataLab.Text = tableName ;
							}
						}
					}
					else
					{
						if( columns.Item.KeyKind == 1 )
						{
							dataControl.TextChanged += new EventHandler(IDValueTextChanged);
						}
						this.body.Controls.Add(dataControl);
					}
					// These settings apply whichever way the control was created. The data type is
					// lower-cased so S() can compare it directly.
					dataControl.DataInfo = null ;
					dataControl.FieldName = columns.Item.ColCode ;
					dataControl.ID = i ;
					dataControl.EditKind = (int)columns.Item.EditKind ;
					dataControl.KeyKind = (int)columns.Item.KeyKind  ;
					dataControl.DataType = columns.Item.DataType.ToLower() ;
					dataControl.MaxTextLen = (int)columns.Item.VarcharLen ;
					dataControl.Name = columns.Item.ColCode ;
					dataControl.IsCheckPoint = columns.Item.IsCheckpoint ;
					dataControl.TabIndex = 100 + i ;


					// Every } in ListenSenders gets a : before it, so {dept} becomes {dept:}. Each
					// sender then has a value slot between : and }, which
					// InternalSenderTextChanged fills. An empty slot :} means some sender is still
					// unknown.
					if( columns.Item.IsListener )
					{
						if( this.m_listener == null )
						{
							this.m_listener = new ArrayList();
						}
						this.m_listener.Add( i ) ;
						dataControl.ListenerType = (ListenerType)(int)columns.Item.ListenerType ;
						dataControl.ListenSenders = columns.Item.ListenSenders.Replace("}" , ":}") ;

					}

					// A sender reports through ValueChanged, which reaches
					// InternalSenderTextChanged.
					if( columns.Item.IsSender )
					{
						if( this.m_sender == null )
						{
							this.m_sender = new ArrayList();
						}
						this.m_sender.Add( i );
						dataControl.IsSender = true ;
						dataControl.ValueChanged += new BottomBorderEventHandler(SenderTextChanged);
					}
			
					//编辑项允许为空
					if( columns.Item.NullAble.Trim() != "YES" )
					{
						// Any NullAble text other than YES makes the item required.
						dataControl.Nullable = false ;
					}

					//默认值
					if( columns.Item.DefaultValue.Trim() != "" )
					{
						// Outer parentheses and then quotes are stripped, so ('abc') becomes abc
						// and ((0)) becomes 0. Items with no form row get the default pinned in
						// KeptValue, so resets and loads leave it alone.
						dataControl.DefaultValue = columns.Item.DefaultValue.Trim('(' ,')' ).Trim('\'') ;
						if( dataLab.RowIndex <= 0 )
						{
							dataControl.KeptValue = dataControl.DefaultValue ;
						}
					}
					// Width stays zero until InternalDataControlLocation sizes the control.
					dataControl.Width = 0 ;
					
					this.SetEditItemStyle(columns.Item , i ) ;

					//超过一行的设置高度
					int rowNum = columns.Item.RowNum ;
					// A multi-row control grows to cover its rows: a height of 21 over 3 rows with
					// spacing 5 gives 73. Text boxes also get scroll bars.
					if( rowNum > 1 )
					{
						dataControl.Height = dataControl.Height  * rowNum + this.VerControlSpace * ( rowNum - 1 )  ;
						if( dataControl is BottomBorderTextBox )
						{
							((BottomBorderTextBox)dataControl).ScrollBars = ScrollBars.Both ;
						}
					}


					this.SetPaintArgs( columns.Item,
						ref pgIndex , ref pgItemIndex , i ,
						ref rowIndex , ref colIndex , ref height) ;

					this.OnAfterCreateControl( columns.Item , i ) ;
					columns.Base.MoveNext() ;

				}

				// The bottom margin is added only after every item has extended its page.
				for( int i = 0 ; i < this.m_pages.Count ; i++ )
				{
					this.m_pages[i].Height += this.m_bottomMargin ;
				}
				this.SetCurrrentPage() ;

				#endregion 控件属性设置
			
				this.m_created = true ;
				this.m_senderUseful = true ;
				// For new data, senders are replayed so generated values reach their listeners.
				if( this.isNewData )
				{
					this.SenderChanges() ;
				}
			}
			catch(Exception e)
			{
				throw new Exception("创建表单出错!", e);
			}
		}

		/// <summary>
		/// The first switch builds a control from the edit kind. The second, by key kind, may
		/// replace it: primary key edit kinds 2, 3 and 4 build their own boxes and discard the
		/// first one. A control still missing afterwards becomes a plain text box.
		/// </summary>
		private  void InternalCreateControl(int index , int iKeyKind  , int iEditKind, 
			bool bIsListener, string strColCode , string strDataType , 
			DataStringObject dsObj )
		{

			BottomBorderRoot dataControl = null ;

			switch( iEditKind )
			{
				// The stamp edit kinds register their box on SheetStamp, which creates the stamp
				// on first use.
				case -1: //创建人印章
					dataControl = new BottomBorderTextBox() ;
					dataControl.ValueTextDiff = true ; 
					dataControl.Text = Current.Param.UserName ;
					dataControl.Value = Current.Param.UserID ;
					this.SheetStamp.CreateManBox = dataControl ;
					break ;
				case -2: //创建日期印章
					dataControl = new BottomBorderTextBox() ;
					dataControl.ValueTextDiff = true ; 
					dataControl.Text = DateTime.Now.GetDateTimeFormats()[4] ; 
					dataControl.Value = DateTime.Now.ToString() ;
					this.SheetStamp.CreateDateBox = dataControl ;
					break ;
				case -3: //修改人印章
					dataControl = new BottomBorderTextBox() ;
					dataControl.ValueTextDiff = true ; 
					this.SheetStamp.ModifyManBox = dataControl ;
					break ;
				case -4: //修改日期印章
					dataControl = new BottomBorderTextBox() ;
					dataControl.ValueTextDiff = true ; 
					this.SheetStamp.ModifyDateBox = dataControl ;
					break ;
				case 1 :
				{
					dataControl = new BottomBorderTextBox() ;
					break ;
				}
				// Edit kind 5 shows the current user, pinned through KeptValue and disabled, so
				// reshowing and loading keep it.
				case 5:
				{
					dataControl = new BottomBorderTextBox() ;
					dataControl.ValueTextDiff = true ; 
					dataControl.Text = Current.Param.UserName ;
					dataControl.Value = Current.Param.UserID ;
					dataControl.KeptValue = Current.Param.UserID ;
					dataControl.Enabled = false ;
					break ;
				}

				case 6 :
				{
					dataControl = new BottomBorderTextBox() ;
					((BottomBorderTextBox)dataControl).PassWordChar = '*' ;
					break ;
				}


				// Edit kind 10 gives datetime and smalldatetime columns a timestamp date box, and
				// every other type a read-only text box.
				case 10:
				{
					strDataType = strDataType.Trim().ToLower() ;
					if( ( strDataType ==  "datetime" ) || ( strDataType == "smalldatetime" ))
					{
						dataControl = new DateTimeTextBox() ;
						((DateTimeTextBox)dataControl).IsTimeStamp = true;
					}
					else
					{
						dataControl = new BottomBorderTextBox() ;
						dataControl.ReadOnly = true ;
					}
					break ;
				}

				// Input boxes route their button to InputBoxButtonClicked, which opens the
				// provider form and remembers the box.
				case 100:
				{
					dataControl = new BottomInputDataBox(false , false) ;
					dataControl.DataStr = dsObj ;
					dataControl.Nullable = true ;
					((BottomInputDataBox)dataControl).ButtonClick += new DataButtonClick(InputBoxButtonClicked);
					break ;
				}
				case 101:
				{
					dataControl = new BottomInputDataBox(true , false) ;
					dataControl.Nullable = true ;
					((BottomInputDataBox)dataControl).ButtonClick += new DataButtonClick(InputBoxButtonClicked);
					break ;
				}
				// Edit kinds 110, 111 and 112 all bind through SetDataSource. Kind 111 allows
				// typing, and kind 112 uses the label text as its caption, which works because the
				// label already exists.
				case 110:
				{
					dataControl = new BottomBorderComboBox() ;
					this.SetDataSource( (BottomBorderComboBox)dataControl , dsObj , bIsListener ) ;
					break ;
				}
				case 111:
				{
					dataControl = new BottomBorderComboBox() ;
					this.SetDataSource( (BottomBorderComboBox)dataControl , dsObj , bIsListener ) ;
					((BottomBorderComboBox)dataControl).DropDownStyle = ComboBoxStyle.DropDown ;
					break ;
				}
				case 112:
				{
					dataControl = new BottomBorderComBoFormBox() ;
					((BottomBorderComBoFormBox)dataControl).Caption = this.lab[index].Text ;
					this.SetDataSource( (BottomBorderComboBox)dataControl , dsObj , bIsListener ) ;
					break ;
				}
				case 150:
				{
					// The check box takes the label text as its caption and the label is emptied,
					// so the text is not shown twice.
					dataControl = new BottomBorderCheckBox( this.lab[index].Text ) ;
					this.lab[index].Text = "" ;
					break ;
				}
				case 160:
				{
					dataControl = new DateTimeTextBox() ;
					break ;
				}
				case 170:
				{
					dataControl = new BottomBorderTreeBox( 
						new EventHandler( this.TreeButtonClicked ) ) ;
					break ;
				}
				case 180:
				{
					dataControl = new BottomBorderFileUploadBox( 
						new EventHandler( this.FileViewClicked ),
						new EventHandler( this.DeleteFileByteData) ) ;
					break ;
				}
				case 190:
				{
					dataControl = new BottomBorderPictureBox(
						new EventHandler( this.DeleteLongByteData) ) ;
					break ;
				}
			}

			switch( iKeyKind )
			{
				case 1: //主键
				{
					switch( iEditKind )
					{
						case 1:
						{
							dataControl.TextChanged += new EventHandler(IDValueTextChanged);

							break ;
						}
						// The key is generated at creation only for new data without a listener.
						// Otherwise a listener or FillData supplies it.
						case 2:
						{
							dataControl = new BottomBorderTextBox() ;
							dataControl.TextChanged += new EventHandler(IDValueTextChanged);
							if( this.isNewData && !bIsListener )
							{
								dataControl.Value = EVDEFEN.Data.DataGet.GetID(
									this.m_sheetTable,
									strColCode,"",
									this.ParentID ) ;
							}
							((BottomBorderTextBox)dataControl).ReadOnly = true ;

							break ;
						}

						case 3 :
						{
							// The auto ID box is remembered in m_autoIdBox for listener
							// regeneration and for unpinning in FillData.
							BottomBordAutoIDBox autoIdBox = new BottomBordAutoIDBox() ;
							autoIdBox.TextChanged += new EventHandler(IDValueTextChanged);
							this.m_autoIdBox = autoIdBox ;
							dataControl = autoIdBox ; 
							if( this.isNewData && !bIsListener )
							{
								dataControl.Value = EVDEFEN.Data.DataGet.GetID(
									this.m_sheetTable,
									strColCode,"",
									this.ParentID) ;
								dataControl.KeptValue = dataControl.Value ;
							}
							autoIdBox.CheckAutoBox = true ;
							break ;
						}
						case 4 :
						{
							dataControl = new BottomBorderTextBox() ;
							dataControl.TextChanged += new EventHandler(IDValueTextChanged);

							if( this.isNewData )
							{
								((BottomBorderTextBox)dataControl).Value = EVDEFEN.Data.DataGet.GetSeriesID(
									this.m_sheetTable,
									strColCode ) ;
								((BottomBorderTextBox)dataControl).ReadOnly = true ;
							}
							break ;
						}
						default:
						{
							// An unsupported edit kind for a primary key is tolerated only in the
							// designer, where a plain text box stands in.
							if( this.Site != null && this.Site.DesignMode )
							{
								dataControl = new BottomBorderTextBox() ;
								break ;
							}
							throw new Exception("主键“" + this.lab[index].Text +
								"[" + strColCode +"]”的控件类型必须是“文本框”或“编码框”") ;
						}
											
					}
					dataControl.Nullable = false ;

					break;
				}
				case 4:
				{
					dataControl.Nullable = false;
					break ;
				}

				case 5:
				case 50:
				case 52:
				case 54:
				{
					//需要为这些编辑项加上星号
					if( this.m_isEditMode )
					{
						// Required key kinds get a red asterisk docked inside the left edge of
						// their label, one font size wide, shown only in edit mode.
						System.Windows.Forms.Label stampLabel = new System.Windows.Forms.Label() ;
						stampLabel.Text = "*" ;
						stampLabel.Width = (int)this.Font.Size ;
						stampLabel.ForeColor = Color.Red ;
						stampLabel.Dock = DockStyle.Left ;
						stampLabel.SendToBack();
						this.lab[index].Controls.Add( stampLabel ) ;
						stampLabel  = null ;
					}
					switch( iEditKind )
					{
						case 2:
						{
							dataControl = new BottomBorderTextBox() ;
							if( this.isNewData && this.m_isEditMode )
							{
								dataControl.Value = EVDEFEN.Data.DataGet.GetID(
									this.m_sheetTable,
									strColCode,"","" );
							}

							dataControl.ReadOnly = true ;
							break ;
						}

						case 3 :
						{
							dataControl = new BottomBorderTextBox() ;
							if( this.isNewData && this.m_isEditMode)
							{
								dataControl.Value = EVDEFEN.Data.DataGet.GetID(
									this.m_sheetTable,
									strColCode,"","" );
							}

							break ;
						}
					}
					// Edit kinds other than 2 and 3 keep the control from the first switch, or get
					// a text box if there was none.
					if( dataControl == null )
					{
						dataControl = new BottomBorderTextBox();
					}
					dataControl.Nullable = false;

					break ;
				}
					
				default:
				{
					if( dataControl == null )
					{
						dataControl = new BottomBorderTextBox();
					}
					break ;
				}
			}
			// Every control carries the column's data-string object, which combo loading,
			// listeners and input providers read later.
			dataControl.DataStr = dsObj ;
			this.dataControls[index] = dataControl;
			this.body.Controls.Add(dataControl);
					
					
		}

		private  void SetDataSource(BottomBorderComboBox dataBox , DataStringObject dsObj , bool isListener)
		{
			// Items() returns a list, an array or null. Null defers loading: non-listener boxes
			// load on click through ComboBoxClicked, and listener boxes are filled by sender
			// changes.
			if( dsObj == null )
			{
				return ;
			}
			object arrayobj = dsObj.Items(ref EVDEFEN.Data.CArrayList.NewObj.List );

			if( arrayobj == null )
			{
				dataBox.DataStr = dsObj ;
				if( !isListener )
				{
					dataBox.BoxClicked += new BottomBorderEventHandler(ComboBoxClicked);
				}
			}
			else
			{
				// An ArrayList is bound as the data source, while other arrays are copied into
				// Items as strings.
				if ( arrayobj is ArrayList )
				{						
					dataBox.DataSource = arrayobj ;
				}
				else
				{
					Array theArray = arrayobj as Array;
					for( int i = 0 ; i < theArray.Length ; i ++ )
					{
						dataBox.Items.Add( theArray.GetValue(i).ToString());
					}
				}
			}

			// A non-blank NameCode from the data string overrides the box's NameCode.
			string temObject = dsObj.NameCode;
			if( temObject.Trim() != "" )
			{
				dataBox.NameCode = temObject;
			}
		}

		/// <summary>
		/// 根据条件，对控件的样式进行设置
		/// </summary>
		/// <param name="column"></param>
		/// <param name="index"></param>
		protected virtual void SetEditItemStyle(ColumnInfo column , int index)
		{
			this.dataControls[index].BodyBorderStyle = this.m_itemBodyBorderStyle ;
			this.dataControls[index].BackColor = System.Drawing.SystemColors.ActiveCaptionText ;
			// The yellow, bordered highlight is applied only in Flat style.
			if( (this.m_itemBodyBorderStyle == BodyBorderStyle.Flat) && (column.IsHighlight) )
			{
				this.lab[index].BorderStyle = BorderStyle.FixedSingle ;
				this.lab[index].BackColor = System.Drawing.Color.Yellow ;

						
			}
		}


		protected virtual void OnBeforeCreateControl(ColumnInfo column, int index ) 
		{
			if( this.BeforeCreateControl != null )
			{
				// The arguments carry the column and index only. The control slot may still be
				// empty, and a handler can fill it.
				CreateControlArgs arg = new CreateControlArgs( ) ;
				arg.Column = column ;
				arg.Index = index ;

				this.BeforeCreateControl( this , arg ) ;
			}
		}


		protected virtual void OnAfterCreateControl(ColumnInfo column, int index ) 
		{
			if( this.AfterCreateControl != null )
			{
				CreateControlArgs arg = new CreateControlArgs( ) ;
				arg.Column = column ;
				arg.Index = index ;
				// The arguments also carry the finished control and label, so handlers can adjust
				// them before layout.
				arg.CreatedControl = this.dataControls[index] ;
				arg.CreatedLabel = this.lab[index] ;

				this.AfterCreateControl( this , arg ) ;
			}
		}

		private void ComboBoxClicked(BottomBorderRoot sender)
		{
			DataStringObject obj = null;
			try
			{
				BottomBorderComboBox comb = sender as BottomBorderComboBox ;
				// Loads the list only once: a bound data source means the list is already there.
				// An empty data string loads nothing.
				if( comb.DataSource == null )
				{
					string currentValue = sender.Value ;
					obj = comb.DataStr as DataStringObject;
					if( obj.IsEmpty == true )
					{
						return ;
					}
					ArrayList items = EVDEFEN.Data.DataGet.LoadListByStringObject( sender.DataStr ) ;
					// With ShowFullText, each item's text is prefixed with its value: value 01
					// with text Sales becomes "01 Sales".
					if( comb.ShowFullText )
					{
						for( int i = 0 ; i < items.Count ; i ++ )
						{
							((EVDEFEN.Collection.ArrayItem)items[i]).Text = ((EVDEFEN.Collection.ArrayItem)items[i]).Value + " " 
								+ ((EVDEFEN.Collection.ArrayItem)items[i]).Text;
						}
					}

					// Senders are disabled while binding, so the rebind and the restore of the
					// previous value do not trigger listeners.
					this.m_senderUseful = false ;
					comb.DataSource = items ;
					comb.Value = currentValue;
					this.m_senderUseful = true ;
				}
			}
			finally
			{
				obj = null ;
			}
		}

		/// <summary>
		/// 附加数据输入窗体
		/// </summary>
		protected virtual void InputBoxButtonClicked(BottomInputDataBox inputTextBox)
		{
			this.InternalInputBoxButtonClicked(inputTextBox);
		}

		private void InternalInputBoxButtonClicked(BottomInputDataBox inputTextBox)
		{
			Form theForm = null;
			IInputProviderCreator inputProviderCreator = null ;
			IInputProvider inputProvider = null ;
			try
			{
				// The box is remembered so AcceptInputData, GetInputName, GetCurrentValue and
				// Range all answer for it until data is accepted.
				this.m_currentInputBox = inputTextBox ;
				theForm = this.FindForm();

				//获取输入提供者
				if( theForm is IInputProviderCreator )
				{
					// Only a host form implementing IInputProviderCreator gets a provider, which
					// receives the lookup table and the label text as its title and is shown owned
					// by this control. QueryButtonClick is raised either way.
					inputProviderCreator = theForm as IInputProviderCreator ;
					inputProvider = inputProviderCreator.InputProvider( inputTextBox ) ;

					//设置提供者属性
					inputProvider.DataID = Current.Paser.CastAsDigestData(
						inputTextBox.NameTable  );
					inputProvider.Text = this.lab[inputTextBox.ID].Text ;

					inputProvider.Show( this ) ;
				}
				if( this.QueryButtonClick != null )
				{
					this.QueryButtonClick( inputTextBox ) ;
				}
			}
			catch(Exception e)
			{
				throw new Exception( "创建数据查询窗体" , e ) ;
			}
			finally
			{
				inputProvider = null ;
				inputProviderCreator = null ;
				theForm = null ;
			}
		}


		private void TreeButtonClicked(object sender, System.EventArgs e)
		{
			BottomBorderTreeBox curTreeBox = sender as BottomBorderTreeBox ;

			// A tree that already has nodes is not reloaded.
			if( curTreeBox.Tree.Nodes.Count > 0 )
			{
				return ;
			}


			object dataString = null ;
			DataTable dtbl = null ;
			DBSchema dbSchema = null ;
			DataStringObject dataObj = null ;

			try
			{

				dbSchema = new DBSchemaClass();
				dataString = curTreeBox.DataStr ;
				dtbl = dbSchema.GetData(
					ref EVDEFEN.Data.CDataTable.NewObj.Table,
					ref dataString) as DataTable;
				// A two-column result additionally gets the grade rule text for the data string's
				// DataID before binding.
				if( dtbl.Columns.Count == 2)
				{
					dataObj = curTreeBox.DataStr as DataStringObject;
					curTreeBox.RuleText = dbSchema.GetGradeRuleText( dataObj.DataID );
				}
				curTreeBox.DataSource = dtbl ;

			}
			catch( Exception ex )
			{
				throw new Exception("加载树出错!" , ex );
			}
			finally
			{
				dataString = null ;
				dataObj = null ;
				dbSchema = null ;
				if( dtbl != null )
				{
					dtbl.Dispose() ;
					dtbl = null ;
				}
			}

		}

		private void FileViewClicked(object sender , System.EventArgs e )
		{
			BottomBorderFileBox fileTextBox = (BottomBorderFileBox)sender ;
			string fileName = fileTextBox.Value.Trim() ;
			// A rooted path opens directly in the shell. Otherwise the stored file is downloaded
			// by table and dataIdenty and then opened, and an empty result does nothing.
			if( fileName != "" )
			{
				if( System.IO.Path.IsPathRooted( fileName )  )
				{
					System.Diagnostics.Process.Start("explorer.exe" , "\"" + fileName + "\"" ) ;
				}
				else
				{
					fileName = EVDEFEN.Data.DataGet.DownLoadFile(this.m_sheetTable ,  this.dataIdenty )  ;
					if( fileName != "" )
					{
						System.Diagnostics.Process.Start("explorer.exe" , "\"" + fileName + "\"" ) ;
					}
				}
			}
		}


		private void DeleteFileByteData(object sender, System.EventArgs e)
		{
			// The file box and picture box handlers both reduce to clearing their own field by
			// name.
			DeleteLongByteData( ((BottomBorderFileUploadBox)sender).FieldName ) ;
		}


		private void DeleteLongByteData(object sender, System.EventArgs e)
		{
			this.DeleteLongByteData( ((BottomBorderPictureBox)sender).FieldName ) ;
		}
	
		/// <summary>
		/// 清除长二进制数据字段的值
		/// </summary>
		/// <param name="longByteDataField"></param>
		private void DeleteLongByteData(string longByteDataField)
		{
			// Before the update, the modifier stamp is set to the current user and time. If the
			// update fails, the earlier modifier ID, name and date value are put back.
			bool hasStamp =this.m_stampLabel == null ? false : true  ;

			//操作人相关信息副本
			string modifyManId = string.Empty ;
			string modifyManText = string.Empty ;
			string modifyDateText = string.Empty ;

			DBSchema dbSchema = null ;
			try
			{

				//标签原始记录
				if( hasStamp )
				{
					modifyManId = this.m_stampLabel.ModifyManBox.Value ;
					modifyManText = this.m_stampLabel.ModifyManBox.Text ;
					modifyDateText = this.m_stampLabel.ModifyDateBox.Value ;

					this.m_stampLabel.ModifyManBox.Text = Current.Param.UserName ;
					this.m_stampLabel.ModifyManBox.Value = Current.Param.UserID ;
					this.m_stampLabel.ModifyDateBox.Value = DateTime.Now.ToString() ;

					this.m_stampLabel.ModifyDateBox.Text = DateTime.Now.ToString() ;
				}

				
				string strWhere = "" ;
				// The update sets the field to null, and the WHERE condition comes from the last
				// key-kind-1 item, quoted through S().
				string strPoint = longByteDataField + "=null" ;
				string strRights = "" ;
				for( int i = 0 ; i < this.dataControls.Length; i++ )
				{
					if( this.dataControls[i] != null 
						&& this.dataControls[i].IsCheckPoint
						&& this.dataControls[i].Value.Trim() != ""  )
					{
						// Checkpoint items with a value add one {field:quotedvalue} entry each,
						// and the concatenation becomes the right key set on the schema's caller
						// before the update.
						strRights += "{" + dataControls[i].FieldName + ":" + dataControls[i].QuotatedValue + "}" ;
					}
					if( this.dataControls[i].KeyKind == 1 )
					{
						strWhere = dataControls[i].FieldName + "=" + this.S(i) ;
					}
				}
				dbSchema = new DBSchemaClass() ;
				((TComponentBase._CallerBase)(
					(TComponentBase._BussinessBase)dbSchema.Base).Base).SetRightKey(strRights) ;
				dbSchema.Update( this.m_sheetTable  , strPoint , strWhere ) ;
				
			}
			catch(Exception e)
			{
				if( hasStamp )
				{
					this.m_stampLabel.ModifyManBox.Text = modifyManText ;
					this.m_stampLabel.ModifyManBox.Value = modifyManId ;
					this.m_stampLabel.ModifyDateBox.Value = modifyDateText ;
					this.m_stampLabel.Refresh();
				}
				throw new Exception("响应事件", e);
			}
			finally
			{
				if( this.m_stampLabel != null )
				{
					this.m_stampLabel.Refresh();
				}

				if( dbSchema != null )
				{
					dbSchema.Dispose() ;
					dbSchema = null ;
				}
			}
		}

		protected  void IDValueTextChanged(object sender, System.EventArgs e)
		{
			// A double-number box contributes its FirstValue as the record identity, and other
			// controls contribute Value. IDValueChanged is raised afterward.
			if( sender is DoubleNumberTextBox )
			{
				this.dataIdenty = ((DoubleNumberTextBox)sender).FirstValue ;
			}
			else
			{
				this.dataIdenty = ((BottomBorderRoot)sender).Value ;
			}
			if( this.IDValueChanged != null)
			{
				this.IDValueChanged(sender, e);
			}
		}


		protected virtual void OnBeforeCreateSheet( ColumnList columns ) 
		{
			if( this.BeforeCreateSheet != null )
			{
				this.BeforeCreateSheet( columns ) ;
			}
		}

		/// <summary>
		/// 但不建议用户在OnBeforeShow方法中设置属性来实现显示的方式。此方法
		/// 仅仅给方便程序员的显示设置
		/// </summary>
		/// <param name="sender"></param>
		protected virtual void OnBeforeShow(object sender) 
		{
			if( this.BeforShow != null )
			{
				this.BeforShow( sender );
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e) ;


			// Draws a one-pixel line in the Control color along the bottom edge.
			using ( Pen pen = new Pen( SystemColors.Control , 1.0f) )
			{
				e.Graphics.DrawLine( pen , 0 , this.Height - 1 , this.Width +5 , this.Height -1 ) ;
			}

			// The first paint after the height is known triggers one layout pass, and m_sizeChange
			// prevents repeats.
			if( this.m_requireHeight != 0  && !m_sizeChange )
			{
				this.DataControlLocation() ;
				m_sizeChange = true;
			}
		}

		private bool m_sizeChange = false;

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Every resize after measuring lays the page out again. A visible resize marks the
			// layout as done, so the next paint skips it.
			if( this.m_requireHeight != 0)
			{
				this.DataControlLocation() ;
				if( this.Visible )
				{
					m_sizeChange = true;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Loading allows SetCurrrentPage to run and forces a fresh height measurement if the
			// sheet is already built.
			this.m_hasLoad = true ;
			this.m_invalidatePageHeight = true;
			if( this.m_created )
			{
				this.SetCurrrentPage() ;
			}
			
		}

		protected void AutoIdCheckedChanged(object sender , System.EventArgs e )
		{
			if( this.AutoChecked != null )
			{
				this.AutoChecked( sender ,  e);
			}
		}

		#endregion 表现数据的方法

		#region 创建表单方法

		public void ResetSheet()
		{
			// With no sheet there is nothing to release.
			if( this.dataControls == null )
			{
				return ;
			}
			for( int i = 0 ; i < this.dataControls.Length ; i++ )
			{
				if( this.lab[i] != null )
				{
					this.lab[i].Dispose() ;
					this.lab[i] = null ;
				}
				if( this.dataControls[i] != null )
				{
					this.dataControls[i].Dispose() ;
					this.dataControls[i] = null ;
				}
			}

			// All arrays and lists are dropped, so the next ShowSheet takes the first-display path
			// and rebuilds everything.
			this.lab = null ;
			this.dataControls = null ;
			this.m_sender = null ;
			this.m_listener = null ;
			this.m_pages.Clear();
		}

		#endregion	创建表单方法

		#region 加载数据

		/// <summary>
		/// 清除空值
		/// </summary>
		public virtual void Clear()
		{
			if( this.dataControls == null )
			{
				return ;
			}
			for( int i = 0 ; i < this.dataControls.Length; i++ )
			{
				// Only non-key, unpinned items that sit on a form row are cleared, through
				// ChangeValue and by emptying the text.
				if( this.dataControls[i].KeyKind != 1 
					&& this.dataControls[i].KeptValue == null 
					&& this.lab[i].RowIndex > 0 )
				{
					this.dataControls[i].ChangeValue("") ;
					this.dataControls[i].Text = "" ;
				}
			}
		}

		#endregion 加载数据

		#region 更新编辑项的显示

		public override void Refresh()
		{
			// A refresh also lays out the current page again.
			base.Refresh ();
			this.DataControlLocation() ;
		}
		#endregion

		#region 输入框
		/// <summary>
		/// 接收前面附加输入框输入的数据
		/// </summary>
		public virtual void AcceptInputData(DataRow row)
		{
			try
			{
				// Value comes from the NameID column and text from the NameCode column. A missing
				// column throws and is wrapped. The remembered box is released in finally, so each
				// button click accepts one result.
				if( this.m_currentInputBox != null )
				{
					if( row[this.m_currentInputBox.NameID ] != null )
					{
						this.m_currentInputBox.Value = row[this.m_currentInputBox.NameID ].ToString() ;

					}
					if( row[this.m_currentInputBox.NameCode] != null )
					{
						this.m_currentInputBox.Text = row[this.m_currentInputBox.NameCode].ToString() ;
					}
				}
			}
			catch( Exception e)
			{
				throw new Exception("接收数据出错！", e) ;
			}
			finally
			{
				this.m_currentInputBox = null ;
			}
		}

		public virtual void AcceptInputData(  DataRow[] rows )
		{
			try
			{
					if( this.m_currentInputBox != null )
					{
						string valueText = "" ;
						string valueValue = "" ;

						string valueSpiter = "" ;
						string resultSpiter = "" ;

						// Multiple rows are joined with commas: IDs 1 and 2 named A and B give
						// Value "1,2" and Text "A,B". An empty array leaves both blank.
						for( int i = 0 ; i < rows.Length ; i ++ )
						{

							if( rows[i][this.m_currentInputBox.NameID] != null )
							{
								valueValue = valueValue + valueSpiter + rows[i][this.m_currentInputBox.NameID].ToString() ;
								valueSpiter= ",";
							}
							if( rows[i][this.m_currentInputBox.NameCode] != null )
							{
								valueText = valueText + resultSpiter + rows[i][this.m_currentInputBox.NameCode].ToString() ;
								resultSpiter= ",";
							}
							
						}
						this.m_currentInputBox.Value = valueValue  ;
						this.m_currentInputBox.Text = valueText ;
				}
			}
			catch( Exception e)
			{
				throw new Exception("接收数据出错！", e) ;
			}
			finally
			{
				this.m_currentInputBox = null ;
			}
		}

		#endregion 输入框

		#region 联动处理

		/// <summary>
		/// 控件值改变时，发送给接收这个改变的响应处理方法,主要是设置监听器监听的值
		/// </summary>
		/// <param name="sender"></param>
		protected void SenderTextChanged( BottomBorderRoot sender )
		{
			this.InternalSenderTextChanged( sender ) ;
		}

		/// <summary>
		/// 触发事件的信号控件
		/// </summary>
		/// <param name="sender"></param>
		private void InternalSenderTextChanged( BottomBorderRoot sender)
		{
			// Does nothing while senders are disabled or when the form has no listeners.
			if( !this.m_senderUseful )
			{
				return ;
			}
			string toolTips = "" ;

			object currValue = null ;
			DBSchema dbSchema = null ;
			DataStringObject dsObj = null;

			try
			{

				if( this.m_listener == null )
				{
					return ;
				}
				for( int i = 0 ; i < this.m_listener.Count ; i++ )
				{
					int curDataCtrlID = (int)this.m_listener[i];
					BottomBorderRoot dataControl = this.dataControls[ curDataCtrlID ]; //接收器
					string listenSender = dataControl.ListenSenders  ;
					int indexEndSender = -1 ;
					// A listener reacts when its ListenSenders contains {field: in the sender's
					// own case, in lower case or in upper case.
					int indexSender = listenSender.IndexOf( "{" + sender.FieldName + ":");
					if( indexSender == -1 )
					{
						indexSender = listenSender.IndexOf( "{" + sender.FieldName.ToLower() + ":");
					}
					if( indexSender == -1 )
					{
						indexSender = listenSender.IndexOf( "{" + sender.FieldName.ToUpper() + ":");
					}
					//发送器在接收器的定义表中
					if( indexSender != -1 ) 
					{

						switch( dataControl.ListenerType )
						{
							case ListenerType.HasListen:
							{
								// 当新增时，监听器未能得到监听内容的填报
								//说明监听字段未填写，应该在这里指出
								//对于修改时，不会出现这些情况
								if( this.m_isEditMode && this.isNewData &&  sender.Value.Trim() == "")
								{
									// On a new record in edit mode, a blank sender adds a hint
									// naming the listener's label instead of loading anything.
									toolTips += "," + ( dataControl.KeyKind == 1 ? "生成":"加载") + this.lab[curDataCtrlID].Text ;
									continue ;
								}
								//不应该产生这种情况;
								if( !this.m_isEditMode || ( !this.isNewData && dataControl.KeyKind == 1 ) || sender.Value.Trim() == "" )
								{
									// Outside edit mode, for a loaded record's key, or with a
									// blank sender, nothing changes.
									continue ;
								}
								// The sender value goes into this sender's slot: {dept:}{year:}
								// with dept 01 becomes {dept:01}{year:}. A value already in the
								// slot is replaced.
								indexSender = listenSender.IndexOf( ":" , indexSender ) ;
								indexEndSender = listenSender.IndexOf("}"  , indexSender ) ;
								listenSender = listenSender.Substring( 0 , indexSender + 1 ) + sender.Value.Trim() +
									listenSender.Substring( indexEndSender , listenSender.Length - indexEndSender ) ;
								dataControl.ListenSenders = listenSender ;

								// No lookup runs during loading, or while any slot is still empty.
								if ( !this.m_listenSenderNewValue || listenSender.IndexOf(":}") != -1 )
								{
									continue ;
								}

								// The auto ID box regenerates only while its CheckAutoBox is set,
								// using the filled sender string as the GetID condition, and the
								// new ID is pinned.
								if ( dataControl.Equals( this.m_autoIdBox ) )
								{
									if( !this.m_autoIdBox.CheckAutoBox )
									{
										continue ;
									}
									if( dbSchema == null )
									{
										dbSchema = new DBSchemaClass() ;
									}
									dataControl.Value = dbSchema.GetID(
										this.m_sheetTable,
										dataControl.FieldName , listenSender ,
										"" ) ;
									dataControl.KeptValue = dataControl.Value ;
								}
								else if( dataControl.DataStr == null )
								{
									// A listener without a data string gets a GetID value
									// conditioned on the filled sender string.
									if( dbSchema == null )
									{
										dbSchema = new DBSchemaClass() ;
									}
									dataControl.Value = dbSchema.GetID(
										this.m_sheetTable,
										dataControl.FieldName , listenSender ,
										""
										) ;
								}
								else
								{
									// Otherwise the data string builds a query for this sender's
									// value, and the first cell of the result becomes the value.
									// DBNull gives empty, and an empty result changes nothing.
									dsObj = dataControl.DataStr as DataStringObject ;
									currValue = dsObj.NewObject( sender.FieldName , sender.Value ) ;

									if( dbSchema == null )
									{
										dbSchema = new DBSchemaClass() ;
									}

									DataTable dataTable = dbSchema.GetData(
										ref EVDEFEN.Data.CDataTable.NewObj.Table,
										ref currValue) as DataTable ;
									if( dataTable == null || dataTable.Rows.Count <= 0 || dataTable.Columns.Count <= 0  )
									{
										continue ;
									}
									dataControl.Value = dataTable.Rows[0][0] == System.DBNull.Value ? "" : dataTable.Rows[0][0].ToString() ;
								}
								break ;
							}
							case ListenerType.HasComboBoxListen:
							{
								// Combo listeners show the hint but keep going. A blank sender
								// clears the combo's text and list.
								if( this.m_isEditMode && this.isNewData &&  sender.Value.Trim() == "")
								{
									toolTips += ",加载" + this.lab[curDataCtrlID].Text ;
								}
								if ( sender.Value.Trim() == "" )
								{
									( (BottomBorderComboBox)dataControl ).TextBox.Text = "" ;
									( (BottomBorderComboBox)dataControl ).DataSource = null ;
									continue ;
								}
								// The list is reloaded from a query built on the sender field and
								// value.
								dsObj = dataControl.DataStr as DataStringObject ;
								currValue = dsObj.NewObject( sender.FieldName , sender.Value ) ;
								if( dbSchema == null )
								{
									dbSchema = new DBSchemaClass() ;
								}
								( (BottomBorderComboBox)dataControl ).DataSource = dbSchema.GetDataByStringObject(
									ref currValue, ref EVDEFEN.Data.CArrayList.NewObj.List );
								break ;
							}
							case ListenerType.HasQueryInputBoxListen:
							{
								// Query input boxes record the sender value in their slot, and
								// DataInfo becomes the resulting condition, which Range later
								// hands to the provider form.
								dsObj = dataControl.DataStr as DataStringObject ;
								if( dsObj == null )
								{
									continue ;
								}

								indexSender = listenSender.IndexOf( ":" , indexSender ) ;
								indexEndSender = listenSender.IndexOf("}"  , indexSender ) ;
								listenSender = listenSender.Substring( 0 , indexSender + 1 ) + sender.Value.Trim() +
									listenSender.Substring( indexEndSender , listenSender.Length - indexEndSender ) ;
								dataControl.ListenSenders = listenSender ;
								dataControl.DataInfo = dsObj.Condition( listenSender ) ;
								break ;
							}
							case ListenerType.HasUploaderListen:
							{
								// Uploader listeners take the file name part of the sender text,
								// so C:\docs\a.pdf becomes a.pdf. Loading skips this.
								if( this.m_listenSenderNewValue )
								{
									dataControl.Value = System.IO.Path.GetFileName( sender.Text ) ;
								}
								break ;
							}

						}
					}
				}

				// Hints for missing senders are written into the sender's text. MaxTextLen is
				// raised to 500 and ValueTextDiff is set true while writing, then both are
				// restored.
				if( toolTips.Trim() != "" )
				{
					int maxLength = sender.MaxTextLen ;
					bool diff = sender.ValueTextDiff;
					sender.MaxTextLen = 500 ;
					sender.ValueTextDiff = true ;
					sender.Text = "编辑这里" + toolTips  ;
					sender.MaxTextLen = maxLength ;
					sender.ValueTextDiff = diff ;
				}
			}
			catch( Exception e )
			{
				throw new Exception( "控件值改变时" , e);
			}
			finally
			{
				currValue = null ;
				dsObj  = null ;
				// One schema object is created lazily and shared by all listeners in this call,
				// then disposed here.
				if( dbSchema != null )
				{
					dbSchema.Dispose() ;
					dbSchema = null ;
				}
			}

		}

		#endregion 联动处理

		#region IInputCaller 成员

		public string GetInputName(object dataID)
		{
			// The IInputCaller members answer for the box that opened the provider, and dataID is
			// ignored.
			if( this.m_currentInputBox != null )
			{
				return this.m_currentInputBox.NameID + "" ;
			}
			return "" ;
		}

		public object GetCurrentValue(object dataID)
		{
			if( this.m_currentInputBox != null )
			{
				return this.m_currentInputBox.Value  ;
			}
			return "" ;
		}

		public void AcceptData(object dataID,object obj)
		{
			// DataRow and DataRow[] are accepted, and any other object is ignored.
			if( obj is DataRow )
			{
				this.AcceptInputData( (DataRow)obj );
			}
			else if( obj is DataRow[] )
			{
				this.AcceptInputData( (DataRow[])obj );
			}
		}

		#endregion

		#region IInputRangeProvider 成员

		public string Range
		{
			get
			{
				// Returns the condition that a query-box listener stored in DataInfo, or empty
				// when there is none.
				if( this.m_currentInputBox != null && this.m_currentInputBox.DataInfo != null )
				{
					return this.m_currentInputBox.DataInfo.ToString() ;
				}
				else
				{
					return "" ;
				}
			}
		}

		#endregion


		#endregion 更新编辑项的显示

		#region 内部类

		/// <summary>
		/// One multi-row item in a chain. Front points to the span pushed before it, and layout
		/// walks the chain to flow later rows around open spans.
		/// </summary>
		class ColSpan
		{
			public int	 Top = 0 ;     //开始行的上确界
			public int   Left = 0 ;    //开始行的左确界
			public int   Right = 0 ; 
			/// <summary>
			/// The spanning item's horizontal slot, taken from the label's Position and compared
			/// with other items' positions.
			/// </summary>
			public int   Position = -1 ; //位置
			public int   ItemIndex = -1 ;
			public int   BottomRowIndex = -1 ;  //结束行的下确解
			public Editor Owner = null;   //作用在哪个表单上
			public ColSpan Front = null ;
			public ColSpan( ColSpan front )
			{
				this.Front = front ;
			}

			//当前表单当前行当前位置的上确界
			public void GetCurrentLocation( int lbRowIndex  , int lbPosition , ref int leftS )
			{
				// Same position: the item starts at the span's left edge. Higher position: it
				// starts after the span's right edge plus the item gap, so Right 300 with a gap of
				// 10 gives 310. Lower position: older spans are searched.
				if( lbPosition == this.Position )
				{
					leftS = this.Left ;
					return  ;
				}
				else if( lbPosition > this.Position )
				{
					leftS = this.Right + this.Owner.hEntityControlSpace ;
					return ;
				}
				else if( this.Front != null )
				{
					// Spans that end above the row are unlinked from Front for good. If none
					// remain, leftS keeps the value the caller passed in.
					while( lbRowIndex > this.Front.BottomRowIndex )
					{
						this.Front = this.Front.Front ;
						if( this.Front == null )
						{
							return ;
						}
					}
					this.Front.GetCurrentLocation(lbRowIndex , lbPosition , ref leftS);
				}
			}
		}

		#endregion 内部类
	}
}
