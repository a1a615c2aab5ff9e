/*
 * Supplies the colours, glyphs and image tints that the list bar draws with. ListBarShap holds
 * static colour rules and a modifier-key check, and BarBackColor asks a loaded BarImages for its
 * dark title colour and then mixes it into the window colour with Blend. BarImages keeps four
 * title colours and a bitmap array that Load fills for one view style; the indexer and the colour
 * getters only reflect that style after Load has run. ImageStyle recolours a bitmap in place,
 * changing either its palette or each of its pixels.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// ListBarShap 列表栏的颜色与按键辅助类。
	/// </summary>
	public class ListBarShap
	{
		/// <summary>
		/// 项目文字的颜色: 不可点击时为灰色, 鼠标悬浮时为热点颜色
		/// </summary>
		public static Color ItemTextColor(ListBarViewStyle style, bool clickable, bool mouseOver)
		{
			// The disabled check comes first, so an item that cannot be clicked stays gray even
			// while the mouse is over it.
			if (!clickable)
				return SystemColors.GrayText;
			if (mouseOver)
				return SystemColors.HotTrack;
			return style == ListBarViewStyle.Classic ? SystemColors.ControlText : SystemColors.WindowText;
		}

		/// <summary>
		/// 判断一个修饰键 (Shift, Ctrl, Alt) 当前是否按下; 其他键返回 false
		/// </summary>
		public static bool KeyIsPressed(Keys key)
		{
			// Keys.None is the "not a modifier" marker, so any key outside the three groups below
			// makes the method return false.
			Keys modifier = Keys.None;
			switch (key)
			{
				case Keys.ShiftKey:
				case Keys.LShiftKey:
				case Keys.RShiftKey:
				case Keys.Shift:
					modifier = Keys.Shift;
					break;
				case Keys.ControlKey:
				case Keys.LControlKey:
				case Keys.RControlKey:
				case Keys.Control:
					modifier = Keys.Control;
					break;
				case Keys.Menu:
				case Keys.LMenu:
				case Keys.RMenu:
				case Keys.Alt:
					modifier = Keys.Alt;
					break;
			}
			// Left, right and generic key codes all collapse to the single modifier flag, because
			// Control.ModifierKeys reports only Shift, Control and Alt, not which side was
			// pressed.
			return modifier != Keys.None && (Control.ModifierKeys & modifier) == modifier;
		}

		/// <summary>
		/// 组内容区的背景颜色: 指定了颜色就用它, 经典风格用控件颜色,
		/// 其余风格在窗口颜色上淡淡地混入标题的深色
		/// </summary>
		public static Color BarBackColor(Color back, ListBarViewStyle style, BarImages images, bool special)
		{
			// An explicit colour wins over every style rule; Color.Empty is the marker for "not
			// set".
			if (back != Color.Empty)
				return back;
			if (style == ListBarViewStyle.Classic)
				return SystemColors.Control;
			// With amount 0.2, a dark red of 100 over a window red of 200 gives 200 + (100 - 200)
			// * 0.2 = 180, which is mostly window colour with a light tint of the title.
			return Blend(images.TitleColorDark(special), SystemColors.Window, 0.2f);
		}

		/// <summary>
		/// 按比例 amount 将颜色 color 混入 background
		/// </summary>
		internal static Color Blend(Color color, Color background, float amount)
		{
			// Linear interpolation per channel: amount 0 returns background and amount 1 returns
			// color. The three-argument FromArgb makes the result opaque, whatever the inputs'
			// alpha.
			return Color.FromArgb(
				(int)(background.R + (color.R - background.R) * amount),
				(int)(background.G + (color.G - background.G) * amount),
				(int)(background.B + (color.B - background.B) * amount));
		}
	}

	/// <summary>
	/// 列表栏组标题的颜色和展开/折叠图标, 按 <see cref="BarImageType"/> 索引
	/// </summary>
	public class BarImages
	{
		/// <summary>
		/// Indexed by the numeric value of BarImageType. Load fills slots 0 to 7.
		/// </summary>
		private Bitmap[] images = new Bitmap[10];
		private Color normalTitleColorLight = Color.Empty;
		private Color normalTitleColorDark = Color.Empty;
		private Color specialTitleColorLight = Color.Empty;
		private Color specialTitleColorDark = Color.Empty;

		/// <summary>
		/// 构造, 在 Load 之前没有图标
		/// </summary>
		public BarImages()
		{
		}

		/// <summary>
		/// 按风格设定标题颜色, 并绘制展开/折叠图标 (16x16)
		/// </summary>
		public void Load(IntPtr handle, ListBarViewStyle style)
		{
			// The classic style uses flat title colours, so its light and dark ends are the same
			// and no gradient shows.
			if (style == ListBarViewStyle.Classic)
			{
				normalTitleColorLight = normalTitleColorDark = SystemColors.Control;
				specialTitleColorLight = specialTitleColorDark = SystemColors.ControlDark;
			}
			else
			{
				normalTitleColorLight = SystemColors.Window;
				normalTitleColorDark = SystemColors.InactiveCaption;
				specialTitleColorLight = SystemColors.GradientActiveCaption;
				specialTitleColorDark = SystemColors.ActiveCaption;
			}

			// For each slot, bit 1 of the index picks the expanded glyph and bit 0 picks the hover
			// glyph. For example, index 3 is expanded with the mouse over it.
			for (int i = 0; i < 8; i++)
			{
				// A bitmap left from an earlier Load is disposed before it is replaced, so calling
				// Load again after a style change does not keep the old GDI+ images alive.
				if (images[i] != null)
					images[i].Dispose();
				// Slots at or above SPECIAL_GROUPCOLLAPSE belong to special groups, which changes
				// the glyph colour.
				bool special = i >= (int)BarImageType.SPECIAL_GROUPCOLLAPSE;
				bool expanded = (i & 2) != 0;
				bool mouseOver = (i & 1) != 0;
				images[i] = DrawGlyph(style, special, expanded, mouseOver);
			}
		}

		/// <summary>
		/// 经典风格画加号/减号, 其他风格画圆圈中的双箭头 (展开后向上, 折叠时向下)
		/// </summary>
		private static Bitmap DrawGlyph(ListBarViewStyle style, bool special, bool expanded, bool mouseOver)
		{
			// A new 16x16 bitmap is made on each call. BarImages owns it, and the next Load
			// disposes it.
			Bitmap bitmap = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				// Hover colour takes priority over the special or normal colour.
				Color fore = mouseOver ? SystemColors.HotTrack : (special ? SystemColors.ActiveCaption : SystemColors.ControlDarkDark);
				using (Pen pen = new Pen(fore, 1.6f))
				{
					if (style == ListBarViewStyle.Classic)
					{
						g.FillRectangle(SystemBrushes.Window, 3, 3, 10, 10);
						g.DrawRectangle(SystemPens.ControlDark, 3, 3, 10, 10);
						g.DrawLine(pen, 5, 8, 11, 8);
						// The horizontal stroke alone is a minus. The vertical stroke added when
						// collapsed turns it into a plus.
						if (!expanded)
							g.DrawLine(pen, 8, 5, 8, 11);
					}
					else
					{
						g.FillEllipse(SystemBrushes.Window, 0, 0, 15, 15);
						g.DrawEllipse(SystemPens.ControlDark, 0, 0, 15, 15);
						// dir flips the middle point of each chevron. With -1 the middle sits 3
						// pixels above the ends, so the chevron points up; with +1 it sits below
						// and points down.
						int dir = expanded ? -1 : 1;
						for (int row = 0; row < 2; row++)
						{
							// Expanded chevrons are drawn at y 7 and 11 with tips at 4 and 8.
							// Collapsed ones are drawn at y 4 and 8 with tips at 7 and 11. Either
							// way both arrows stay inside the 15-pixel circle.
							int y = (expanded ? 7 : 4) + row * 4;
							g.DrawLines(pen, new Point[] {
								new Point(4, y), new Point(8, y + 3 * dir), new Point(12, y) });
						}
					}
				}
			}
			return bitmap;
		}

		/// <summary>
		/// 按类型取图标, Load 之前为 null
		/// </summary>
		internal Bitmap this[BarImageType type]
		{
			// Returns null for a slot Load has not drawn yet. The caller must not dispose the
			// bitmap, because BarImages still owns it.
			get { return images[(int)type]; }
		}

		/// <summary>
		/// 特殊组或一般组标题的浅色 (渐变的开始颜色)
		/// </summary>
		internal Color TitleColorLight(bool special)
		{
			// These values are the ones Load set for the style, unless a property setter below has
			// since overwritten them.
			return special ? specialTitleColorLight : normalTitleColorLight;
		}

		/// <summary>
		/// 特殊组或一般组标题的深色 (渐变的结束颜色)
		/// </summary>
		internal Color TitleColorDark(bool special)
		{
			return special ? specialTitleColorDark : normalTitleColorDark;
		}

		/// <summary>
		/// 特殊组标题的深色 (渐变的结束颜色)
		/// </summary>
		public Color SpecialTitleColorDark
		{
			// The setters let callers override the style colours, but the next Load replaces any
			// override.
			get { return specialTitleColorDark; }
			set { specialTitleColorDark = value; }
		}

		/// <summary>
		/// 特殊组标题的浅色 (渐变的开始颜色)
		/// </summary>
		public Color SpecialTitleColorLight
		{
			get { return specialTitleColorLight; }
			set { specialTitleColorLight = value; }
		}

		/// <summary>
		/// 一般组标题的深色 (渐变的结束颜色)
		/// </summary>
		public Color NormalTitleColorDark
		{
			get { return normalTitleColorDark; }
			set { normalTitleColorDark = value; }
		}

		/// <summary>
		/// 一般组标题的浅色 (渐变的开始颜色)
		/// </summary>
		public Color NormalTitleColorLight
		{
			get { return normalTitleColorLight; }
			set { normalTitleColorLight = value; }
		}
	}

	/// <summary>
	/// ImageStyle 图像处理类。
	/// </summary>
	public class ImageStyle
	{
		/// <summary>
		/// 将位图就地转换为 color 色调的单色水印: 亮处接近 color, 暗处略深, 保留透明度
		/// </summary>
		public static void Watermark(Bitmap bmp, Color color)
		{
			// 索引色位图不能逐点设置, 改为转换它的调色板
			if ((bmp.PixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed)
			{
				// The Palette getter hands back a copy, so each entry is tinted on that copy and
				// the copy is then assigned back.
				ColorPalette palette = bmp.Palette;
				for (int i = 0; i < palette.Entries.Length; i++)
					palette.Entries[i] = Tint(palette.Entries[i], color);
				bmp.Palette = palette;
				return;
			}
			// This per-pixel path uses GetPixel and SetPixel, so its cost grows with width times
			// height.
			for (int y = 0; y < bmp.Height; y++)
			{
				for (int x = 0; x < bmp.Width; x++)
				{
					bmp.SetPixel(x, y, Tint(bmp.GetPixel(x, y), color));
				}
			}
		}

		/// <summary>
		/// Maps a pixel to a shade of color whose depth follows the pixel's luminance, and keeps
		/// the pixel's alpha.
		/// </summary>
		private static Color Tint(Color pixel, Color color)
		{
			// Standard luma weights, scaled to the range 0 to 1. A white pixel gives 1, and a
			// black one gives 0.
			float brightness = (pixel.R * 0.3f + pixel.G * 0.59f + pixel.B * 0.11f) / 255f;
			// The factor therefore runs from 0.8 for black to 1.0 for white. For example, a tint
			// channel of 200 becomes 160 on a black pixel and stays 200 on a white one.
			float factor = 0.8f + 0.2f * brightness;
			return Color.FromArgb(pixel.A,
				(int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
		}
	}
}
