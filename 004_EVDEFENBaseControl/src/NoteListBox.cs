/*
 * Owner-drawn list box that shows each note as an icon, a bold title and a word-wrapped body.
 * CreateItem turns each data row into a NoteItem tagged with the current Image setting.
 * OnMeasureItem and OnDrawItem split the body the same way: first at newlines, then at the last
 * space that fits one line. So the height reserved per item matches the lines drawn. Drawing also
 * switches an item's icon between UnCheck and Checked as selection changes, and that state is
 * stored in the item itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
    public class NoteListBox : NoteListBoxBase
    {
        /// <summary>
        /// Horizontal inset of the body text; the measuring width subtracts it on both sides, and
        /// body lines are drawn this far from the item's left edge.
        /// </summary>
        private const int m_msgBodyMargin = 30;
        private Font m_titleFont;
        private Color m_titleForeColor;
        private Color m_bodyTextColor;
        /// <summary>
        /// Built in InitializeComponent from the resource stream with 16x16 images; an item's
        /// NoteImageEnum value cast to int is used as the image index.
        /// </summary>
        private ImageList m_itemImgList;
        private IContainer components;
        /// <summary>
        /// Icon given to items created after it is set, via CreateItem; existing items keep their
        /// own value.
        /// </summary>
        private NoteImageEnum m_itemType = NoteImageEnum.UnCheck;  //数据项图标

        #region 公共属性

        /// <summary>
        /// 获取或设置子项标题字体
        /// </summary>
        [Category("字体")]
        [DescriptionAttribute("获取或设置子项标题字体")]
        [Browsable(true)]
        public Font TitleFont
        {
            get
            {
                return m_titleFont;
            }
            set
            {
                // Dispose releases whichever font is held here at that time; the constructor
                // creates the initial bold font.
                m_titleFont = value;
            }
        }

        /// <summary>
        /// 获取或设置子项标题字体颜色
        /// </summary>
        [DescriptionAttribute("获取或设置子项标题字体颜色")]
        [Browsable(true)]
        [Category("字体")]
        public Color TitleForeColor
        {
            get
            {
                return m_titleForeColor;
            }
            set
            {
                m_titleForeColor = value;
            }
        }

        /// <summary>
        /// 获取或设置子项字体颜色
        /// </summary>
        [Browsable(true)]
        [DescriptionAttribute("获取或设置子项字体颜色")]
        [Category("字体")]
        public Color BodyForeColor
        {
            get
            {
                return m_bodyTextColor;
            }
            set
            {
                m_bodyTextColor = value;
            }
        }

        /// <summary>
        /// 获取或设置数据项图标
        /// </summary>
        [Category("数据")]
        [DescriptionAttribute("获取或设置数据项图标")]
        [Browsable(true)]
        public NoteImageEnum Image
        {
            get
            {
                return m_itemType;
            }
            set
            {
                // Only affects items created afterwards; items already in the list are not
                // updated.
                m_itemType = value;
            }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// NoteListBox ,构造函数
        /// </summary>
        public NoteListBox()
        {
            // 该调用是 Windows.Forms 窗体设计器所必需的。
            InitializeComponent();

            //创建字体
            m_titleFont = new Font(this.Font, FontStyle.Bold);
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NoteListBox));
            //
            // m_itemImgList
            //

            this.m_itemImgList = new System.Windows.Forms.ImageList(this.components);
            this.m_itemImgList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_itemImgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_itemImgList.ImageStream")));
            this.m_itemImgList.TransparentColor = System.Drawing.Color.Transparent;

        }
        #endregion

        #region 资源释放

        /// <summary>
        /// 释放本用户控件所使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //释放组件资源
            if (disposing)
            {
                // components owns the image list, so disposing it also releases the icons.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            //释放非托管资源
            m_titleFont.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region 数据源项的变化
        /// <summary>
        /// 当增/删/改 DataTable 中数据项时，触发该函数。 
        /// 如果要自定义NoteItem的类型，只需要重载该函数，并创建相应的INoteItem。
        /// </summary>
        /// <param name="itemID">DataTable 项标识</param>
        /// <param name="itemTitle">DataTable 项标题</param>
        /// <param name="itemText">DataTable 项内容</param>
        protected override INoteItem CreateItem(string itemID, string itemTitle, string itemText)
        {
            // The returned item must be a NoteItem, because OnMeasureItem and OnDrawItem cast
            // every entry in Items to that type.
            return new NoteItem(m_itemType, itemID, itemTitle, itemText);
        }

        #endregion

        #region 事件

        #region OnMeasureItem(绘制项)
        /// <summary>
        /// 绘制项,在此重绘项的宽与高
        /// </summary>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // Height is computed as icon row plus body lines. For example, a 16-pixel icon and two
            // body lines in a 13-pixel font give 16+2+26+2 = 46.
            base.OnMeasureItem(e);
            //计算所需字体行数
            int rows, charsFitted, charsFilled;
            //取得当前项
            NoteItem item = (NoteItem)Items[e.Index];
            //定义衡量矩形，只需要宽，高随意
            Size measureRect = new Size(Width - m_msgBodyMargin * 2, Font.Height);
            //分割显示字符串
            StringBuilder sb = new StringBuilder(item.Body);
            // start stays 0 throughout: each pass consumes text from the front of sb by removing
            // it.
            string display;
            int start = 0, end = 0, totalRows = 0;
            int removeCount;
            while (sb.Length > 0)
            {
                // A newline after index 0 ends the segment and is consumed with it. Otherwise the
                // whole remainder is measured as one segment.
                end = sb.ToString().IndexOf('\n');
                if (end > 0)
                {
                    display = sb.ToString(start, end - start);
                    removeCount = end + 1;
                }
                else
                {
                    end = sb.Length;
                    removeCount = end;
                    display = sb.ToString();
                }


                // The measuring box is one font line high, so charsFitted is how much of the
                // segment fits on one line. The last out value is the count of lines filled, not
                // characters.
                e.Graphics.MeasureString(display, Font, measureRect, StringFormat.GenericDefault, out charsFitted, out charsFilled);

                // Wrapping only happens when part, but not all, of the segment fits.
                if (charsFitted > 0 && charsFitted < end)
                {
                    // Searches backwards from the last fitted character. For "ab cdef" with 5
                    // chars fitted, the space at index 2 is found, so 3 characters ("ab ") are
                    // consumed.
                    int lastSpace = display.LastIndexOf(' ', charsFitted - 1, charsFitted);
                    if (lastSpace != -1)
                    {
                        //让Index跟随着lastSpace的增长而跳动
                        removeCount = lastSpace + 1;
                    }
                    else
                    {
                        // No space in the fitted part, so the segment is broken mid-word at the
                        // fitted length.
                        removeCount = charsFitted;
                    }
                }

                // Adds the lines filled by this pass; the loop repeats until the whole body is
                // consumed.
                totalRows += charsFilled;
                sb = sb.Remove(start, removeCount);
            }

            sb = null;
            display = null;

            rows = totalRows * Font.Height;
            //定义“项”的高度和宽度
            e.ItemHeight = m_itemImgList.ImageSize.Height + 2 + rows + 2;
            // Item width is the measuring width, i.e. the control width minus twice the body
            // margin.
            e.ItemWidth = measureRect.Width;
        }
        #endregion

        #region OnDrawItem(绘制项)
        /// <summary>
        /// 根据当前状态，重绘擦背景
        /// 并且循环每个对象并画出来
        /// </summary>
        /// <param name="e">要绘制项的图形上下文和要绘制的项的编号。</param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            //获取item的边界信息
            Rectangle rect = e.Bounds;
            Color titleColor = m_titleForeColor;
            Color textColor = m_bodyTextColor;
            // A negative index means there is no item to draw, such as in an empty list.
            if (e.Index < 0)
                return;
            NoteItem item = (NoteItem)Items[e.Index];
            // Items with no icon get neither the highlight fill nor an icon toggle, and keep the
            // normal colors.
            if (item.Image != NoteImageEnum.None)
            {
                // This matches whenever the state includes Selected, even when combined with
                // other flags such as Focus.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    using (Brush b = new SolidBrush(SystemColors.Highlight))
                    {
                        e.Graphics.FillRectangle(b, e.Bounds);
                    }
                    titleColor = SystemColors.HighlightText;

                    textColor = SystemColors.HighlightText;

                    // Selection marks the note as checked. This change is written into the item,
                    // so it persists after the item is redrawn.
                    if (item.Image == NoteImageEnum.UnCheck)
                        item.Image = NoteImageEnum.Checked;

                }
                else
                {
                    // Losing selection returns a checked item to unchecked, so at most the
                    // selected items show Checked.
                    if (item.Image == NoteImageEnum.Checked)
                        item.Image = NoteImageEnum.UnCheck;
                }

                //画图标
                m_itemImgList.Draw(e.Graphics, rect.Left + 1, rect.Top + 2, (int)item.Image);
            }

            //画标题

            using (SolidBrush brush = new SolidBrush(titleColor))
            {
                // Places the title right of the icon with its bottom near the icon's bottom edge:
                // top + icon height - title font height + 2.
                e.Graphics.DrawString(item.Title,
                    m_titleFont, brush,
                    rect.Left + m_itemImgList.ImageSize.Width + 5,
                    rect.Top + m_itemImgList.ImageSize.Height - m_titleFont.Height + 2);

                //灌充主体
                //计算所需字体行数
                int rows, charsFitted, charsFilled;
                //定义“项”的高度和宽度
                Size measureRect = new Size(Width - m_msgBodyMargin * 2, Font.Height);
                //分割显示字符串
                StringBuilder sb = new StringBuilder(item.Body);
                string display;
                int start = 0, end = 0, totalRows = 0;
                int removeCount;
                // Body starts below the icon row, matching the icon height + 2 offset used in
                // OnMeasureItem.
                rect.Offset(0, m_itemImgList.ImageSize.Height + 2);
                while (sb.Length > 0)
                {
                    end = sb.ToString().IndexOf('\n');
                    if (end > 0)
                    {
                        display = sb.ToString(start, end - start);
                        removeCount = end + 1;
                    }
                    else
                    {
                        end = sb.Length;
                        removeCount = end;
                        display = sb.ToString().Substring(0, sb.Length);
                    }

                    // Same split as OnMeasureItem, so the number of lines drawn matches the height
                    // that was reserved.
                    e.Graphics.MeasureString(display, Font, measureRect, StringFormat.GenericDefault, out charsFitted, out rows);

                    if (charsFitted > 0 && charsFitted < end)
                    {
                        int lastSpace = display.LastIndexOf(' ', charsFitted - 1, charsFitted);
                        if (lastSpace != -1)
                        {
                            //让Index跟随着lastSpace的增长而跳动
                            removeCount = lastSpace + 1;
                        }
                        else
                        {
                            removeCount = charsFitted;
                        }
                        // Trims the drawn text to exactly the characters about to be removed, so
                        // the wrapped remainder starts the next line.
                        display = sb.ToString(start, removeCount - start);
                    }
                    brush.Color = textColor;
                    e.Graphics.DrawString(display, Font, brush, rect.Left + m_msgBodyMargin, rect.Top);
                    // Each pass draws one line and moves down one font height.
                    rect.Offset(0, Font.Height);

                    sb = sb.Remove(start, removeCount);
                }

                sb = null;
                display = null;
            }
        }
        #endregion

        #endregion
    }
}
