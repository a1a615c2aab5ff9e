/*
 * A TabControl that paints its own tab header area. It draws an optional gradient strip behind the
 * tabs and a two-pixel line under them. For each tab it draws separators, an image and a centered
 * caption, showing the selected tab in a vertical gradient with a bold font of SelectedTitleSize.
 * Both OnPaint and the constructor go through RepaintControls(Graphics), which reads the color and
 * flag fields each time it runs. Most appearance setters invalidate only in design mode, so at run
 * time a change shows at the next repaint. CurrentPageData keeps one object per tab position in an
 * ArrayList, addressed by SelectedIndex.
 */
using System.Drawing.Drawing2D;

namespace EVDEFEN.BaseControl
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Collections;

	/// <summary>
	/// TabControl的子类，提供了渐进颜色的背景绘制，标签标题的修改
	/// </summary>
	[ToolboxBitmapAttribute( typeof( GradientTabControl ), "Images.TabControl.ico" )]
	public class GradientTabControl : TabControl
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// 获取或设置要保存的选项卡数据
		/// </summary>
		private ArrayList m_pageData = null;
		private bool m_borderVisible = true;
		/// <summary>
		/// This is the point size for the selected tab's caption; other tabs use the control font's
		/// size.
		/// </summary>
		private int m_selectedTitleSize = 9;
		private bool m_gradientNavigatorColor;
		private Color m_navigatorEndColor = ColorConst.LightColor;
		private Color m_navigatorStartColor = ColorConst.DarkColor;
		private float m_navigatorAngle = 0f;


		private bool m_gradient = false;
		private Color m_endColor;
		private Color m_startColor;
		private float m_angle = 0f;
		private Color m_tabColor = ColorConst.LightColor;
		private Color m_tabBorderColor = ColorConst.DarkColor;


		[DescriptionAttribute( "获取或设置是否显示边框" )]
		[DefaultValue( true )]
		[CategoryAttribute( "边框" )]
		public bool BorderVisible
		{
			get
			{
				return m_borderVisible;
			}

			set
			{
				m_borderVisible = value;
			}
		}

		[DescriptionAttribute( "获取或设置选中标签字体的大小" )]
		[DefaultValue( 9 )]
		[CategoryAttribute( "字体" )]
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

		[DescriptionAttribute( "获取或设置当前选中的标签页保存的数据" )]
		[Browsable( false )]
		public object CurrentPageData
		{
			get
			{
				// Returns null when no tab is selected, when the list is first created here, or
				// when nothing has been stored up to the selected index.
				if ( SelectedIndex == -1 )
					return null;
				else if ( m_pageData == null )
				{
					m_pageData = new ArrayList();
					return null;
				}
				else if ( SelectedIndex < m_pageData.Count )
					return m_pageData[SelectedIndex];

				return null;
			}

			set
			{

				if ( SelectedIndex != -1 )
				{
					if ( m_pageData == null )
						m_pageData = new ArrayList();

					// When SelectedIndex is at or past Count, the list is padded with nulls so the
					// value is stored at SelectedIndex.
					if ( m_pageData.Count > SelectedIndex )
						m_pageData[SelectedIndex] = value;
					else
					{
						// Pads with nulls so the value lands at SelectedIndex: with Count 1 and
						// SelectedIndex 3, nulls go to positions 1 and 2 and the value to position
						// 3.
						while ( m_pageData.Count < SelectedIndex )
							m_pageData.Add( null );
						m_pageData.Add( value );
					}
				}
			}
		}

		[DefaultValue( false )]
		[DescriptionAttribute( "获取或设置导航条是否为渐进颜色" )]
		[CategoryAttribute( "背景" )]
		public bool GradientNavigatorColor
		{
			get
			{
				return m_gradientNavigatorColor;
			}

			set
			{
				if ( m_gradientNavigatorColor != value )
				{
					m_gradientNavigatorColor = value;
					if ( DesignMode == true )
						Invalidate( false );
				}
			}
		}

		[DescriptionAttribute( "获取或设置导航条渐进背景结束颜色" )]
		[DefaultValue( "Color.FromArgb(203, 221, 239)" )]
		[Browsable( true )]
		[CategoryAttribute( "背景" )]
		public Color NavigatorEndColor
		{
			get
			{
				return m_navigatorEndColor;
			}

			set
			{
				m_navigatorEndColor = value;
				if ( DesignMode == true )
					Invalidate( false );
			}
		}

		[DescriptionAttribute( "获取或设置导航条渐进背景开始颜色" )]
		[DefaultValue( "Color.FromArgb(177, 201, 249)" )]
		[Browsable( true )]
		[CategoryAttribute( "背景" )]
		public Color NavigatorStartColor
		{
			get
			{
				return m_navigatorStartColor;
			}

			set
			{
				// Setting the navigator start color also overwrites the tab border color, so
				// TabBorderColor has to be set after NavigatorStartColor to keep a separate value.
				this.m_tabBorderColor = value;
				m_navigatorStartColor = value;
				if ( DesignMode == true )
					Invalidate( false );
			}
		}

		[DescriptionAttribute( "获取或设置窗体背景颜色渐进的变化角度,以x轴顺时针计算" )]
		[DefaultValue( 0 )]
		[Browsable( true )]
		[CategoryAttribute( "背景" )]
		public float NavigatorAngle
		{
			get
			{
				return m_navigatorAngle;
			}

			set
			{
				m_navigatorAngle = value;
				if ( DesignMode == true )
					Invalidate( false );
			}
		}

		[DescriptionAttribute( "获取或设置是否显示渐进背景" )]
		[DefaultValue( false )]
		[Browsable( true )]
		[CategoryAttribute( "背景" )]
		public bool Gradient
		{
			get
			{
				return m_gradient;
			}

			set
			{
				m_gradient = value;
				if ( DesignMode == true )
					Invalidate( false );
			}
		}

		[DescriptionAttribute( "获取或设置窗体渐进背景开始颜色" )]
		[DefaultValue( "Color.Empty" )]
		[Browsable( true )]
		[CategoryAttribute( "背景" )]
		public Color StartColor
		{
			get
			{
				return m_startColor;
			}

			set
			{
				m_startColor = value;
				if ( DesignMode == true )
					Invalidate( false );
			}
		}

		[DescriptionAttribute( "获取或设置窗体渐进背景结束颜色" )]
		[DefaultValue( "Color.Empty" )]
		[Browsable( true )]
		[CategoryAttribute( "背景" )]
		public Color EndColor
		{
			get
			{
				return m_endColor;
			}

			set
			{
				m_endColor = value;
				if ( DesignMode == true )
					Invalidate( false );
			}
		}

		[DescriptionAttribute( "获取或设置窗体背景颜色渐进的变化角度,以x轴顺时针计算" )]
		[DefaultValue( 0 )]
		[Browsable( true )]
		[CategoryAttribute( "背景" )]
		public float Angle
		{
			get
			{
				return m_angle;
			}

			set
			{
				m_angle = value;
				if ( DesignMode == true )
					Invalidate( false );
			}
		}

		[DescriptionAttribute( "获取或设置导航条上选项卡的颜色" )]
		[DefaultValue( "Color.FromArgb(203, 221, 239)" )]
		[CategoryAttribute( "背景" )]
		public Color TabColor
		{
			get
			{
				return m_tabColor;
			}

			set
			{
				m_tabColor = value;
			}
		}

		[DescriptionAttribute( "获取或设置导航条上选项卡边框的颜色" )]
		[DefaultValue( "Color.FromArgb(177, 201, 249)" )]
		[CategoryAttribute( "背景" )]
		public Color TabBorderColor
		{
			get
			{
				return m_tabBorderColor;
			}

			set
			{
				m_tabBorderColor = value;
				if ( DesignMode == true )
					Invalidate( false );
			}
		}

		public GradientTabControl()
		{
			SetStyle( ControlStyles.UserPaint, true );

			InitializeComponent();

			RepaintControls();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			// Painting is done entirely by RepaintControls, using the event's Graphics.
			RepaintControls( e.Graphics );
		}

		/// <summary>
		/// 绘制组件背景
		/// </summary>
		private void RepaintControls()
		{
			using ( Graphics g = CreateGraphics() )
			{
				RepaintControls( g );
			}
		}

		private void RepaintControls( Graphics g )
		{
			// Returns with nothing drawn when there are no tabs or the control has zero size; this
			// guard also protects the TabPages[0] lookup below.
			if ( TabCount <= 0 || Width == 0 || Height == 0 )
				return;

			// The first page's Top marks where the header area ends. It is used as the navigator
			// strip's height and as the y of the border line.
			int tabHeight = TabPages[0].Top;

			Rectangle rect;

			////绘制导航头部
			if ( m_gradientNavigatorColor == true )
			{
				rect = new Rectangle( 0, 0, Width, tabHeight );
				using ( LinearGradientBrush brush = new LinearGradientBrush( rect, m_navigatorStartColor, m_navigatorEndColor, m_navigatorAngle ) )
				{
					g.FillRectangle( brush, 0, 0, Width, tabHeight );
				}
			}

			//底边框
			if ( m_borderVisible == true )
			{
				using ( Pen pen = new Pen( m_tabBorderColor, 2 ) )
				{
					g.DrawLine( pen, 0, tabHeight, Width, tabHeight );
				}
			}

			//绘制子标签
			for ( int i = 0; i < TabPages.Count; i++ )
			{
				float titleSize = this.Font.Size;
				FontStyle style = FontStyle.Regular;

				TabPage tabpage = TabPages[i];
				rect = GetTabRect( i );
				// Widens the selection highlight. The first tab moves 2 pixels left and gains 2 in
				// width, the other tabs move 1 right and lose 1, and every tab grows 3 pixels up
				// and 3 down. For GetTabRect(0) = (2, 2, 60, 20) this gives (0, -1, 62, 26).
				rect.X = rect.X + ( i == 0 ? -2 : 1 );
				rect.Width = rect.Width - ( i == 0 ? -2 : 1 );
				rect.Y -= 3;
				rect.Height += 6;

				if ( SelectedIndex == i )
				{
					titleSize = m_selectedTitleSize;
					style = FontStyle.Bold;

					// The gradient runs vertically, from a nearly transparent tab color (alpha 10)
					// at the top to the full tab color at the bottom.
					Color color = Color.FromArgb( 10, m_tabColor );
					using ( LinearGradientBrush brush = new LinearGradientBrush( rect, color, m_tabColor, 90, true ) )
					{
						g.FillRectangle( brush, rect );
					}
				}

				// Undoes the horizontal change and leaves a net 2-pixel shift down at the original
				// height, so (0, -1, 62, 26) becomes (2, 4, 60, 20). This is the rect used for
				// separators, image and caption.
				rect.X = rect.X - ( i == 0 ? -2 : 1 );
				rect.Width = rect.Width + ( i == 0 ? -2 : 1 );
				rect.Y += 5;
				rect.Height -= 6;

				using ( Pen pen = new Pen( m_tabBorderColor ) )
				{
					// The first tab gets no left separator; every tab gets a right one, each
					// running down to the header line.
					if ( i > 0 )
						g.DrawLine( pen, rect.Left, rect.Top, rect.Left, tabHeight );
					g.DrawLine( pen, rect.Right, rect.Top, rect.Right, tabHeight );
				}

				//绘制图像
				if ( tabpage.ImageIndex != -1 && ImageList != null )
				{
					// A failing image draw is ignored, and the caption rect then stays unshifted.
					try
					{
						ImageList.Draw( g, rect.X + 2, rect.Y + 1, tabpage.ImageIndex );
						rect.X += 2;
						rect.Width -= 2;
					}
					catch
					{

					}
				}

				using ( StringFormat format = new StringFormat() )
				{
					using ( Font font = new Font( this.Font.Name, titleSize, style ) )
					{
						format.Alignment = StringAlignment.Center;
						format.LineAlignment = StringAlignment.Center;
						format.Trimming = StringTrimming.EllipsisCharacter;

						using ( SolidBrush brush = new SolidBrush( tabpage.ForeColor ) )
						{
							g.DrawString( tabpage.Text, font, brush, rect, format );
						}
					}
				}

				// If the first page's Top was 0, the separators of later tabs run down to the
				// bottom of this caption rect instead; the strip and border line above have
				// already been drawn at 0.
				if ( tabHeight == 0 )
					tabHeight = rect.Bottom;
			}
		}

		public override Rectangle DisplayRectangle
		{
			get
			{
				// Pages span the full control width from x 0 and reach the bottom edge, starting
				// at the base Y. With Height 300 and a base Y of 25, the height is 275.
				Rectangle r = base.DisplayRectangle;
				r.X = 0;
				r.Width = Width;
				r.Height = Height - r.Y;
				return r;
			}
		}
	}
}
