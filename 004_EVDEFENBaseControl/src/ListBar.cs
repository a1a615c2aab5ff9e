/*
 * A collapsible group in a list bar: a title row that switches between expanded and collapsed,
 * with its child items below. The owning ListBarView drives it. MeasureItem fills the title and
 * item-area heights, which HeightWithScroll and HeightWithoutScroll report according to state and
 * animation. DrawItem paints the title and, when expanded or animating, the item area, setting
 * each child's position as it goes. Setters notify the owner to relayout, rebuild the watermark or
 * redraw. During an animation, SetAnimationInformation and SetAnimationOffset describe each frame,
 * and the items are drawn into a separate bitmap that is blended in at the given opacity.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 列表栏中可以接受鼠标、焦点和状态的条目 (组或项目)
	/// </summary>
	public interface IListBar : IListBarViewItemMouse, IListBarViewItemFocus, IListBarViewItemState
	{
	}

	/// <summary>
	/// 列表栏中的组: 一个可单击展开/折叠的标题, 下面是它的项目
	/// </summary>
	public class ListBar : ListBarItem, IListBarViewItemMouse
	{
		/// <summary>
		/// 项目区上下的留白
		/// </summary>
		private const int ItemsPadding = 6;

		/// <summary>
		/// A new group starts collapsed.
		/// </summary>
		private ListState barState = ListState.Collapsed;
		/// <summary>
		/// All heights stay 0 until the first MeasureItem.
		/// </summary>
		private int titleHeight = 0;
		/// <summary>
		/// Item-area heights include ItemsPadding above and below.
		/// </summary>
		private int itemsHeightWithScroll = 0;
		private int itemsHeightWithoutScroll = 0;

		private Color backColor = Color.Empty;
		private Color titleBackColorStart = Color.Empty;
		private Color titleBackColorEnd = Color.Empty;
		private Color titleForeColor = Color.Empty;
		private Color titleForeColorHot = Color.Empty;
		private bool isSpecial = false;
		private Bitmap watermark = null;
		/// <summary>
		/// Owned by the group: the old bitmap is disposed when a different one replaces it.
		/// </summary>
		private Bitmap processedWatermark = null;
		/// <summary>
		/// With this mode, DrawItems shows the processed watermark, not the raw one.
		/// </summary>
		private ListBarWatermarkMode watermarkMode = ListBarWatermarkMode.AutoColorize;
		private bool animateStateChanges = true;

		/// <summary>
		/// The group is animating while either flag is true.
		/// </summary>
		private bool expanding = false;
		private bool collapsing = false;
		/// <summary>
		/// Ranges from minus the item-area height (nothing shown) up to 0 (fully shown).
		/// </summary>
		private int animationOffset = 0;
		private int animationOpacity = 255;

		/// <summary>
		/// 构造一个折叠的组
		/// </summary>
		public ListBar()
		{
		}

		#region 状态
		/// <summary>
		/// 组的展开/折叠状态; 设置后列表栏重新布局 (不播放动画)
		/// </summary>
		public override ListState State
		{
			get { return barState; }
			set
			{
				// Setting the current state again does nothing.
				if (barState != value)
				{
					InternalSetState(value);
					// The owner remeasures and redraws at once, with no animation.
					ChangeListState();
				}
			}
		}

		/// <summary>
		/// 只改变状态, 由列表栏在切换组时调用
		/// </summary>
		internal void InternalSetState(ListState state)
		{
			// Does not notify the owner; the caller relayouts.
			barState = state;
		}

		/// <summary>
		/// 组或其中项目的展开状态改变了: 列表栏重新测量并重画
		/// </summary>
		public override void ChangeListState()
		{
			// Without an owner, nothing happens.
			if (Owner != null)
				Owner.InternalOnBarResized(this);
		}

		/// <summary>
		/// 设置所属的列表栏; 自动着色的水印随之按列表栏的风格处理
		/// </summary>
		public override void SetOwner(ListBarView newOwner)
		{
			base.SetOwner(newOwner);
			// An existing watermark needs processing once an owner exists to supply the style and
			// colours.
			if (Owner != null && watermark != null)
				Owner.InternalOnBarWatermarkChanged(this);
		}

		/// <summary>
		/// 使组可见: 列表栏滚动到组的位置
		/// </summary>
		public new void EnsureVisible()
		{
			if (Owner != null)
				Owner.InternalEnsureVisible(this);
		}

		/// <summary>
		/// 只测试标题栏; 项目由列表栏另行测试
		/// </summary>
		public new bool HitTest(Point location, int width, bool scrollShowing)
		{
			// Hits only the title row, within the side margins of the full list width.
			return location.Y >= Top && location.Y < Top + titleHeight
				&& location.X >= MarginSize && location.X < width - MarginSize;
		}

		/// <summary>
		/// 组没有被绘制 (整个在可见区之外) 时, 把它和项目的位置移到远处, 使旧位置不再被点中
		/// </summary>
		internal void InternalMakeControlsVisible(bool visible)
		{
			// Passing true does nothing.
			if (!visible)
				MoveAway(this);
		}

		private static void MoveAway(ListBarItem item)
		{
			// Places the item far above any point that can be hit.
			item.Top = int.MinValue / 2;
			// Recursion also moves nested items.
			foreach (ListBarItem subItem in item.Items)
				MoveAway(subItem);
		}
		#endregion

		#region 动画
		/// <summary>
		/// 组是否以动画方式展开/折叠
		/// </summary>
		public bool AnimateStateChanges
		{
			get { return animateStateChanges; }
		}

		/// <summary>
		/// 开始或结束动画; 两者都为 false 时动画结束
		/// </summary>
		public void SetAnimationInformation(bool expanding, bool collapsing)
		{
			// The offset and opacity are reset, so the frame looks fully expanded until the first
			// SetAnimationOffset call.
			this.expanding = expanding;
			this.collapsing = collapsing;
			animationOffset = 0;
			animationOpacity = 255;
		}

		/// <summary>
		/// 动画的一帧: 项目区相对完全展开时上移 -offset, 不透明度 opacity (0-255)
		/// </summary>
		public void SetAnimationOffset(int offset, int opacity)
		{
			animationOffset = offset;
			// Clamps the opacity to 0..255: 300 gives 255 and -5 gives 0.
			animationOpacity = opacity < 0 ? 0 : (opacity > 255 ? 255 : opacity);
		}

		private bool Animating
		{
			get { return expanding || collapsing; }
		}
		#endregion

		#region 尺寸
		/// <summary>
		/// 标题栏的高度 (显示滚动条时)
		/// </summary>
		public int TitleHeightWithScroll
		{
			// Returns the same title height whether or not a scrollbar is shown.
			get { return titleHeight; }
		}

		/// <summary>
		/// 标题栏的高度 (不显示滚动条时)
		/// </summary>
		public int TitleHeightWithoutScroll
		{
			get { return titleHeight; }
		}

		/// <summary>
		/// 组的高度 (显示滚动条时): 折叠时只有标题栏, 动画中随偏移变化
		/// </summary>
		public override int HeightWithScroll
		{
			get { return CurrentHeight(itemsHeightWithScroll); }
		}

		/// <summary>
		/// 组的高度 (不显示滚动条时)
		/// </summary>
		public override int HeightWithoutScroll
		{
			get { return CurrentHeight(itemsHeightWithoutScroll); }
		}

		private int CurrentHeight(int itemsHeight)
		{
			// While animating, the offset shrinks the height: title 24, items 112 and offset -60
			// give 76, and offset -112 leaves the title alone.
			if (Animating)
				return titleHeight + itemsHeight + animationOffset;
			// When collapsed and not animating, only the title counts.
			if (barState == ListState.Expanded)
				return titleHeight + itemsHeight;
			return titleHeight;
		}

		/// <summary>
		/// 测量标题栏和全部项目 (折叠的组也测量, 以便展开时知道高度)
		/// </summary>
		protected override void MeasureItem(ListBarItemMeasureParams measureItemParams)
		{
			Font font = TitleFont(measureItemParams.DefaultFont);
			int textHeight = (int)measureItemParams.Graphics.MeasureString(Text, font).Height;
			// TitleFont returns a new Font, so it is disposed here.
			font.Dispose();

			// At least 24 pixels, otherwise the text height plus 10: text 15 pixels high gives 25.
			titleHeight = System.Math.Max(24, textHeight + 10);
			ImageList titleImages = measureItemParams.TitleImageList;
			if (HasTitleImage(titleImages))
				titleHeight = System.Math.Max(titleHeight, titleImages.ImageSize.Height + 4);

			// Starts at 12, the padding above and below the items.
			itemsHeightWithScroll = ItemsPadding * 2;
			itemsHeightWithoutScroll = ItemsPadding * 2;
			foreach (ListBarItem item in Items)
			{
				// Children are measured even while collapsed, so the expanded height is known
				// before the group expands.
				item.InternalMeasureItem(measureItemParams);
				itemsHeightWithScroll += item.HeightWithScroll;
				itemsHeightWithoutScroll += item.HeightWithoutScroll;
			}
		}

		private Font TitleFont(Font font)
		{
			if (Font != null)
				font = Font;
			// Uses the group's own Font when set, else the default, in bold. Each call creates a
			// Font that the caller must dispose.
			return new Font(font, font.Style | FontStyle.Bold);
		}

		/// <summary>
		/// 标题图片列表中有本组的图片
		/// </summary>
		private bool HasTitleImage(ImageList titleImages)
		{
			// An out-of-range ImageIndex means no image, and layout then leaves no room for one.
			return titleImages != null && ImageIndex > -1 && ImageIndex < titleImages.Images.Count;
		}
		#endregion

		#region 外观
		/// <summary>
		/// 项目区的背景颜色; Color.Empty 时由风格决定
		/// </summary>
		public Color BackColor
		{
			get { return backColor; }
			set
			{
				backColor = value;
				// The automatic watermark colour depends on the background, so the watermark is
				// rebuilt.
				if (Owner != null)
					Owner.InternalOnBarWatermarkChanged(this);
			}
		}

		/// <summary>
		/// 标题栏渐变的开始颜色
		/// </summary>
		public Color TitleBackColorStart
		{
			get { return titleBackColorStart; }
			set
			{
				titleBackColorStart = value;
				// A title colour change needs only a redraw.
				if (Owner != null)
					Owner.InternalOnBarRedraw(this);
			}
		}

		/// <summary>
		/// 标题栏渐变的结束颜色
		/// </summary>
		public Color TitleBackColorEnd
		{
			get { return titleBackColorEnd; }
			set
			{
				titleBackColorEnd = value;
				if (Owner != null)
					Owner.InternalOnBarRedraw(this);
			}
		}

		/// <summary>
		/// 标题文字的颜色
		/// </summary>
		public Color TitleForeColor
		{
			set
			{
				titleForeColor = value;
				OnAppearanceChanged();
			}
		}

		/// <summary>
		/// 鼠标悬浮时标题文字的颜色
		/// </summary>
		public Color TitleForeColorHot
		{
			set
			{
				titleForeColorHot = value;
				OnAppearanceChanged();
			}
		}

		/// <summary>
		/// 是否为特殊组 (标题使用特殊组的颜色)
		/// </summary>
		public bool IsSpecial
		{
			get { return isSpecial; }
			set
			{
				isSpecial = value;
				// The special flag changes the colours, so the watermark is rebuilt.
				if (Owner != null)
					Owner.InternalOnBarWatermarkChanged(this);
			}
		}

		/// <summary>
		/// 项目区右下角的水印图像
		/// </summary>
		public Bitmap Watermark
		{
			get { return watermark; }
			set
			{
				watermark = value;
				if (Owner != null)
					Owner.InternalOnBarWatermarkChanged(this);
			}
		}

		/// <summary>
		/// 水印的处理方式
		/// </summary>
		public ListBarWatermarkMode WatermarkMode
		{
			get { return watermarkMode; }
		}

		/// <summary>
		/// 按项目区背景着色后的水印, 由列表栏生成
		/// </summary>
		public Bitmap ProcessedWatermark
		{
			get { return processedWatermark; }
			set
			{
				// Assigning the same instance again keeps it alive.
				if (processedWatermark != null && processedWatermark != value)
					processedWatermark.Dispose();
				processedWatermark = value;
			}
		}
		#endregion

		#region 绘制
		/// <summary>
		/// 绘制标题栏, 展开时 (或动画中) 再绘制项目区
		/// </summary>
		protected override void DrawItem(ListBarItemDrawParams drawItemParams)
		{
			// The available width depends on whether the scrollbar is showing.
			int width = drawItemParams.ScrollShowing ? drawItemParams.WidthWithScroll : drawItemParams.WidthWithoutScroll;
			Rectangle titleRect = new Rectangle(MarginSize, Top, width - MarginSize * 2, titleHeight);
			// When the title is too narrow, nothing is drawn, items included.
			if (titleRect.Width <= 0)
				return;

			DrawTitle(drawItemParams, titleRect);

			// A collapsed group that is not animating shows only its title.
			if (barState != ListState.Expanded && !Animating)
				return;

			int itemsHeight = drawItemParams.ScrollShowing ? itemsHeightWithScroll : itemsHeightWithoutScroll;
			Rectangle itemsRect = new Rectangle(titleRect.Left, titleRect.Bottom, titleRect.Width, itemsHeight);
			Bitmap animBitmap = drawItemParams.AnimBitmap;

			// If no animation bitmap is supplied, the items are drawn directly at full height,
			// even during an animation.
			if (Animating && animBitmap != null)
			{
				// 项目区先画到动画位图上, 再按偏移和不透明度贴出, 只显示标题栏以下的部分
				using (Graphics g = Graphics.FromImage(animBitmap))
				{
					// Clearing to transparent keeps the previous frame's pixels from showing.
					g.Clear(Color.Transparent);
					ListBarItemDrawParams animParams = drawItemParams.Copy(g, 0);
					DrawItems(animParams, new Rectangle(itemsRect.Left, 0, itemsRect.Width, itemsRect.Height));
				}
				// With items 100 and offset -30, 70 rows are copied from source y=30, so the items
				// slide up under the title. At -100 nothing is drawn.
				int visibleHeight = itemsHeight + animationOffset;
				if (visibleHeight > 0)
				{
					ColorMatrix matrix = new ColorMatrix();
					// Matrix33 scales alpha, so opacity 128 draws the items at about half
					// strength.
					matrix.Matrix33 = animationOpacity / 255f;
					using (ImageAttributes attributes = new ImageAttributes())
					{
						attributes.SetColorMatrix(matrix);
						drawItemParams.Graphics.DrawImage(animBitmap,
							new Rectangle(itemsRect.Left, itemsRect.Top, itemsRect.Width, visibleHeight),
							itemsRect.Left, -animationOffset, itemsRect.Width, visibleHeight,
							GraphicsUnit.Pixel, attributes);
					}
				}
			}
			else
			{
				DrawItems(drawItemParams, itemsRect);
			}
		}

		private void DrawTitle(ListBarItemDrawParams drawItemParams, Rectangle titleRect)
		{
			Graphics g = drawItemParams.Graphics;
			ListBarViewStyle style = drawItemParams.Style;
			// Drawing needs an owner, whose images supply the default colours and glyphs.
			BarImages images = Owner.Bitmaps;

			// Empty colours fall back to the owner's light and dark title colours for normal or
			// special groups.
			Color start = titleBackColorStart == Color.Empty ? images.TitleColorLight(isSpecial) : titleBackColorStart;
			Color end = titleBackColorEnd == Color.Empty ? images.TitleColorDark(isSpecial) : titleBackColorEnd;

			if (style == ListBarViewStyle.Plaintext)
			{
				// 纯文本: 只有文字和下面的一条线
				using (Pen pen = new Pen(end))
					g.DrawLine(pen, titleRect.Left, titleRect.Bottom - 1, titleRect.Right, titleRect.Bottom - 1);
			}
			else if (style == ListBarViewStyle.Classic)
			{
				using (SolidBrush brush = new SolidBrush(start))
					g.FillRectangle(brush, titleRect);
				// Classic style uses a solid fill and a raised border; other non-plaintext styles
				// use a horizontal gradient.
				ControlPaint.DrawBorder3D(g, titleRect, Border3DStyle.RaisedInner);
			}
			else
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(titleRect, start, end, LinearGradientMode.Horizontal))
					g.FillRectangle(brush, titleRect);
			}

			int textLeft = titleRect.Left + 6;
			int textRight = titleRect.Right - 4;

			// 标题图片
			ImageList titleImages = drawItemParams.TitleImageList;
			if (HasTitleImage(titleImages))
			{
				int imageTop = titleRect.Top + (titleRect.Height - titleImages.ImageSize.Height) / 2;
				// In right-to-left layout the image sits at the right, and the text area shrinks
				// from that side.
				if (drawItemParams.RightToLeft)
				{
					titleImages.Draw(g, textRight - titleImages.ImageSize.Width, imageTop, ImageIndex);
					textRight -= titleImages.ImageSize.Width + 4;
				}
				else
				{
					titleImages.Draw(g, textLeft, imageTop, ImageIndex);
					textLeft += titleImages.ImageSize.Width + 4;
				}
			}

			// 展开/折叠图标
			if (style != ListBarViewStyle.Plaintext)
			{
				// Adds 2 when expanded and 1 when hovered to the group's base collapse image. This
				// assumes the BarImageType values run collapse, collapse-hot, expand, expand-hot;
				// expanded and hovered gives base+3.
				int type = (isSpecial ? (int)BarImageType.SPECIAL_GROUPCOLLAPSE : (int)BarImageType.NORMAL_GROUPCOLLAPSE)
					+ (barState == ListState.Expanded ? 2 : 0) + (MouseOver ? 1 : 0);
				Bitmap glyph = images[(BarImageType)type];
				if (glyph != null)
				{
					int glyphTop = titleRect.Top + (titleRect.Height - glyph.Height) / 2;
					if (drawItemParams.RightToLeft)
					{
						g.DrawImage(glyph, titleRect.Left + 4, glyphTop, glyph.Width, glyph.Height);
						// In right-to-left layout the glyph sits at the left, and the text starts
						// past it.
						textLeft = System.Math.Max(textLeft, titleRect.Left + glyph.Width + 8);
					}
					else
					{
						g.DrawImage(glyph, titleRect.Right - glyph.Width - 4, glyphTop, glyph.Width, glyph.Height);
						textRight = titleRect.Right - glyph.Width - 8;
					}
				}
			}

			// 标题文字
			Color textColor = MouseOver ? titleForeColorHot : titleForeColor;
			// With no colour set, hover uses HotTrack, a special group in a gradient style uses
			// ActiveCaptionText, and all other cases use ControlText.
			if (textColor == Color.Empty)
			{
				if (MouseOver)
					textColor = SystemColors.HotTrack;
				else if (isSpecial && style != ListBarViewStyle.Classic && style != ListBarViewStyle.Plaintext)
					textColor = SystemColors.ActiveCaptionText;
				else
					textColor = SystemColors.ControlText;
			}

			Font font = TitleFont(drawItemParams.DefaultFont);
			using (StringFormat format = new StringFormat())
			using (SolidBrush brush = new SolidBrush(textColor))
			{
				if (drawItemParams.RightToLeft)
					format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				format.LineAlignment = StringAlignment.Center;
				// The title is a single line trimmed with an ellipsis, and the width is clamped at
				// 0 when the image and glyph leave no room.
				format.Trimming = StringTrimming.EllipsisCharacter;
				format.FormatFlags |= StringFormatFlags.NoWrap;
				format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
				g.DrawString(Text, font, brush,
					new RectangleF(textLeft, titleRect.Top, System.Math.Max(0, textRight - textLeft), titleRect.Height), format);
			}
			font.Dispose();

			// The focus rectangle is drawn 2 pixels inside the title only when the group has
			// focus, focus cues are on and the owner allows it.
			if (Focused && drawItemParams.ShowFocusCues && Owner.ShowFocusRect)
			{
				Rectangle focusRect = titleRect;
				focusRect.Inflate(-2, -2);
				ControlPaint.DrawFocusRectangle(g, focusRect);
			}
		}

		/// <summary>
		/// 绘制项目区: 背景、水印, 再依次绘制项目
		/// </summary>
		private void DrawItems(ListBarItemDrawParams drawItemParams, Rectangle itemsRect)
		{
			Graphics g = drawItemParams.Graphics;
			Color back = ListBarShap.BarBackColor(backColor, drawItemParams.Style, Owner.Bitmaps, isSpecial);
			using (SolidBrush brush = new SolidBrush(back))
				g.FillRectangle(brush, itemsRect);

			// Direct mode draws the raw watermark; other modes draw the owner-processed one.
			Bitmap mark = watermarkMode == ListBarWatermarkMode.Direct ? watermark : processedWatermark;
			if (mark != null)
			{
				// The clip is saved and restored, so a watermark larger than the area stays inside
				// it, anchored bottom-right.
				Region clip = g.Clip;
				g.SetClip(itemsRect, CombineMode.Intersect);
				g.DrawImage(mark, itemsRect.Right - mark.Width, itemsRect.Bottom - mark.Height, mark.Width, mark.Height);
				g.Clip = clip;
			}

			if (drawItemParams.Style != ListBarViewStyle.Plaintext)
			{
				// The border uses the same colour as the title gradient's end.
				Color end = titleBackColorEnd == Color.Empty ? Owner.Bitmaps.TitleColorDark(isSpecial) : titleBackColorEnd;
				using (Pen pen = new Pen(end))
					g.DrawRectangle(pen, itemsRect.Left, itemsRect.Top, itemsRect.Width - 1, itemsRect.Height - 1);
			}

			// Items stack from 6 pixels below the top, each placed at the current Top. Top then
			// advances by the item's height for the current scroll mode, matching the sums from
			// MeasureItem.
			drawItemParams.Top = itemsRect.Top + ItemsPadding;
			foreach (ListBarItem item in Items)
			{
				drawItemParams.Left = 0;
				item.InternalDrawItem(drawItemParams);
				drawItemParams.Top += drawItemParams.ScrollShowing ? item.HeightWithScroll : item.HeightWithoutScroll;
			}
		}
		#endregion
	}
}
