/*
 * Computes the eight resize handles drawn around a designed control. SetRect shrinks the
 * designer's own bounds by RectSize on every side to get the control's rectangle. GetRects then
 * places a square at each corner and edge midpoint just outside that rectangle, and the result is
 * stored in m_sizeHandles.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
    public partial class DragDesigner
    {
        /// <summary>
        /// 按设计器的大小生成边框上的八个调整大小的方块
        /// </summary>
        private void SetRect()
        {
            m_sizeHandles = GetRects(new Rectangle(RectSize, RectSize, Width - RectSize * 2, Height - RectSize * 2));
        }

        /// <summary>
        /// 取得矩形四周边框上的八个方块: 左上, 上, 右上, 左, 右, 左下, 下, 右下
        /// </summary>
        /// <param name="r">被设计的控件所占的矩形</param>
        /// <returns>对应 SizeDirection 的八个方块</returns>
        private Rectangle[] GetRects(Rectangle r)
        {
            // The square side is one less than RectSize, so each handle fits inside the margin.
            // With RectSize 6 and a 100x60 designer, r=(6,6,88,48) and s=5. The top-left square
            // sits at (0,0), the middle squares at x=6+(88-5)/2=47, the right ones at x=94 and the
            // bottom ones at y=54.
            int s = RectSize - 1;
            int left = r.Left - RectSize;
            int top = r.Top - RectSize;
            // Centres the square along each edge.
            int midX = r.Left + (r.Width - s) / 2;
            int midY = r.Top + (r.Height - s) / 2;
            return new Rectangle[8]
            {
                new Rectangle(left, top, s, s),
                new Rectangle(midX, top, s, s),
                new Rectangle(r.Right, top, s, s),
                new Rectangle(left, midY, s, s),
                new Rectangle(r.Right, midY, s, s),
                new Rectangle(left, r.Bottom, s, s),
                new Rectangle(midX, r.Bottom, s, s),
                new Rectangle(r.Right, r.Bottom, s, s)
            };
        }
    }
}
