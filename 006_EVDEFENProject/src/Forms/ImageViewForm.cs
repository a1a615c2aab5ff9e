/*
 * A modal viewer that fetches the images whose IDs are listed for one data record. It shows them
 * either one at a time or stacked in a scrollable column, and can delete them. The caller sets
 * DataID and ImageIDList and then calls Show, which records an optional refresh target and opens
 * the dialog. The paint handler loads each ImageItem through GetImageItem the first time it needs
 * it, so m_imageItems is a cache whose positions follow m_imageIDList. Toolbar buttons, arrow keys
 * and the mouse wheel change m_currentImageIndex and m_showType, then invalidate the panel. On
 * close the images are disposed, the caller is told if anything was deleted, and the temp folder
 * is removed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using EVDEFEN.Data;
using EVDEFEN.BaseControl;
using TEnvironment;
namespace EVDEFEN.Project.Forms
{
	/// <summary>
	/// 图片浏览窗体。
	/// </summary>
	public class ImageViewForm : System.Windows.Forms.Form
	{
        #region 控件
        private System.Windows.Forms.ImageList imageList1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel ImagePanel;
        private System.Windows.Forms.ToolBar btnsView;
        private System.Windows.Forms.ToolBarButton btnPre;
        private System.Windows.Forms.ToolBarButton btnNext;
        private System.Windows.Forms.ToolBarButton btnList;
        private System.Windows.Forms.ToolBarButton separator1;
        private System.Windows.Forms.ToolBarButton btnDelete;
        private System.Windows.Forms.ToolBarButton separator2;
        private System.Windows.Forms.ToolBarButton btnClose;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labLeft;
        #endregion

        #region 私有变量
        /// <summary>
        /// Set only by Show, and only when its argument implements IFereshData. CloseForm calls it
        /// back only if at least one image was deleted.
        /// </summary>
        private EVDEFEN.BaseControl.IFereshData m_caller = null;
        private object m_dataID = null;
        /// <summary>
        /// Index into both m_imageIDList and m_imageItems; -1 means nothing is selected. The
        /// ImageIDList setter moves it to 0 when the list is non-empty.
        /// </summary>
        private int m_currentImageIndex = -1;
        private bool m_enableDelete = true;
        /// <summary>
        /// Set by DeleteIamge and read by CloseForm to decide whether the caller needs a refresh.
        /// </summary>
        private bool m_hasImageDeleted = false;
        private ShowType m_showType = ShowType.OneByOne;
        private System.Collections.ArrayList m_imageIDList = null;
        /// <summary>
        /// Cache of loaded ImageItem objects, filled by GetImageItem. DeleteIamge removes the same
        /// index from this list and from m_imageIDList, so positions in the two lists stay matched.
        /// </summary>
        private System.Collections.ArrayList m_imageItems = null;
        #endregion

        #region 构造函数
        public ImageViewForm()
        {
            // With this style the form paints its background during WM_PAINT instead of in a
            // separate erase step.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
            m_imageItems = new ArrayList();
            // The wheel is hooked on the form rather than on ImagePanel, so wheel input sent to
            // the form drives the panel's scrolling.
            this.MouseWheel += new MouseEventHandler(ImagePanel_MouseWheel);
        }
        #endregion

        #region 定义公共属性

        /// <summary>
        /// Keeps the toolbar's delete button enabled state in step with the flag. The getter only
        /// reports the flag and does not guard DeleteIamge.
        /// </summary>
        public bool EnableDelete
        {
            set
            {
                m_enableDelete = value;
                if (value == false)
                {
                    btnDelete.Enabled = false;
                }
                else
                {
                    btnDelete.Enabled = true;
                }
            }
            get
            {
                return m_enableDelete;
            }
        }
        public object DataID
        {
            get
            {
                return m_dataID;
            }
            set
            {
                m_dataID = value;
            }
        }
        /// <summary>
        /// Setting a list reads value.Count, so a null list throws. An empty list leaves the
        /// current index unchanged, and the cached m_imageItems is not cleared.
        /// </summary>
        public System.Collections.ArrayList ImageIDList
        {
            set
            {
                m_imageIDList = value;
                if (value.Count > 0)
                {
                    m_currentImageIndex = 0;

                }
            }
            get
            {
                return m_imageIDList;
            }
        }
        #endregion

        #region 窗体显示
        //显示一张个图片
        public void Show(object eCaller)
        {
            // An argument that is not IFereshData is ignored and m_caller keeps its old value.
            // ShowDialog blocks, so OnClosed and CloseForm have already run when Show returns.
            if (eCaller is EVDEFEN.BaseControl.IFereshData)
            {
                m_caller = eCaller as EVDEFEN.BaseControl.IFereshData;
            }
            this.ShowDialog();
        }

        #endregion


        #region Dispose
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// Designer layout. Each toolbar button's Tag string is the key that btnsView_ButtonClick
        /// switches on. The panel's Paint and MouseDown events and the form's SizeChanged and KeyUp
        /// events are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageViewForm));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ImagePanel = new System.Windows.Forms.Panel();
            this.btnsView = new System.Windows.Forms.ToolBar();
            this.btnPre = new System.Windows.Forms.ToolBarButton();
            this.btnNext = new System.Windows.Forms.ToolBarButton();
            this.btnList = new System.Windows.Forms.ToolBarButton();
            this.separator1 = new System.Windows.Forms.ToolBarButton();
            this.btnDelete = new System.Windows.Forms.ToolBarButton();
            this.separator2 = new System.Windows.Forms.ToolBarButton();
            this.btnClose = new System.Windows.Forms.ToolBarButton();
            this.labLeft = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ImagePanel
            // 
            this.ImagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.ImagePanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(242)), ((System.Byte)(249)), ((System.Byte)(255)));
            this.ImagePanel.Location = new System.Drawing.Point(0, 0);
            this.ImagePanel.Name = "ImagePanel";
            this.ImagePanel.Size = new System.Drawing.Size(744, 480);
            this.ImagePanel.TabIndex = 3;
            this.ImagePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ImagePanel_Paint);
            this.ImagePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ImagePanel_MouseDown);
            // 
            // btnsView
            // 
            this.btnsView.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.btnsView.AutoSize = false;
            this.btnsView.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                        this.btnPre,
                                                                                        this.btnNext,
                                                                                        this.btnList,
                                                                                        this.separator1,
                                                                                        this.btnDelete,
                                                                                        this.separator2,
                                                                                        this.btnClose});
            this.btnsView.Divider = false;
            this.btnsView.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnsView.DropDownArrows = true;
            this.btnsView.ImageList = this.imageList1;
            this.btnsView.Location = new System.Drawing.Point(304, 5);
            this.btnsView.Name = "btnsView";
            this.btnsView.ShowToolTips = true;
            this.btnsView.Size = new System.Drawing.Size(136, 35);
            this.btnsView.TabIndex = 4;
            this.btnsView.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.btnsView.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.btnsView_ButtonClick);
            // 
            // btnPre
            // 
            this.btnPre.ImageIndex = 0;
            this.btnPre.Tag = "PRE";
            this.btnPre.ToolTipText = "上一张";
            // 
            // btnNext
            // 
            this.btnNext.ImageIndex = 1;
            this.btnNext.Tag = "NEXT";
            this.btnNext.ToolTipText = "下一张";
            // 
            // btnList
            // 
            this.btnList.ImageIndex = 2;
            this.btnList.Tag = "LIST";
            this.btnList.ToolTipText = "全部";
            // 
            // separator1
            // 
            this.separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // btnDelete
            // 
            this.btnDelete.ImageIndex = 3;
            this.btnDelete.Tag = "DELETE";
            this.btnDelete.ToolTipText = "删除";
            // 
            // separator2
            // 
            this.separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // btnClose
            // 
            this.btnClose.ImageIndex = 4;
            this.btnClose.Tag = "CLOSE";
            this.btnClose.ToolTipText = "关闭";
            // 
            // labLeft
            // 
            this.labLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.labLeft.Location = new System.Drawing.Point(0, 5);
            this.labLeft.Name = "labLeft";
            this.labLeft.Size = new System.Drawing.Size(304, 35);
            this.labLeft.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnsView);
            this.panel1.Controls.Add(this.labLeft);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.DockPadding.Top = 5;
            this.panel1.Location = new System.Drawing.Point(0, 478);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(744, 40);
            this.panel1.TabIndex = 6;
            // 
            // ImageViewForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(242)), ((System.Byte)(249)), ((System.Byte)(255)));
            this.ClientSize = new System.Drawing.Size(744, 518);
            this.Controls.Add(this.ImagePanel);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ImageViewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "图片浏览";
            this.SizeChanged += new System.EventHandler(this.ImageViewForm_SizeChanged);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ImageViewForm_KeyUp);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region 查看图片项类
        /// <summary>
        /// One loaded picture plus a caption strip below it. MeasureItem sets Left and Top, and
        /// DrawItem and HitTest then use those values, so a position is only as current as the last
        /// paint that measured the item.
        /// </summary>
        public class ImageItem
        {
            public int Left = 0;
            public int Top = 0;
            public int ImageCaptionHeight = 20;
            public string ImageFileName = "";
            public System.Drawing.Image ImageOwner = null;
            public bool Selected = false;
            private ImageItem()
            {
            }
            public ImageItem(string strFileName)
            {
                this.ImageFileName = strFileName;
                // The stream is never closed because Image.FromStream needs its stream to stay
                // open for as long as the image lives.
                MemoryStream ms = new MemoryStream();
                System.Drawing.Image tempImage = System.Drawing.Image.FromFile(strFileName, true);
                // Image.FromFile keeps the file open until the image is disposed. Re-encoding to
                // JPEG in memory and disposing the first image releases the file, which lets
                // CloseForm delete the temp folder. A file that is not a readable image throws
                // here.
                tempImage.Save(ms, ImageFormat.Jpeg);
                tempImage.Dispose();
                this.ImageOwner = System.Drawing.Image.FromStream(ms);
                this.ImageCaptionHeight = 20;
            }
            public int Width
            {
                get
                {
                    return this.ImageOwner.Width;
                }
            }
            public int Height
            {
                get
                {
                    // The height includes the caption strip; for example, a 300-pixel image gives
                    // 320.
                    return this.ImageOwner.Height + this.ImageCaptionHeight;
                }
            }
            //只包含图像和标题
            public System.Drawing.Rectangle DisplayRectangle
            {
                get
                {
                    return new Rectangle(this.Left, this.Top, this.ImageOwner.Width, this.ImageOwner.Height + this.ImageCaptionHeight);
                }
            }
            //只包含图像
            public System.Drawing.Rectangle ImageRectangle
            {
                get
                {
                    // Covers the picture only, without the caption, and is used by DrawItem for
                    // both the image and the caption position.
                    return new Rectangle(new Point(this.Left, this.Top), this.ImageOwner.Size);
                }
            }
            public void HitTest(Point p)
            {
                // Selected is set in both branches, so a miss also clears an earlier selection.
                if (this.DisplayRectangle.Contains(p))
                {
                    this.Selected = true;
                }
                else
                {
                    this.Selected = false;
                }
            }
            /// <summary>
            /// Centres the item horizontally within listsBound and shifts it by the horizontal
            /// scroll. With a bound of 744, an image 400 wide, a scroll X of -50 and x 0, Left =
            /// 372 - 200 - 50 = 122. The y value is used as given, so callers must add the vertical
            /// scroll themselves.
            /// </summary>
            public void MeasureItem(int x, int y, Point autoScrollPosition, Rectangle listsBound)
            {
                int iX = x + autoScrollPosition.X;
                System.Drawing.Size tempSize = this.ImageOwner.Size;
                this.Left = (listsBound.Width / 2 - tempSize.Width / 2) + iX;
                this.Top = y;
            }
            public void DrawItem(System.Drawing.Graphics g, Font f)
            {
                Rectangle imageRect = this.ImageRectangle;
                g.DrawImage(this.ImageOwner, imageRect);
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                    string strFileName = System.IO.Path.GetFileName(ImageFileName);
                    using (SolidBrush brush = new SolidBrush(System.Drawing.SystemColors.WindowText))
                    {
                        // Measuring the name with one extra character gives the caption box some
                        // slack before it is trimmed with an ellipsis. The box is centred under
                        // the image and starts one pixel below it.
                        System.Drawing.Size sizeCaption = g.MeasureString(strFileName+"1", f).ToSize();
                        System.Drawing.Point pointCaption = new Point(imageRect.Width / 2 - sizeCaption.Width / 2 + imageRect.Left, imageRect.Bottom + 1);
                        g.DrawString(strFileName, f, brush, new Rectangle(pointCaption, sizeCaption), stringFormat);
                    }
                }
                if (this.Selected)
                {
                    using (System.Drawing.Pen pen = new Pen(System.Drawing.SystemColors.Highlight, 3))
                    {
                        // The 3-pixel highlight frame uses imageRect.Height, so it surrounds the
                        // picture but not the caption.
                        g.DrawRectangle(pen, this.Left, this.Top, this.Width-2, imageRect.Height-2);
                    }
                }
            }
        }
        #endregion

        #region 枚举
        /// <summary>
        /// OneByOne draws the current image centred in the panel; ListAll draws every image in a
        /// column from index 0 downward.
        /// </summary>
        private enum ShowType { OneByOne, ListAll };
        #endregion

        #region 属性
        /// <summary>
        /// Looks only at the cache, so it returns null for an index whose image has not been loaded
        /// yet, even if the ID list has that entry.
        /// </summary>
        private ImageItem CurrentImage
        {
            get
            {
                if (m_currentImageIndex < 0 || m_currentImageIndex >= m_imageItems.Count)
                {
                    return null;
                }
                return m_imageItems[m_currentImageIndex] as ImageItem;

            }
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// A cached index returns the stored item. Any larger index fetches the file for
        /// m_imageIDList[index] through DataGet.DownLoadFile, builds the item and appends it at the
        /// end of the cache.
        /// </summary>
        private ImageItem GetImageItem(int index)
        {
            ImageItem item = null;
            if (index < m_imageItems.Count)
            {
                item = m_imageItems[index] as ImageItem;
            }
            else
            {
                string strFileName = DataGet.DownLoadFile(m_dataID, m_imageIDList[index].ToString());
                item = new ImageItem(strFileName);
                m_imageItems.Add(item);
            }
            return item;
        }
        /// <summary>
        /// Clears Selected on every cached item except the current one, so the current item keeps
        /// whatever flag the caller just gave it. It then repaints.
        /// </summary>
        private void ResetSelection()
        {
            for (int i = 0; i < m_imageItems.Count; i++)
            {
                if (i != m_currentImageIndex)
                {
                    ImageItem item = m_imageItems[i] as ImageItem;
                    if (item != null)
                    {
                        item.Selected = false;
                    }
                }
            }
            this.ImagePanel.Invalidate();
        }

        //显示前一张图片
        private void ShowPreImage()
        {
            // The index is decremented first. At 0 it drops to -1, is clamped back to 0 and
            // returns without a repaint or a mode change. With an empty list and an index of -1,
            // it ends at 0, and the paint bounds check then draws nothing.
            m_currentImageIndex--;
            if (m_currentImageIndex < 0)
            {
                m_currentImageIndex = 0;
                return;
            }
            if (m_imageIDList == null || m_imageIDList.Count == 0)
            {
                return;
            }
            if (m_imageIDList.Count <= m_currentImageIndex)
            {
                return;
            }
            // Pressing previous while in list mode also returns to single-image view.
            m_showType = ShowType.OneByOne;
            this.ImagePanel.Invalidate();
        }
        //显示后一张图片
        private void ShowNextImage()
        {
            // At the last index the increment overshoots, is clamped back to Count - 1, and the
            // method returns without a repaint. With no list at all the index is still incremented
            // before returning.
            m_currentImageIndex++;
            if (m_currentImageIndex < 0)
            {
                return;
            }
            if (m_imageIDList == null || m_imageIDList.Count == 0)
            {
                return;
            }
            if (m_imageIDList.Count <= m_currentImageIndex)
            {
                m_currentImageIndex = m_imageIDList.Count - 1;
                return;
            }
            m_showType = ShowType.OneByOne;
            this.ImagePanel.Invalidate();
        }
        //显示全部图片
        private void ListAllImages()
        {
            // Selects the first image and switches to the column view. The scroll position is kept
            // as it is.
            m_currentImageIndex = 0;
            m_showType = ShowType.ListAll;
            this.ImagePanel.Invalidate();
        }
        //删除图片文件
        private void DeleteIamge()
        {
            // Only an image that is already cached can be deleted. The remote delete happens
            // first, so if it throws, no local state changes.
            ImageItem item = this.CurrentImage;
            if (item == null)
                return;

            Data.DataPost.Delete(m_dataID, m_imageIDList[m_currentImageIndex]);
            m_hasImageDeleted = true;

            item.ImageOwner.Dispose();
            // Removing the same index from both lists keeps them aligned. The clamp that follows
            // moves to the new last image; for example, deleting index 2 of 3 leaves index 1, and
            // deleting the only image leaves -1.
            m_imageIDList.RemoveAt(m_currentImageIndex);            
            m_imageItems.RemoveAt(m_currentImageIndex);
            if (m_currentImageIndex >= m_imageIDList.Count)
            {
                m_currentImageIndex = m_imageIDList.Count - 1;
            }
            this.ImagePanel.Invalidate();
        }

        private void CloseForm()
        {
            // Images are disposed before the temp folder is deleted.
            for (int i = 0; i < m_imageItems.Count; i++)
            {
                ImageItem item = m_imageItems[i] as ImageItem;
                if (item != null)
                {
                    item.ImageOwner.Dispose();
                }
            }
            m_imageItems.Clear();
            if (m_hasImageDeleted == true && m_caller != null)
            {
                // The refresh carries the record ID and true.
                m_caller.Feresh(this, new EVDEFEN.BaseControl.FereshArgs(m_dataID, true));
            }
            //删除临时文件
            TEnvironment.AppRegistry pRegistry = null;
            // Deletes the Temp folder under the user data path, including its contents. Any
            // exception, such as a missing folder, is swallowed so that closing continues.
            try
            {
                pRegistry = new TEnvironment.AppRegistryClass();
                string strDirectory = pRegistry.UserDataPath + "\\Temp";
                System.IO.Directory.Delete(strDirectory, true);
            }
            catch
            { }
            finally
            {
                if (pRegistry != null)
                {
                    pRegistry = null;
                }
            }
        }
        #endregion

        #region UI事件处理函数

        /// <summary>
        /// In list mode the code searches from the current index backward and then forward for the
        /// item under the cursor. Each loop stops at the first item lying wholly above the panel.
        /// HitTest clears Selected on every item it tests and misses. If nothing is hit, the method
        /// returns without a repaint. In single mode any click selects the current image.
        /// </summary>
        private void ImagePanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_showType == ShowType.ListAll)
            {
                bool bfind = false;//找到命中于控件的索引
                for (int i = m_currentImageIndex; i >= 0; i--)
                {
                    ImageItem item = this.m_imageItems[i] as ImageItem;
                    if (item.DisplayRectangle.Top <= 0)
                    {
                        //不显示当前项，也不显示当前项前面的项
                        if (item.DisplayRectangle.Bottom <= 0)
                        {
                            break;
                        }
                    }
                    //测试鼠标命中状态
                    item.HitTest(new Point(e.X, e.Y));
                    if (item.Selected)
                    {
                        bfind = true;
                        m_currentImageIndex = i;
                        break;
                    }
                }
                for (int i = m_currentImageIndex + 1; i < m_imageItems.Count; i++)
                {
                    ImageItem item = this.m_imageItems[i] as ImageItem;
                    if (item.DisplayRectangle.Top <= 0)
                    {
                        //不显示当前项，也不显示当前项前面的项
                        if (item.DisplayRectangle.Bottom <= 0)
                        {
                            break;
                        }
                    }
                    //测试鼠标命中状态
                    item.HitTest(new Point(e.X, e.Y));
                    if (item.Selected)
                    {
                        bfind = true;
                        m_currentImageIndex = i;
                        break;
                    }
                }
                if (bfind == false)
                    return;
            }
            else
            {
                ImageItem item = this.CurrentImage;
                if (item != null)
                {
                    item.Selected = true;
                }
            }
            // Clears the other items' selection and repaints.
            this.ResetSelection();
        }
        /// <summary>
        /// Wheel down sets the scroll to |Y| + the current item's height, because
        /// AutoScrollPosition reads back negative but is set with positive values. For example, a
        /// scroll reading -100 with a 320-high item sets 420. In single mode the index always
        /// steps; in list mode it steps only once the current item has moved fully out of view. It
        /// is clamped to the list bounds.
        /// </summary>
        private void ImagePanel_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_currentImageIndex < 0 || m_currentImageIndex >= m_imageIDList.Count)
            {
                return;
            }
            Point position = this.ImagePanel.AutoScrollPosition;
            // This call can fetch and cache the current image if it has not been loaded.
            ImageItem item = GetImageItem(m_currentImageIndex);
            if (e.Delta < 0)
            {
                //向下
                position.Y = System.Math.Abs(position.Y) + item.Height;
                if (m_showType == ShowType.OneByOne || item.DisplayRectangle.Bottom < 0)
                {
                    m_currentImageIndex = m_currentImageIndex + 1;
                    if (m_currentImageIndex >= m_imageIDList.Count)
                    {
                        m_currentImageIndex = m_currentImageIndex - 1;
                    }
                }
            }
            else
            {
                //向上
                position.Y = -(position.Y) - item.Height;
                if (m_showType == ShowType.OneByOne || item.DisplayRectangle.Top > this.ImagePanel.Height)
                {
                    m_currentImageIndex = m_currentImageIndex - 1;
                    if (m_currentImageIndex < 0)
                    {
                        m_currentImageIndex = m_currentImageIndex + 1;
                    }
                }
            }
            this.ImagePanel.AutoScrollPosition = position;
            this.ImagePanel.Invalidate();
        }
        private void ImagePanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            ImageItem item = null;
            if (m_showType == ShowType.OneByOne)
            {
                //画单张图片
                if (m_currentImageIndex > -1 && m_currentImageIndex < m_imageIDList.Count)
                {
                    // The image is vertically centred in the visible area. With a panel 480 high,
                    // a scroll of 0 and an image 300 high, the centre is 240 and the top is 90.
                    int top = this.ImagePanel.AutoScrollPosition.Y;
                    top = top + this.ImagePanel.Height / 2;
                    item = GetImageItem(m_currentImageIndex);
                    item.MeasureItem(0, top - item.ImageOwner.Size.Height / 2, this.ImagePanel.AutoScrollPosition, this.ImagePanel.ClientRectangle);
                    item.DrawItem(e.Graphics, this.ImagePanel.Font);
                    // Sizing the scroll area to the item brings up scrollbars when an image is
                    // larger than the panel.
                    this.ImagePanel.AutoScrollMinSize = new System.Drawing.Size(item.Width, item.Height);
                }
            }
            else
            {
                //画全部图片
                int measureWidth = 0;
                int measureHeight = 0;
                // The column starts at the scroll offset. Only items that overlap the panel are
                // drawn. The loop stops after the first item that extends past the bottom, so only
                // items up to that point are fetched. Example: with items 320 high, a panel 480
                // high and a scroll of 0, items 0 and 1 are drawn and the measured height is 640.
                int top = this.ImagePanel.AutoScrollPosition.Y;
                for (int i = 0; i < m_imageIDList.Count; i++)
                {
                    item = GetImageItem(i);
                    if (top + item.Height > 0 && top < this.ImagePanel.Height)
                    {
                        item.MeasureItem(0, top, this.ImagePanel.AutoScrollPosition, this.ImagePanel.ClientRectangle);
                        item.DrawItem(e.Graphics, this.ImagePanel.Font);
                    }
                    measureHeight = measureHeight + item.Height;
                    top = top + item.Height;
                    if (measureWidth < item.Width)
                    {
                        measureWidth = item.Width;
                    }
                    if (top > this.ImagePanel.Height)
                    {
                        break;
                    }
                }
                // The height is the larger of the old and the measured value, so in list mode the
                // scroll area only grows. That growth lets the user scroll further, which loads
                // more items on the next paint.
                top = this.ImagePanel.AutoScrollMinSize.Height;
                this.ImagePanel.AutoScrollMinSize = new Size(measureWidth, top > measureHeight ? top : measureHeight);
            }
        }

        #endregion

        #region UI事件处理函数

        private void btnsView_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Each case matches a Tag set in InitializeComponent.
            switch (e.Button.Tag.ToString())
            {
                case "PRE":
                    ShowPreImage();
                    break;
                case "NEXT":
                    ShowNextImage();
                    break;
                case "LIST":
                    ListAllImages();
                    break;
                case "DELETE":
                    DeleteIamge();
                    break;
                case "CLOSE":
                    this.Close();
                    break;
            }
        }
        #endregion

        #region 窗体事件
        protected override void OnClosed(EventArgs e)
        {
            // Cleanup runs after the form has closed, whether it was closed from the toolbar or by
            // the window itself.
            base.OnClosed(e);
            CloseForm();
        }

        private void ImageViewForm_SizeChanged(object sender, System.EventArgs e)
        {
            // The label is docked to the left and sized so that the left-docked toolbar sits
            // centred. For example, a width of 744 and a toolbar of 136 give 372 - 68 = 304.
            this.labLeft.Width = this.Width / 2 - this.btnsView.Width / 2;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Repeats the centring so the toolbar is centred when the form first appears.
            this.labLeft.Width = this.Width / 2 - this.btnsView.Width / 2;
        }

        /// <summary>
        /// Down and Up use the same scroll and index rules as ImagePanel_MouseWheel. Escape clears
        /// the current item's selection.
        /// </summary>
        private void ImageViewForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            ImageItem item = null;
            Point position = this.ImagePanel.AutoScrollPosition;
            if (m_currentImageIndex < 0)
            {
                return;
            }
            switch (e.KeyCode)
            {
                // The arrow cases may fetch and cache the current image through GetImageItem.
                case Keys.Down:
                    item = this.GetImageItem(m_currentImageIndex);
                    position.Y = System.Math.Abs(position.Y) + item.Height;
                    if (m_showType == ShowType.OneByOne || item.DisplayRectangle.Bottom < 0)
                    {
                        m_currentImageIndex = m_currentImageIndex + 1;
                        if (m_currentImageIndex >= m_imageIDList.Count)
                        {
                            m_currentImageIndex = m_currentImageIndex - 1;
                        }
                    }
                    this.ImagePanel.AutoScrollPosition = position;
                    this.ImagePanel.Invalidate();
                    break;
                case Keys.Up:
                    item = this.GetImageItem(m_currentImageIndex);
                    position.Y = -(position.Y) - item.Height;
                    if (m_showType == ShowType.OneByOne || item.DisplayRectangle.Top > this.ImagePanel.Height)
                    {
                        m_currentImageIndex = m_currentImageIndex - 1;
                        if (m_currentImageIndex < 0)
                        {
                            m_currentImageIndex = m_currentImageIndex + 1;
                        }
                    }
                    this.ImagePanel.AutoScrollPosition = position;
                    this.ImagePanel.Invalidate();
                    break;
                case Keys.Escape:
                    //清理选择
                    if (m_currentImageIndex >= 0 && m_currentImageIndex < m_imageItems.Count)
                    {
                        item = m_imageItems[m_currentImageIndex] as ImageItem;
                        item.Selected = false;
                        this.ImagePanel.Invalidate();
                    }
                    break;
            }
        }
        #endregion
	}
}
