/*
 * Turns the file box into an upload field with view and delete buttons, plus a DataState that
 * tells callers what happened to the file. The state is None for blank or relative text and for
 * any value set from code, Loaded when the text changes to a rooted path, and Deleted after the
 * delete button clears the box. The view button only raises FileViewClick, and the delete button
 * raises Delete before clearing. Viewing, uploading and removing the file are left to subscribers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.IO;

namespace EVDEFEN.BaseControl
{
    /// <summary>
    /// 带查看和删除按钮的文件上传框。
    /// </summary>
    public class BottomBorderFileUploadBox : BottomBorderFileBox, ILongDataControl
    {
        /// <summary>
        /// Starts at None. Only OnTextChanged, the Text and Value setters and btnDelete_Click
        /// change it.
        /// </summary>
        private LongDataBoxDataState m_fileState = LongDataBoxDataState.None;
        /// <summary>
        /// Backing delegate for Delete; it stays null until a handler is added.
        /// </summary>
        private System.EventHandler deleteAction = null;
        private System.Windows.Forms.Button btnDelete;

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



        #region 构造函数
        /// <summary>
        /// 初始化<see cref="EVDEFEN.BaseControl.BottomBorderFileUploadBox"/>类的新实例。
        /// </summary>
        public BottomBorderFileUploadBox()
        {
            // These fields are set directly, not through FileViewButtonVisible, because that
            // setter would build a second view button. CreateButtons makes the only one.
            m_fileBoxType = FileBoxEnum.OpenFile;
            m_viewButtonVisible = true;
            m_enableFileView = false;
            this.CreateButtons();
        }

        /// <summary>
        /// 初始化<see cref="EVDEFEN.BaseControl.BottomBorderFileUploadBox"/>类的新实例。
        /// </summary>
        /// <param name="fileViewClick">一个处理FileViewClick事件的方法。</param>
        /// <param name="deleteHandler">一个处理Delete事件的方法。</param>
        public BottomBorderFileUploadBox(EventHandler fileViewClick,EventHandler deleteHandler):this()
        {
            // Both handlers are attached after this() has built the buttons.
            this.deleteAction += deleteHandler;
            this.FileViewClick += fileViewClick;
        }
        #endregion

        #region 字符串值到控件值的转换
        /// <summary>
        /// 引发 TextChanged 事件。<see cref="M:System.Windows.Forms.Control.OnTextChanged(System.EventArgs)"></see> 在控件的文本通过编程方式或通过用户，或通过程序的用户界面（UI）进行交互更改时发生。
        /// </summary>
        /// <param name="e">包含事件数据的事件参数。</param>
        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged (e);
            // Blank text always gives None. Otherwise a rooted path such as C:\f.txt gives Loaded,
            // and a relative one such as f.txt gives None.
            string text = this.Text.Trim();
            if(text == "") 
            {
                this.m_fileState =  LongDataBoxDataState.None;
                return;
            }
            this.m_fileState = System.IO.Path.IsPathRooted(this.Text) ? LongDataBoxDataState.Loaded : LongDataBoxDataState.None;
        }
        #endregion

        #region 重写Value属性
        /// <summary>
        /// 获取或设置当前文件的文件名.
        /// </summary>
        /// <returns>当前文件的文件名。默认值为空串("")。</returns>
        public override string Text
        {
            get {return base.Text;}
            set
            {
                // The state is reset after base.Text runs, so a rooted path set from code still
                // ends as None. This replaces any state that OnTextChanged set during the
                // assignment.
                base.Text = value;
                this.m_fileState = LongDataBoxDataState.None;
            }
        }

        /// <summary>
        /// 获取或设置当前文件。
        /// </summary>
        /// <returns>当前文件，默认值为空串("")。</returns>
        public override string Value
        {
            get{return base.Value;}
            set
            {
                // As with Text, a value set from code leaves the state at None.
                base.Value = value;
                this.m_fileState = LongDataBoxDataState.None;
            }
        }
        #endregion

        #region 提供文件状态
        /// <summary>
        /// 获取文件状态。
        /// </summary>
        [Browsable(false)]
        public LongDataBoxDataState DataState
        {
            get{return m_fileState;}
        }
        #endregion

        #region 引发自定义事件

        /// <summary>
        /// 引发 Delete 事件。
        /// </summary>
        /// <param name="e">包含事件数据的 <see cref="T:System.EventArgs"></see>。</param>
        protected virtual void OnDelete(System.EventArgs e)
        {
            // A null delegate means there are no subscribers; otherwise this control is passed as
            // the sender.
            if(this.deleteAction != null)
            {
                this.deleteAction(this,e);
            }
        }
        #endregion

        #region 创建按钮
        /// <summary>
        /// 创建查看和删除按钮。
        /// </summary>
        private void CreateButtons()
        {
            // One ResourceRequest loads both icons, each time passing this control's runtime type
            // and a resource name.
            ResourceRequest request = new ResourceRequest();
            this.btnView = new System.Windows.Forms.Button();
            this.btnView.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnView.Image = request.LoadImage(this.GetType(),"EVDEFEN.BaseControl.Images.FileViewButton.ico");
            this.btnView.Location = new System.Drawing.Point(this.btnFile.Right, 1);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(24, 16);
            this.btnView.TabIndex = 2;
            this.btnView.Text = "";
            this.toolTip1.SetToolTip(this.btnView, "浏览文件内容");
            // This is wired to this class's own handler, not the base one. Clicking therefore only
            // raises FileViewClick, and EnableFileView has no effect on this button.
            this.btnView.Click += new System.EventHandler(this.btnView_Click);

            this.btnDelete = new System.Windows.Forms.Button();
            this.btnDelete.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDelete.Image = request.LoadImage(this.GetType(),"EVDEFEN.BaseControl.Images.Delete.ico");
            this.btnDelete.Name = "this.btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(24, 16);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "";
            this.toolTip1.SetToolTip(this.btnDelete, "删除文件");
            this.btnDelete.Click += new System.EventHandler(btnDelete_Click);

            // Both buttons are moved to the back in turn, which leaves btnDelete last. Because
            // docking runs in reverse z-order, btnDelete ends up at the far right, with btnView to
            // its left and then btnFile.
            this.Controls.Add(this.btnView);
            this.Controls.Add(this.btnDelete);
            this.Controls.SetChildIndex(this.btnView, this.Controls.Count - 1);
            this.Controls.SetChildIndex(this.btnDelete, this.Controls.Count - 1);
        }

        #region 6..16..激发fileView按钮
        /// <summary>
        /// 当文件浏览触发时，激发　fileView　按钮。
        /// </summary>
        private void btnView_Click(object sender, System.EventArgs e)
        {
            this.OnFileViewClick(e);
        }
        #endregion

        #region 删除按钮
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Handlers run while the box still holds the old path, so they can read which file to
            // remove.
            this.OnDelete(e);
            // The Text setter in this class would reset the state to None, so base.Text is used
            // instead. OnTextChanged still resets it on the blank text, so Deleted is set last.
            base.Text = "";
            base.Value = "";
            this.m_fileState = LongDataBoxDataState.Deleted;
        }
        #endregion

        #endregion
    }
}
