/*
 * Owner-drawn list box whose rows are ListControlItem objects, each painted as a 16 by 16 icon
 * from an image list followed by the item's Title in a bold copy of the control font.
 * OnMeasureItem makes every row 5 pixels taller than the base height, OnDrawItem paints the
 * highlight, icon and text, and Dispose releases the bold font the constructor creates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace GarmeNix.IDE.Controls
{
	/// <summary>
	/// Summary description for ControlListBox.
	/// </summary>
	public class ControlListBox : EVDEFEN.BaseControl.NoteListBoxBase
	{
		#region ----- 类属性 -----
        ///<summary>子项标题字体</summary>
        [CategoryAttribute("字体"), BrowsableAttribute(true), DescriptionAttribute("子项标题字体")]
        public Font TitleFont
		{
			get
			{
				return m_titleFont;
			}
			set
			{
				m_titleFont = value;
			}
		}

		[CategoryAttribute("字体"), BrowsableAttribute(true), DescriptionAttribute("子项标题字体颜色")]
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
        #endregion ----- 类属性 -----

		#region ----- 成员变量 -----
        ///<summary>子项标题字体</summary>
		protected Font	m_titleFont;
		///<summary>子项标题字体颜色</summary>
		protected Color m_titleForeColor;
		///<summary>子项图标集</summary>
		protected ImageList m_itemImgList;
		private System.ComponentModel.IContainer components = null;
        #endregion ----- 成员变量 -----
        ///<summary>构造函数</summary>
        public ControlListBox()
            : base()
        {
            InitializeComponent();
            // Built after InitializeComponent from the Font current at construction, so later
            // changes to Font do not reach it; Dispose releases whatever font this field holds,
            // including one assigned through TitleFont.
            m_titleFont = new Font(Font, FontStyle.Bold);
        }
		#region ----- Component Designer generated code -----
		///<summary>初始化控件</summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlListBox));
            this.m_itemImgList = new System.Windows.Forms.ImageList(this.components);
            // 
            // m_itemImgList
            // 
            this.m_itemImgList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_itemImgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_itemImgList.ImageStream")));
            this.m_itemImgList.TransparentColor = System.Drawing.Color.Transparent;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
            // Runs on both the disposing and the finalizer path, after the image list container
            // has been released.
            m_titleFont.Dispose();
            base.Dispose( disposing );
		}
        #endregion ----- Component Designer generated code -----

		#region ----- 类方法 -----
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            // The extra 5 pixels make room for the icon, which is drawn 2 pixels below the row
            // top; for example, a base height of 13 becomes a row of 18.
            e.ItemHeight += 5;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
		{
            // An index of -1 arrives when there is no item to paint, and returning here keeps
            // Items from being indexed with it.
            if (e.Index < 0)
            {
                return;
            }
            Rectangle rcItem = e.Bounds;
            Color titleForeColor = m_titleForeColor;
            // Every entry in Items must be a ListControlItem or this cast throws; the item's
            // ListControlType, as an integer, picks the icon index in m_itemImgList.
            ListControlItem item = (ListControlItem)Items[e.Index];
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                using (Brush bkg = new SolidBrush(SystemColors.Highlight))
                {
                    e.Graphics.FillRectangle(bkg, e.Bounds);
                }
                // Selected rows switch the title to the system highlight text color so it stays
                // readable on the highlight fill.
                titleForeColor = SystemColors.HighlightText;
            }
            //绘制图标
            m_itemImgList.Draw(e.Graphics, rcItem.Left + 1, rcItem.Top + 2, (int)item.ListControlType);
            //绘制标题
            using (Brush txtBkg = new SolidBrush(titleForeColor))
            {
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Center;
                    // Titles stay on one line and are cut with an ellipsis instead of wrapping;
                    // LineAlignment centers them vertically in the row.
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.FormatFlags = StringFormatFlags.NoWrap;
                    // The text starts 5 pixels past the icon, so with 16-pixel icons it begins at
                    // Left + 21.
                    Rectangle rectText = new Rectangle(rcItem.Left + m_itemImgList.ImageSize.Width + 5, rcItem.Top, rcItem.Width, rcItem.Height);
                    e.Graphics.DrawString(item.Title, m_titleFont, txtBkg, rectText, sf);
                }
            }
        }
        #endregion ----- 类方法 -----
    }
}
