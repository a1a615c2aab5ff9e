/*
 * Repoints the four TG assemblies listed in the default property package XML at a new .NET folder.
 * Each Package/Assembly element whose File attribute names one of them gets that folder joined to
 * its file name, and the file is saved in place.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using System.Xml;

namespace FrameWorkConfig
{
    /// <summary>
    /// 属性包设置
    /// </summary>
    public class PropertyPackageConfig : BaseConfig
    {
        /// <summary>
        /// 程序集节点
        /// </summary>
        public const string XML_PATH_ASSEMBLY = "Package/Assembly";
        /// <summary>
        /// 属性包文件夹
        /// </summary>
        public const string PROPERTY_DIGEST_PACKAGE_FOLDER = "SerializeProperties";
        /// <summary>
        /// 缺省属性包
        /// </summary>
        public const string DEFAULT_PROPERTY_DIGEST_PACKAGE = "DefaultPackage.xml";
        /// <summary>
        /// 缺省的属性包位置
        /// </summary>
        public string DefualtProepertyPackage
        {
            get { return BaseConfig.AppPath + "\\" + PROPERTY_DIGEST_PACKAGE_FOLDER + "\\" + DEFAULT_PROPERTY_DIGEST_PACKAGE; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PropertyPackageConfig()
        {

        }
        /// <summary>
        /// 配置缺省的序列化属性包
        /// </summary>
        public void ConfigDefaultPropertyPackage(string strNetPath)
        {
            string strDefaultPackageFile = this.DefualtProepertyPackage;

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(strDefaultPackageFile);

            XmlNodeList xlList = xmlDoc.SelectNodes(XML_PATH_ASSEMBLY);
            for (int i = 0; i < xlList.Count; i++)
            {
                string strAttValue = XmlGet.GetAttributeValue(xlList[i], "File"); ;
                string strFile = Path.GetFileName(strAttValue);
                // The match ignores letter case and the old folder, so "C:\Old\TG.Base.dll"
                // matches; every other assembly is left alone.
                switch (strFile.Trim().ToLower())
                {
                    case "tg.base.dll":
                    case "tg.basecontrol.dll":
                    case "tg.project.dll":
                    case "tg.project.basecontrol.dll":
                        // strNetPath is joined as given, with no trimming; for example, "E:\Lib"
                        // gives "E:\Lib\TG.Base.dll".
                        XmlGet.SetAttributeValue(xlList[i], "File", strNetPath + "\\" + strFile);
                        break;
                    default:
                        break;
                }
            }

            // Saved with the plain XmlDocument.Save, not with TextXmlDocument's
            // one-attribute-per-line writer.
            xmlDoc.Save(strDefaultPackageFile);
        }
    }
}
