/*
 * Shows a modal dialog in which the user fills file boxes and then uploads their values for one
 * record. Show(Form) records the calling form and opens the dialog, and OnLoad gathers the six
 * designed boxes into m_upLoadFiles. The toolbar dispatches on each button's Tag to add a row,
 * upload, or close. AddUpLoadRow appends boxes to that same list, so UpLoadFiles sends every row.
 * On closing, the caller is told whether an upload was attempted if it implements IFereshData.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using EVDEFEN.Data;
using EVDEFEN.BaseControl;


namespace EVDEFEN.Project.Forms
{
    /// <summary>
    /// UploadFileFrm 。
    /// </summary>
    public class UploadFileFrm : System.Windows.Forms.Form
    {
        #region 用于设置控件布局的常量
        //标签与文本框上下位置相对的偏差值
        private const int LAB_VALIGN_MARGIN = 2;
        //后面添加的文本框距离垂直方向参照值的偏差
        private const int BOX_ROW_MARGIN = 6;
        #endregion

        /// <summary>
        /// The six designed file boxes sit at 24-pixel vertical steps starting at Y=16, which
        /// AddUpLoadRow continues from the last box.
        /// </summary>
        private EVDEFEN.BaseControl.BottomBorderFileBox bottomBorderFileBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private EVDEFEN.BaseControl.BottomBorderFileBox bottomBorderFileBox2;
        private System.Windows.Forms.Label label3;
        private EVDEFEN.BaseControl.BottomBorderFileBox bottomBorderFileBox3;
        private System.Windows.Forms.Label label4;
        private EVDEFEN.BaseControl.BottomBorderFileBox bottomBorderFileBox4;
        private System.Windows.Forms.Label label5;
        private EVDEFEN.BaseControl.BottomBorderFileBox bottomBorderFileBox5;
        private System.Windows.Forms.Label label6;
        private EVDEFEN.BaseControl.BottomBorderFileBox bottomBorderFileBox6;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton toolBarButton3;
        private EVDEFEN.BaseControl.CpToolBar toolBarUpload;
        private System.ComponentModel.IContainer components;


        /// <summary> 软件界面中，指定当前窗体所对应表的某行数据的唯一ID </summary>
        public object DataID
        {
            set
            {
                this.m_dataID = value;
            }
            get
            {
                return this.m_dataID;

            }
        }
        //软件界面中，指定当前窗体所对应表的某行数据的唯一ID
        private object m_dataID = null;
        //上传文件所用到的参数
        private object m_uploadParameters = null;
        //各个文本框的引用
        private ArrayList m_upLoadFiles = null;
        //文件是否已经被上传的标志
        private bool m_fileUpLoaded = false;
        /// <summary>
        /// Set only through Show(Form); stays null when the dialog is opened another way, and then
        /// FormClosing notifies no one.
        /// </summary>
        private Form m_iCaller = null;

        ///<summary> 构造函数。 </summary>
        public UploadFileFrm()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }


        ///<summary> 清理所有正在使用的资源。 </summary>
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

        #region Windows 窗体代码
        /// <summary> 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。 </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UploadFileFrm));
            this.bottomBorderFileBox1 = new EVDEFEN.BaseControl.BottomBorderFileBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.bottomBorderFileBox2 = new EVDEFEN.BaseControl.BottomBorderFileBox();
            this.label3 = new System.Windows.Forms.Label();
            this.bottomBorderFileBox3 = new EVDEFEN.BaseControl.BottomBorderFileBox();
            this.label4 = new System.Windows.Forms.Label();
            this.bottomBorderFileBox4 = new EVDEFEN.BaseControl.BottomBorderFileBox();
            this.label5 = new System.Windows.Forms.Label();
            this.bottomBorderFileBox5 = new EVDEFEN.BaseControl.BottomBorderFileBox();
            this.label6 = new System.Windows.Forms.Label();
            this.bottomBorderFileBox6 = new EVDEFEN.BaseControl.BottomBorderFileBox();
            this.toolBarUpload = new EVDEFEN.BaseControl.CpToolBar();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // bottomBorderFileBox1
            // 
            this.bottomBorderFileBox1.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
            this.bottomBorderFileBox1.DataInfo = null;
            this.bottomBorderFileBox1.DataStr = null;
            this.bottomBorderFileBox1.DataType = "varchar";
            this.bottomBorderFileBox1.DefaultBorderStyle = true;
            this.bottomBorderFileBox1.DockPadding.Bottom = 1;
            this.bottomBorderFileBox1.DockPadding.Left = 1;
            this.bottomBorderFileBox1.DockPadding.Right = 1;
            this.bottomBorderFileBox1.DockPadding.Top = 1;
            this.bottomBorderFileBox1.EditKind = 0;
            this.bottomBorderFileBox1.FieldName = "";
            this.bottomBorderFileBox1.ID = -1;
            this.bottomBorderFileBox1.IsCheckPoint = false;
            this.bottomBorderFileBox1.BodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.BottomBorder;
            this.bottomBorderFileBox1.IsSender = false;
            this.bottomBorderFileBox1.KeptValue = null;
            this.bottomBorderFileBox1.KeyKind = 0;
            this.bottomBorderFileBox1.ListenerType = EVDEFEN.BaseControl.ListenerType.None;
            this.bottomBorderFileBox1.ListenSenders = "";
            this.bottomBorderFileBox1.Location = new System.Drawing.Point(56, 16);
            this.bottomBorderFileBox1.LowerSymbol = false;
            this.bottomBorderFileBox1.MaxTextLen = 0;
            this.bottomBorderFileBox1.Name = "bottomBorderFileBox1";
            this.bottomBorderFileBox1.NameCode = "";
            this.bottomBorderFileBox1.NameID = "";
            this.bottomBorderFileBox1.NameTable = "";
            this.bottomBorderFileBox1.Nullable = true;
            this.bottomBorderFileBox1.PassWordChar = '\0';
            this.bottomBorderFileBox1.ReadOnly = false;
            this.bottomBorderFileBox1.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.bottomBorderFileBox1.Size = new System.Drawing.Size(376, 18);
            this.bottomBorderFileBox1.TabIndex = 0;
            this.bottomBorderFileBox1.Value = "";
            this.bottomBorderFileBox1.ValueTextDiff = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "文档1";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 16);
            this.label2.TabIndex = 3;
            this.label2.Text = "文档2";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // bottomBorderFileBox2
            // 
            this.bottomBorderFileBox2.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
            this.bottomBorderFileBox2.DataInfo = null;
            this.bottomBorderFileBox2.DataStr = null;
            this.bottomBorderFileBox2.DataType = "varchar";
            this.bottomBorderFileBox2.DefaultBorderStyle = true;
            this.bottomBorderFileBox2.DockPadding.Bottom = 1;
            this.bottomBorderFileBox2.DockPadding.Left = 1;
            this.bottomBorderFileBox2.DockPadding.Right = 1;
            this.bottomBorderFileBox2.DockPadding.Top = 1;
            this.bottomBorderFileBox2.EditKind = 0;
            this.bottomBorderFileBox2.FieldName = "";
            this.bottomBorderFileBox2.ID = -1;
            this.bottomBorderFileBox2.IsCheckPoint = false;
            this.bottomBorderFileBox2.BodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.BottomBorder;
            this.bottomBorderFileBox2.IsSender = false;
            this.bottomBorderFileBox2.KeptValue = null;
            this.bottomBorderFileBox2.KeyKind = 0;
            this.bottomBorderFileBox2.ListenerType = EVDEFEN.BaseControl.ListenerType.None;
            this.bottomBorderFileBox2.ListenSenders = "";
            this.bottomBorderFileBox2.Location = new System.Drawing.Point(56, 40);
            this.bottomBorderFileBox2.LowerSymbol = false;
            this.bottomBorderFileBox2.MaxTextLen = 0;
            this.bottomBorderFileBox2.Name = "bottomBorderFileBox2";
            this.bottomBorderFileBox2.NameCode = "";
            this.bottomBorderFileBox2.NameID = "";
            this.bottomBorderFileBox2.NameTable = "";
            this.bottomBorderFileBox2.Nullable = true;
            this.bottomBorderFileBox2.PassWordChar = '\0';
            this.bottomBorderFileBox2.ReadOnly = false;
            this.bottomBorderFileBox2.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.bottomBorderFileBox2.Size = new System.Drawing.Size(376, 18);
            this.bottomBorderFileBox2.TabIndex = 2;
            this.bottomBorderFileBox2.Value = "";
            this.bottomBorderFileBox2.ValueTextDiff = false;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 65);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(40, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "文档3";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // bottomBorderFileBox3
            // 
            this.bottomBorderFileBox3.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
            this.bottomBorderFileBox3.DataInfo = null;
            this.bottomBorderFileBox3.DataStr = null;
            this.bottomBorderFileBox3.DataType = "varchar";
            this.bottomBorderFileBox3.DefaultBorderStyle = true;
            this.bottomBorderFileBox3.DockPadding.Bottom = 1;
            this.bottomBorderFileBox3.DockPadding.Left = 1;
            this.bottomBorderFileBox3.DockPadding.Right = 1;
            this.bottomBorderFileBox3.DockPadding.Top = 1;
            this.bottomBorderFileBox3.EditKind = 0;
            this.bottomBorderFileBox3.FieldName = "";
            this.bottomBorderFileBox3.ID = -1;
            this.bottomBorderFileBox3.IsCheckPoint = false;
            this.bottomBorderFileBox3.BodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.BottomBorder;
            this.bottomBorderFileBox3.IsSender = false;
            this.bottomBorderFileBox3.KeptValue = null;
            this.bottomBorderFileBox3.KeyKind = 0;
            this.bottomBorderFileBox3.ListenerType = EVDEFEN.BaseControl.ListenerType.None;
            this.bottomBorderFileBox3.ListenSenders = "";
            this.bottomBorderFileBox3.Location = new System.Drawing.Point(56, 64);
            this.bottomBorderFileBox3.LowerSymbol = false;
            this.bottomBorderFileBox3.MaxTextLen = 0;
            this.bottomBorderFileBox3.Name = "bottomBorderFileBox3";
            this.bottomBorderFileBox3.NameCode = "";
            this.bottomBorderFileBox3.NameID = "";
            this.bottomBorderFileBox3.NameTable = "";
            this.bottomBorderFileBox3.Nullable = true;
            this.bottomBorderFileBox3.PassWordChar = '\0';
            this.bottomBorderFileBox3.ReadOnly = false;
            this.bottomBorderFileBox3.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.bottomBorderFileBox3.Size = new System.Drawing.Size(376, 18);
            this.bottomBorderFileBox3.TabIndex = 4;
            this.bottomBorderFileBox3.Value = "";
            this.bottomBorderFileBox3.ValueTextDiff = false;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(16, 89);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 16);
            this.label4.TabIndex = 7;
            this.label4.Text = "文档4";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // bottomBorderFileBox4
            // 
            this.bottomBorderFileBox4.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
            this.bottomBorderFileBox4.DataInfo = null;
            this.bottomBorderFileBox4.DataStr = null;
            this.bottomBorderFileBox4.DataType = "varchar";
            this.bottomBorderFileBox4.DefaultBorderStyle = true;
            this.bottomBorderFileBox4.DockPadding.Bottom = 1;
            this.bottomBorderFileBox4.DockPadding.Left = 1;
            this.bottomBorderFileBox4.DockPadding.Right = 1;
            this.bottomBorderFileBox4.DockPadding.Top = 1;
            this.bottomBorderFileBox4.EditKind = 0;
            this.bottomBorderFileBox4.FieldName = "";
            this.bottomBorderFileBox4.ID = -1;
            this.bottomBorderFileBox4.IsCheckPoint = false;
            this.bottomBorderFileBox4.BodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.BottomBorder;
            this.bottomBorderFileBox4.IsSender = false;
            this.bottomBorderFileBox4.KeptValue = null;
            this.bottomBorderFileBox4.KeyKind = 0;
            this.bottomBorderFileBox4.ListenerType = EVDEFEN.BaseControl.ListenerType.None;
            this.bottomBorderFileBox4.ListenSenders = "";
            this.bottomBorderFileBox4.Location = new System.Drawing.Point(56, 88);
            this.bottomBorderFileBox4.LowerSymbol = false;
            this.bottomBorderFileBox4.MaxTextLen = 0;
            this.bottomBorderFileBox4.Name = "bottomBorderFileBox4";
            this.bottomBorderFileBox4.NameCode = "";
            this.bottomBorderFileBox4.NameID = "";
            this.bottomBorderFileBox4.NameTable = "";
            this.bottomBorderFileBox4.Nullable = true;
            this.bottomBorderFileBox4.PassWordChar = '\0';
            this.bottomBorderFileBox4.ReadOnly = false;
            this.bottomBorderFileBox4.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.bottomBorderFileBox4.Size = new System.Drawing.Size(376, 18);
            this.bottomBorderFileBox4.TabIndex = 6;
            this.bottomBorderFileBox4.Value = "";
            this.bottomBorderFileBox4.ValueTextDiff = false;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(16, 113);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(40, 16);
            this.label5.TabIndex = 9;
            this.label5.Text = "文档5";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // bottomBorderFileBox5
            // 
            this.bottomBorderFileBox5.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
            this.bottomBorderFileBox5.DataInfo = null;
            this.bottomBorderFileBox5.DataStr = null;
            this.bottomBorderFileBox5.DataType = "varchar";
            this.bottomBorderFileBox5.DefaultBorderStyle = true;
            this.bottomBorderFileBox5.DockPadding.Bottom = 1;
            this.bottomBorderFileBox5.DockPadding.Left = 1;
            this.bottomBorderFileBox5.DockPadding.Right = 1;
            this.bottomBorderFileBox5.DockPadding.Top = 1;
            this.bottomBorderFileBox5.EditKind = 0;
            this.bottomBorderFileBox5.FieldName = "";
            this.bottomBorderFileBox5.ID = -1;
            this.bottomBorderFileBox5.IsCheckPoint = false;
            this.bottomBorderFileBox5.BodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.BottomBorder;
            this.bottomBorderFileBox5.IsSender = false;
            this.bottomBorderFileBox5.KeptValue = null;
            this.bottomBorderFileBox5.KeyKind = 0;
            this.bottomBorderFileBox5.ListenerType = EVDEFEN.BaseControl.ListenerType.None;
            this.bottomBorderFileBox5.ListenSenders = "";
            this.bottomBorderFileBox5.Location = new System.Drawing.Point(56, 112);
            this.bottomBorderFileBox5.LowerSymbol = false;
            this.bottomBorderFileBox5.MaxTextLen = 0;
            this.bottomBorderFileBox5.Name = "bottomBorderFileBox5";
            this.bottomBorderFileBox5.NameCode = "";
            this.bottomBorderFileBox5.NameID = "";
            this.bottomBorderFileBox5.NameTable = "";
            this.bottomBorderFileBox5.Nullable = true;
            this.bottomBorderFileBox5.PassWordChar = '\0';
            this.bottomBorderFileBox5.ReadOnly = false;
            this.bottomBorderFileBox5.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.bottomBorderFileBox5.Size = new System.Drawing.Size(376, 18);
            this.bottomBorderFileBox5.TabIndex = 8;
            this.bottomBorderFileBox5.Value = "";
            this.bottomBorderFileBox5.ValueTextDiff = false;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(16, 137);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(40, 16);
            this.label6.TabIndex = 11;
            this.label6.Text = "文档6";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // bottomBorderFileBox6
            // 
            this.bottomBorderFileBox6.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
            this.bottomBorderFileBox6.DataInfo = null;
            this.bottomBorderFileBox6.DataStr = null;
            this.bottomBorderFileBox6.DataType = "varchar";
            this.bottomBorderFileBox6.DefaultBorderStyle = true;
            this.bottomBorderFileBox6.DockPadding.Bottom = 1;
            this.bottomBorderFileBox6.DockPadding.Left = 1;
            this.bottomBorderFileBox6.DockPadding.Right = 1;
            this.bottomBorderFileBox6.DockPadding.Top = 1;
            this.bottomBorderFileBox6.EditKind = 0;
            this.bottomBorderFileBox6.FieldName = "";
            this.bottomBorderFileBox6.ID = -1;
            this.bottomBorderFileBox6.IsCheckPoint = false;
            this.bottomBorderFileBox6.BodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.BottomBorder;
            this.bottomBorderFileBox6.IsSender = false;
            this.bottomBorderFileBox6.KeptValue = null;
            this.bottomBorderFileBox6.KeyKind = 0;
            this.bottomBorderFileBox6.ListenerType = EVDEFEN.BaseControl.ListenerType.None;
            this.bottomBorderFileBox6.ListenSenders = "";
            this.bottomBorderFileBox6.Location = new System.Drawing.Point(56, 136);
            this.bottomBorderFileBox6.LowerSymbol = false;
            this.bottomBorderFileBox6.MaxTextLen = 0;
            this.bottomBorderFileBox6.Name = "bottomBorderFileBox6";
            this.bottomBorderFileBox6.NameCode = "";
            this.bottomBorderFileBox6.NameID = "";
            this.bottomBorderFileBox6.NameTable = "";
            this.bottomBorderFileBox6.Nullable = true;
            this.bottomBorderFileBox6.PassWordChar = '\0';
            this.bottomBorderFileBox6.ReadOnly = false;
            this.bottomBorderFileBox6.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.bottomBorderFileBox6.Size = new System.Drawing.Size(376, 18);
            this.bottomBorderFileBox6.TabIndex = 10;
            this.bottomBorderFileBox6.Value = "";
            this.bottomBorderFileBox6.ValueTextDiff = false;
            // 
            // toolBarUpload
            // 
            this.toolBarUpload.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBarUpload.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.toolBarUpload.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                             this.toolBarButton1,
                                                                                             this.toolBarButton2,
                                                                                             this.toolBarButton3});
            this.toolBarUpload.Divider = false;
            this.toolBarUpload.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBarUpload.DropDownArrows = true;
            this.toolBarUpload.ImageList = this.imageList1;
            this.toolBarUpload.Location = new System.Drawing.Point(320, 161);
            this.toolBarUpload.Name = "toolBarUpload";
            this.toolBarUpload.OutButtonClickEvent = false;
            this.toolBarUpload.ShowToolTips = true;
            this.toolBarUpload.Size = new System.Drawing.Size(112, 24);
            this.toolBarUpload.TabIndex = 12;
            this.toolBarUpload.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarTop_ButtonClick);
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Tag = "ADD";
            this.toolBarButton1.Text = "新增";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Tag = "SAVE";
            this.toolBarButton2.Text = "确定";
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.Tag = "CANCEL";
            this.toolBarButton3.Text = "关闭";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(1, 1);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // UploadFileFrm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(456, 200);
            this.Controls.Add(this.toolBarUpload);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.bottomBorderFileBox6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.bottomBorderFileBox5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.bottomBorderFileBox4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.bottomBorderFileBox3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.bottomBorderFileBox2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bottomBorderFileBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SchemaDocFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "上传文档";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClosing);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Blocks until the dialog closes, because ShowDialog is modal; the caller is stored first
        /// so FormClosing can reach it.
        /// </summary>
        public void Show(Form iCaller)
        {
            this.m_iCaller = iCaller;
            this.ShowDialog();
        }

        /// <summary>
        /// Passed unchanged as the last argument of DataGet.UploadFile.
        /// </summary>
        public object UploadParameters
        {
            set
            {
                this.m_uploadParameters = value;
            }
            get
            {
                return this.m_uploadParameters;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            // Order matters: list index matches row order, and UpLoadFiles builds its array in
            // this order. AddUpLoadRow needs this list filled, so it only works after load.
            this.m_upLoadFiles = new ArrayList();
            this.m_upLoadFiles.Add(this.bottomBorderFileBox1);
            this.m_upLoadFiles.Add(this.bottomBorderFileBox2);
            this.m_upLoadFiles.Add(this.bottomBorderFileBox3);
            this.m_upLoadFiles.Add(this.bottomBorderFileBox4);
            this.m_upLoadFiles.Add(this.bottomBorderFileBox5);
            this.m_upLoadFiles.Add(this.bottomBorderFileBox6);
        }

        private void AddUpLoadRow()
        {
            // The newest row is always the last list entry, so new rows stack below it.
            BottomBorderFileBox lastBox = this.m_upLoadFiles[this.m_upLoadFiles.Count - 1] as BottomBorderFileBox;
            Label label = new Label();
            label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // With the six designed boxes the count is 6, so the new label reads 文档7.
            label.Text = "文档" + (this.m_upLoadFiles.Count + 1).ToString();
            // Right-aligns the new label's right edge with label1's right edge (16 + 40 = 56),
            // which is where the boxes begin.
            label.Left = this.label1.Right - label.Width;
            // For the seventh row: box 6 bottom is 136 + 18 = 154, plus 6 gives Top 160 for both
            // label and box.
            label.Top = lastBox.Bottom + BOX_ROW_MARGIN;
            BottomBorderFileBox box = new BottomBorderFileBox();
            box.Left = lastBox.Left;
            box.Top = lastBox.Bottom + BOX_ROW_MARGIN;
            // Copies the last box's size (376 x 18), so the form grows by 18 + 6 = 24 pixels per
            // added row.
            box.Size = lastBox.Size;

            //添加进集合
            this.m_upLoadFiles.Add(box);

            //改变窗体的高度
            this.Height += (box.Height + BOX_ROW_MARGIN);
            
            this.Controls.Add(label);
            this.Controls.Add(box);
            // Keeps the toolbar below the newest row; for the seventh row it moves to 160 + 18 + 6
            // = 184.
            this.toolBarUpload.Top = box.Bottom + BOX_ROW_MARGIN;
        }

        private void UpLoadFiles()
        {
            try
            {
                // One entry per box, in row order, including boxes left at their empty default
                // value.
                string [] files = new string[this.m_upLoadFiles.Count];
                for (int i = 0; i < this.m_upLoadFiles.Count; i++)
                {
                    files[i] = (this.m_upLoadFiles[i] as EVDEFEN.BaseControl.BottomBorderFileBox).Value;
                }
                // The success message appears only if this call returns without throwing.
                EVDEFEN.Data.DataGet.UploadFile(this.m_dataID, files, this.UploadParameters);
                MessageBox.Show("上传成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception err)
            {
                // Any failure is reported through CErr with a fixed code instead of propagating,
                // so the dialog stays open.
                CErr.OutPut(err, "007110801", "响应事件");
            }
        }

        //toolbar的按钮消息响应函数
        private void toolBarTop_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Assumes every button has a non-null Tag; Tags that match no case are ignored.
            switch (e.Button.Tag.ToString())
            {
                case "ADD":
                    this.AddUpLoadRow();
                    break;
                case "SAVE":
                    this.UpLoadFiles();
                    // This flag is what FormClosing hands to the caller as the refresh signal.
                    this.m_fileUpLoaded = true;
                    break;
                case "CANCEL":
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// 窗体关闭以后，把刷新标志给创建者窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
            // A null caller fails the is test, so no notification is sent.
            if (this.m_iCaller is IFereshData)
            {
                // Carries the record ID and the upload flag so the caller can decide whether to
                // reload.
                FereshArgs refreshContext = new FereshArgs(
                    this.m_dataID,
                    this.m_fileUpLoaded);

                ((IFereshData)this.m_iCaller).Feresh(this, refreshContext);
                refreshContext = null;
            }
        }
    }
}
