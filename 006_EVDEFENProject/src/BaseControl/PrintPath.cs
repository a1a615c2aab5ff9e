/*
 * Returns the print template folders under a Print folder in the AppDataPath of
 * EVDEFEN.Project.Current, and creates each folder on every read so the returned path can be used
 * at once.
 */
using System;
using System.IO;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// 打印模板的目录与文件：都在应用程序数据目录的 Print 目录下，目录不存在时创建
	/// </summary>
	public class PrintPath
	{
		private PrintPath()
		{
		}

		private static string Directory(string name)
		{
			string path = Path.Combine(Path.Combine(EVDEFEN.Project.Current.AppDataPath, "Print"), name);
			System.IO.Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// 默认模板目录（以打印名称命名的 .pmf 文件）
		/// </summary>
		public static string DefualtDirectory
		{
			get { return Directory("Default"); }
		}

		/// <summary>
		/// 用户另存模板的目录
		/// </summary>
		public static string UserDefineDirectory
		{
			get { return Directory("User"); }
		}

		/// <summary>
		/// 整体样式文件（日期、标题、列头、行的字体与颜色）
		/// </summary>
		public static string WholeStyleFile
		{
			// An empty name gives the Print folder itself.
			get { return Path.Combine(Directory(""), "WholeStyle.xml"); }
		}
	}
}
