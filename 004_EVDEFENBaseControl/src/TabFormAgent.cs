/*
 * Models one tab of an AppMdiManager strip and ties it to the BaseForm it stands for. The parent
 * supplies the height, colors, fonts and border color. The agent holds its own location and size
 * and resolves its caption. It paints itself in Draws, answers HitTest against its rectangle, and
 * through SetFormActive marks itself active and raises its form. Width is rewritten on each Draws
 * call, so results that depend on width, such as HitTest, reflect the last drawn caption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 每个选项卡对象
    /// </summary>
    public class TabFormAgent : IDisposable
    {
        #region Constants
        /// <summary>
        /// Added to the label-measured text width in MeasureString.
        /// </summary>
        private const int LEFT_MARGIN = 10;
        private const int PADDING_MARGIN = 10;
        #endregion

        #region Variables
        private Point m_location;
        private Size m_size;
        private Color m_backColor;        
        private bool m_isActive;
        /// <summary>
        /// Supplies the tab height, colors, font sizes and border color used by Init and Draws.
        /// </summary>
        private AppMdiManager m_parent;
        private BaseForm m_ownerForm;
        private string m_text = "";
        /// <summary>
        /// Stays false until Text is set to a value different from m_text; while it is false, Text
        /// falls back to the owner form's caption.
        /// </summary>
        private bool m_customText = false;
        private string m_id = "";
        #endregion

        #region Construct

        public TabFormAgent(BaseForm form, string formId, string tabText,
                            bool active, AppMdiManager parent)
        {
            m_ownerForm = null;

            m_isActive = active;
            m_ownerForm = form;
            this.m_id  = formId;

            // Runs while m_customText is still false and Height is still 0, so it measures the
            // owner form's own caption with zero height; Init then replaces the height.
            this.Size = MeasureString(this.Text); // 计算大小            
            this.m_parent = parent;
            // Passing an empty tabText leaves m_customText false, because it equals the initial
            // m_text, so the tab keeps showing the form's caption.
            this.Text = tabText;

            this.Init();
        }

        private void Init()
        {
            // Needs m_parent assigned first; reads the parent's TabHeight and TabColor.
            this.Height = this.m_parent.TabHeight;
            this.BackColor = this.m_parent.TabColor;
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// 位置
        /// </summary>
        public Point Location
        {
            get
            {
                return this.m_location;
            }
            set
            {
                this.m_location = value;
            }
        }

        /// <summary>
        /// 大小
        /// </summary>
        public Size Size
        {
            get
            {
                return this.m_size;
            }
            set
            {
                this.m_size = value;
            }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public int Height
        {
            get
            {
                return this.m_size.Height;
            }
            set
            {
                this.m_size.Height = value;
            }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public int Width
        {
            get
            {
                return this.m_size.Width;
            }
            set
            {
                this.m_size.Width = value;
            }
        }

        /// <summary>
        /// 选项卡显示文本
        /// </summary>
        [DefaultValue("")]
        [Category("外观")]
        [Description("获取或设置选项卡标题")]
        [Browsable(true)]
        public string Text
        {
            get
            {
                // Example: for a form captioned "Orders" and a tab created with "", Text returns
                // "Orders" and follows later changes to the caption.
                if (!this.m_customText)
                {
                    return this.m_ownerForm.Text;
                }                
                return m_text;
            }
            set
            {
                if (this.m_text != value)
                {
                    this.m_text = value;
                    this.m_customText = true;
                }
            }
        }

        /// <summary>
        /// 重载ToString方法返回文本和ID标识
        /// </summary>
        /// <returns>返回文本和ID标识</returns>
        public override string ToString()
        {
            // Yields the text followed by the ID in brackets, e.g. "Orders[f1]".
            return this.Text + "[" + this.m_id.ToString() + "]";
        }

        /// <summary>
        /// 背景色(不透明)
        /// </summary>
        public Color BackColor
        {
            get
            {
                return this.m_backColor;
            }
            set
            {
                this.m_backColor = value;
            }
        }

        /// <summary>
        /// 是否是当前活动对象
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.m_isActive;
            }
            set
            {
                this.m_isActive = value;
            }
        }

        /// <summary>
        /// 对象父容器
        /// </summary>
        public AppMdiManager Parent
        {
            get
            {
                return this.m_parent;
            }
            set
            {
                this.m_parent = value;
            }
        }

        /// <summary>
        /// 已选项卡父窗体
        /// </summary>
        public BaseForm OwnerForm
        {
            get
            {
                return this.m_ownerForm;
            }
        }

        [Browsable(true)]
        [Description("获取或设置选项卡ID")]
        [DefaultValue("")]
        [Category("标识")]
        public string ID
        {
            get
            {
                return this.m_id;
            }
            set
            {
                this.m_id = value;
            }
        }
        #endregion

        #region Private Method

        /// <summary>
        /// 测量文本大小
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private Size MeasureString(string text)
        {
            // Reads the Width of a temporary AutoSize label holding the text, then disposes the
            // label.
            Label lbl = new Label();
            lbl.Text = text;
            lbl.AutoSize = true;
            int w = lbl.Width;
            lbl.Dispose();
            // The height comes from the current Height, not from the text.
            return new Size(w + LEFT_MARGIN, this.Height);
        }
        #endregion

        #region Public Method

        /// <summary>
        /// 碰撞测试
        /// </summary>
        /// <param name="pt">屏幕对象当前单击坐标</param>
        /// <returns>如果被单击了则返回TRUE否则返回FALSE</returns>
        public bool HitTest(Point pt)
        {
            // Rectangle.Contains excludes the right and bottom edges, so a point at Location.X +
            // Width misses.
            Rectangle rc = new Rectangle(this.Location, this.Size);
            return rc.Contains(pt);
        }

        /// <summary>
        /// 设置对象为活动对象
        /// </summary>
        public void SetFormActive()
        {
            // Only this agent's flag is set; this method does not clear IsActive on other tabs.
            this.IsActive = true;
            // 显示窗体到前端
            this.m_ownerForm.NotifyActive();
            this.m_ownerForm.BringToFront();
            this.m_ownerForm.Visible = true;
        }

        public void Draws(Graphics g, bool useGradient)
        {
            string s = this.Text;
            // Captions over 20 characters are cut to the first 20 plus an ellipsis; a 25-character
            // caption is drawn as 21 characters.
            if (s.Length > 20)
            {
                s = s.Substring(0, 20) + "…";
            }
            // Width is recomputed on every draw from the truncated caption in the owner form's
            // font, plus 20 pixels, replacing the constructor's measurement;
            // TabFormCollection.Width sums these values.
            this.Width = g.MeasureString(s, this.m_ownerForm.Font).ToSize().Width + 20;
            Rectangle rc = new Rectangle(this.Location, this.Size);

            // Inactive tabs use the parent's font size, regular weight and a transparent fill; the
            // active tab switches to SelectedTitleSize, bold and BackColor.
            float textSize = this.m_parent.Font.Size;
            FontStyle fs = FontStyle.Regular;
            Color foreBackColor = Color.Transparent;

            if (this.IsActive)
            {
                textSize = this.m_parent.SelectedTitleSize;
                fs = FontStyle.Bold;
                foreBackColor = this.m_backColor;
            }
            if (useGradient)
            {
                // For the active tab, the vertical 90-degree gradient runs from BackColor at alpha
                // 10 to full BackColor; an inactive tab blends transparent to transparent.
                Color rightBackColor = this.IsActive ? Color.FromArgb(10, this.m_backColor) : foreBackColor;
                Rectangle rcG = new Rectangle(rc.X, rc.Y, rc.Width, rc.Height);
                using (LinearGradientBrush brush = new LinearGradientBrush(rcG, rightBackColor, foreBackColor, 90.0F, true))
                {
                    g.FillRectangle(brush, rcG);
                }
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(foreBackColor))
                {
                    g.FillRectangle(brush, rc);
                }
            }
            using (Pen pen = new Pen(this.m_parent.TabBorderColor))
            {
                // The left border is skipped when the tab starts within 2 pixels of the left edge;
                // both lines run from rc.Top down to the y value rc.Height.
                if (rc.Left > 2)
                    g.DrawLine(pen, rc.Left, rc.Top, rc.Left, rc.Height);
                g.DrawLine(pen, rc.Right, rc.Top, rc.Right, rc.Height);
            }
            using (StringFormat format = new StringFormat())
            {
                format.FormatFlags = StringFormatFlags.NoWrap;
                // The title font takes the system menu font's family with the chosen size and
                // style, and is disposed after drawing.
                Font titleFont = new Font(SystemInformation.MenuFont.Name, textSize, fs);
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                // Text still too wide for rc after the 20-character cut is trimmed with an
                // ellipsis on one line, centered both ways.
                format.Trimming = StringTrimming.EllipsisCharacter;
                g.DrawString(s, titleFont, SystemBrushes.WindowText, rc, format);
                titleFont.Dispose();
            }
        }
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// 释放所占用的资源
        /// </summary>
        public void Dispose()
        {
            // Only drops the references; neither the parent nor the owner form is disposed here.
            this.m_parent = null;
            this.m_ownerForm = null;
        }
        #endregion
    }
}
