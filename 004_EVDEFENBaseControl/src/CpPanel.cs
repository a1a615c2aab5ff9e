/*
 * A GradientPanel that, while ShadowVisible is set, paints a drop shadow along its right and
 * bottom edges from five images embedded in the assembly, plus a one-pixel border inside the
 * shadow. The images are static and shared by every instance: the first constructor that finds an
 * image null loads it, and later instances reuse it. OnPaint lets the base class paint first, then
 * draws the shadow and border over that, sizing them from ShowdowSize and ShadowMargin.
 */
namespace EVDEFEN.BaseControl
{
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Reflection;

	/// <summary>
	/// Panel control with shadow and border.
	/// Control displaying uncoloured panels with a blurry shadow and loosely coloured borders
	/// </summary>
	public class CpPanel : GradientPanel
	{
		/// <summary>
		/// These are static, so one copy of each shadow image serves all panels in the process.
		/// </summary>
		private static Image
			shadowDownRight = null,
			// right bottom
			shadowDownLeft = null,
			// left bottom
			shadowDown = null,
			// bottom
			shadowRight = null,
			shadowTopRight = null;
		// top right

		[DefaultValue(5)]
		[Category("边框"), Browsable(true), Description("获取或设置阴影的宽或高")]
		public int ShowdowSize
		{
			get
			{
				return shadowSize;
			}
			set
			{
				shadowSize = value;
			}
		}

		private int shadowSize = 5;

		[Category("边框"), Browsable(true), Description("获取或设置阴影与左边或顶部的留百"), DefaultValue(2)]
		public int ShadowMargin
		{
			get
			{
				return shadowMargin;
			}
			set
			{
				shadowMargin = value;
			}
		}

		private int shadowMargin = 2;

		/// <summary>
		/// 获取或设置是否显示阴影效果
		/// </summary>
		[Category("边框"), Browsable(true), Description("获取或设置是否显示凸起的3D边框"), DefaultValue(false)]
		public bool ShadowVisible
		{
			get
			{
				return m_shadowVisible;
			}
			set
			{
				m_shadowVisible = value;
				// Only turning the shadow on calls Repaint; turning it off just stores the flag.
				if (value) Repaint();
			}
		}

		private bool m_shadowVisible = false;

		private Color m_borderColor;

		[Category("边框"), Browsable(true), Description("获取或设置边框颜色"), DefaultValue("Color.Empty")]
		public new Color BorderColor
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

		public CpPanel()
		{
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );

			Assembly thisExe = typeof( CpPanel ).Assembly;

			//shadow
			if ( shadowDownRight == null )
			{
				shadowDownRight = Image.FromStream( thisExe.GetManifestResourceStream( "EVDEFEN.BaseControl.PanelPics.Images.tshadowdownright.png" ) );
			}

			//shadow
			if ( shadowDownLeft == null )
			{
				shadowDownLeft = Image.FromStream( thisExe.GetManifestResourceStream( "EVDEFEN.BaseControl.PanelPics.Images.tshadowdownleft.png" ) );
			}

			//shadow
			if ( shadowDown == null )
			{
				shadowDown = Image.FromStream( thisExe.GetManifestResourceStream( "EVDEFEN.BaseControl.PanelPics.Images.tshadowdown.png" ) );
			}

			//shadow
			if ( shadowRight == null )
			{
				shadowRight = Image.FromStream( thisExe.GetManifestResourceStream( "EVDEFEN.BaseControl.PanelPics.Images.tshadowright.png" ) );
			}

			//shadow
			if ( shadowTopRight == null )
			{
				shadowTopRight = Image.FromStream( thisExe.GetManifestResourceStream( "EVDEFEN.BaseControl.PanelPics.Images.tshadowtopright.png" ) );
			}
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );

			int h = Height;
			// panel height

			Graphics g = e.Graphics;

			// shadow
			if ( m_shadowVisible )
			{
				// shadow right
				TextureBrush tbShadRight = new TextureBrush( shadowRight, WrapMode.Tile );
				// shadow bottom
				TextureBrush tbShadDown = new TextureBrush( shadowDown, WrapMode.Tile );

				// The brushes are shifted so their tiles line up with the strips they fill,
				// starting at the strip's own top or left edge rather than at the control's
				// origin.
				tbShadDown.TranslateTransform( 0, h - shadowSize );
				tbShadRight.TranslateTransform( Width - shadowSize, 0 );

				// rect for bottom shadow
				Rectangle rectDown = new Rectangle( shadowSize + shadowMargin, h - shadowSize,
													Width - ( shadowSize * 2 + shadowMargin ), shadowSize );

				// rect for right shadow
				Rectangle rectRight = new Rectangle( Width - shadowSize, shadowSize + shadowMargin,
													 shadowSize, h - ( shadowSize * 2 + shadowMargin ) );


				// draw bottom and right shadows
				g.FillRectangle( tbShadDown, rectDown );
				// With Width 100, ShowdowSize 5 and ShadowMargin 2, the bottom strip spans x 7 to
				// 95 and meets the bottom-right corner image at x 95, while the bottom-left corner
				// fills x 2 to 7. The right strip likewise starts at y 7, just below the top-right
				// corner at y 2 to 7.
				g.FillRectangle( tbShadRight, rectRight );

				// draw 3 corners
				g.DrawImage( shadowTopRight, new Rectangle( Width - shadowSize, shadowMargin, shadowSize, shadowSize ) );

				// corner right bottom
				g.DrawImage( shadowDownRight, new Rectangle( Width - shadowSize, h - shadowSize, shadowSize, shadowSize ) );

				// corner left bottom
				g.DrawImage( shadowDownLeft, new Rectangle( shadowMargin, h - shadowSize, shadowSize, shadowSize ) );


				// rect for the border
				Rectangle rectHash = new Rectangle( 1, 1, Width - ( shadowSize + 2 ), h - ( shadowSize + 2 ) );
				// The border stops short of the shadow. For Width 100 and ShowdowSize 5 the
				// rectangle's width is 93, and since DrawRectangle covers width plus one pixel,
				// its right edge lands at x 94, just left of the shadow at 95. The border is drawn
				// only while the shadow is visible.
				Pen hash = new Pen( BorderColor, 1 );

				g.DrawRectangle( hash, rectHash );

				hash.Dispose();

				tbShadDown.Dispose();
				tbShadRight.Dispose();

				tbShadDown = null;
				tbShadRight = null;
			}
		}
	}
}
