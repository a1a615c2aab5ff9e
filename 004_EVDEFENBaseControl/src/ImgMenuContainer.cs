/*
 * Rebuilds the items of a MainMenu or ContextMenu in place as ImgSymMenutItem entries carrying the
 * configured background and selection colors. The current items are copied to a list, replacements
 * are built and appended to the same menu, and the originals are then removed from the front. Item
 * text starting with "{n}" selects image n of the ImageList, and the prefix is stripped from the
 * source item too. ID and Tag are carried over from SymMenutItem sources. The static Update
 * methods wrap this in a temporary container that is configured, used once and disposed, turning
 * any failure into a generic Exception.
 */
namespace EVDEFEN.BaseControl
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    /// <summary>
    /// 图片菜单控件
    /// </summary>
    public class ImgMenuContainer : IDisposable
    {
        /// <summary>
        /// 菜单背景色
        /// </summary>
        private Color mBackcolor;
        /// <summary>
        /// 被选定的菜单的颜色
        /// </summary>
        private Color mSelectioncolor;
        /// <summary>
        /// Disposed by Dispose together with the container, so a borrowed list must be set to null
        /// first.
        /// </summary>
        private System.Windows.Forms.ImageList mImageList;
        /// <summary>
        /// 获取或设置菜单的选定颜色
        /// </summary>
        public Color SelectionColor
        {
            get
            {
                return mSelectioncolor;
            }
            set
            {
                mSelectioncolor = value;
            }
        }
        /// <summary>
        /// 获取或设置菜单的背景色
        /// </summary>
        public Color BackColor
        {
            get
            {
                return mBackcolor;
            }
            set
            {
                mBackcolor = value;
            }
        }
        /// <summary>
        /// 获取或设置菜单的图片列表
        /// </summary>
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

		public ImgMenuContainer()
		{
		}	
		/// <summary>
        /// 生成主菜单的显示
		/// </summary>
		/// <param name="yourOldMenu">要处理的菜单对象</param>
		/// <param name="yourClickFunction">菜单点击的事件</param>
        public void UpdateMenu(System.Windows.Forms.MainMenu yourOldMenu,ImgSymMenutItemClickEvent yourClickFunction)
		{
            // A copy of the current items is walked (Mono's MenuItemCollection(owner) starts empty
            // instead of reading the menu's items); the new items are appended to the menu itself.
            System.Collections.IList myMenu = new System.Collections.ArrayList(yourOldMenu.MenuItems);
			// yourOldMenu is typed MainMenu here, so the MainMenu overload of BuildMenuTree is
			// chosen, which also removes the original items afterwards.
			BuildMenuTree(myMenu,yourOldMenu,yourClickFunction);
		}
		/// <summary>
        /// 生成上下文菜单的显示
		/// </summary>
		/// <param name="yourOldMenu">要处理的菜单对象</param>
		/// <param name="yourClickFunction">菜单点击的事件</param>
        public void UpdateMenu(System.Windows.Forms.ContextMenu yourOldMenu, ImgSymMenutItemClickEvent yourClickFunction)
		{
            // The ContextMenu overload is chosen by the static type; unlike the main-menu path,
            // top-level items here get images, the click handler and shortcuts.
            System.Collections.IList myMenu = new System.Collections.ArrayList(yourOldMenu.MenuItems);
			BuildMenuTree(myMenu,yourOldMenu,yourClickFunction);
		}
		/// <summary>
        /// 生成菜单树
		/// </summary>
		/// <param name="myMenu">菜单MenuItem集合</param>
		/// <param name="parentMenu">父级菜单项</param>
		/// <param name="yourClickFunction">菜单点击的事件</param>
        private void BuildMenuTree(System.Collections.IList myMenu, System.Windows.Forms.MenuItem parentMenu, ImgSymMenutItemClickEvent yourClickFunction)
		{

            // Builds the children of a new item: parentMenu is the fresh ImgSymMenutItem, so
            // nothing needs removing afterwards.
            foreach (MenuItem mi in myMenu)
            {
                string strImageIndex = "";
                bool haveimage = false;
                ImgSymMenutItem myMenuItem;
                // Example: "{3}Open" gives endIndex 2, index text "3" and caption "Open". Text
                // that starts with "{" but has no "}" makes Substring throw, and "{}" or
                // non-digits make Convert.ToInt32 throw.
                if (mi.Text.StartsWith("{"))
                {
                    int endIndex = mi.Text.IndexOf("}");
                    strImageIndex = mi.Text.Substring(1, endIndex - 1);
                    haveimage = true;
                    // Stripping the prefix on the source item means the constructor below receives
                    // the caption alone; the source item keeps the stripped text.
                    mi.Text = mi.Text.Substring(endIndex + 1);
                }

                if (haveimage)
                {
                    // Every item gets the same click function, wrapped as an EventHandler, plus
                    // the source's Shortcut; the image index must exist in mImageList.
                    myMenuItem = new ImgSymMenutItem(mi.Text, new EventHandler(yourClickFunction), mi.Shortcut, mImageList.Images[Convert.ToInt32(strImageIndex)]);
                }
                else
                {
                    myMenuItem = new ImgSymMenutItem(mi.Text, new EventHandler(yourClickFunction), mi.Shortcut);
                }

                myMenuItem.BackColor = mBackcolor;
                myMenuItem.SelectionColor = mSelectioncolor;
                if (mi is SymMenutItem)
                {
                    myMenuItem.ID = ((SymMenutItem)mi).ID;
                    myMenuItem.Tag = ((SymMenutItem)mi).Tag;
                }
                parentMenu.MenuItems.Add(myMenuItem);
                // Checked, RadioCheck, DefaultItem and Enabled are copied onto items under a
                // submenu and onto top-level context menu items; top-level main-menu copies keep the defaults.
                if (mi.Checked)
                {
                    myMenuItem.Checked = true;
                }
                if (mi.RadioCheck && mi.Checked)
                {
                    myMenuItem.RadioCheck = true;
                }
                if (mi.DefaultItem)
                {
                    myMenuItem.DefaultItem = true;
                }
                if (mi.Enabled == false)
                {
                    myMenuItem.Enabled = false;
                }
                // Submenus are rebuilt recursively under the new item from a copy of the source's
                // children; the source children stay under the source item, which leaves the menu
                // with its top-level ancestor.
                if (mi.IsParent)
                {
                    var myChildMenu = new System.Collections.ArrayList(mi.MenuItems);
                    BuildMenuTree(myChildMenu, myMenuItem, yourClickFunction);
                }
			}
		}
		/// <summary>
        /// 生成菜单树
		/// </summary>
		/// <param name="myMenu">菜单MenuItem集合</param>
		/// <param name="parentMenu">父级菜单项</param>
		/// <param name="yourClickFunction">菜单点击的事件</param>
        private void BuildMenuTree(System.Collections.IList myMenu, System.Windows.Forms.MainMenu parentMenu, ImgSymMenutItemClickEvent yourClickFunction)
		{
			// iTempCount holds the original item count before any appends, so removing index 0
			// that many times deletes exactly the originals; e.g. 3 items grow to 6 and three
			// removals leave the 3 new ones.
			int iTempCount = 0;
            iTempCount = myMenu.Count;
            foreach (MenuItem mi in myMenu)
            {
                // Top-level main-menu items get text only, with no "{n}" parsing, image, click
                // handler or shortcut; their submenus get all of these.
                ImgSymMenutItem myMenuItem = new ImgSymMenutItem(mi.Text);
                myMenuItem.BackColor = mBackcolor;
                myMenuItem.SelectionColor = mSelectioncolor;
                if (mi is SymMenutItem)
                {
                    myMenuItem.ID = ((SymMenutItem)mi).ID;
                    myMenuItem.Tag = ((SymMenutItem)mi).Tag;
                }
                parentMenu.MenuItems.Add(myMenuItem);

                if (mi.IsParent)
                {
                    var myChildMenu = new System.Collections.ArrayList(mi.MenuItems);
                    BuildMenuTree(myChildMenu, myMenuItem, yourClickFunction);
                }
            
            }
			for(int i = 0;i < iTempCount;i++)
			{
				parentMenu.MenuItems.RemoveAt(0);
			}

		}
		/// <summary>
        /// 生成菜单树
		/// </summary>
		/// <param name="myMenu">菜单MenuItem集合</param>
		/// <param name="parentMenu">父级菜单项</param>
		/// <param name="yourClickFunction">菜单点击的事件</param>
        private void BuildMenuTree(System.Collections.IList myMenu, System.Windows.Forms.ContextMenu parentMenu, ImgSymMenutItemClickEvent yourClickFunction)
		{
			int iTempCount = 0;

            // Same copy-then-remove scheme as the MainMenu overload, with the per-item handling of
            // the MenuItem overload.
            iTempCount = myMenu.Count;
            foreach ( MenuItem mi in myMenu)
            {
                string strImageIndex = "";
                bool haveimage = false;
                ImgSymMenutItem myMenuItem;
                if (mi.Text.StartsWith("{"))
                {
                    int endIndex = mi.Text.IndexOf("}");
                    strImageIndex = mi.Text.Substring(1, endIndex - 1);
                    haveimage = true;
                    mi.Text = mi.Text.Substring(endIndex + 1);
                }

                if (haveimage)
                {
                    myMenuItem = new ImgSymMenutItem(mi.Text, new EventHandler(yourClickFunction), mi.Shortcut, mImageList.Images[Convert.ToInt32(strImageIndex)]);
                }
                else
                {
                    myMenuItem = new ImgSymMenutItem(mi.Text, new EventHandler(yourClickFunction), mi.Shortcut);
                }

                myMenuItem.BackColor = this.mBackcolor;
                myMenuItem.SelectionColor = this.mSelectioncolor;
                if (mi is SymMenutItem)
                {
                    myMenuItem.ID = ((SymMenutItem)mi).ID;
                    myMenuItem.Tag = ((SymMenutItem)mi).Tag;
                }
                parentMenu.MenuItems.Add(myMenuItem);
                // State is assigned outright here, so false values are copied too, not only the
                // ones that differ from the defaults.
                myMenuItem.Checked = mi.Checked;
                myMenuItem.RadioCheck = mi.RadioCheck && mi.Checked;
                myMenuItem.DefaultItem = mi.DefaultItem;
                myMenuItem.Enabled = mi.Enabled;

                if (mi.IsParent)
                {
                    var myChildMenu = new System.Collections.ArrayList(mi.MenuItems);
                    BuildMenuTree(myChildMenu, myMenuItem, yourClickFunction);
                }
            
            }
			for(int i = 0;i < iTempCount;i++)
			{
				parentMenu.MenuItems.RemoveAt(0);
			}
		}
		/// <summary>
        /// 生成主菜单的显示
		/// </summary>
		/// <param name="yourOldMenu">主菜单对象</param>
		/// <param name="imgs">图片列表</param>
        public static void Update(System.Windows.Forms.MainMenu yourOldMenu, System.Windows.Forms.ImageList imgs)
		{
            // Passes no click function; the three-argument overload then applies the default
            // colors.
            Update(yourOldMenu, imgs, null);
		}
		/// <summary>
        /// 生成主菜单的显示
		/// </summary>
		/// <param name="yourOldMenu">主菜单对象</param>
		/// <param name="imgs">图片列表</param>
		/// <param name="yourClickFunction">菜单点击的事件</param>
        public static void Update(System.Windows.Forms.MainMenu yourOldMenu, System.Windows.Forms.ImageList imgs, ImgSymMenutItemClickEvent yourClickFunction)
		{
			//青  素  的选中状态
            Update(yourOldMenu, imgs, yourClickFunction, Color.AliceBlue, Color.White);
		}
		/// <summary>
        /// 生成主菜单的显示
		/// </summary>
		/// <param name="yourOldMenu">主菜单对象</param>
		/// <param name="imgs">图片列表</param>
		/// <param name="yourClickFunction">菜单点击的事件</param>
		/// <param name="selected">选中状态的颜色</param>
		/// <param name="bgColor">菜单的背景色</param>
        public static void Update (System.Windows.Forms.MainMenu yourOldMenu, System.Windows.Forms.ImageList imgs, ImgSymMenutItemClickEvent yourClickFunction, Color selected, Color bgColor)
		{
            ImgMenuContainer myownMenu = null; ;
			// Any exception raised while building is replaced by an Exception with a fixed
			// message; the original is not attached as an inner exception.
			try
			{
                myownMenu = new ImgMenuContainer();
                myownMenu.ImageList = imgs;
                myownMenu.SelectionColor = selected;
                myownMenu.BackColor = bgColor;
                // A null click function is replaced by an empty anonymous method, so every built
                // item gets a handler that does nothing.
                myownMenu.UpdateMenu(yourOldMenu,new ImgSymMenutItemClickEvent(yourClickFunction ?? delegate { }));
			}
            catch(Exception)
			{
                throw new Exception("绘制菜单");
			}
            finally
            {
                // ImageList is cleared first so that Dispose leaves the caller's ImageList alone.
                myownMenu.ImageList = null;
                myownMenu.Dispose();
                myownMenu = null;
            }
		}
		/// <summary>
        /// 生成上下文菜单的显示
		/// </summary>
        /// <param name="yourOldMenu">上下文菜单对象</param>
        /// <param name="imgs">图片列表</param>
        public static void Update(System.Windows.Forms.ContextMenu yourOldMenu, System.Windows.Forms.ImageList imgs)
		{
            // Defaults the click function to null, which the five-argument overload turns into a
            // no-op.
            ImgMenuContainer.Update(yourOldMenu, imgs, null);
		}
		/// <summary>
        /// 生成上下文菜单的显示
		/// </summary>
		/// <param name="yourOldMenu">上下文菜单对象</param>
		/// <param name="imgs">图片列表</param>
		/// <param name="yourClickFunction">菜单点击的事件</param>
        public static void Update(System.Windows.Forms.ContextMenu yourOldMenu, System.Windows.Forms.ImageList imgs, ImgSymMenutItemClickEvent yourClickFunction)
		{
            // AliceBlue selection and White background are the same defaults the main-menu path
            // uses.
            Update(yourOldMenu, imgs, yourClickFunction, Color.AliceBlue, Color.White);
						
		}
        /// <summary>
        /// Context-menu counterpart of the five-argument MainMenu Update, with the same temporary
        /// container, exception wrapping and cleanup.
        /// </summary>
        public static void Update(System.Windows.Forms.ContextMenu yourOldMenu, System.Windows.Forms.ImageList imgs, ImgSymMenutItemClickEvent yourClickFunction, Color selected, Color bgColor)
		{
            ImgMenuContainer myMenu = null;
			try
			{
                myMenu = new ImgMenuContainer();
                myMenu.ImageList = imgs;
                myMenu.SelectionColor = selected;
                myMenu.BackColor = bgColor;
                myMenu.UpdateMenu(yourOldMenu, new ImgSymMenutItemClickEvent(yourClickFunction ?? delegate { }));
			}
            catch (System.Exception)
			{
                throw new Exception("绘制菜单");
			}
            finally
            {
                myMenu.ImageList = null;
                myMenu.Dispose();
                myMenu = null;
            }
		}
		/// <summary>
		/// 此方法/函数提供对象清除功能
		/// </summary>
        public void Dispose()
		{
			// Only the ImageList is released; the built menu items stay with the menus that hold
			// them.
			if(mImageList!=null)
			{
				mImageList.Dispose();
                mImageList = null;
			}
			
		}
	}
}
