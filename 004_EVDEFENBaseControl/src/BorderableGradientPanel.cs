/*
 * A GradientPanel that can draw a one-pixel line along any of its four edges, with each edge
 * switched on by its own flag and all edges drawn in the one BorderColor. The setters only store
 * the flags and the color. OnPaint reads them on every repaint, so a change shows up at the next
 * repaint.
 */
namespace EVDEFEN.BaseControl
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// 可定制边框的渐进Panel
	/// </summary>
	public class BorderableGradientPanel : GradientPanel
	{
		private bool m_topBorderVisible = false;
		private bool m_leftBorderVisible = false;
		private bool m_bottomBorderVisible = false;
		private bool m_rightBorderVisible = false;

		[DescriptionAttribute( "获取或设置是否显示顶端边框" )]
		[DefaultValue( false )]
		[Browsable( true )]
		[CategoryAttribute( "边框" )]
		public bool TopBorderVisible
		{
			get
			{
				return m_topBorderVisible;
			}

			set
			{
				m_topBorderVisible = value;
			}
		}

		[DescriptionAttribute( "获取或设置是否显示左边边框" )]
		[DefaultValue( false )]
		[Browsable( true )]
		[CategoryAttribute( "边框" )]
		public bool LeftBorderVisible
		{
			get
			{
				return m_leftBorderVisible;
			}

			set
			{
				m_leftBorderVisible = value;
			}
		}

		[DescriptionAttribute( "获取或设置是否显示底端边框" )]
		[DefaultValue( false )]
		[Browsable( true )]
		[CategoryAttribute( "边框" )]
		public bool BottomBorderVisible
		{
			get
			{
				return m_bottomBorderVisible;
			}

			set
			{
				m_bottomBorderVisible = value;
			}
		}

		[DescriptionAttribute( "获取或设置是否显示右边边框" )]
		[DefaultValue( false )]
		[Browsable( true )]
		[CategoryAttribute( "边框" )]
		public bool RightBorderVisible
		{
			get
			{
				return m_rightBorderVisible;
			}

			set
			{
				m_rightBorderVisible = value;
			}
		}

		private Color m_borderColor;

		[DescriptionAttribute( "获取或设置边框颜色" )]
		[DefaultValue( "Color.Empty" )]
		[Browsable( true )]
		[CategoryAttribute( "边框" )]
		public Color BorderColor
		{
			get
			{
				return m_borderColor;
			}

			set
			{
				m_borderColor = value;
			}
		}


		/// <summary>
		/// DoubleBuffer is set together with UserPaint and AllPaintingInWmPaint, so all of the
		/// painting, the border lines included, goes through OnPaint into an off-screen buffer.
		/// </summary>
		public BorderableGradientPanel()
		{
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
		}

		/// <summary>
		/// The top and bottom lines end at Width - 1, and the bottom line sits at Height - 1, which
		/// is the last pixel column and row inside the control. For a 100 x 40 panel, the bottom
		/// line runs from (0, 39) to (99, 39). The left and right lines run down to Height, one
		/// pixel past the last row.
		/// </summary>
		protected override void OnPaint( PaintEventArgs e )
		{
			Graphics g = e.Graphics;

			using ( Pen pen = new Pen( m_borderColor, 1.0f ) )
			{
				if ( m_topBorderVisible )
				{
					g.DrawLine( pen, 0, 0, Width - 1, 0 );
				}

				if ( m_leftBorderVisible )
				{
					g.DrawLine( pen, 0, 0, 0, Height );
				}

				if ( m_bottomBorderVisible )
				{
					g.DrawLine( pen, 0, Height - 1, Width - 1, Height - 1 );
				}

				if ( m_rightBorderVisible )
				{
					g.DrawLine( pen, Width - 1, 0, Width - 1, Height );
				}
			}
		}
	}
}
