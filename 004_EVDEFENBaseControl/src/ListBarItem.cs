/*
 * A node in a tree of rows shown inside a ListBarView: each item has its own text row, an optional
 * image and an optional child collection that is laid out beneath it while expanded. Sizing and
 * painting are two passes that must run in order: MeasureItem stores heights for both the
 * scrollbar-shown and scrollbar-hidden widths, and DrawItem reads those heights to stack rows.
 * DrawItem also records each row's position and text edges, which the hit tests and icon-click
 * check read later. Focus, mouse, size and appearance changes are reported to the owning view, and
 * expand or collapse requests climb to the root item and then go to its bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl {
	/// <summary>
	/// Reperesents an item within a ListBar
	/// </summary>
	public class ListBarItem : IListBar,
		IListBarViewItemFocus, IListBarViewItemMouse, IListBarViewItemState,
		ICloneable, EVDEFEN.Base.IDevObject {
		/// <summary>
		/// Every notification goes through this view; it is set by SetOwner and passed down to the
		/// child collection.
		/// </summary>
		private ListBarView owner = null;

		private string m_id = "";
		private string m_code = "";

		private string text = "";
		private int imageIndex = -1;
		/// <summary>
		/// Lowercased character that follows the first '&amp;' in the text, or '\0' when there is
		/// none; ContainsMnemonic compares against it.
		/// </summary>
		private char mnemonicCode = '\0';
		/// <summary>
		/// Horizontal text edges recorded by the last DrawSelf, so IsHitImage can tell the icon
		/// area from the text.
		/// </summary>
		private int m_textLeft = 0;
		private int m_textRight = 0;
		private bool m_rightToLeft = false;
		private object tag = null;
		private string toolTipText = "";
		private int spacingAfter = 0;
		/// <summary>
		/// Base unit for indentation and padding: top-level rows start at twice this, and measuring
		/// subtracts four times this from the width.
		/// </summary>
		private int marginSize = 12;
		/// <summary>
		/// These totals include the heights of expanded children, so PreferItemHeight subtracts the
		/// child totals to get this row alone.
		/// </summary>
		private int heightWithScroll = 0;
		private int heightWithoutScroll = 0;
		private int widthWithScroll = 0;
		private int widthWithoutScroll = 0;
		private int top = 0;
		private int left = 0;
		/// <summary>
		/// Row size cached by the last DrawSelf and used by HitTestSelf and IsHitImage.
		/// </summary>
		private int m_preferItemWidth = 0;
		private int m_preferItemHeight = 0;
		private bool mouseDown = false;
		private bool mouseOver = false;
		private bool hasFocus = false;
		private ListBarItem parent = null;
		private ListBarItemCollection items = null;

		private ListState state = ListState.Collapsed;
		/// <summary>
		/// Sum of the children's heights from the last measure pass; reset to zero when the item is
		/// collapsed or has no children.
		/// </summary>
		private int subItemsHeightWithoutScroll = 0;
		private int subItemsHeightWithScroll = 0;
		private Font font = null;
		private bool bold = false;
		private Color hotForeColor = Color.Empty;
		private Color foreColor = Color.Empty;

		public ListBarItem() {
		}

		#region IListBarViewItemFocus Members

		public virtual bool Focused {
			get { return this.hasFocus; }
			// Even setting the same value redraws; only a true value notifies the owner and
			// scrolls the row into view.
			set {
				this.hasFocus = value;
				if (value == true) {
					if (this.owner != null) {
						if (value == true) {
							this.owner.InternalOnItemFocus(this);
						}
					}
					this.EnsureVisible();
				}
				this.OnAppearanceChanged();
			}
		}

		public virtual bool ShowFocus {
			get { return true; }
		}

		#endregion

		#region IListBarViewItemMouse Members

		public bool MouseOver {
			get { return this.mouseOver; }
			set {
				if (this.mouseOver != value) {
					this.mouseOver = value;
					if (value == true) {
						// The owner is used here without a null check, so this setter needs the
						// item to be attached to a view.
						this.owner.InternalOnItemMouseOver(this);
					}
					this.OnAppearanceChanged();
				}
			}
		}

		public bool MouseDown {
			get { return this.mouseDown; }
			set {
				if (this.mouseDown != value) {
					this.mouseDown = value;
					// A press focuses the row first, so the focus notification reaches the owner
					// before the mouse-down notification.
					if (value == true) {
						this.Focused = value;
					}
					if (value == true) {
						this.owner.InternalOnItemMouseDown(this);
					}
					this.OnAppearanceChanged();
				}
			}
		}

		public virtual bool Clickable {
			get { return true; }
		}

		/// <summary>
		/// Toggles expansion only when the cursor is over the icon area. It writes the field
		/// directly, so the owner's state-change hook is skipped, and ChangeListState then asks the
		/// bar to re-layout.
		/// </summary>
		public virtual void Click() {
			if (this.IsHitImage() == true) {
				switch (this.state) {
				case ListState.Expanded:
					this.state = ListState.Collapsed;
					break;
				case ListState.Collapsed:
					this.state = ListState.Expanded;
					break;
				}
				this.ChangeListState();
			}
		}

		/// <summary>
		/// A double click anywhere on the row toggles expansion, but only for items that actually
		/// have children.
		/// </summary>
		public virtual void DoubleClick() {
			if (this.items != null && this.items.Count > 0) {
				if (this.state == ListState.Collapsed) {
					this.state = ListState.Expanded;
				} else {
					this.state = ListState.Collapsed;
				}
				this.ChangeListState();
			}
		}

		#endregion

		#region IListBarViewItemState Members

		public virtual ListState State {
			get { return this.state; }
			set {
				// Only a real change reaches the owner, unlike Click and DoubleClick, which change
				// the field directly.
				if (this.state != value) {
					this.state = value;
					// 内部的状态改变
					if ((object)Owner != null) {
						Owner.InternalChangeBarItemState(this);
					}
				}
			}
		}

		/// <summary>
		/// Climbs parent by parent to the top-level item, which hands the request to its bar;
		/// nested items never call the bar themselves.
		/// </summary>
		public virtual void ChangeListState() {
			if (this.parent != null) {
				parent.ChangeListState();
			} else {
				this.Bar.ChangeListState();
			}
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// The copy gets only the appearance fields from CloneFields; it has no owner, parent, ID,
		/// code, children or expand state.
		/// </summary>
		public virtual object Clone() {
			ListBarItem item = new ListBarItem();
			this.CloneFields(item);
			return item;
		}

		#endregion

		/// <summary>
		/// Pre-order depth-first search by ID: each child is compared before its own subtree is
		/// searched. The first match is focused, and only its immediate parent is expanded here.
		/// </summary>
		internal ListBarItem InternalSelect(string itemID) {
			if (this.items == null) {
				return null;
			}
			foreach (ListBarItem item in this.items) {
				if (item.ID == itemID) {
					item.Focused = true;
					if (this.state != ListState.Expanded) {
						this.State = ListState.Expanded;
						this.ChangeListState();
					}
					return item;
				} else {
					ListBarItem selectItem = item.InternalSelect(itemID);
					if (selectItem != null) {
						return selectItem;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Searches by reference rather than by ID and only focuses the match; unlike the ID
		/// search, it expands nothing.
		/// </summary>
		internal bool InternalSelect(ListBarItem item) {
			if (this.items == null || item == null) {
				return false;
			}
			foreach (ListBarItem subitem in this.items) {
				if (object.ReferenceEquals(item, subitem)) {
					item.Focused = true;
					return true;
				} else {
					if (subitem.InternalSelect(item)) {
						return true;
					}
				}
			}
			return false;
		}

		public void EnsureVisible() {
			if (this.owner != null) {
				this.owner.InternalEnsureVisible(this);
			}
		}

		/// <summary>
		/// True if the point is on this row or on any descendant row. Children are tested only
		/// while the item is not collapsed.
		/// </summary>
		public bool HitTest(Point location) {
			return this.HitTestSelf(location) || this.HitTestSubItems(location);
		}

		/// <summary>
		/// On success hitItem is set to the row that was hit. The own row is tested before
		/// children, so a point on this row never reaches the child rows.
		/// </summary>
		public bool HitTest(Point location, ref ListBarItem hitItem) {
			return this.HitTestSelf(location, ref hitItem) || this.HitTestSubItems(location, ref hitItem);
		}

		/// <summary>
		/// The width and scrollbar arguments are ignored; it uses the same bounds as the
		/// one-argument overload.
		/// </summary>
		public bool HitTest(Point location, int width, bool scrollShowing) {
			return this.HitTest(location);
		}

		/// <summary>
		/// This reads the live cursor position, not the click point. Only X is checked: anything
		/// from Left up to two pixels before the text counts as the icon, or in right-to-left mode
		/// anything from two pixels after the text to the row's right edge. The text bounds come
		/// from the last DrawSelf, so this relies on a prior paint.
		/// </summary>
		protected bool IsHitImage() {
			// 获取鼠标位置
			System.Drawing.Point mousePos = this.owner.PointToClient(Cursor.Position);
			if (this.m_rightToLeft) {
				return mousePos.X >= this.m_textRight + 2 && mousePos.X <= this.Left + this.m_preferItemWidth;
			}
			// 确定是否点击了图标
			if (mousePos.X >= this.Left && mousePos.X <= this.m_textLeft - 2) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Both edges are inclusive and use the position and size from the last paint. For example,
		/// with top 100 and height 20, Y values 100 through 120 all hit.
		/// </summary>
		protected bool HitTestSelf(Point location) {
			bool hitSelf = false;
			if (location.Y >= this.top && location.Y <= this.top + this.m_preferItemHeight) {
				if (location.X >= this.Left && location.X <= this.Left + this.m_preferItemWidth) {
					hitSelf = true;
				}
			}
			return hitSelf;
		}

		protected bool HitTestSelf(Point location, ref ListBarItem hitItem) {
			bool hitSelf = false;
			if (location.Y >= this.top && location.Y <= this.top + this.m_preferItemHeight) {
				if (location.X >= this.Left && location.X <= this.Left + this.m_preferItemWidth) {
					hitSelf = true;
					hitItem = this;
				}
			}
			return hitSelf;
		}

		protected bool HitTestSubItems(Point location, ref ListBarItem hitItem) {
			if (this.items == null) {
				return false;
			}
			if (this.State == ListState.Collapsed) {
				return false;
			}
			foreach (ListBarItem item in this.items) {
				if (item.HitTest(location, ref hitItem)) {
					return true;
				}
			}
			return false;
		}

		protected bool HitTestSubItems(Point location) {
			if (this.items == null) {
				return false;
			}
			if (this.State == ListState.Collapsed) {
				return false;
			}
			foreach (ListBarItem item in this.items) {
				if (item.HitTest(location)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// For example, "&amp;File" gives 'f', while "Save &amp;" has nothing after the ampersand
		/// and gives '\0'. Only the first ampersand counts.
		/// </summary>
		protected void DetermineMnemonicKey() {
			int ampIndex = text.IndexOf("&");
			if (ampIndex > -1 && ampIndex < (text.Length - 1)) {
				this.mnemonicCode = text.Substring(ampIndex + 1, 1).ToLower().ToCharArray()[0];
				return;
			}
			this.mnemonicCode = '\0';
		}

		protected virtual void OnSizeChanged() {
			if (this.owner != null) {
				this.owner.InternalOnItemSizeChanged(this);
			}
		}

		protected virtual void OnAppearanceChanged() {
			if (this.owner != null) {
				this.owner.InternalOnItemRedraw(this);
			}
		}

		/// <summary>
		/// Moving to a different view removes the item from the old one, passes the new view down
		/// to the children, and then adds the item to the new one. Reassigning the same view does
		/// nothing.
		/// </summary>
		public virtual void SetOwner(ListBarView newOwner) {
			if (this.owner == null || this.owner != newOwner) {
				if (this.owner != null) {
					this.owner.InternalOnItemRemoved(this);
				}
				this.owner = newOwner;
				if (this.items != null) {
					this.items.SetOwner(newOwner);
				}
				if (this.owner != null) {
					this.owner.InternalOnItemAdd(this);
				}
			}
		}

		/// <summary>
		/// Size is zero when there is no image list or the index is negative. Unlike DrawItemImage,
		/// the index is not checked against the image count.
		/// </summary>
		public Size MeasureImage(ListBarItemMeasureParams measureItemParams) {
			Size size = new Size(0, 0);

			if (measureItemParams.ImageList != null && this.ImageIndex > -1) {
				// 计算图片占用空间大小
				size.Width = measureItemParams.ImageList.ImageSize.Width;
				size.Height = measureItemParams.ImageList.ImageSize.Height;
			}
			return size;
		}

		/// <summary>
		/// For items with children, the image list is swapped for the one the owner returns from
		/// InternalChangeBarItemState and restored afterwards, so later rows draw with the caller's
		/// list. The image index is saved and restored around the draw as well.
		/// </summary>
		public virtual int DrawImage(ListBarItemDrawParams drawItemParams, Rectangle itemRectangle) {
			int imageWidth = 0;
			if (this.items != null &&
				this.items.Count > 0) {
				// 获取树状节点的图片索引
				int defIndex = this.InternalImageIndex;
				// 获取树状节点的展开或闭合的状态图片
				ImageList defImageList = drawItemParams.ImageList;
				drawItemParams.ImageList = this.Owner.InternalChangeBarItemState(this);

				imageWidth = this.DrawItemImage(drawItemParams, itemRectangle);

				// 还原
				this.InternalImageIndex = defIndex;
				drawItemParams.ImageList = defImageList;
			} else {
				imageWidth = this.DrawItemImage(drawItemParams, itemRectangle);
			}
			return imageWidth;
		}

		/// <summary>
		/// Draws only when the index is inside the list and returns the pixels used, otherwise 0.
		/// In right-to-left mode the image is drawn against the row's right edge; it always sits
		/// one pixel below the top.
		/// </summary>
		protected int DrawItemImage(ListBarItemDrawParams drawItemParams, Rectangle itemRectangle) {
			int imageWidth = 0;
			if (this.ImageIndex > -1 &&
				drawItemParams.ImageList != null &&
				this.ImageIndex < drawItemParams.ImageList.Images.Count) {
				imageWidth = drawItemParams.ImageList.ImageSize.Width;

				if (drawItemParams.RightToLeft) {
					drawItemParams.ImageList.Draw(drawItemParams.Graphics
						, itemRectangle.Right - drawItemParams.ImageList.ImageSize.Width
						, itemRectangle.Top + 1
						, this.ImageIndex);
				} else {
					drawItemParams.ImageList.Draw(drawItemParams.Graphics
					, itemRectangle.Left
					, itemRectangle.Top + 1
					, this.ImageIndex);
				}
			}
			return imageWidth;
		}

		/// <summary>
		/// Must run before drawing, because PreferItemHeight and DrawSubItems read the heights this
		/// pass stores.
		/// </summary>
		internal void InternalMeasureItem(ListBarItemMeasureParams measureItemParams) {
			this.MeasureItem(measureItemParams);
		}

		protected virtual void MeasureItem(ListBarItemMeasureParams measureItemParams) {
			this.MeasureSelf(measureItemParams);
			this.MeasureSubItems(measureItemParams);
		}

		protected virtual void MeasureSelf(ListBarItemMeasureParams measureItemParams) {
			int lowestImageHeight = 0;
			int controlHeight = 0;

			int widthWithScroll = 0;
			int widthWithoutScroll = 0;

			// 计算文字可以用的控件宽度
			int realWidth = measureItemParams.WidthWithoutScroll - this.MarginSize * 4;

			// 计算图片的大小占用
			Size imgSize = this.MeasureImage(measureItemParams);

			lowestImageHeight = imgSize.Height;
			controlHeight = lowestImageHeight;
			widthWithScroll = imgSize.Width + 4;
			widthWithoutScroll = imgSize.Width + 4;

			realWidth -= imgSize.Width + 4;

			Font font = this.Font;
			bool dispose = false;
			if (font == null) {
				font = measureItemParams.DefaultFont;
			}
			if (this.Bold && (font.Style & FontStyle.Bold) != FontStyle.Bold) {
				font = new Font(font.FontFamily.Name, font.Size, font.Style | FontStyle.Bold);
				dispose = true;
			}

			realWidth -= 6;

			// 计算文字的大小
			SizeF size = measureItemParams.Graphics.MeasureString(
					this.Text,
					font,
					realWidth
				);
			// The no-scroll height is the larger of the image height and the wrapped text height
			// plus 4.
			if (size.Height + 4 > lowestImageHeight) {
				lowestImageHeight = (int)size.Height + 4;
				controlHeight = lowestImageHeight;
			}

			widthWithoutScroll = (int)size.Width;

			// Narrows the text area by the scrollbar width. For example, 200 without and 183 with
			// a scrollbar takes 126 down to 109, and the text is measured again, since it may wrap
			// onto more lines.
			realWidth -= measureItemParams.WidthWithoutScroll - measureItemParams.WidthWithScroll;

			// 重新获取文字的高度
			size = measureItemParams.Graphics.MeasureString(
					this.Text,
					font,
					realWidth
				);
			// Starts from the no-scroll height, so the scroll height is never smaller than it.
			if (size.Height + 4 > controlHeight) {
				controlHeight = (int)size.Height + 4;
			}

			widthWithScroll = (int)size.Width;

			if (dispose) {
				font.Dispose();
			}

			// The stored widths are the measured text widths from the two passes.
			this.HeightWithScroll = controlHeight;
			this.HeightWithoutScroll = lowestImageHeight;
			this.WidthWithScroll = widthWithScroll;
			this.WidthWithoutScroll = widthWithoutScroll;
		}

		/// <summary>
		/// Collapsed items keep child totals at zero, so their height is their own row alone.
		/// </summary>
		protected virtual void MeasureSubItems(ListBarItemMeasureParams measureItemParams) {
			subItemsHeightWithScroll = 0;
			subItemsHeightWithoutScroll = 0;
			if (this.items == null || this.state == ListState.Collapsed) {
				return;
			}

			foreach (ListBarItem subItem in this.items) {
				subItem.InternalMeasureItem(measureItemParams);
				subItemsHeightWithScroll += subItem.HeightWithScroll;
				subItemsHeightWithoutScroll += subItem.HeightWithoutScroll;
			}

			// Added on top of the row height MeasureSelf just set, which is why MeasureSelf must
			// run first.
			this.HeightWithScroll += this.subItemsHeightWithScroll;
			this.HeightWithoutScroll += this.subItemsHeightWithoutScroll;
		}

		private int MeasureItemWidth(ListBarItemDrawParams drawItemParams) {
			this.m_preferItemWidth = this.PreferItemWidth(drawItemParams);
			return m_preferItemWidth;
		}

		private int MeasureItemHeight(ListBarItemDrawParams drawItemParams) {
			this.m_preferItemHeight = this.PreferItemHeight(drawItemParams);
			return m_preferItemHeight;
		}

		internal void InternalDrawItem(ListBarItemDrawParams drawItemParams) {
			// Recorded before drawing so the vertical hit test uses this pass's position.
			this.top = drawItemParams.Top;
			this.DrawItem(drawItemParams);
		}

		protected virtual void DrawItem(ListBarItemDrawParams drawItemParams) {
			this.DrawSelf(drawItemParams);
			this.DrawSubItems(drawItemParams);
		}

		protected virtual void DrawSelf(ListBarItemDrawParams drawItemParams) {
			Font font = this.Font;
			bool dispose = false;
			if (font == null) {
				font = drawItemParams.DefaultFont;
			}

			FontStyle fontStyle = font.Style;

			// 粗体
			if (this.Bold) {
				fontStyle |= FontStyle.Bold;
			}

			if (fontStyle != font.Style) {
				font = new Font(font.FontFamily.Name, font.Size, fontStyle);
				dispose = true;
			}

			StringFormat strFormat = null;
			if (drawItemParams.RightToLeft) {
				strFormat = new StringFormat(StringFormatFlags.DirectionRightToLeft);
			} else {
				strFormat = new StringFormat();
			}
			strFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;


			Color textColor = this.foreColor;

			// 先加载鼠标悬浮的颜色
			if (this.MouseOver == true && this.Clickable) {
				textColor = this.hotForeColor;
			}

			if (textColor == Color.Empty) {
				textColor = ListBarShap.ItemTextColor(drawItemParams.Style, this.Clickable, this.MouseOver);
			}

			// A left of zero marks a top-level row and is replaced by two margins (24 by default).
			// Child rows arrive with the parent's text left as their left.
			this.Top = drawItemParams.Top;
			this.Left = drawItemParams.Left;

			if (this.Left == 0) {
				this.Left = this.MarginSize * 2;
			}

			// A trailing character is added before measuring, so the focus highlight is a little
			// wider than the text itself.
			int textWidth = (int)drawItemParams.Graphics.MeasureString(this.Text + '1', font).Width;
			int itemWidth = this.MeasureItemWidth(drawItemParams);
			int itemHeight = this.MeasureItemHeight(drawItemParams);

			Rectangle itemRect = new Rectangle(Left, this.Top, itemWidth, itemHeight);
			int imageWidth = this.DrawImage(drawItemParams, itemRect);

			if (!drawItemParams.RightToLeft) {
				// In left-to-right mode the text starts after the image plus a 2-pixel gap. In
				// right-to-left mode the image takes the right end, so only the width shrinks.
				itemRect.X += imageWidth + 2;
			}

			itemRect.Width -= imageWidth + 2;
			itemWidth = itemRect.Width;
			// The width is narrowed to the text width only while the focus highlight is filled,
			// then restored to the full remaining width for drawing the text.
			itemRect.Width = textWidth;


			SolidBrush brush = new SolidBrush(SystemColors.Highlight);

			// 显示焦点
			if (this.Clickable && this.Focused) {
				drawItemParams.Graphics.FillRectangle(brush, itemRect);
				// The focus colour takes precedence over both the item colours and the style
				// colour chosen above.
				textColor = SystemColors.HighlightText;
			}

			itemRect.Width = itemWidth;

			// 计算文字绘制起点
			this.m_textLeft = itemRect.X;
			this.m_textRight = itemRect.Right;
			this.m_rightToLeft = drawItemParams.RightToLeft;

			brush.Color = textColor;

			RectangleF textRect = new RectangleF((float)itemRect.X, (float)(itemRect.Y + 3), (float)itemRect.Width, (float)(itemRect.Height - 3));
			drawItemParams.Graphics.DrawString(this.Text, font, brush, textRect, strFormat);

			brush.Dispose();
			strFormat.Dispose();
			if (dispose) {
				font.Dispose();
			}
		}

		protected virtual void DrawSubItems(ListBarItemDrawParams drawItemParams) {
			if (this.State == ListState.Expanded && this.items != null) {
				// Children start right below this row; PreferItemHeight gives this row alone,
				// without the child totals.
				int totalHeight = this.PreferItemHeight(drawItemParams);
				int itemTop = drawItemParams.Top + totalHeight;
				drawItemParams.Top = itemTop;
				drawItemParams.Left = this.m_textLeft;

				foreach (ListBarItem subItem in this.items) {
					subItem.InternalDrawItem(drawItemParams);

					// Children are stacked using whichever height matches the current scrollbar
					// state.
					int subItemHeight = drawItemParams.ScrollShowing ? subItem.HeightWithScroll : subItem.HeightWithoutScroll;
					totalHeight += subItemHeight;
					itemTop = subItemHeight + drawItemParams.Top;
					drawItemParams.Top = itemTop;
				}

				// Puts Top back to the value it had on entry. For example, Top 100, own row 20 and
				// two children of 18: itemTop reaches 156, totalHeight is 56, and 156 − 56 = 100.
				// The caller must advance Top itself.
				itemTop -= totalHeight;
				drawItemParams.Top = itemTop;

				// Left is reset to this item's own left, which for a top-level row is the
				// two-margin indent.
				drawItemParams.Left = this.Left;
			}
		}

		/// <summary>
		/// The font is shared by reference. The setters' change notifications do nothing on a clone
		/// that has no owner yet.
		/// </summary>
		protected virtual void CloneFields(ListBarItem cloneTo) {
			cloneTo.Tag = this.tag;
			cloneTo.Text = this.text;
			cloneTo.Bold = this.bold;
			cloneTo.Font = this.font;
			cloneTo.ImageIndex = this.imageIndex;
			cloneTo.ToolTipText = this.toolTipText;
			cloneTo.SpacingAfter = this.spacingAfter;
			cloneTo.ForeColor = this.foreColor;
			cloneTo.ForeColorHot = this.hotForeColor;
		}

		/// <summary>
		/// Sets the index without the redraw that ImageIndex triggers; DrawImage uses it while
		/// painting.
		/// </summary>
		internal int InternalImageIndex {
			get { return this.imageIndex; }
			set { this.imageIndex = value; }
		}

		public int ImageIndex {
			get { return this.imageIndex; }
			set {
				if (this.imageIndex != value) {
					this.imageIndex = value;
					this.OnAppearanceChanged();
				}
			}
		}

		public string ID {
			get { return this.m_id; }
			set { this.m_id = value; }
		}

		public string Code {
			get { return this.m_code; }
			set { this.m_code = value; }
		}

		public virtual string Text {
			get { return this.text; }
			set {
				// A change re-parses the mnemonic and reports a size change, because wrapped text
				// can change the row height.
				if (!this.text.Equals(value)) {
					this.text = value;
					this.DetermineMnemonicKey();
					this.OnSizeChanged();
				}
			}
		}

		public string ToolTipText {
			get { return this.toolTipText; }
			set {
				this.toolTipText = value;
			}
		}

		public int SpacingAfter {
			get { return this.spacingAfter; }
			set {
				if (this.spacingAfter != value) {
					this.spacingAfter = value;
					this.OnSizeChanged();
				}
			}
		}

		/// <summary>
		/// Reports a size change even when the same font is assigned again.
		/// </summary>
		public Font Font {
			get { return this.font; }
			set {
				this.font = value;
				this.OnSizeChanged();
			}
		}

		public bool Bold {
			get { return this.bold; }
			set {
				if (this.bold != value) {
					this.bold = value;
					this.OnSizeChanged();
				}
			}
		}

		public Color ForeColor {
			get { return this.foreColor; }
			set {
				if (this.foreColor != value) {
					this.foreColor = value;
					this.OnAppearanceChanged();
				}
			}
		}

		public Color ForeColorHot {
			get { return this.hotForeColor; }
			set {
				if (this.hotForeColor != value) {
					this.hotForeColor = value;
					this.OnAppearanceChanged();
				}
			}
		}

		/// <summary>
		/// The stored code is lowercase, so an uppercase character never matches.
		/// </summary>
		public virtual bool ContainsMnemonic(char charCode) {
			return charCode == this.mnemonicCode;
		}

		public object Tag {
			get { return this.tag; }
			set { this.tag = value; }
		}

		/// <summary>
		/// Nested items resolve their bar through their top-level ancestor, since the owner maps
		/// only root items to bars.
		/// </summary>
		public ListBar Bar {
			get {

				if (this.parent == null) {
					return this.owner.InternalBarForItem(this);
				} else {
					ListBarItem item = this.Parent;
					while (item.Parent != null) {
						item = item.Parent;
					}
					return this.owner.InternalBarForItem(item);
				}
			}
		}

		public ListBarItem Parent {
			get { return this.parent; }
			set { this.parent = value; }
		}

		/// <summary>
		/// Created on first access and tied to the current owner and to this item as parent, so the
		/// collection's children can find the view.
		/// </summary>
		public ListBarItemCollection Items {
			get {
				if (this.items == null) {
					this.items = new ListBarItemCollection();
					items.SetOwner(this.owner);
					this.items.SetItemOwner(this);
				}
				return this.items;
			}
		}

		/// <summary>
		/// Available width minus two right-hand margins minus the indent. Example: width 200, no
		/// scrollbar → 176; a top-level row with left 0 gives 152, and a child with left 44 gives
		/// 132.
		/// </summary>
		protected virtual int PreferItemWidth(ListBarItemDrawParams drawItemParams) {
			int width = (drawItemParams.ScrollShowing ? drawItemParams.WidthWithScroll : drawItemParams.WidthWithoutScroll) - this.MarginSize * 2;
			return width - (drawItemParams.Left == 0 ? this.MarginSize * 2 : drawItemParams.Left);
		}

		/// <summary>
		/// Returns this row's height alone by removing the measured child total. The subtraction
		/// happens only when the total is larger than the child sum, so a zero child total leaves
		/// it unchanged.
		/// </summary>
		protected virtual int PreferItemHeight(ListBarItemDrawParams drawItemParams) {
			int height = drawItemParams.ScrollShowing ? this.HeightWithScroll : this.HeightWithoutScroll;

			int subItemHeight = drawItemParams.ScrollShowing ? this.subItemsHeightWithScroll : this.subItemsHeightWithoutScroll;
			if (height > subItemHeight) {
				height -= subItemHeight;
			}

			return height;
		}

		protected virtual int MarginSize {
			get { return this.marginSize; }
		}

		public virtual int HeightWithScroll {
			get { return this.heightWithScroll; }
			set { this.heightWithScroll = value; }
		}
		public virtual int HeightWithoutScroll {
			get { return this.heightWithoutScroll; }
			set { this.heightWithoutScroll = value; }
		}

		protected virtual int WidthWithScroll {
			get { return widthWithScroll; }
			set { widthWithScroll = value; }
		}
		protected virtual int WidthWithoutScroll {
			get { return widthWithoutScroll; }
			set { widthWithoutScroll = value; }
		}

		public int Top {
			get { return this.top; }
			set { this.top = value; }
		}

		public int Left {
			get { return this.left; }
			set { this.left = value; }
		}

		protected ListBarView Owner {
			get { return owner; }
		}
	}
}
