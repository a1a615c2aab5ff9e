using System;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;
using System.Windows.Forms;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// ResourceRequest 资源管理类。
	/// </summary>
	public class ResourceRequest
	{
		public ResourceRequest()
		{
		}
		/// <summary>
		/// 装入图片。
		/// </summary>
		/// <param name="assemblyType">资源类的数据类型。</param>
		/// <param name="imageName">资源名称。</param>
		/// <returns>图片对象</returns>
		public Bitmap LoadBitmap(Type assemblyType, String imageName)
		{
			// With makeTransparent false the pixel argument is never read.
			return this.LoadBitmap(assemblyType, imageName, false, new Point(0, 0));
		}

		/// <summary>
		/// 装入图片。
		/// </summary>
		/// <param name="assemblyType">资源类的数据类型。</param>
		/// <param name="imageName">资源名称。</param>
		/// <param name="transparentPixel">透明色对应像素。</param>
		/// <returns>图片对象</returns>
		public Bitmap LoadBitmap(Type assemblyType, String imageName, Point transparentPixel) 
		{
			return this.LoadBitmap(assemblyType, imageName, true, transparentPixel);
		}

		/// <summary>
		/// The resource is looked up in the assembly that defines assemblyType, and the name must
		/// match the manifest name exactly. The colour found at transparentPixel becomes
		/// transparent everywhere in the bitmap, so the pixel must lie inside the image.
		/// </summary>
		protected Bitmap LoadBitmap(Type assemblyType, String imageName, bool makeTransparent, Point transparentPixel)
		{			
			// A missing resource gives a null stream, and the Bitmap constructor then throws.
			Bitmap bitmap = new Bitmap(Assembly.GetAssembly(assemblyType).GetManifestResourceStream(imageName));

			if (makeTransparent)
			{
				Color transparentColor = bitmap.GetPixel(transparentPixel.X, transparentPixel.Y);
				bitmap.MakeTransparent(transparentColor);
			}

			return bitmap;
		}

		/// <summary>
		/// 装入BitmapStrip
		/// </summary>
		/// <param name="assemblyType"></param>
		/// <param name="imageName"></param>
		/// <param name="imageSize"></param>
		/// <returns></returns>
		public ImageList LoadBitmapStrip(Type assemblyType, String imageName, Size imageSize)
		{
			return this.LoadBitmapStrip(assemblyType, imageName, imageSize, false, new Point(0, 0));
		}

		/// <summary>
		/// 装入BitmapStrip
		/// </summary>
		/// <param name="assemblyType"></param>
		/// <param name="imageName"></param>
		/// <param name="imageSize"></param>
		/// <param name="transparentPixel"></param>
		/// <returns></returns>
		public ImageList LoadBitmapStrip(Type assemblyType, String imageName, Size imageSize, Point transparentPixel) 
		{
			return this.LoadBitmapStrip(assemblyType, imageName, imageSize, true, transparentPixel);
		}

		/// <summary>
		/// ImageSize is set before AddStrip, which slices the strip into images of that size. The
		/// strip width must be a multiple of imageSize.Width, so a 64x16 strip with a 16x16 size
		/// gives four images.
		/// </summary>
		protected ImageList LoadBitmapStrip(Type assemblyType, String imageName, Size imageSize, bool makeTransparent, Point transparentPixel)
		{
			
			ImageList imgs = new ImageList();
			imgs.ImageSize = imageSize;

			Bitmap bitmap = new Bitmap(Assembly.GetAssembly(assemblyType).GetManifestResourceStream(imageName));

			if (makeTransparent)
			{
				Color transparentColor = bitmap.GetPixel(transparentPixel.X, transparentPixel.Y);
				bitmap.MakeTransparent(transparentColor);
			}

			imgs.Images.AddStrip(bitmap);
			return imgs;
		}
		/// <summary>
		/// 装入指针。
		/// </summary>
		/// <param name="assemblyType">资源类的数据类型。</param>
		/// <param name="cursorName">资源名称。</param>
		/// <returns>指针对象</returns>
		public Cursor LoadCursor(Type assemblyType, String cursorName)
		{
			return new Cursor(Assembly.GetAssembly(assemblyType).GetManifestResourceStream(cursorName));
		}
		/// <summary>
		/// 装入图标。
		/// </summary>
		/// <param name="assemblyType">资源类的数据类型。</param>
		/// <param name="iconName">资源名称。</param>
		/// <returns>图标对象</returns>
		public Icon LoadIcon(Type assemblyType, String iconName)		
		{
			return new Icon(Assembly.GetAssembly(assemblyType).GetManifestResourceStream(iconName));
		}
		/// <summary>
		/// 装入图标带尺寸返回。
		/// </summary>
		/// <param name="assemblyType">资源类的数据类型。</param>
		/// <param name="iconName">资源名称。</param>
		/// <param name="iconSize">尺寸</param>
		/// <returns></returns>
		public Icon LoadIcon(Type assemblyType, String iconName, Size iconSize)		
		{
			// Loads the icon at its default size, then picks the image in it closest to iconSize.
			return new Icon(LoadIcon(assemblyType, iconName), iconSize);
		}
		/// <summary>
		/// 装入图象
		/// </summary>
		/// <param name="assemblyType"></param>
		/// <param name="imgName"></param>
		/// <returns></returns>
		public Image LoadImage(Type assemblyType, String imgName)
		{
			// Image.FromStream needs the stream open for the image's lifetime, so the stream is
			// not disposed here.
			return Image.FromStream(assemblyType.Assembly.GetManifestResourceStream(imgName));
		}
	}
}
