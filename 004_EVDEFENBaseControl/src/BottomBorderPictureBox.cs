/*
 * Shows one image inside a framed or bottom-lined box and tracks whether it was loaded from code
 * or picked by the user. LoadLongData loads from code and leaves the state at None. A
 * double-click, or the menu's upload item, opens a file dialog, loads the picked image with state
 * Uploading, and deletes the previous file when IsTempFile marks it as temporary. The delete item
 * raises Delete while an image is still present, then clears the image and value and sets the
 * state to Deleted. A handler hooked to the parent form's Closing disposes the image and deletes a
 * file flagged as temporary.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;
using System.IO;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 带底边线的图片框。
    /// 内部状态： 0 无  1 已经加载  2 需要上传 
    /// </summary>
    public class BottomBorderPictureBox : EVDEFEN.BaseControl.BottomBorderRoot,ILongDataControl
    {
        #region 声明变量
        /// <summary>
        /// Backing delegate for Delete. OnDelete invokes it only while an image is loaded.
        /// </summary>
        private System.EventHandler deleteAction = null;
        /// <summary>
        /// 控件加载到内存状态。
        /// </summary>
        private LongDataBoxDataState m_imageState;
        /// <summary>
        /// 要显示的图片是由本控件从数据库中获取到临时文件夹是否设置过来的文件。true 由控件设置
        /// </summary>
        private bool m_isTempFile;
        /// <summary>
        /// Holds the loaded image. Image.FromFile keeps its file open until the image is disposed,
        /// which is why it is disposed before any temporary file is deleted.
        /// </summary>
        private System.Drawing.Image m_image;
        
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
        /// <summary>
        /// LoadMenu fills this with the upload and delete items when the control loads. BoxMenus
        /// can replace it.
        /// </summary>
        private System.Windows.Forms.ContextMenu contextMenu1;
        /// <summary>
        /// Its first two images become the menu icons.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;
        #endregion

		#region 构造函数
        /// <summary>
        /// 初始化<see cref="EVDEFEN.BaseControl.BottomBorderPictureBox"/>类的新实例。
        /// </summary>
		public BottomBorderPictureBox()
		{
            this.deleteAction = null;
            this.m_imageState = LongDataBoxDataState.None;
            this.m_isTempFile = false;
            this.m_image = null;
			InitializeComponent();
            // UserPaint leaves all drawing to OnPaint. DoubleBuffer paints off-screen first to
            // reduce flicker.
            this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint,true);
		}

        /// <summary>
        /// 初始化<see cref="EVDEFEN.BaseControl.BottomBorderPictureBox"/>类的新实例。
        /// </summary>
        /// <param name="deleteHandler">一个处理Delete事件的方法。</param>
        public BottomBorderPictureBox(EventHandler deleteHandler):this()
        {
            this.deleteAction += deleteHandler;
        }

		/// <summary>
		/// 释放资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns imageList1. The loaded image is not released here; it is released on
			// form closing, when another image loads or when a blank Value is set.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region 组件设计器生成的代码
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EVDEFEN.BaseControl.BottomBorderPictureBox));
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.Name = "BottomBorderPictureBox";
            this.Size = new System.Drawing.Size(120, 18);
        }
		#endregion
    
        #region 提示Button1的删除事件
        /// <summary>
        /// 删除请求事件
        /// </summary>
        public event System.EventHandler Delete
        {
            add{deleteAction += value;}
            remove { deleteAction -= value;}
        }

        #endregion

        #region 提供文本框的状态
        /// <summary>
        /// 获取当前图片的扩展名，或设置当前图片的全路径名。
        /// </summary>
        public override string Text
        {
            // Returns only the extension: a stored C:\p\a.jpg reads back as .jpg. The setter
            // passes the full value to base.Text.
            get{return System.IO.Path.GetExtension (base.Text);}
            set
            {
                base.Text = value;
            }
        }
        #endregion

        #region 提供当前值的状态
        /// <summary>
        /// 获取或设置图片文件的名称.
        /// </summary>
        public override string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // Only a blank value has any effect here: it disposes and drops the image, then
                // repaints. A non-blank value is not stored by this setter. base.Value changes
                // only through LoadImage, and m_value through the delete item.
                if (value.Trim() == "" && this.m_image != null)
                {
                    this.m_image.Dispose ();
                    this.m_image = null;
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region 提供文本框内样式
        /// <summary>
        /// 获取或设置文本框显示样式。
        /// </summary>
        public override BodyBorderStyle BodyBorderStyle
        {
            get{return m_bodyBorderStyle;}
            set
            {
                this.m_bodyBorderStyle = value;
                switch (value)
                {
                    case EVDEFEN.BaseControl.BodyBorderStyle.Normal:
                        // Heights above 32 are kept and any other height becomes 18. For example,
                        // 40 stays 40, while 32 and 25 both become 18.
                        this.Height = (this.Height >32) ? this.Height :18;
                        // The border colour is overridden only while m_defaultBorderColor is true.
                        if(this.m_defaultBorderColor)
                        {
                            this.m_boderColor = Color.FromArgb(0,0,254);
                        }
                        break;
                    case EVDEFEN.BaseControl.BodyBorderStyle.TransparentBottom:
                        // Sets a fixed 16-pixel height with no top, left or right padding and a
                        // transparent background. Bottom padding is left as it was.
                        this.Height = 16;
                        
                        this.DockPadding.Top = 0;
                        this.DockPadding.Left = 0;
                        this.DockPadding.Right = 0;

                        this.BackColor = Color.Transparent;
                        if(this.m_defaultBorderColor)
                        {
                            this.m_boderColor = SystemColors.InactiveCaption;
                        }
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// 获取或设置图片是否为应用程序创建的临时文件。true是由程序创建
        /// </summary>
        public bool IsTempFile
        {
            // When true, the file named by m_value is deleted when the user picks another image,
            // or when the form closes while an image is loaded.
            get{return m_isTempFile;}
            set{m_isTempFile = value;}
        }
        /// <summary>
        /// 获取当前图片。
        /// </summary>
        public System.Drawing.Image Picture
        {
            // Returns the field itself. That image is disposed when another loads, when a blank
            // Value is set, or when the form closes.
            get{return m_image;}
        }

        /// <summary>
        /// 获取或设置弹出菜单。
        /// </summary>
        public System.Windows.Forms.ContextMenu BoxMenus
        {
            get{return contextMenu1;}
            set{contextMenu1 = value;}
        }

        /// <summary>
        /// 获取图片文件状态。
        /// </summary>
        public LongDataBoxDataState DataState
        {
            // The state is None after LoadLongData or a failed pick, Uploading after a successful
            // pick, and Deleted after the delete item.
            get{return m_imageState;}
        }

        #region 方法

        /// <summary>
        /// 加载图片。
        /// </summary>
        /// <param name="strImageFile">要显示的图片的全路径名称。</param>
        public virtual void LoadLongData(string strImageFile)
        {
            try
            {
                // The state is reset before loading, so an image loaded from code is never
                // reported as Uploading. If loading fails, the error is shown and no image
                // remains.
                this.m_imageState = LongDataBoxDataState.None;
                this.LoadImage(strImageFile);
            }
            catch(Exception ex)
            {
                // The exception is shown and not rethrown, so callers see only the resulting
                // Picture and DataState.
                MessageBox.Show(ex.Message,"错误",MessageBoxButtons.OK,MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 装入弹出菜单。
        /// </summary>
        private void LoadMenu()
        {
            // Both items share MenuEvenClick, which tells them apart by ID. Each call appends the
            // two items to whatever menu contextMenu1 holds at that point.
            ImgSymMenutItem menu1 = new ImgSymMenutItem("上传");
            menu1.ID  = "UPLOAD";
            menu1.Icon = imageList1.Images[0];
            menu1.Click += new EventHandler(MenuEvenClick);
            this.contextMenu1.MenuItems.Add(menu1);

            ImgSymMenutItem menu2 = new ImgSymMenutItem("删除");
            menu2.ID = "DELETE";
            menu2.Icon = imageList1.Images[1];
            
            menu2.Click += new EventHandler(MenuEvenClick);
            this.contextMenu1.MenuItems.Add(menu2);
        }

        /// <summary>
        /// 把图片加载入容器。
        /// </summary>
        /// <param name="strImageFile">图片的全路径名称。</param>
        private void LoadImage(string strImageFile)
        {
            // A blank path does nothing, which leaves the current image and value in place.
            if (strImageFile.Trim() != "")
            {
                ///把要显示的图片加载入内存。
                if(this.m_image != null) { this.m_image.Dispose(); this.m_image = null; }
                // The true argument tells GDI+ to apply colour-management data embedded in the
                // file.
                this.m_image = System.Drawing.Image.FromFile(strImageFile,true);
                // The path is stored only after FromFile has succeeded.
                base.Value = strImageFile;
            }
        }

        /// <summary>
        /// 加载磁盘上的图片。
        /// </summary>
        private void LoadImage()
        {
            this.openFileDialog1.Filter = "jpeg(*.jpeg)|*.jpeg|jpg(*.jpg)|*.jpg|gif(*.gif)|*.gif|bmp(*.bmp)|*.bmp|ico(*.ico)|*.ico|png(*.png)|*.png|所有(*.*)|*.*";
            // FilterIndex is 1-based, so 7 selects the last of the seven filter pairs, the
            // all-files entry.
            this.openFileDialog1.FilterIndex = 7;
            if (this.openFileDialog1.ShowDialog() != DialogResult.Cancel)
            {
                string strImageFile = this.openFileDialog1.FileName;
                // LoadImage(string) 即把新路径存入 m_value, 故先记下原来的 (临时) 文件
                string strOldFile = this.m_value;
                
                try
                {
                    // A file that is not a readable image throws here, so the state line below is
                    // reached only on success.
                    this.LoadImage(strImageFile);
                    /// 设置控件状态为需要上传的图片
                    this.m_imageState = LongDataBoxDataState.Uploading;
                }
                catch
                {
                    this.m_imageState = LongDataBoxDataState.None;
                    // The message names the chosen file's type (its extension), not a full path.
                    MessageBox.Show("无效的"+ Path.GetExtension(strImageFile) + "文件","错误",MessageBoxButtons.OK,MessageBoxIcon.Information);
                }
                // The deletion runs after LoadImage has disposed the old image, so that file is no
                // longer held open.
                try{
                    // This removes the old temp file kept above. Errors are ignored.
                    if(this.m_isTempFile && File.Exists(strOldFile))
                    {
                        File.Delete(strOldFile);
                    }
                }catch{}
                // The path is stored whatever happened above, and the file counts as the user's
                // own. It will not be deleted unless IsTempFile is set again.
                this.m_isTempFile = false;
                base.Value = strImageFile;
            }
        }

        /// <summary>
        /// 快捷菜单动作事件。
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">参数</param>
        private void MenuEvenClick(object sender, EventArgs e)
        {
            // The ID strings match those set in LoadMenu; any other ID is ignored.
            SymMenutItem item = sender as SymMenutItem;
            switch(item.ID)
            {
                case "UPLOAD":
                    this.LoadImage();
                    break;
                case "DELETE":
                    // OnDelete runs first because it only fires while m_image is set. m_value is
                    // then emptied directly, since the Value setter would not store a new value.
                    this.OnDelete(e);
                    this.m_imageState = LongDataBoxDataState.Deleted;
                    this.m_image = null;
                    this.m_value = "";
                    this.Invalidate();
                    break;
    
                default:break;
            }
        }
        #endregion

        #region 关闭时释放图片
        /// <summary>
        /// 关闭释放暂用的静态资源。
        /// </summary>
        private void FormClosing(object sender, CancelEventArgs e)
        {
            // The handler unhooks itself from the form. Any error, such as there being no form, is
            // swallowed.
            try
            {
                System.Windows.Forms.Form formPrt = this.FindForm();
                formPrt.Closing -= new CancelEventHandler(this.FormClosing);
            }
            catch{}

            // Cleanup runs only when an image is loaded. The image is disposed first so its file
            // is released, and then a file flagged as temporary is deleted.
            if(this.m_image != null)
            {
                this.m_image.Dispose();
                this.m_image = null;
                if(this.m_isTempFile && File.Exists(this.m_value))
                {
                    File.Delete(this.m_value);
                    this.m_isTempFile = false;
                }
            }
        }

        /// <summary>
        /// 引发 Delete 事件删除数据库中值。
        /// </summary>
        /// <param name="e">包含事件数据的 <see cref="T:System.EventArgs"></see>。</param>
        protected virtual void OnDelete(System.EventArgs e)
        {
            // Nothing is raised for an empty box.
            if(this.m_image == null || this.deleteAction == null)
            {
                return;
            }
            this.deleteAction(this,e);
        }

        /// <summary>
        /// 引发 ParentChanged 事件。
        /// </summary>
        /// <param name="e">包含事件数据的 <see cref="T:System.EventArgs"></see>。</param>
        protected override void OnParentChanged(System.EventArgs e)
        {
            base.OnParentChanged(e);
            // Hooks the form's Closing on every parent change. When there is no form yet, FindForm
            // returns null and the resulting exception is swallowed.
            try
            {
                System.Windows.Forms.Form formPrt = this.FindForm();
                formPrt.Closing += new CancelEventHandler(this.FormClosing);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 引发 Load 事件。
        /// </summary>
        /// <param name="e">包含事件数据的 <see cref="T:System.EventArgs"></see>。</param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad (e);
            // The menu items are added once the control loads, when imageList1 already holds its
            // images.
            this.LoadMenu();
        }

        /// <summary>
        /// 引发 Paint 事件。
        /// </summary>
        /// <param name="e">事件参数、图形对象和矩形区域。</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            #region 绘制控件
            base.OnPaint(e);
            Graphics g = e.Graphics;
            if (this.m_image != null)
            {
                // The image is stretched into the area inside a 1-pixel margin. A 120×18 control
                // draws it at (1,1) at a size of 118×16.
                g.DrawImage(this.m_image,1,1,this.Width -2,this.Height -2);
            }
            else
            {
                using (StringFormat lableFormat = new StringFormat()) 
                {
                    lableFormat.Alignment = StringAlignment.Center;
                    lableFormat.Trimming = StringTrimming.EllipsisCharacter;
                    lableFormat.FormatFlags = StringFormatFlags.NoWrap;
                    lableFormat.LineAlignment = StringAlignment.Center;
                    using (System.Drawing.SolidBrush brow = new SolidBrush(this.ForeColor))
                    {
                        // The text box is measured on a string one character longer than the drawn
                        // text, with a width limit of the font size plus 10. NoWrap and
                        // EllipsisCharacter keep the drawn text to one trimmed line.
                        Size textSize = g.MeasureString(
                            "双击浏览1",this.Font,(int)this.Font.Size  + 10, lableFormat).ToSize();

                        // Centres the measured box. With Width 120, Height 18 and a 19×12 box, the
                        // text starts at (51, 3).
                        Point textLocation = new Point(this.Width/2 - textSize.Width/2,this.Height /2 -textSize.Height/2);
                        g.DrawString("双击浏览",this.Font,brow,new Rectangle(textLocation,textSize),lableFormat);
                    }
                }
            }
            // The border is drawn last so it sits over the image or the prompt text.
            using (Pen pen = new Pen(this.m_boderColor,1f))
            {
                switch(m_bodyBorderStyle)
                {
                    case BodyBorderStyle.Normal:
                        // Width - 1 and Height - 1 keep the rectangle's right and bottom edges
                        // inside the client area.
                        g.DrawRectangle (pen, new Rectangle(0,0,
                            this.Width -1,this.Height  - 1));
                        break;
                    case BodyBorderStyle.TransparentBottom:
                        // Only a bottom line is drawn, on the last pixel row, and only when the
                        // control is at least 3 pixels wide and 2 high.
                        if (this.Width > 2 && this.Height > 1)
                        {
                            g.DrawLine (pen, 0, this.Height - 1,
                                this.Width ,this.Height - 1);
                        }
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// 引发 MouseUp 事件。
        /// </summary>
        /// <param name="e">一个 MouseEventArgs，它包含事件数据。</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp (e);
            // Only the right button opens the menu, at the click point in client coordinates.
            if(e.Button == MouseButtons.Right)
            {
                this.contextMenu1.Show (this,new System.Drawing.Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// 引发 DoubleClick 事件。
        /// </summary>
        /// <param name="e">包含事件数据的 <see cref="T:System.EventArgs"></see>。</param>
        protected override void OnDoubleClick(System.EventArgs e)
        {
            base.OnDoubleClick (e);
            // Opens the picker. Invalidate then repaints with the new image or the prompt.
            this.LoadImage();
            this.Invalidate();
        }
        #endregion
    }
}
