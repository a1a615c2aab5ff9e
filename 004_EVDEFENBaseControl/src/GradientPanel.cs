/*
 * Paints a panel background as a linear gradient from StartColor to EndColor at Angle. The
 * gradient is cached as a bitmap of the panel's size and installed as BackgroundImage. Repaint
 * rebuilds it whenever Gradient, StartColor, EndColor or the size changes. Setting Angle,
 * GradientTop, GradientTopHeight or TopStartColor only stores the value, which takes effect on the
 * next rebuild or paint. OnPaint can draw a second gradient band across the top, over that
 * background.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
    public class GradientPanel : Panel
    {
        private int m_sizeChangedCount = 0;
        private bool m_gradient = false;
        /// <summary>
        /// Gradient direction in degrees, passed to both the background brush and the top band
        /// brush.
        /// </summary>
        private float m_angle = 0;
        private Color m_endColor;
        private Color m_startColor;
        /// <summary>
        /// Height in pixels of the band painted across the top while m_gradientTop is set.
        /// </summary>
        private int m_gradientTopHeight = 20;
        private bool m_gradientTop = false;
        private Color m_topStartColor;
        /// <summary>
        /// Bitmap currently generated for the background; this panel owns it and disposes it when
        /// it is replaced or when Gradient is turned off.
        /// </summary>
        private Bitmap m_gradientImage;

        /// <summary>
        /// 背景是否与窗体背景渐变
        /// </summary>
        [Category("背景")]
        [Browsable(true)]
        [Description("获取或设置是否显示渐进背景")]
        [DefaultValue(false)]
        public bool Gradient
        {
            get
            {
                return m_gradient;
            }
            set
            {
                m_gradient = value;
                // Turning the gradient off releases the cached bitmap. BackgroundImage is cleared
                // first, but only if it still is that bitmap, so an image assigned elsewhere is
                // kept.
                if (!m_gradient && m_gradientImage != null)
                {
                    if (this.BackgroundImage == m_gradientImage)
                    {
                        this.BackgroundImage = null;
                    }
                    m_gradientImage.Dispose();
                    m_gradientImage = null;
                }
                // With Gradient true this builds the bitmap; with false Repaint returns early.
                Repaint();
            }
        }
        /// <summary>
        /// 窗体背景渐变结束色
        /// </summary>
        [Browsable(true)]
        [Description("获取或设置窗体渐进背景结束颜色")]
        [Category("背景")]
        [DefaultValue("Color.Empty")]
        public Color EndColor
        {
            get
            {
                return m_endColor;
            }
            set
            {
                m_endColor = value;
                Repaint();
            }
        }

        /// <summary>
        /// 背景渐变开始色
        /// </summary>
        [Category("背景")]
        [Browsable(true)]
        [DefaultValue("Color.Empty")]
        [Description("获取或设置窗体背景开始颜色")]
        public Color StartColor
        {
            get
            {
                return m_startColor;
            }
            set
            {
                m_startColor = value;
                Repaint();
            }
        }
        /// <summary>
        /// 窗体背景颜色渐进的变化角度,以x轴顺时针计算
        /// </summary>
        [Browsable(true)]
        [Category("背景")]
        [DefaultValue(0)]
        [Description("获取或设置窗体背景颜色渐进的变化角度,以x轴顺时针计算")]
        public float Angle
        {
            get
            {
                return m_angle;
            }
            set
            {
                m_angle = value;
            }
        }

        /// <summary>
        /// 顶部渐进的高度
        /// </summary>
        [Browsable(true)]
        [Category("顶部背景")]
        [DefaultValue(20)]
        [Description("获取或设置顶部渐进的高度")]
        public int GradientTopHeight
        {
            get
            {
                return m_gradientTopHeight;
            }
            set
            {
                m_gradientTopHeight = value;
            }
        }
        /// <summary>
        /// 顶部是否渐变
        /// </summary>
        [Browsable(true)]
        [Category("顶部背景")]
        [DefaultValue(false)]
        [Description("获取或设置列表中的顶部是否显示渐进背景")]
        public bool GradientTop
        {
            get
            {
                return m_gradientTop;
            }
            set
            {
                m_gradientTop = value;
            }
        }

        /// <summary>
        /// 顶部开始色
        /// </summary>
        [DefaultValue("Color.Empty")]
        [Description("获取或设置顶部背景开始颜色")]
        [Category("顶部背景")]
        [Browsable(true)]
        public Color TopStartColor
        {
            get
            {
                return m_topStartColor;
            }
            set
            {
                m_topStartColor = value;
            }
        }

        public GradientPanel()
        {
            this.SetStyle(ControlStyles.DoubleBuffer,true);
        }

        protected void Repaint()
        {
            // A Bitmap cannot have zero width or height, so a collapsed or unsized panel keeps its
            // current image.
            if (Width <= 0 || Height <= 0)
            {
                return;
            }

            if (!m_gradient)
            {
                return;
            }
            using (LinearGradientBrush brush =
                  new LinearGradientBrush(
                  ClientRectangle,
                  m_startColor,
                  m_endColor,
                  m_angle))
            {
                // A new bitmap is made on each call and assigned as BackgroundImage; the previous
                // gradient image is disposed once replaced.
                Bitmap myBit = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(myBit))
                {
                    // 背景
                    g.FillRectangle(brush, ClientRectangle);
                }
                // The new bitmap is installed before the old one is disposed, so BackgroundImage
                // never refers to a disposed image.
                Bitmap oldBit = m_gradientImage;
                m_gradientImage = myBit;
                this.BackgroundImage = myBit;
                if (oldBit != null)
                {
                    oldBit.Dispose();
                }

                // Invalidate followed by Update paints at once instead of waiting for the message
                // queue.
                this.Invalidate();
                this.Update();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Regenerating before base.OnSizeChanged means SizeChanged handlers already see a
            // background of the new size; for example, growing from 200x100 to 300x100 yields a
            // fresh 300x100 bitmap.
            Repaint();
            base.OnSizeChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paints the background first, so the top band is drawn over it.
            base.OnPaint(e);

            if (m_gradientTop)
            {
                // Example: with Width 300 and the default height 20, the band covers
                // (0,0)-(300,20) and blends TopStartColor into StartColor, so it meets the main
                // gradient's start color.
                Rectangle rc = new Rectangle(0, 0, this.Width, m_gradientTopHeight);
                using (LinearGradientBrush brush =
                     new LinearGradientBrush(
                     rc,
                     m_topStartColor,
                     m_startColor,
                     m_angle))
                {

                    // 顶部
                    e.Graphics.FillRectangle(brush, rc);
                }
            }
        }
    }
}
