// 代替 TEnvironment 应用程序注册信息中 006 用到的部分：运行单位名称与应用程序设置（原为注册表
// SOFTWARE\GarmeNix\App），设置连同类型存于应用程序数据目录下的 settings.xml。
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace TEnvironment
{
	/// <summary>
	/// 设置的写入方式（只用 NONE）
	/// </summary>
	public enum RegFlags
	{
		NONE = 0
	}

	/// <summary>
	/// 应用程序设置
	/// </summary>
	public interface AppRegistryKey
	{
		object GetValue(string name);
		void SetValue(string name, object value, RegFlags flags);
	}

	[ComImport, Guid("5B3D0C41-7E2A-4C0B-9A61-3F0E2D7C1A02"), CoClass(typeof(AppRegistryClass))]
	public partial interface AppRegistry
	{
		string RunCompanyName { get; }
		AppRegistryKey App { get; }
	}

	public partial class AppRegistryClass
	{
		/// <summary>
		/// 运行单位名称（设置 RunCompanyName），未设时为 ""
		/// </summary>
		public string RunCompanyName
		{
			get
			{
				object v = App.GetValue("RunCompanyName");
				return v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);
			}
		}

		public AppRegistryKey App
		{
			get { return new AppRegistryKeyClass(Path.Combine(ResolveAppDataPath(), AppRegistryKeyClass.FileName)); }
		}
	}

	/// <summary>
	/// settings.xml：&lt;settings&gt;&lt;value name="…" type="int|string"&gt;…&lt;/value&gt;&lt;/settings&gt;
	/// </summary>
	public class AppRegistryKeyClass : AppRegistryKey
	{
		public const string FileName = "settings.xml";
		private readonly string m_file;

		internal AppRegistryKeyClass(string file)
		{
			m_file = file;
		}

		private XmlDocument Load()
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(m_file))
				doc.Load(m_file);
			else
				doc.AppendChild(doc.CreateElement("settings"));
			return doc;
		}

		private static XmlElement Find(XmlDocument doc, string name)
		{
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("value"))
				if (string.Equals(e.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase)) return e;
			return null;
		}

		/// <summary>
		/// 整数设置返回装箱的 int，其余返回文本；没有时为 null
		/// </summary>
		public object GetValue(string name)
		{
			XmlElement e = Find(Load(), name);
			if (e == null) return null;
			if (e.GetAttribute("type") == "int") return int.Parse(e.InnerText, CultureInfo.InvariantCulture);
			return e.InnerText;
		}

		public void SetValue(string name, object value, RegFlags flags)
		{
			XmlDocument doc = Load();
			XmlElement e = Find(doc, name);
			if (e == null)
			{
				e = doc.CreateElement("value");
				e.SetAttribute("name", name);
				doc.DocumentElement.AppendChild(e);
			}
			bool isInt = value is int || value is short || value is byte || value is Enum;
			e.SetAttribute("type", isInt ? "int" : "string");
			e.InnerText = isInt ? Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
			doc.Save(m_file);
		}
	}
}
