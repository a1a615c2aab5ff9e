namespace EVDEFEN.Project.BaseControl
{
    /// <summary>
    /// 定义弹性支持子页信息（结构）
    /// </summary>
    public struct SubPageInfo
    {
        /// <summary>
        /// 弹性支持子页信息构造函数
        /// </summary>
        public void Init()
        {
            // A struct cannot have its own parameterless constructor, so Init gives the defaults;
            // ShowQuery is left unchanged.
            this.PageCode = "";
            this.PageTitle = "";
            this.PageGridCaption = "";
            this.PageTable = null;
            this.PageAssociation = null;
            this.PageType = PageType.Sheet;
            this.AfterCreateControl = null;
        }

        /// <summary>
        /// 是否显示弹性支持子页查询面板
        /// </summary>
        public bool ShowQuery;
        /// <summary>
        /// 弹性支持页面编码
        /// </summary>
        public string PageCode;
        /// <summary>
        /// 弹性支持子页标题
        /// </summary>
        public string PageTitle;
        /// <summary>
        /// 弹性支持子页网格标题
        /// </summary>
        public string PageGridCaption;
        /// <summary>
        /// 弹性支持子页表对象接口基类
        /// </summary>
        public object PageTable;
        /// <summary>
        /// 弹性支持子页表关联接口基类
        /// </summary>
        public object PageAssociation;
        /// <summary>
        /// 弹性支持子页类型
        /// </summary>
        public PageType PageType;
        /// <summary>
        /// 使用此回调函数设置关联过滤条件支持表关联
        /// </summary>
        public CreateControlHandler AfterCreateControl;
    }
}
