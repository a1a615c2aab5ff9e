/*
 * Pairs the base class's text box with a right-docked browse button, which opens an open-file or
 * save-file dialog and writes the chosen path back into the box. It can also show a view button.
 * The dialog kind, filter, filter index and title are plain fields that are read each time a
 * dialog is built, so a change applies on the next click. FileViewButtonVisible creates or
 * destroys the view button. Clicking it first raises FileViewClick and then, when EnableFileView
 * is true, passes the trimmed Value to explorer.exe. OnLoad reorders the child controls so that
 * docking puts the buttons at the right edge and the text box fills the rest.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 带底边线的带文件浏览功能的TextBox。
    /// </summary>
    public class BottomBorderFileBox : EVDEFEN.BaseControl.BottomBorderTextBox
    {
        #region 声明并初化使用的变量
        /// <summary>
        /// 按钮提示。
        /// </summary>
        protected internal System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// 文件浏览按钮。
        /// </summary>
        protected internal System.Windows.Forms.Button btnFile;

        /// <summary>
        /// 查看文件按钮。
        /// </summary>
        protected internal System.Windows.Forms.Button btnView;
        /// <summary>
        /// Backing delegate for FileViewClick. It stays null until a handler is added, and
        /// OnFileViewClick checks for that before invoking it.
        /// </summary>
        private System.EventHandler fileViewClickEvent = null;

        /// <summary>
        /// 容器。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 对话框类型。
        /// </summary>
        protected internal FileBoxEnum m_fileBoxType = FileBoxEnum.OpenFile;
        
        /// <summary>
        /// 启用查看文件。
        /// </summary>
        protected internal bool m_enableFileView = true;

        /// <summary>
        /// 显示查看按钮。
        /// </summary>
        protected internal bool m_viewButtonVisible = false;

        /// <summary>
        /// 扩展名筛选索引。
        /// </summary>
        private int m_filterIndex = 3;

        /// <summary>
        /// 扩展名筛选列表。
        /// </summary>
        private string m_filter = "文本文件(*.txt)|*.txt|Word文件(*.doc)|*.doc|所有文件(*.*)|*.*";

        /// <summary>
        /// 对话框标题。
        /// </summary>
        private string m_title = "";
        
        #endregion

        #region 属性
        /// <summary>
        /// 查看动作事件
        /// </summary>
        public event EventHandler FileViewClick 
        {
            add{fileViewClickEvent += value;}
            remove {fileViewClickEvent -= value;}
        }

        /// <summary>
        /// 获取或设置当前显示的对话框的默认扩展名
        /// </summary>
        [Browsable(true),Category("对话框"),Description("获取或设置显示的对话框的要筛选的默认扩展名")]
        public int FilterIndex
        {
            // This value goes unchanged into the dialog's 1-based FilterIndex. The default of 3
            // selects the third pair of the default Filter, which is the all-files entry.
            get { return m_filterIndex; }
            set { m_filterIndex = value; }
        }

        /// <summary>
        /// 获取或设置当前显示的对话框要筛选的扩展名。
        /// </summary>
        [Browsable(true),Category("对话框"),Description("获取或设置显示的对话框的要筛选的扩展名列表")]
        public string Filter
        {
            // The string is handed to the dialog as it is, so it must use the
            // label|pattern|label|pattern form; nothing here checks it.
            get{return m_filter;}
            set{m_filter = value;}
        }

        /// <summary>
        /// 获取或设置当前显示的对话框的标题。
        /// </summary>
        [Description("获取或设置显示的对话框的标题"),Browsable(true),Category("对话框")]
        public string Title
        {
            // A blank or whitespace-only title is never passed to the dialog, so the dialog keeps
            // its own default title.
            get{ return m_title;}
            set{m_title = value;}
        }

       
        /// <summary>
        /// 获取或设置是否允许控件内部就地处理查看文件浏览动作。
        /// </summary>
        [Description("获取或设置是否允许控件处理FileViewClick事件,打开文件浏览内容"),Browsable(true),Category("行为")]
        public bool EnableFileView
        {
            // This only gates the explorer launch in btnView_Click; FileViewClick is raised either
            // way.
            get{ return m_enableFileView;}
            set{m_enableFileView = value;}
        }

        /// <summary>
        /// 获取或设置是否启用查看按钮。
        /// </summary>
        [Description("获取或设置是否显示浏览文件内容的按纽"),Browsable(true),Category("行为")]
        public bool FileViewButtonVisible
        {
            get{return m_viewButtonVisible;}
            set
            {
                // Returning early on an unchanged value stops a second view button from being
                // built. It also keeps the false branch away from btnView when no view button was
                // ever created.
                if (m_viewButtonVisible == value)
                {
                    return;
                }
                m_viewButtonVisible = value;
                if (value)
                {
                    // The new button is placed at the back of the child order, so it docks at the
                    // far right.
                    this.CreateViewFileButton();
                    this.Invalidate();
                }
                else
                {
                    // Clearing Parent before Dispose takes the button out of Controls. Nulling the
                    // field lets a later true value build a fresh button.
                    this.btnView.Parent = null;
                    this.btnView.Dispose();
                    this.btnView = null;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 获取或设置对话框类型。
        /// </summary>
        [Description("获取或设置显示的对话框类型"),
        DefaultValue(FileBoxEnum.OpenFile),Browsable(true),Category("对话框")]
        public FileBoxEnum FileBoxType
        {
            get{return this.m_fileBoxType;}
            set
            {
                // Only the stored kind changes here; no dialog is created until the browse button
                // is clicked.
                if (this.m_fileBoxType != value)
                {
                    this.m_fileBoxType = value;
                }
            }
        }
        
        #endregion
        
        /// <summary>
        /// 构造函数
        /// </summary>
        public BottomBorderFileBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数，创建一个使用指定类型对话框的控件。
        /// </summary>
        /// <param name="boxType">包含文件名的文件浏览模式。</param>
        /// <param name="title">对话描述。</param>
        /// <param name="filter">筛选列表。</param>
        /// <param name="filterIndex">默认筛选项。</param>
        public BottomBorderFileBox(EVDEFEN.BaseControl.FileBoxEnum boxType,string title,string filter,int filterIndex):
        this()
        {
            // These lines run after this() has called InitializeComponent. They go through the
            // property setters, which only store the values.
            this.Title = title;
            this.Filter = filter;
            this.FilterIndex = filterIndex;
            this.FileBoxType = boxType;
        }

        /// <summary>
        /// 释放资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1, so disposing it releases the tooltip. The buttons are
            // child controls and are disposed by the base Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary>
        /// Sets the designer layout. A 24×16 browse button docks right beside the 254×16 text box,
        /// inside 1-pixel padding on a 280×18 control (1 + 254 + 24 + 1 = 280). Setting btnFile and
        /// then WorkTB to child index 0 leaves WorkTB at the front.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BottomBorderFileBox));
            this.btnFile = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            this.WorkTB.Name = "WorkTB";
            this.WorkTB.Size = new System.Drawing.Size(254, 16);
            // 
            // btnFile
            // 
            this.btnFile.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnFile.Image = ((System.Drawing.Image)(resources.GetObject("btnFile.Image")));
            this.btnFile.Location = new System.Drawing.Point(255, 1);
            this.btnFile.Name = "btnFile";
            this.btnFile.Size = new System.Drawing.Size(24, 16);
            this.btnFile.TabIndex = 1;
            this.btnFile.Text = "...";
            this.toolTip1.SetToolTip(this.btnFile, "选择文件");
            this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
            this.Controls.Add(this.btnFile);
            this.DockPadding.Bottom = 1;
            this.DockPadding.Left = 1;
            this.DockPadding.Right = 1;
            this.DockPadding.Top = 1;
            this.Name = "BottomBorderFileBox";
            this.Size = new System.Drawing.Size(280, 18);
            this.Controls.SetChildIndex(this.btnFile, 0);
            this.Controls.SetChildIndex(this.WorkTB, 0);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="e">包含事件数据的事件参数。</param>
        protected override void OnLoad(System.EventArgs e)
        {
            // Docking runs in reverse z-order. Bringing btnFile to the front and then WorkTB means
            // btnFile takes the right edge before WorkTB fills what is left. Any button kept at
            // the back docks before both, further to the right.
            base.OnLoad (e);
            this.btnFile.BringToFront();
            this.btnFile.Dock = System.Windows.Forms.DockStyle.Right;
            this.WorkTB.BringToFront();
            this.WorkTB.Dock = DockStyle.Fill;
        }


        /// <summary>
        /// 打开查看文件动作事件
        /// </summary>
        /// <param name="e">包含事件数据的事件参数。</param>
        protected virtual void OnFileViewClick(EventArgs e)
        {
            if(this.fileViewClickEvent != null)
            {
                this.fileViewClickEvent(this,e);
            }
        }

        /// <summary>
        /// 打开文件浏览内容
        /// </summary>
        protected virtual void OnFileBrowseClick()
        {
            // The dialog kind is chosen on every click. Any value other than OpenFile or SaveFile
            // leaves the text unchanged.
            switch(this.m_fileBoxType)
            {
                case FileBoxEnum.OpenFile:
                    this.GetOpenFile();
                    break;
                case FileBoxEnum.SaveFile:
                    this.GetSaveFile();
                    break;
            }
        }

        #region 方法

        /// <summary>
        /// 创建查看文件浏览内容按纽。
        /// </summary>
        private void CreateViewFileButton()
        {
            // Builds the view button when it is needed. It reuses toolTip1 and loads its icon
            // through ResourceRequest by embedded resource name.
            this.btnView = new System.Windows.Forms.Button();
            this.btnView.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnView.Image = new EVDEFEN.BaseControl.ResourceRequest().LoadImage
                (this.GetType(),"EVDEFEN.BaseControl.Images.FileViewButton.ico");
            this.btnView.Location = new System.Drawing.Point(this.btnFile.Right, 1);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(24, 16);
            this.btnView.TabIndex = 2;
            this.btnView.Text = "";
            this.toolTip1.SetToolTip(this.btnView, "浏览文件内容");
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            this.Controls.Add(this.btnView);
            // Child index Count - 1 is the back of the z-order, which docks first, so the view
            // button sits to the right of btnFile.
            this.Controls.SetChildIndex(this.btnView, this.Controls.Count - 1);
        }

        /// <summary>
        /// 打开查看请求文件内容。
        /// </summary>
        private void OpenFileView()
        {
            // The path comes from Value, not WorkTB.Text. A blank or whitespace-only value does
            // nothing.
            string exePath = this.Value.Trim();
            if (exePath != "") 
            {
                // Embedded double quotes are removed and the whole path is wrapped in one pair, so
                // a path with spaces reaches explorer.exe as a single argument. For example, "
                // C:\My Docs\a.txt " becomes "C:\My Docs\a.txt".
                System.Diagnostics.Process.Start("explorer.exe", "\"" + exePath.Replace("\"", "") + "\"");
            }
        }

        /// <summary>
        /// 把文本框中的内容作为打开文件的路径。
        /// </summary>
        private void GetOpenFile()
        {
            // A new dialog is built on each call, so the current Filter, FilterIndex and Title
            // always apply.
            OpenFileDialog open = new OpenFileDialog();
            open.Filter = this.m_filter;
            open.FilterIndex = this.m_filterIndex;
            if (this.m_title.Trim() != "")
            {
                open.Title = this.m_title;
            }
            // When the box already holds a path, the dialog starts there. For example,
            // D:\data\a.txt gives InitialDirectory D:\data and FileName a.txt.
            if (this.WorkTB.Text.Trim() != "")
            {
                open.InitialDirectory = System.IO.Path.GetDirectoryName(this.WorkTB.Text);
                open.FileName = System.IO.Path.GetFileName(this.WorkTB.Text);
            }
            // Only a result other than Cancel writes the chosen path back; cancelling keeps the
            // old text.
            if (open.ShowDialog() != DialogResult.Cancel) 
            {
                this.WorkTB.Text = open.FileName;
            }
        }

        /// <summary>
        /// 把文本框中的内容作为保存文件的路径。
        /// </summary>
        private void GetSaveFile()
        {
            // Follows the same steps as GetOpenFile but with a SaveFileDialog. Only the chosen
            // path is written to the box; this method creates no file.
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = this.m_filter;
            save.FilterIndex = this.m_filterIndex;
            if(this.m_title.Trim() != "")
            {
                save.Title = this.m_title;
            }
            if (this.WorkTB.Text.Trim() != "")
            {
                save.InitialDirectory = System.IO.Path.GetDirectoryName(this.WorkTB.Text);
                save.FileName = System.IO.Path.GetFileName(this.WorkTB.Text);
            }

            if (save.ShowDialog() != DialogResult.Cancel) 
            {
                this.WorkTB.Text = save.FileName;
            }
        }
        #endregion

        #region 文件浏览按钮事件
        private void btnFile_Click(object sender, System.EventArgs e)
        {
            // The click goes through the virtual OnFileBrowseClick, so a derived class can replace
            // the dialog step.
            this.OnFileBrowseClick();
        }
        #endregion

        #region 查看文件按钮事件
        /// <summary>
        /// 打开查看文件按钮动作事件
        /// </summary>
        private void btnView_Click(object sender, System.EventArgs e)
        {
            // Subscribers run before the in-place view and are called whether or not
            // EnableFileView is set.
            this.OnFileViewClick(e);

            if (this.m_enableFileView)
            {
                this.OpenFileView();
            }
        }
        #endregion
    }
}
