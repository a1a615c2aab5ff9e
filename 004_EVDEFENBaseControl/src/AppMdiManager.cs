/*
 * Hosts child forms as tabs inside one control. Each added form becomes a non-top-level child of a
 * content panel below a tab strip, wrapped in a TabFormAgent stored in m_formAgents, listed in the
 * window-list context menu, and mapped by its window handle in a Hashtable. m_selectedIndex ties
 * these together. ChangeSelect hides the previously selected form, shows the new one and moves the
 * check mark in the menu, where the code addresses form i's item as menu item i+2, after the
 * permanent "close all" item and separator. OnFormClosing asks for confirmation, raises CloseForm
 * and removes the agent; RemoveTabForm shifts the selection and drops the menu item for a removed
 * tab. Painting draws a gradient strip, the tabs from m_firstVisibleFrmID onward, and a navigator
 * area whose four buttons SetButtonLocation shows or hides depending on whether any form is open.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 仿VS Mdi管理器
	/// </summary>
	[Designer(typeof(AppMdiManagerDesigner))]
	[ToolboxItem(true),Description("Mdi Manager"),DefaultEvent("ChildFormAdded")]
	public class AppMdiManager:System.Windows.Forms.ScrollableControl
	{
		#region 成员变量
		/// <summary>
		/// 在MdiList中，菜单项之间的间距
		/// </summary>
		private const int TAB_MARGIN =0;

		/// <summary>
		/// Tooltip for long tab titles; it is created on the first hover in OnMouseMove and reused
		/// afterwards.
		/// </summary>
		System.Windows.Forms.ToolTip m_tip=null;
		/// <summary>
		/// 选项卡的集合
		/// </summary>
		private TabFormCollection m_formAgents =null;

		/// <summary>
		/// Hashtable keeping the IntPtrHandle to FormAgent mapping
		/// </summary>
		private Hashtable m_formHandelAgents =new Hashtable();
		/// <summary>
		/// 保存导航按钮的面板
		/// </summary>
		private Panel plContent = null;

		/// <summary>
		/// 当前选中条目的索引
		/// </summary>
		private int m_selectedIndex=-1;
		/// <summary>
		/// 选项卡之间的距离
		/// </summary>
		private int m_leftMargin=TAB_MARGIN;
		/// <summary>
		///上一个按纽符号
		/// </summary>
		private PopButton btnPre;
		/// <summary>
		///下一个按纽符号
		/// </summary>
		private PopButton btnNext;
		/// <summary>
		///关闭按纽符号
		/// </summary>
		private PopButton btnClose;
		/// <summary>
		///窗口列表按钮按符号
		/// </summary>
		private PopButton btnAgentList;
		/// <summary>
		///窗口列表菜单
		/// </summary>
		private System.Windows.Forms.ContextMenu agentListMenu;
		/// <summary>
		/// 关闭所有窗口的菜单
		/// </summary>
		private SymMenutItem menuCloseAll;
		/// <summary>
		/// 菜单分隔线
		/// </summary>
		private SymMenutItem menuBreak;
		/// <summary>
		/// 当前已打开的窗口数目
		/// </summary>
		private int m_runningFrmCount=0;
		/// <summary>
		/// 统一设置选项卡可见区域的第一个窗口
		/// </summary>
		private int m_firstVisibleFrmID=0;
		/// <summary>
		/// 分隔线的高度
		/// </summary>
		private int m_dividerHeight=1;
		/// <summary>
		/// 标签页高度
		/// </summary>
		private int m_tabHeight =23;
		/// <summary>
		/// 选项卡的背景色
		/// </summary>
		private Color m_tabColor;
		/// <summary>
		/// border color of the tab form
		/// </summary>
		private Color m_tabBorderColor=Color.Empty;
		/// <summary>
		/// The end color for gradient navigator background
		/// </summary>
		private Color m_navigatorEndColor=Color.White;
		/// <summary>
		/// The start color for gradient navigator background
		/// </summary>
		private Color m_navigatorStartColor=SystemColors.Control;
		/// <summary>
		/// border color of the whole BaseForm work space
		/// </summary>
		private System.Drawing.Color m_borderColor=Color.Empty;
		/// <summary>
		/// Indicates whether show gradient color backgroud or not
		/// </summary>
		private bool m_showGradientColor=false;
		/// <summary>
		///  Specifies the border style for the rendered control
		/// </summary> 
		private ButtonBorderStyle m_borderStyle=ButtonBorderStyle.None;
		/// <summary>
		/// The start color for gradient workspace background
		/// </summary>
		private Color m_formStartColor;
		/// <summary>
		/// the end  color for gradient workspace background
		/// </summary>
		private Color m_formEndColor;
		private int m_selectedTitleSize=9;
		/// <summary>
		/// 导航按钮的背景色
		/// </summary>
		private Color m_navigatorButtonColor=Color.Transparent;
		/// <summary>
		/// 导航条是否使用渐进颜色
		/// </summary>
		private bool m_gradientNavigatorColor;
		/// <summary>
		/// 关闭窗体前是否警告
		/// </summary>
		private bool m_warnBeforeChildClose;
		/// <summary>
		/// 双击是否关闭窗口
		/// </summary>
		private bool m_closeWhenDbClick;
		/// <summary>
		/// 框架背景颜色
		/// </summary>
		private Color m_frameBackColor;
		/// <summary>
		/// 当前渐进背景位图
		/// </summary>
		private Bitmap m_gradientBitmap=null;

		#endregion

		#region 事件定义
		/// <summary>
		/// Occures when selected form changed
		/// </summary>
		[Category("行为"),Description("选中的窗体发生改变")]
		public event SelectChangedHandler SelectedIndexChanged;


		/// <summary>
		/// occures when a child tabform was opening
		/// </summary>
		[Category("行为"),Description("添加窗口时发生")]
		public event EventHandler ChildFormAdded;

		/// <summary>
		/// Occures before closing all forms
		/// </summary>
		public event EventHandler BeforeCloseAll;
		/// <summary>
		/// Occures after all forms closed
		/// </summary>
		public event EventHandler AfterCloseAll;
		/// <summary>
		/// occures when a child tabform was closing
		/// </summary>
		public event CloseFormHandler CloseForm;

		/// <summary>
		/// Occures when the form text changed
		/// </summary>
		public event System.EventHandler FormTextChanged;

		#endregion

		#region 构造函数
		/// <summary>
		/// 默认的构造函数
		/// </summary>
		public AppMdiManager()
		{
			this.SetStyle(ControlStyles.SupportsTransparentBackColor,true);
			// Double buffering, painting only in WM_PAINT and redrawing on resize keep the
			// owner-drawn tab strip from flickering, and repaint it whenever the width changes,
			// which moves the navigator area.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint 
				| ControlStyles.ResizeRedraw,true);
			this.TabStop = false;

			m_gradientNavigatorColor=false;
			m_warnBeforeChildClose =false;
			m_closeWhenDbClick=true;

			m_formAgents = new TabFormCollection(this);

			m_frameBackColor=Color.WhiteSmoke;
			m_tabBorderColor = SystemColors.Control;
			m_tabColor = SystemColors.Control;
			m_tabHeight = 23;

			this.Dock = DockStyle.Fill;

			// Reserves the top 24 pixels (23 tab height plus 1 divider) so that docked content
			// starts below the tab strip.
			this.DockPadding.Top = m_tabHeight + m_dividerHeight;
			this.BackColor = SystemColors.AppWorkspace;

			// Must follow the assignments above, because InitializeComponent reads m_tabHeight,
			// m_dividerHeight and m_frameBackColor to place the content panel and color the
			// buttons.
			InitializeComponent();

			// Fill docking replaces the location and size given in InitializeComponent, so the
			// panel fills whatever DockPadding leaves below the strip.
			plContent.Dock = DockStyle.Fill;
		}

		/// <summary>
		///  设计器支持所需的方法 - 不要使用代码编辑器 
		///  修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.plContent=new Panel();
			this.agentListMenu=new ContextMenu();
			this.menuCloseAll=new SymMenutItem();
			this.menuBreak=new SymMenutItem();
			this.btnPre=new PopButton();
			this.btnNext=new PopButton();
			this.btnClose=new PopButton();
			this.btnAgentList=new PopButton();
			this.SuspendLayout();
			// 
			// plContent
			// 
			this.plContent.BackColor=Color.Transparent;
			this.plContent.Location=new System.Drawing.Point(0,m_tabHeight+m_dividerHeight);
			this.plContent.Size=new System.Drawing.Size(this.Width,this.Height);
			this.plContent.Parent=this;
			// 
			// btnPre
			// 
			this.btnPre.Visible=false;
			this.btnPre.BackColor=m_frameBackColor;
			this.btnPre.Image=Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("EVDEFEN.BaseControl.Picts.PreviousDisable.bmp"));
			this.btnAgentList.ImageAlign=ContentAlignment.MiddleCenter;
			this.btnPre.ToolTipText="上一个";
			this.btnPre.Name="btnPre";
			this.btnPre.Size=new System.Drawing.Size(16, 16);
			this.btnPre.Click+=new System.EventHandler(this.btnPrevious_Click);
			this.btnPre.Parent=this;
			// 
			// btnNext
			// 
			this.btnNext.Visible=false;
			this.btnNext.BackColor=m_frameBackColor;
			this.btnNext.Image=Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("EVDEFEN.BaseControl.Picts.NextDisable.bmp"));
			this.btnNext.ImageAlign=ContentAlignment.MiddleCenter;
			this.btnNext.ToolTipText="下一个";
			this.btnNext.Name="btnNext";
			this.btnNext.Size=new System.Drawing.Size(16, 16);
			this.btnNext.Click+=new System.EventHandler(this.btnNext_Click);
			this.btnNext.Parent=this;
			// 
			// btnClose
			// 
			this.btnClose.Visible=false;
			this.btnClose.BackColor=m_frameBackColor;
			this.btnClose.Image=Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("EVDEFEN.BaseControl.Picts.Close.bmp"));
			this.btnClose.ImageAlign=ContentAlignment.MiddleCenter;
			this.btnClose.ToolTipText="关闭";
			this.btnClose.Name="btnClose";
			this.btnClose.Size=new System.Drawing.Size(16, 16);
			this.btnClose.Click+=new System.EventHandler(this.btnClose_Click);
			this.btnClose.Parent=this;
			// 
			// btnAgentList
			// 
			this.btnAgentList.Visible=false;
			this.btnAgentList.BackColor=m_frameBackColor;
			this.btnAgentList.Image=Image.FromStream(this.GetType().Assembly.GetManifestResourceStream("EVDEFEN.BaseControl.Picts.MdiListEnable.bmp"));
			this.btnAgentList.ImageAlign=ContentAlignment.MiddleCenter;
			this.btnAgentList.ToolTipText="窗口列表";
			this.btnAgentList.Name="btnAgentList";
			this.btnAgentList.Size=new System.Drawing.Size(16, 16);
			this.btnAgentList.Click+=new System.EventHandler(this.btnMdiList_Click);
			this.btnAgentList.ContextMenu=this.agentListMenu;
			this.btnAgentList.Parent=this;
			// 
			// menuCloseAll
			// 
			this.menuCloseAll.Text="关闭所有窗口...";
			this.menuCloseAll.Click+=new EventHandler(this.menuCloseAll_Click);
			// 
			// menuBreak
			// 
			this.menuBreak.Text="-";
			// 
			// agentListMenu
			// 
			this.agentListMenu.MenuItems.AddRange(new SymMenutItem[] {this.menuCloseAll,this.menuBreak});

			this.ResumeLayout(false);
		}

		#endregion 构造函数

		#region 属性
		/// <summary>
		/// 获取或设置左边距
		/// </summary>
		[Category("布局"),Description("获取或设置左边距"),DefaultValue(TAB_MARGIN)]
		[Browsable(true)]
		public int LeftMargin
		{
			get{return m_leftMargin;}
			set
			{
				m_leftMargin = value;
			}
		}

		/// <summary>
		///  获取或设置选中标签字体的大小
		/// </summary>
		[DefaultValue(9),Category("字体")]
			[Description("获取或设置选中标签字体的大小")]
		public int SelectedTitleSize
		{
			get
			{
				return m_selectedTitleSize;
			}
			set
			{
				m_selectedTitleSize = value;
			}
		}

		/// <summary>
		/// 获取或设置当前选中项索引
		/// </summary>
		[Browsable(false),Description("获取或设置当前选中项索引")]
		public int SelectedIndex
		{
			get{return m_selectedIndex;}
			set
			{
				if(m_selectedIndex!= value)
				{
					// ChangeSelect returns false for any index outside 0..TabCount-1, including
					// -1, so setting such a value throws here; the event is raised only after the
					// switch succeeds.
					if(ChangeSelect(value))
						OnSelectedIndexChanged(this,new SelectChangedArgs(value,SelectAction.Unknown));
					else
						throw new Exception("无效的索引值");
				}				
			}
		}


		/// <summary>
		/// Indicates whether the navigator panel use gradientColor or not
		/// </summary>
		[Category("背景"),DefaultValue(false),Description("获取或设置导航条是否为渐进颜色")]
		public bool GradientNavigatorColor
		{
			get{return m_gradientNavigatorColor;}
			set
			{
				if(m_gradientNavigatorColor!=value)
				{
					m_gradientNavigatorColor=value;
					if(!this.DesignMode)
						Invalidate(false);
				}
			}
		}
		/// <summary>
		/// 获取或设置导航条上窗口代理按纽的颜色
		/// </summary>
		[Category("背景"),
			Description("获取或设置导航条上窗口代理按纽的颜色"),
			DefaultValue(typeof(Color),"Control")]
		public Color TabColor
		{
			get{return m_tabColor;}
			set
			{
				if(m_tabColor != value)
				{
					m_tabColor = value;
					if(!this.DesignMode)
					{
						// Outside design mode the new color is copied into each existing tab
						// agent; agents added later are not touched by this setter.
						for(int i=0;i<m_formAgents.Count;i++)
							m_formAgents[i].BackColor = value;

						Invalidate(false);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the current color of the border of the tabform
		/// </summary>
		[Category("标签页"),Description("获取或设置窗体代理边框颜色"),
			DefaultValue(typeof(Color),"Control")]
		public Color TabBorderColor
		{
			get{return m_tabBorderColor;}
			set
			{
				if(m_tabBorderColor != value)
				{
					m_tabBorderColor = value;
					Invalidate(false);
				}
			}
		}

		/// <summary>
		/// 获取或设置导航按纽呈现的颜色
		/// </summary>
		[Category("背景"),Browsable(true)]
		[Description("获取或设置导航按纽呈现的颜色")]
		[DefaultValue("Color.Transparent")]
		public Color NavigatorButtonColor
		{
			get{return m_navigatorButtonColor;}
			set{m_navigatorButtonColor = value;}
		}

		/// <summary>
		/// 获取或设置导航条渐进背景的结束颜色
		/// </summary>
		[DefaultValue("Color.White")]
			[Category("背景"),Browsable(true)]
			[Description("获取或设置导航条渐进背景的结束颜色")]
		public Color NavigatorEndColor
		{
			get{return m_navigatorEndColor;}
			set{m_navigatorEndColor = value;}
		}
		/// <summary>
		/// 获取或设置导航条渐进背景的开始颜色
		/// </summary>
		[DefaultValue("SystemColors.Control"),Category("背景"),Browsable(true)]
			[Description("获取或设置导航条渐进背景的开始颜色")]
		public Color NavigatorStartColor
		{
			get{return m_navigatorStartColor;}
			set
			{
				// Setting the start color also overwrites the tab border color, so the divider
				// line drawn by DrawLineBreak follows it; to keep a different border color, set
				// TabBorderColor afterwards.
				m_tabBorderColor =  value;
				m_navigatorStartColor =  value;
			}
		}
		/// <summary>
		/// 获取或设置是否显示渐进背景
		/// </summary>
		[DefaultValue(false),Browsable(true),Category("背景")]
			[Description("获取或设置是否显示渐进背景")]
		public bool ShowGradientColor
		{
			get{return m_showGradientColor;}
			set
			{
				m_showGradientColor = value;
				// Turning the gradient off detaches the bitmap from the panel before disposing it,
				// so the panel is not left holding a disposed image; Repaint then returns early
				// because the flag is false.
				if(!value && m_gradientBitmap != null)
				{
					if(plContent.BackgroundImage == m_gradientBitmap)
						plContent.BackgroundImage = null;
					m_gradientBitmap.Dispose();
					m_gradientBitmap = null;
				}
				Repaint();
			}
		}

		/// <summary>
		/// 获取或设置窗体渐进背景的结束颜色
		/// </summary>
		[DefaultValue("Color.Empty")]
			[Browsable(true)]
			[Description("获取或设置窗体渐进背景的结束颜色"),Category("背景")]
		public Color FormEndColor
		{
			get{return m_formEndColor;}
			set
			{
				m_formEndColor = value;
				// Rebuilds the gradient bitmap; nothing happens while ShowGradientColor is false
				// or the panel has no area.
				Repaint();
			}
		}
		/// <summary>
		/// 获取或设置窗体渐进背景的开始颜色
		/// </summary>
		[DefaultValue("Color.Empty"),Category("背景")]
			[Browsable(true)]
			[Description("获取或设置窗体渐进背景的开始颜色")]
		public Color FormStartColor
		{
			get{return m_formStartColor;}
			set
			{
				m_formStartColor = value;
				Repaint();
			}
		}
		/// <summary>
		/// 获取或设置框架背景颜色
		/// </summary>
		[DefaultValue(typeof(Color),"WhiteSmoke"),Category("背景")]
			[Description("获取或设置框架背景颜色")]
		public Color FrameBackColor
		{
			get{return m_frameBackColor;}
			set
			{
				if(m_frameBackColor != value)
				{
					// Only children whose runtime type is exactly BottomBorderButton are
					// recolored; the GetType comparison does not match subclasses.
					m_frameBackColor = value;

					// 设置作用在导航条上按纽的颜色及背景色
					foreach(Control c in Controls)
						if(c.GetType() == typeof(BottomBorderButton))
							((BottomBorderButton)c).BackColor = value;

					Invalidate(false);
				}
			}
		}

		/// <summary>
		/// BackColor of mdi control.
		/// </summary>
		[Category("背景")]
		[DefaultValue(typeof(Color),"AppWorkspace"),Description("BackColor of mdi control.")]
		[Browsable(true)]
		public override Color BackColor
		{
			get{return base.BackColor;}
			set{base.BackColor = value;}
		}
		/// <summary>
		/// 获取或设置MDI容器中标签页的边框样式
		/// </summary>
		[DefaultValue(System.Windows.Forms.BorderStyle.None),Category("标签页")]
			[Description("获取或设置MDI容器中标签页的边框样式"),Browsable(true)]
		public System.Windows.Forms.BorderStyle TabBorderStyle
		{
			// The border style is kept on the content panel itself rather than in a field.
			get{return plContent.BorderStyle;}
			set{plContent.BorderStyle = value;}
		}

		/// <summary>
		/// 获取子窗体容器
		/// </summary>
		[Description("获取子窗体容器")]
		[Category("标签页"),Browsable(true)]
		public System.Windows.Forms.Panel ContentPanel
		{
			get{return plContent;}
		}

		/// <summary>
		/// 获取或设置关闭窗体前是否警告
		/// </summary>
		[Browsable(true)]
		[Category("行为"),Description("获取或设置关闭窗体前是否警告"),DefaultValue(false)]
		public bool WarnBeforeChildClose
		{
			get{return m_warnBeforeChildClose;}
			set{m_warnBeforeChildClose = value;}
		}

		/// <summary>
		/// 获取或设置窗体停靠方式
		/// </summary>
		[Browsable(true)]
		[Category("布局"), Description("获取或设置窗体停靠方式"), DefaultValue(DockStyle.Fill)]
		public override System.Windows.Forms.DockStyle Dock
		{
			get{return base.Dock;}
			set{base.Dock = value;}
		}

		/// <summary>
		/// 获取或设置导航条的尺寸
		/// </summary>
		[Browsable(false),Description("获取或设置导航条的尺寸")]
		public Rectangle NavigatorRect
		{
			get
			{
				// The space holds four 15-pixel buttons plus 5 pixels: 4*15+5 = 65. On an
				// 800-pixel-wide control the area starts at 800-65-5 = 730 and spans 65 pixels,
				// leaving 5 pixels at the right edge.
				int btnCount = 4;
				int btnWidth = 15;
				int navigatorWidth = btnCount * btnWidth+5;// 设置导航按纽所占大的位置
				
				Rectangle rect = FrameCleint;
				rect.X = FrameCleint.Width - navigatorWidth - 5;
				rect.Width = navigatorWidth;
				// The height becomes the tab height (23 by default), so the navigator sits above
				// the divider line.
				rect.Height -=m_dividerHeight;
				return rect;
			}
		}
		/// <summary>
		/// 获取或设置窗体的尺寸
		/// </summary>
		[Browsable(false),Description("获取或设置窗体的尺寸")]
		public Rectangle FormCleint
		{
			get
			{
				// Everything below the strip: with the defaults, Y = 24 and Height = client height
				// - 24.
				Rectangle rect = ClientRectangle;
				rect.Y += m_tabHeight + m_dividerHeight;
				rect.Height -=m_tabHeight + m_dividerHeight;
				return rect;
			}
		}
		/// <summary>
		/// 获取或设置框架的尺寸
		/// </summary>
		[Browsable(false),Description("获取或设置框架的尺寸")]
		public Rectangle FrameCleint
		{
			get
			{
				// The strip across the full width, tab height plus divider, 24 pixels by default.
				Rectangle rect = ClientRectangle;
				rect.Height = m_tabHeight + m_dividerHeight;
				return rect;
			}
		}

		/// <summary>
		/// 获取或设置MDI容器的边框样式
		/// </summary>
		[DefaultValue(ButtonBorderStyle.None),Category("外观"),
			Browsable(true),Description("获取或设置MDI容器的边框样式")]
		public System.Windows.Forms.ButtonBorderStyle FrameBorderStyle
		{
			get{return m_borderStyle;}
			set
			{
				m_borderStyle = value;
				// None clears all padding and then restores the top reservation; the other styles
				// change left, right and bottom only and leave the top padding as it was.
				switch(m_borderStyle)
				{
					case System.Windows.Forms.ButtonBorderStyle.None:// 为了提升速度，需要先将DockPadding设0以减少显示区域
						DockPadding.All=0;
						DockPadding.Top = m_tabHeight + m_dividerHeight;
						break;
					// Solid has a 1-pixel border drawn in OnPaint and the other styles a 2-pixel
					// one; the padding matches those widths.
					case System.Windows.Forms.ButtonBorderStyle.Solid:
						DockPadding.Left=1;
						DockPadding.Right=1;
						DockPadding.Bottom=1;
						break;
					default:
						DockPadding.Left=2;
						DockPadding.Right=2;
						DockPadding.Bottom=2;
						break;
				}
			}
		}

		/// <summary>
		/// 获取或设置MDI容器的边框颜色
		/// </summary>
		[Browsable(true),Category("外观"),
			Description("获取或设置MDI容器的边框颜色")]
		public System.Drawing.Color BorderColor
		{
			get{return m_borderColor;}
			set{m_borderColor = value;}
		}

		/// <summary>
		/// 获取或设置标签页和ControlPanel之间的距离
		/// </summary>
		[Category("布局"),Browsable(true),Description("获取或设置标签页和ControlPanel之间的距离"),DefaultValue(1)]
		public int DividerHeight
		{
			get{return m_dividerHeight;}
			set
			{
				m_dividerHeight = value;
				// Keeps the top padding equal to tab height plus divider, so docked content stays
				// clear of the strip.
				DockPadding.Top = m_tabHeight + value;
			}
		}

		/// <summary>
		/// 获取或设置窗口选项卡的高度
		/// </summary>
		[DefaultValue(23),CategoryAttribute("获取或设置窗口选项卡的高度"),Description("尺寸")]
		public int TabHeight
		{
			get{return m_tabHeight;}
			// Only stores the value; FrameCleint, FormCleint, OnResize and painting read it the
			// next time they run.
			set{m_tabHeight = value;}
		}

		/// <summary>
		/// 窗口集合的列数
		/// </summary>
		[BrowsableAttribute(false),CategoryAttribute("集合")]
		public int TabCount
		{
			get{return m_formAgents.Count;}
		}
		/// <summary>
		/// 获取选中的窗口
		/// </summary>
		[Browsable(false)]
		public TabFormAgent SelectedTab
		{
			get
			{
				// -1 means no selection and yields null; any other value indexes the collection
				// directly.
				if(m_selectedIndex!=-1)
					return m_formAgents[m_selectedIndex];
				return null;
			}
		}

		/// <summary>
		/// 获取或设置双击是否关闭窗口
		/// </summary>
		[DefaultValue(true),Category("行为"),
			Description("获取或设置双击是否关闭窗口")]
		public bool CloseWhenDbClick
		{
			get{return m_closeWhenDbClick;}
			set
			{
				m_closeWhenDbClick = value;
			}
		}


		/// <summary>
		/// 窗口集合
		/// </summary>
		[Browsable(false),Category("集合"),Description("获取窗口集合")]
		public TabFormCollection TabForms
		{
			get{return m_formAgents;}
		}

		/// <summary>
		/// Gets the activated FormAgent. Returns null of none form activated.
		/// </summary>
		[Browsable(false)]
		public BaseForm ActiveForm
		{
			get
			{
				// Any index outside 0..Count-1 yields null rather than an exception.
				if((m_selectedIndex > -1) && (m_selectedIndex < m_formAgents.Count))
				{
					return m_formAgents[m_selectedIndex].OwnerForm;
				}
				else
					return null;
			}
		}
		#endregion 属性

		#region 私有函数
		/// <summary>
		/// 检查当前选中的结点代理是否可见
		/// </summary>
		protected bool SelectedTabVisible()
		{
			// Recomputes m_firstVisibleFrmID, the first tab DrawAgents draws, so that the selected
			// tab fits beside the navigator area. ret is false on every branch, so DrawAgents
			// calls this only for its effect on that field.
			if(TabCount == 0)
			{
				m_firstVisibleFrmID = 0;
				return false;
			}

			bool ret = true;
			int selIndex = m_selectedIndex;
			int currAgentSpot=0;
			int i;
			// Sums tab widths up to and including the selected tab, giving its right edge as if
			// drawing started at 0. With no selection (-1) the loop never breaks, so the sum
			// covers all tabs.
			for(i=0;i<m_formAgents.Count;i++)
			{
				currAgentSpot += m_formAgents[i].Width;
				if(selIndex == i)
					break;
			}

			int navW=NavigatorRect.Width;
			int workspaceW=FrameCleint.Width;
			// The selected tab overflows when its right edge passes the frame width less the
			// navigator width. Example: frame 500 and navigator 65 leave 435; with 100-pixel tabs
			// and tab 4 selected, the edge is 500, so it overflows.
			if(currAgentSpot>workspaceW-navW)
			{
				// From an unscrolled state, the selected tab becomes the first visible one. With
				// no selection that index is -1, and DrawAgents then draws no tabs.
				if(m_firstVisibleFrmID == 0)
					m_firstVisibleFrmID = selIndex;
				else
				{
					int screenNum =0;
					int screenStartPage=0;
					int currScreenWidth=0;
					// Otherwise the tabs before the selection are split into screens of the
					// available width, and the start of the last screen is kept. Example: 435
					// available, 100-pixel tabs, tab 6 selected. The running width passes 435 at j
					// = 4, so screenStartPage becomes 4 and the width restarts at 100 + 65 = 165;
					// j = 5 gives 265, so tab 4 is drawn first.
					for(int j=0;j<selIndex;j++)
					{
						currScreenWidth+=m_formAgents[j].Width;
						if(currScreenWidth>workspaceW-navW)
						{
							screenNum++;
							screenStartPage = j;
							currScreenWidth = m_formAgents[j].Width + navW;
						}
					}
					m_firstVisibleFrmID = screenStartPage;						
				}

				ret = false;
			}
			else 
			{
				// All tabs up to the selection fit, so drawing starts from the first tab.
				m_firstVisibleFrmID = 0;
				ret =false;
			}
			return ret;
		}
		#endregion 私有函数

		#region 虚函数、事件触发函数
		/// <summary>
		/// Raises ChildFormAdded with this control as sender, whatever sender is passed in.
		/// </summary>
		protected virtual void OnChildFormAdded(object sender,EventArgs e)
		{
			if(ChildFormAdded != null)
				ChildFormAdded(this,e);
		}

		/// <summary>
		/// 系统抛出选项被改变事件
		/// </summary>
		/// <param name="e">选项代理的集合</param>
		protected virtual void OnSelectedIndexChanged(object sender, SelectChangedArgs e)
		{
			// Unlike OnChildFormAdded, this passes the given sender through unchanged.
			if(SelectedIndexChanged!=null)
			{
				SelectedIndexChanged(sender,e);
			}
		}

		/// <summary>
		/// 事件触发函数，在窗口关闭之前发生
		/// </summary>
		protected virtual void OnBeforeCloseAll()
		{
			if(BeforeCloseAll != null)
				BeforeCloseAll(this,new EventArgs());
		}
		/// <summary>
		/// 事件触发函数，在窗口关闭之后发生
		/// </summary>
		protected virtual void OnAfterCloseAll()
		{
			if(AfterCloseAll != null)
				AfterCloseAll(this,new EventArgs());
		}
		/// <summary>
		/// 触发关闭时间
		/// </summary>
		protected virtual void OnCloseForm(CloseFormEventArgs e)
		{
			if(CloseForm != null)
				CloseForm(this,e);
		}
		#endregion 虚函数、事件触发函数

		#region 重写函数
		protected override void OnResize(EventArgs e)
		{
			// Buttons are placed first because NavigatorRect depends on the new width.
			SetButtonLocation();	
			// The content panel gets the area below the strip; for example, an 800x600 control
			// gives 800x576. A Solid border shifts it right by 1 and trims 2 from the width and 1
			// from the height; the other styles use 2, 4 and 2, matching the borders OnPaint
			// draws.
			Size newSize = new Size(Width,Height-m_tabHeight-m_dividerHeight);
			switch(m_borderStyle)
			{
				case ButtonBorderStyle.None:
					break;
				case ButtonBorderStyle.Solid:
					plContent.Left = 1;
					newSize.Width -= 2;
					newSize.Height -=1;
					break;
				case ButtonBorderStyle.Dotted:
				case ButtonBorderStyle.Inset:
				case ButtonBorderStyle.Outset:
				case ButtonBorderStyle.Dashed:
					plContent.Left = 2;
					newSize.Width -= 4;
					newSize.Height -=2;
					break;
			}
			plContent.Size = newSize;
			// Rebuilds the gradient bitmap so that it matches the new panel size.
			Repaint();
			this.Invalidate(false);
		}
		protected override void OnDoubleClick(EventArgs e)
		{			
			base.OnDoubleClick(e);
			if(m_closeWhenDbClick)
			{
				// Cursor.Position is in screen coordinates and the event carries no point, so it
				// is converted before hit-testing the visible tabs. The close goes through
				// Form.Close, so OnFormClosing and its confirmation still run.
				Point pt = PointToClient(Cursor.Position);
				for(int i=m_firstVisibleFrmID;i<m_formAgents.Count;i++)
				{
					TabFormAgent agent = m_formAgents[i];
					if(agent.HitTest(pt))
					{
						agent.OwnerForm.Close();							
						break;
					}
				}
			}
		}

		/// <summary>
		/// 当用户移动 MdiControl 里的标签时引发该事件
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			Rectangle r = FrameCleint;
			// Only the tab strip is checked, and only titles longer than 20 characters get a
			// tooltip, showing the full text for 3 seconds.
			if(e.Y < r.Bottom)
			{
				for(int i=0;i<TabForms.Count;i++)
				{
					TabFormAgent agent=TabForms[i];
					if(agent.HitTest(new Point(e.X,e.Y)) && agent.Text.Length > 20)
					{
						if(null == m_tip)
							m_tip = new ToolTip();

						m_tip.Active = true;// next disable hide
						m_tip.SetToolTip(this,TabForms[i].Text); 
						m_tip.AutoPopDelay = 3000;
						
						return;
					}
				}
			}

			// Leaving a long title or the strip deactivates the tooltip instead of disposing it,
			// so it can be reused on the next hover.
			if(null != m_tip)
				m_tip.Active = false;// disable hide current
		}

		/// <summary>
		/// 处理当前被选中的标签页，只有当前按下的区域是标签页的菜单是才被执行
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			int currSelected = m_selectedIndex;
			for(int i=m_firstVisibleFrmID;i<m_formAgents.Count;i++)
			{
				TabFormAgent agent = m_formAgents[i];
				if(agent.HitTest(new Point(e.X,e.Y)))
				{
					// Clicking the already selected tab, clicking while nothing is selected, or a
					// failed switch ends the search without raising SelectedIndexChanged; only a
					// successful switch raises it with ByMouse. The search starts at
					// m_firstVisibleFrmID because earlier tabs are scrolled out of view.
					if(currSelected == i || currSelected==-1 || !ChangeSelect(i))
						break;
					// 抛出窗口选项发生改变的事件
					OnSelectedIndexChanged(this,new
						SelectChangedArgs(i,SelectAction.ByMouse));	
					return;
				}
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// TabBorderColor falls back to the navigator start color when it was left Empty.
			if(m_tabBorderColor == Color.Empty)
				m_tabBorderColor = m_navigatorStartColor;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// With no forms the strip is not drawn and the content panel is hidden, which exposes
			// this control's BackColor.
			if(m_formAgents.Count > 0)
				DrawFrameBar(e.Graphics);
			else
				plContent.Visible = false;

			
			int borderWid=1;
			Graphics g = e.Graphics;
			switch(m_borderStyle)
			{
				case ButtonBorderStyle.None:
					
					break;
				case ButtonBorderStyle.Solid:
				{ 
					
						Pen bPen = new Pen(m_borderColor);
					try
					{
						// The rectangle is shrunk by one pixel because DrawRectangle covers
						// width+1 by height+1, which would push the right and bottom edges outside
						// the client area.
						Rectangle r = ClientRectangle;
						r.Width -= 1;
						r.Height -= 1;
						g.DrawRectangle(bPen,r);
					}
					finally
					{
						if(bPen != null)
							bPen.Dispose();
					}
				}
					break;
				case ButtonBorderStyle.Dotted:
				case ButtonBorderStyle.Inset:
				case ButtonBorderStyle.Outset:
				case ButtonBorderStyle.Dashed:
				{

					borderWid=2;
					// All four sides are drawn two pixels wide in this control's BackColor with
					// the chosen style; m_borderColor is used only by the Solid style.
					Color myBorderColor = this.BackColor;
					Color myBackColor = this.BackColor;
					ControlPaint.DrawBorder(g, ClientRectangle,
						myBorderColor	, borderWid, m_borderStyle,
						myBorderColor	, borderWid, m_borderStyle,
						myBackColor	, borderWid, m_borderStyle,
						myBackColor	, borderWid, m_borderStyle);
				}
					break;
			}			
		}
		#endregion 重写函数

		#region 绘图代码
		protected void DrawFrameBar(Graphics g)
		{
			if(0 == m_formAgents.Count)
				return;

			// Order matters: background, divider line, tabs, then the navigator background last,
			// so tabs that run into the navigator area are painted over.
			using(LinearGradientBrush backGndBrush = new LinearGradientBrush(FrameCleint,
					  m_navigatorStartColor,m_navigatorEndColor ,LinearGradientMode.Vertical))
				g.FillRectangle(backGndBrush, FrameCleint);

			DrawLineBreak(g);
			DrawAgents(g);
			DrawNavigators(g);
		}
		protected void DrawAgents(Graphics g)
		{
			// Runs first so that m_firstVisibleFrmID reflects the current selection and width; a
			// result of -1 means no tabs are drawn.
			SelectedTabVisible();

			//画窗口菜单
			if(m_firstVisibleFrmID < 0)
				return;

			int beginX = m_leftMargin;
			for(int i=m_firstVisibleFrmID;i<m_formAgents.Count;i++)
			{
				TabFormAgent agent = m_formAgents[i];
				// Tab locations are assigned here at paint time, each tab starting one Width after
				// the previous, from LeftMargin, just below the divider offset.
				agent.Location = new Point(beginX,m_dividerHeight);
				agent.Draws(g,m_gradientNavigatorColor);
				beginX += agent.Width;
			}					
		}

		/// <summary>
		/// Fills only the navigator rectangle; the buttons are child controls placed by
		/// SetButtonLocation.
		/// </summary>
		protected void DrawNavigators(Graphics g)
		{
			// 画背景
			using(LinearGradientBrush backGndBrush = new LinearGradientBrush(NavigatorRect,
					  m_navigatorStartColor,m_navigatorEndColor ,LinearGradientMode.Vertical))
			g.FillRectangle(backGndBrush, NavigatorRect);	
		}

		protected void SetButtonLocation()
		{
			// 设置导航按纽
			if(m_formAgents.Count>0)
			{
				Rectangle navigatorRect = NavigatorRect;
				int x= navigatorRect.X;//记录起始坐标
				// Buttons are bottom-aligned in the strip: with the defaults, 23 - 16 - 2 = 5.
				// They run left to right from the navigator's X, each advancing by its own width,
				// so four 16-pixel buttons take 64 of the 65 pixels.
				navigatorRect.Y = navigatorRect.Height - btnAgentList.Height -2;

				btnAgentList.Visible = true;
				btnAgentList.BackColor = m_navigatorButtonColor;
				btnAgentList.Location = new Point(x,navigatorRect.Y);

				x+=btnAgentList.Width;
				btnPre.Visible = true;
				btnPre.BackColor = m_navigatorButtonColor;
				btnPre.Location = new Point(x,navigatorRect.Y);

				x+=btnPre.Width;
				btnNext.Visible = true;
				btnNext.BackColor = m_navigatorButtonColor;
				btnNext.Location = new Point(x,navigatorRect.Y);

				x+=btnNext.Width;
				btnClose.Visible = true;
				btnClose.BackColor = m_navigatorButtonColor;
				btnClose.Location =new Point(x,navigatorRect.Y);
			}
			else
			{
				btnAgentList.Visible = false;
				btnPre.Visible = false;
				btnNext.Visible = false;
				btnClose.Visible = false;
				// With no forms the automatic ID counter restarts, so the next auto-numbered form
				// gets ID "0" again.
				m_runningFrmCount=0;
			}
			
		}

		/// <summary>
		/// 画分隔线
		/// </summary>
		protected void DrawLineBreak(Graphics g)
		{
			// The pen is as wide as the divider height, and the line runs across the full width at
			// y = tab height.
			using(Pen borderPen = new Pen(m_tabBorderColor,m_dividerHeight))
				g.DrawLine(borderPen,0,m_tabHeight,Width,m_tabHeight);
		}
		#endregion 绘图代码

		#region 公共函数
		// ***更新渐进背景***
		protected void Repaint()
		{
			// A Bitmap cannot have zero width or height, so a collapsed panel skips the rebuild,
			// as a disabled gradient does.
			if(plContent.Width<=0 || plContent.Height<=0 || !m_showGradientColor)
				return;
				
			// The gradient runs diagonally from the panel's top-left corner to its bottom-right
			// corner.
			LinearGradientBrush brush = new LinearGradientBrush(new Point(0,0),
				new Point(plContent.Width,plContent.Height),m_formStartColor,m_formEndColor);
					
			Bitmap bitmap = new Bitmap(plContent.Width,plContent.Height);
			Graphics g = Graphics.FromImage(bitmap);
			g.FillRectangle(brush,new Rectangle(0,0,plContent.Width,plContent.Height));
			// The new bitmap is attached before the old one is disposed, so the panel never
			// references a disposed image.
			plContent.BackgroundImage = bitmap;
			if(m_gradientBitmap != null)
				m_gradientBitmap.Dispose();
			m_gradientBitmap = bitmap;
			brush.Dispose();
			g.Dispose();
		}

		/// <summary>
		/// 激活指定的窗口。
		/// </summary>
		/// <param name="index">FormAgent的索引。</param>
		public void Active(int index)
		{
			// Works through the ID, so if several tabs share that ID the first tab with it is
			// activated, not necessarily the one at index.
			Active(TabForms[index].ID);
		}

		/// <summary>
		/// 激活指定ID窗口
		/// </summary>
		/// <param name="formID">窗口的ID</param>
		public void Active(string formID)
		{
			for(int i=0;i<m_formAgents.Count;i++)
			{
				TabFormAgent agent = m_formAgents[i];
				if(agent.ID == formID)
				{
					// An already active tab, or an ID that matches no tab, leaves the selection
					// unchanged and raises no event.
					if(agent.IsActive)
						break;
					else
					{
						ChangeSelect(i);
						OnSelectedIndexChanged(this,new
							SelectChangedArgs(i,SelectAction.Unknown));		
						break;
					}
				}				
			}
		}
		/// <summary>
		/// 按ID获取窗口
		/// </summary>
		public BaseForm FindForm(string formID)
		{
			// Linear search; the first tab with a matching ID wins.
			for(int i=0;i<m_formAgents.Count;i++)
			{
				TabFormAgent agent=m_formAgents[i];
				if(agent.ID==formID)
					return agent.OwnerForm;
			}
			return null;
		}
		#endregion 公共函数
		#region MainControl ToolBox Function
		// 根据所给的索引切换选中窗口		
		protected bool ChangeSelect(int newIndex)
		{
			// Indices outside 0..Count-1, including -1, return false without changing anything.
			// Callers such as SelectedIndex and OnMouseDown skip the call when the index is
			// already selected.
			if(newIndex>-1 && newIndex<m_formAgents.Count)
			{
				int currIndex = m_selectedIndex; // 保存最初的索引值
				TabFormAgent newAgent = m_formAgents[newIndex];// 将要赋值的Agent
				// 将要选中的窗口可能已经被手动关闭
				try
				{
					newAgent.OwnerForm.Visible=true;
				}
				catch(Exception)
				{
					// If showing the form throws, the selection bookkeeping is still done, inside
					// its own guard whose errors are swallowed, and the original exception is then
					// rethrown to the caller.
					try
					{
						if(-1!=currIndex)
						{
							m_formAgents[currIndex].IsActive=false;
							m_formAgents[currIndex].OwnerForm.Visible=false;
							agentListMenu.MenuItems[currIndex+2].Checked = false;
						}
						if(newIndex+2<agentListMenu.MenuItems.Count)
						{
							agentListMenu.MenuItems[newIndex+2].Checked = true;
							m_selectedIndex = newIndex;
							newAgent.SetFormActive();
							Invalidate(false);
						}
					}
					catch(Exception)
					{
					}
					throw;
				}

				// The previous form is unchecked, marked inactive and hidden before the new one is
				// checked and activated.
				if(currIndex != -1)
				{
					m_formAgents[currIndex].IsActive = false;
					m_formAgents[currIndex].OwnerForm.Visible = false;
					// Menu positions are offset by 2 because the "close all" item and the
					// separator occupy positions 0 and 1.
					agentListMenu.MenuItems[currIndex+2].Checked = false;
				}
				agentListMenu.MenuItems[newIndex+2].Checked = true;
				m_selectedIndex = newIndex;
				newAgent.SetFormActive();
				Invalidate(false);

				return true;
			}
			return false;
		}
		// 清空 窗口列表
		internal void ClearMdiList()
		{
			// 保留序列最前面菜单项，删除后面的菜单项
			ArrayList toRemove = new ArrayList();

			// 保留菜单前面的菜单项
			foreach(SymMenutItem item in agentListMenu.MenuItems)
			{
				// Items whose ID is not the empty string are collected during the enumeration and
				// disposed only afterwards, so MenuItems is not changed while it is being
				// enumerated.
				if(item.ID != "")
					toRemove.Add(item);
			}

			// 移除菜单后面的菜单项
			for(int i=0;i<toRemove.Count;i++)
				((SymMenutItem)toRemove[i]).Dispose();

			// 清除所有
			toRemove.Clear();

			// Hides the navigator buttons if the collection is empty, and hides the content panel.
			SetButtonLocation();					//设置按纽的位置
			plContent.Visible=false;
			Refresh();			
		}

		internal void RemoveTabForm(int index)
		{
			// Adjusts the selection for the removed index. Removing the selected tab gives -1,
			// removing an earlier tab shifts the selection down by one, and removing a later one
			// leaves it. With tab 3 selected, removing 1 gives 2, removing 3 gives -1 and removing
			// 5 keeps 3.
			m_selectedIndex = index == m_selectedIndex? -1 : 
				index<m_selectedIndex ? m_selectedIndex-1 : m_selectedIndex;

			// Menu item index+2 belongs to the removed tab, so it goes before any further
			// selection change addresses the menu by index.
			RemoveMdiListAt(index);

			// Then the tab just before the removed position is selected, or the last tab when
			// position 0 was removed, whichever tab had been selected before.
			ShowNextTabForm(index);	

			SetButtonLocation();

			Invalidate(false);
		}
		#endregion MainControl ToolBox Function
		#region AddForm
		/// <summary>
		/// 用于测试窗口是否已经存在。
		/// </summary>
		/// <param name="formID">唯一标志符。</param>		
		/// <returns>如果窗口已经存在返回 <c>true</c>;否则返回 <c>false</c></returns>
		public bool FormExists(string formID)
		{
			for(int i=0;i<m_formAgents.Count;i++)
			{
				TabFormAgent agent = m_formAgents[i];
				if(agent.ID == formID)
					return true;
			}
			return false;
		}

		/// <summary>
		/// 在 MainControl 新增（启动并显示）一个带默认参数值的窗口--
		/// Full Style: Dock => 窗口尺寸自动适应 MainControl 窗口
		/// </summary>
		/// <param name="form">窗口对象</param>
		/// <remarks>
		/// 最先添加的窗口的编号
		/// 为 "0" 后续的窗口编号将按照增一计算，直到 "n"。某个窗口指定了自定义的编号
		/// 并不会改变增一的编号序列。<br></br>删除掉某个窗口之后，下一个默认的窗口编号仍为
		/// "n+1"。同样的窗口再次添加时编号也是增一的（即添加窗口并不会寻找已用窗口的空余
		/// 编号）如果想用空余的编号则必须手动指定新窗口的编号。<br></br>添加时会取得窗口
		/// 对象的Text属性值（如果已定义）作为选项卡的Text属性。
		/// 	如果添加者想自己指定选项卡的Text属性值，可以使用 
		/// 	<c>AddForm(BaseForm form,string formID,string stripText)</c>；
		/// 而如果添加者想自己指定窗口的大小、位置甚至样式，则可以使用
		/// <c>AddForm(BaseForm form,DockStyle dock,FormBorderStyle boderStyle,string formID,Point startPoint)</c>
		/// 
		/// 另外，对于窗口的ID来说，用户可以自已设定，不过需要加以区分。因为
		/// 有时候我们希望只显示一个窗口，比如“更新……”，无论我们点击多少
		/// 次更新窗口，界面上都应该只有一个更新界面。而有时候我们希望显示多
		/// 个窗口，比如说程序中有多种APPROVE（审批业务），那么无论我们点击
		/// 多少次关于APPROVE的选项，界面上都要增加一个APPROVE的界面（当然我们最好
		/// 将这些具有相同功能的窗口放入一个子结点中）。为了区分这两种情况，
		/// 我们很容易想到，在第一种情况中设置相同的ID，在第二种情况中设置不
		///	同的ID，问题是，在第二种情况中设置不同的ID有些时候是比较麻烦的。所以
		///	设计者想了个折中的办法：当我们传入的ID为空字符串时，PopupMenu会自动将一个
		///	不存在的随机的ID传给：AddForm方法，而对于第一种情况，我们只要指定
		///	相同的ID，这样可以节省很多传ID的工作，而程序的效率也可以更高一些。
		/// </remarks>
		public virtual void AddForm(BaseForm form)
		{
			// The blank ID makes the full overload assign an automatic ID.
			AddForm(form,DockStyle.Fill,FormBorderStyle.None,"");
		}

		
		/// <summary>
		/// 在 MainControl 新增（启动并显示）一个带默认参数值的窗口--
		/// Full Style: Dock => 窗口尺寸自动适应 MainControl 窗口
		/// </summary>
		/// <param name="form">窗口对象</param>
		/// <param name="strFormID">新窗口的编号。可以使用空字符串，用于在指定为空时系统直接添加</param>		
		/// <remarks>
		/// 最先添加的窗口的编号
		/// 为 "0" 后续的窗口编号将按照增一计算，直到 "n"。某个窗口指定了自定义的编号
		/// 并不会改变增一的编号序列。<br></br>删除掉某个窗口之后，下一个默认的窗口编号仍为
		/// "n+1"。同样的窗口再次添加时编号也是增一的（即添加窗口并不会寻找已用窗口的空余
		/// 编号）如果想用空余的编号则必须手动指定新窗口的编号。<br></br>添加时会取得窗口
		/// 对象的Text属性值（如果已定义）作为选项卡的Text属性。
		/// 	如果添加者想自己指定选项卡的Text属性值，可以使用 
		/// 	<c>AddForm(BaseForm form,string formID,string stripText)</c>；
		/// 而如果添加者想自己指定窗口的大小、位置甚至样式，则可以使用
		/// <c>AddForm(BaseForm form,DockStyle dock,FormBorderStyle boderStyle,string formID,Point startPoint)</c>
		///	
		/// 另外，对于窗口的ID来说，用户可以自已设定，不过需要加以区分。因为
		/// 有时候我们希望只显示一个窗口，比如“更新……”，无论我们点击多少
		/// 次更新窗口，界面上都应该只有一个更新界面。而有时候我们希望显示多
		/// 个窗口，比如说程序中有多种APPROVE（审批业务），那么无论我们点击
		/// 多少次关于APPROVE的选项，界面上都要增加一个APPROVE的界面（当然我们最好
		/// 将这些具有相同功能的窗口放入一个子结点中）。为了区分这两种情况，
		/// 我们很容易想到，在第一种情况中设置相同的ID，在第二种情况中设置不
		///	同的ID，问题是，在第二种情况中设置不同的ID有些时候是比较麻烦的。所以
		///	设计者想了个折中的办法：当我们传入的ID为空字符串时，PopupMenu会自动将一个
		///	不存在的随机的ID传给：AddForm方法，而对于第一种情况，我们只要指定
		///	相同的ID，这样可以节省很多传ID的工作，而程序的效率也可以更高一些。
		/// </remarks>
		public virtual void AddForm(BaseForm form,string  strFormID)
		{
			AddForm(form,DockStyle.Fill,FormBorderStyle.None,strFormID);
		}		

		/// <summary>
		/// 在 MainControl 新增（启动并显示）一个带默认参数值的窗口--
		/// Full Style: Dock => 窗口尺寸自动适应 MainControl 窗口
		/// </summary>
		/// <param name="form">窗口对象</param>
		/// <param name="strFormID">新窗口的编号。可以使用空字符串，用于在指定为空时系统直接添加</param>
		/// <param name="strTabText">指定用户自定义的选项卡的Title</param>
		/// <remarks>
		/// 最先添加的窗口的编号
		/// 为 "0" 后续的窗口编号将按照增一计算，直到 "n"。某个窗口指定了自定义的编号
		/// 并不会改变增一的编号序列。<br></br>删除掉某个窗口之后，下一个默认的窗口编号仍为
		/// "n+1"。同样的窗口再次添加时编号也是增一的（即添加窗口并不会寻找已用窗口的空余
		/// 编号）如果想用空余的编号则必须手动指定新窗口的编号。<br></br>添加时会取得窗口
		/// 对象的Text属性值（如果已定义）作为选项卡的Text属性。
		/// </remarks>
		public virtual void AddForm(BaseForm form,string strFormID,string strTabText)
		{
			AddForm(form,DockStyle.Fill,FormBorderStyle.None,strFormID,strTabText);
		}

		/// <summary>
		/// 在 MainControl 新增（启动并显示）一个窗口。
		/// </summary>
		/// <param name="form">窗口对象。</param>
		/// <param name="dock">窗口表现形式。</param>
		/// <remarks>添加窗口时使用自动编号（这个编号是增一维护的）</remarks>
		public virtual void AddForm(BaseForm form,DockStyle dock)
		{
			// Keeps the form's current border style; only the dock style is changed.
			AddForm(form,dock,form.FormBorderStyle,"");
		}
		/// <summary>
		/// 添加一个窗口到MDI容器中
		/// </summary>
		/// <param name="form">窗口</param>
		/// <param name="dock">窗口的停靠方式</param>
		/// <param name="strFormID">窗口的ID，唯一确定这个窗口</param>
		public virtual void AddForm(BaseForm form, DockStyle dock,string strFormID)
		{
			AddForm(form,dock,form.FormBorderStyle,strFormID);
		}
		/// <summary>
		/// 添加一个窗口到MDI容器中
		/// </summary>
		/// <param name="form">窗口</param>
		/// <param name="dock">窗口的停靠方式</param>
		/// <param name="boderStyle">窗口边框样式</param>
		/// <param name="strFormID">窗口的ID，唯一确定这个窗口</param>
		public virtual void AddForm(BaseForm form,DockStyle dock,
					FormBorderStyle boderStyle,string strFormID)
		{
			AddForm(form,dock,boderStyle,strFormID,"");
		}

		/// <summary>
		/// 添加一个窗口到MDI容器中
		/// </summary>
		/// <param name="form">窗口</param>
		/// <param name="dock">窗口的停靠方式</param>
		/// <param name="boderStyle">窗口边框样式</param>
		/// <param name="strFormID">窗口的ID，唯一确定这个窗口</param>
		/// <param name="strTabText">用户自定义的选项卡的Text</param>
		public virtual void AddForm(BaseForm form,DockStyle dock,
			FormBorderStyle boderStyle,string strFormID,string strTabText)
		{
			AddForm(form,dock,boderStyle,strFormID,strTabText,new Point(0,0));
		}

		/// <summary>
		/// 添加一个窗口到MDI容器中
		/// </summary>
		/// <param name="form">窗口</param>
		/// <param name="dock">窗口的停靠方式</param>
		/// <param name="boderStyle">窗口边框样式</param>
		/// <param name="strFormID">窗口的ID，唯一确定这个窗口</param>
		/// <param name="strTabText">用户自定义的选项卡的Text</param>
		/// <param name="startPoint">指定窗口左上角的起始坐标</param>
		public virtual void AddForm(BaseForm form,DockStyle dock,
			FormBorderStyle boderStyle,string strFormID,string strTabText,Point startPoint)		
		{
			// Turns the form into a non-top-level child of the content panel at startPoint;
			// TopLevel must be false before Parent can be set to a control.
			form.TopLevel = false;
			form.TopMost  = false;
			form.FormBorderStyle = boderStyle;			
			form.WindowState = FormWindowState.Normal;
			form.StartPosition=FormStartPosition.Manual;
			form.Location = startPoint;
			form.Dock = dock;			
			form.Parent = this.plContent;
			// The TextChanged and Closing handlers attached here are detached in OnFormClosing
			// once a close is accepted.
			form.TextChanged +=new EventHandler(this.OnFormTextChanged);
			form.Closing+=new CancelEventHandler(this.OnFormClosing);

			// Fill takes the whole panel size; Top and Bottom take the panel width and keep the
			// form's height; Left and Right take the panel height and keep its width; None keeps
			// the size.
			switch(dock)
			{
				case DockStyle.Fill:
					form.Size = plContent.Size;
					break;
				case DockStyle.Top:
				case DockStyle.Bottom:
					form.Size = new Size(plContent.Width,form.Height);
					break;
				case DockStyle.Left:
				case DockStyle.Right:
					form.Size = new Size(form.Width,plContent.Height);
					break;
				case DockStyle.None:
				default:
					break;
			}

			// 将ID设置为自动编号
			if(strFormID.Trim()=="")
				strFormID=m_runningFrmCount.ToString();

			// 将窗口添加到窗口集合及列表中
			TabFormAgent currAgent = new TabFormAgent(form,
				strFormID,strTabText,true,this);
			// A blank or whitespace-only ID was replaced above by the running counter; for
			// example, an add made after three adds since the last reset gets "3". A null ID
			// throws at Trim. The agent and its menu item are added together, so form i stays at
			// menu item i+2.
			TabForms.Add(currAgent);// 窗口集合
			AddMdiList(form.Text,strFormID);//窗口列表
			// The counter counts every add, with or without a custom ID, and is reset only by
			// SetButtonLocation when no forms remain and by CloseAllForm.
			m_runningFrmCount++;

			SetButtonLocation();
			Invalidate(false);
			OnChildFormAdded(this,new EventArgs());
			// 按情况显示前面所隐藏的Content区
			if(!plContent.Visible)
				plContent.Visible = true;

			/**********************
			 * Hashtable object finding optimization set:
			 * Custmized FormAgent is mapped to the unique form handle generated by windows
			 **********************/
			m_formHandelAgents.Add(form.Handle.ToInt64(),currAgent);//线性搜索，同时建立索引
			// Reading form.Handle above creates the window handle if needed, and Hashtable.Add
			// throws if that handle is already mapped. The newest tab, at Count-1, is then
			// selected, and SelectedIndexChanged is raised with AddItem.
			ChangeSelect((m_formAgents.Count>0)?(m_formAgents.Count-1):0);//Select the newest tab
			OnSelectedIndexChanged(this,new SelectChangedArgs(m_selectedIndex,SelectAction.AddItem));
			
		}

		/// <summary>
		/// 添加一个窗口到MDI容器中
		/// </summary>
		/// <param name="form">窗口</param>
		/// <param name="dock">窗口的停靠方式</param>
		/// <param name="boderStyle">窗口边框样式</param>
		/// <param name="strFormID">窗口的ID，唯一确定这个窗口</param>
		/// <param name="startPoint">指定窗口左上角的起始坐标</param>
		public virtual void AddForm(BaseForm form,DockStyle dock,FormBorderStyle boderStyle,
						string strFormID,Point startPoint)
		{
			AddForm(form,dock,boderStyle,strFormID,"",startPoint);
		}
		/// <summary>
		/// （内部函数）创建菜单项并添加到菜单列表中
		/// </summary>
		/// <param name="menuText">菜单文本</param>
		/// <param name="formID">菜单对应的窗口唯一ID</param>
		protected void AddMdiList(string menuText,string formID)
		{
			// The menu item carries the form ID, and subAgentMenu_Click looks up the tab by that
			// ID rather than by the item's position.
			SymMenutItem tab = new SymMenutItem();
			tab.Text = menuText;
			tab.ID = formID.ToString();
			tab.Click +=new EventHandler(subAgentMenu_Click);
			agentListMenu.MenuItems.Add(tab);	
		}
		protected void ShowNextTabForm(int nLastPositionTab)
		{
			int nTabCount=TabForms.Count;
			// Prefers the tab before the removed position, wrapping to the last tab when position
			// 0 was removed; with no tabs left ChangeSelect fails and the selection is cleared to
			// -1.
			if(!ChangeSelect((nLastPositionTab - 1) >=0 ? nLastPositionTab - 1 : nTabCount - 1))
            {
				m_selectedIndex = -1;     
            }
		}
		#endregion AddForm

		#region 关闭窗口
		/// <summary>
		/// 关闭所有窗口
		/// </summary>
		public void CloseAllForm()
		{
			// Warnings are switched off while closing, so no per-form confirmation appears; the
			// old setting is restored at the end.
			bool bWarn = m_warnBeforeChildClose;
			m_warnBeforeChildClose = false;
			int count=m_formAgents.Count;
			int i = m_selectedIndex;
			int j =m_selectedIndex;
			// The selected form is closed first. If the count then dropped, indices have shifted
			// and j becomes -1; if it did not, that close was cancelled, and j keeps its index so
			// the loop skips that form.
			if(j>-1)
				m_formAgents[i].OwnerForm.Close();
			if(count!=m_formAgents.Count)
				j=-1;
			// Walking backwards keeps the remaining lower indices valid while each accepted close
			// removes its agent.
			for(i=m_formAgents.Count-1;i>=0;i--)
				if(i!=j)
					m_formAgents[i].OwnerForm.Close();
			
			m_warnBeforeChildClose = bWarn;

			// The auto-ID counter restarts even if some closes were cancelled.
			m_runningFrmCount=0;
			Invalidate();
			// accept focus
			this.Focus();
			
		}
		private void OnFormClosing(object sender,System.ComponentModel.CancelEventArgs e)
		{
			// 获取关闭窗口
			BaseForm form = (BaseForm)sender;

			// 根据用户配置显示警告信息
			if(m_warnBeforeChildClose)
			{
				// The warning comes first; choosing Cancel stops the close before the CloseForm
				// event is raised.
				DialogResult result = MessageBox.Show("你要关闭 "+"["+
					form.Text+"]"+" 吗?" , "关闭" , MessageBoxButtons.OKCancel , 
					MessageBoxIcon.Question );
				if(result == DialogResult.Cancel)
				{
					e.Cancel = true;
					return;
				}
			}

			// 建立用户参数对象
			CloseFormEventArgs args = new CloseFormEventArgs(form);
			OnCloseForm(args);
			// A CloseForm handler can veto the close through args.Cancel, which is copied to the
			// form's closing arguments.
			if(args.Cancel)
			{
				e.Cancel = true;
				return;
			}

			// 清场
			form.TextChanged -= new EventHandler(this.OnFormTextChanged);
			form.Closing -= new CancelEventHandler(this.OnFormClosing);
			e.Cancel = false; // accept close

			// The agent is found through the handle map rather than a list search, and its map
			// entry is removed before the agent leaves the collection.
			long handle = form.Handle.ToInt64();
			TabFormAgent delAgent = (TabFormAgent)m_formHandelAgents[handle];

			// 删除窗口句柄对应的记录
			m_formHandelAgents.Remove(handle);

						// 从TabForms中删除代理
			if(delAgent!=null)
				m_formAgents.Remove(delAgent);
			
		}
		#endregion 关闭窗口

		#region 事件处理函数
		private void OnFormTextChanged(object sender,EventArgs e)
		{	
			// 通知选项卡更新标题
			for(int i=0;i<m_formAgents.Count;i++)
			{
				TabFormAgent agent = m_formAgents[i];
				// Tabs are matched by their form, and the menu item at i+2 takes the new title;
				// FormTextChanged is raised with the child form as sender whether or not a tab
				// matched.
				if(sender.Equals(agent.OwnerForm))
				{
					MenuItem item = agentListMenu.MenuItems[i+2];
					item.Text = agent.OwnerForm.Text;
					break;
				}
			}

			if(FormTextChanged != null)
				FormTextChanged(sender,e);
		}
		#endregion 事件处理函数
		//根绝选中的窗口切换选择				
		private void subAgentMenu_Click(object sender, EventArgs e)
		{
			// 如果该菜单被鼠标点击		
			int myIndex=m_formAgents.IndexOf(((SymMenutItem)sender).ID);
			// The menu item's ID is turned into a tab index; if ChangeSelect rejects that index,
			// no event is raised.
			if(ChangeSelect(myIndex))
				OnSelectedIndexChanged(this,new SelectChangedArgs(myIndex,SelectAction.ByMouse));
		}

		// 通过菜单项的索引达到删除菜单项的目的
		private void RemoveMdiListAt(int index)
		{
			// Skips the two permanent items at the top of the menu.
			agentListMenu.MenuItems.RemoveAt(index+2);
		}
		// 通过菜单项ID删除菜单项
		private void RemoveMdiListAt(string formId)
		{
			// Removes only the first item with that ID.
			foreach(SymMenutItem item in agentListMenu.MenuItems)
			{
				if(item.ID == formId)
				{
					agentListMenu.MenuItems.Remove(item);
					break;
				}
			}
		}

		#region 事件处理
		private void btnClose_Click(object sender, EventArgs e)
		{
			BaseForm form=ActiveForm;
			if(null!=form)
			{
				form.Close();
				// Raised after Close with whatever m_selectedIndex is then: -1 or another tab
				// after a removal, or the same tab if the close was cancelled.
				OnSelectedIndexChanged(this,new SelectChangedArgs(m_selectedIndex,SelectAction.ByMouse));
			}
		}

		private void btnPrevious_Click(object sender, EventArgs e)
		{
			// At the first tab the index becomes -1 and ChangeSelect refuses it; with no
			// selection, btnNext selects tab 0.
			if(ChangeSelect(m_selectedIndex-1))
				OnSelectedIndexChanged(this,new SelectChangedArgs(m_selectedIndex,SelectAction.ByMouse));
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			if(ChangeSelect(m_selectedIndex+1))
				OnSelectedIndexChanged(this,new SelectChangedArgs(m_selectedIndex,SelectAction.ByMouse));
		}

		private void btnMdiList_Click(object sender, EventArgs e)
		{
			// Point(Size) gives the button's bottom-right corner, so the menu opens there.
			Point startPoint = new Point(btnAgentList.Size);
			agentListMenu.Show(btnAgentList,startPoint);
		}

		private void menuCloseAll_Click(object sender, EventArgs e)
		{
			try
			{
				if(m_formAgents.Count>0)
				{
					if(m_warnBeforeChildClose)
					{
						DialogResult ret = MessageBox.Show("你要关闭所有窗口吗？","关闭所有窗口",
							MessageBoxButtons.OKCancel , MessageBoxIcon.Question );

						// Anything but OK cancels, yet the finally block below still raises
						// SelectedIndexChanged with -1.
						if(ret != DialogResult.OK)
							return;
					}
					OnBeforeCloseAll();
					CloseAllForm();
					OnAfterCloseAll();
				}
			}
			finally
			{
				// Raised on every path, including cancellation and an empty collection, reporting
				// no selection.
				OnSelectedIndexChanged(this,new SelectChangedArgs(-1,SelectAction.ByMouse));			
			}
		}
		#endregion 事件处理
	}
}
