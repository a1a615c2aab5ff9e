/*
 * Draws a drop shadow and a filled, bordered body onto another control by handling that control's
 * Paint and SizeChanged events. Static bitmaps loaded once from embedded resources supply the edge
 * textures (tiled) and the corners, shared by all instances. Assigning OwnerControl hooks the
 * events, takes the control's back color as the fill and stores this drawer in its Tag. After
 * that, each paint redraws the shadow and body while ShadowVisible is true, and each resize
 * invalidates the control so the shadow follows the new edges.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 定义对控件实现阴影渲染的方法。
	/// </summary>
	internal class ShadowDrawer:IDisposable
	{    
		#region 私有变量

		//控件组件
		// The same embedded images as CpPanel's (EVDEFEN.BaseControl.PanelPics.Images.*).
		static Image shadowDownRight = new Bitmap(typeof(ShadowDrawer), "PanelPics.Images.tshadowdownright.png");
		static Image shadowDownLeft = new Bitmap(typeof(ShadowDrawer), "PanelPics.Images.tshadowdownleft.png");
		static Image shadowDown = new Bitmap(typeof(ShadowDrawer), "PanelPics.Images.tshadowdown.png");
		static Image shadowRight = new Bitmap(typeof(ShadowDrawer), "PanelPics.Images.tshadowright.png");
		static Image shadowTopRight = new Bitmap(typeof(ShadowDrawer), "PanelPics.Images.tshadowtopright.png");

		#endregion

		#region 构造函数
		public ShadowDrawer()
		{
		}

		#endregion

		#region 属性方法

		public Color BackGroudColor
		{
			get{return _bgColor;}
			set{_bgColor = value;}
		}

		public Color BorderColor
		{
			get{return _borderColor;}
			set{_borderColor = value;}
		}

		public Control OwnerControl
		{
			get{return this.m_ownerControl;}
			set
			{
				// Assigning the same control again is skipped, so its handlers are not attached
				// twice.
				if(!value.Equals(this.m_ownerControl))
				{
					_bgColor = value.BackColor;
					this.m_ownerControl = value;
					m_ownerControl.Paint += new PaintEventHandler(m_ownerControl_Paint);
					m_ownerControl.SizeChanged += new EventHandler(m_ownerControl_SizeChanged);
					// Replaces whatever the control's Tag held before.
					value.Tag=this;
				}
			}
		}

		protected int Width
		{
			get
			{
				if(m_ownerControl != null)
				{
					return this.m_ownerControl.Width;
				}
				return 0;
			}
		}

		protected int Height
		{
			get
			{
				if(m_ownerControl != null)
				{
					return this.m_ownerControl.Height;
				}
				return 0;
			}
		}

		public bool ShadowVisible
		{
			get {return m_shadowVisible;}
			set {m_shadowVisible = value;}
		}

		protected void DrawShadow(PaintEventArgs e)
		{
			if(m_shadowVisible)
			{
				Graphics g = e.Graphics;

				TextureBrush downTextureBrush = new TextureBrush(shadowDown,System.Drawing.Drawing2D.WrapMode.Tile);
				TextureBrush rightTextureBrush = new TextureBrush(shadowRight,System.Drawing.Drawing2D.WrapMode.Tile);

				// Moves each texture's origin onto the strip it fills, so the tile pattern starts
				// at that edge instead of the control's top-left corner.
				downTextureBrush.TranslateTransform(0,Height-shadowSize);
				rightTextureBrush.TranslateTransform(Width-shadowSize,0);

				// For a 100x50 owner with size 5 and margin 2: the bottom strip is at (7,45),
				// 88x5, and the right strip is at (95,7), 5x38. The corner images cover (95,2),
				// (95,45) and (2,45).
				Rectangle downRectangle = new Rectangle(shadowSize+shadowMargin,Height-shadowSize,Width-(shadowSize*2+shadowMargin),shadowSize);
				Rectangle rightRectangle = new Rectangle(Width-shadowSize,shadowSize+shadowMargin,shadowSize,Height-(shadowSize*2+shadowMargin));

				g.FillRectangle(downTextureBrush,downRectangle);
				g.FillRectangle(rightTextureBrush,rightRectangle);

				g.DrawImage(shadowTopRight,new Rectangle(Width-shadowSize,shadowMargin,shadowSize,shadowSize));
				g.DrawImage(shadowDownRight,new Rectangle(Width-shadowSize,Height-shadowSize,shadowSize,shadowSize));
				g.DrawImage(shadowDownLeft,new Rectangle(shadowMargin,Height-shadowSize,shadowSize,shadowSize));

				// For a 100x50 owner the body is at (1,1), 93x43. Its 1-pixel border reaches x =
				// 94, just left of the shadow at 95.
				Rectangle mainArea = new Rectangle(1,1,Width-(shadowSize+2),Height-(shadowSize+2));
				SolidBrush mainBrush = new SolidBrush(_bgColor);
				g.FillRectangle(mainBrush,mainArea);  
				Pen pen = new Pen(this.BorderColor,1);
				g.DrawRectangle(pen,mainArea);
        
				// The brushes and pen are created on every paint and released here, before the
				// method returns.
				mainBrush.Dispose();
				pen.Dispose();       
				downTextureBrush.Dispose();       
				rightTextureBrush.Dispose();       

				downTextureBrush = null;
				rightTextureBrush = null;
			}
		}

		#endregion

		private void m_ownerControl_Paint(object sender, PaintEventArgs e)
		{
			DrawShadow(e);
		}

		private void m_ownerControl_SizeChanged(object sender, EventArgs e)
		{
			Control ctrl = (Control)sender;
			// The shadow's position depends on the size, so the whole control is repainted after a
			// resize.
			ctrl.Invalidate();
		}

		public void Dispose()
		{
 
		}
    
		protected Color _bgColor;
		protected Color _borderColor;    

		protected bool m_shadowVisible = true;
		/// <summary>
		/// shadowSize is the shadow thickness in pixels, and shadowMargin is how far the shadow's
		/// top and left ends are inset.
		/// </summary>
		protected int shadowSize = 5;
		protected int shadowMargin = 2;

		protected Control m_ownerControl = null;
	}
}
