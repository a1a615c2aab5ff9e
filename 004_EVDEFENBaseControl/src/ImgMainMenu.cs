/*
 * A MainMenu that holds an ImageList and, when Show is called, gives each ImgSymMenutItem in its
 * tree the image at its ImageIndex, skipping items whose index is -1. Show covers the top-level
 * items and ShowMenuItemImage recurses through each item's children, so every level is reached
 * depth first. The foreach loops cast every item to ImgSymMenutItem.
 */
namespace EVDEFEN.BaseControl
{
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    /// <summary>
    /// 图片菜单
    /// </summary>
    public class ImgMainMenu:MainMenu
    {
        #region//Field;
        protected System.Windows.Forms.ImageList mImageList;
        #endregion

        #region//Properties;
        [Browsable(true),DefaultValue(null),
        Category("Appearance"),Description("菜单的图标列表")]
        public ImageList ImageList
        {
            get
            {
                return mImageList;
            }
            set
            {
                this.mImageList = value;
            }
        }
        #endregion

        #region//Method;
        /// <summary>
        /// Handles only the children of item, then recurses into each; item's own icon is set by
        /// its caller.
        /// </summary>
        protected void ShowMenuItemImage(ImgSymMenutItem item)
        {
            foreach(ImgSymMenutItem child in item.MenuItems)
            {
                if(child.ImageIndex != -1)
                {
                    child.Icon = mImageList.Images[child.ImageIndex];
                }
                ShowMenuItemImage(child);
            }
        }

        public void Show()
        {
            foreach(ImgSymMenutItem child in this.MenuItems)
            {
                if(child.ImageIndex!= -1)
                {
                    child.Icon = mImageList.Images[child.ImageIndex];
                }
                ShowMenuItemImage(child);
            }
        }
        #endregion
    }
}
