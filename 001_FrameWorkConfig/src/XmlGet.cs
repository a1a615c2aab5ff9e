/*
 * Static helpers that read and write attributes on an XML node. Every call casts the node to
 * XmlElement, so passing a node of any other kind throws InvalidCastException.
 */
using System;
using System.Xml;

namespace FrameWorkConfig
{
    /// <summary>
    /// Xml 属性读写
    /// </summary>
    public class XmlGet
    {
        /// <summary>
        /// 读属性值，属性不存在时返回空串
        /// </summary>
        public static string GetAttributeValue(XmlNode node, string name)
        {
            // GetAttribute returns an empty string, not null, for a missing attribute, so a
            // missing attribute and an empty one read the same.
            return ((XmlElement)node).GetAttribute(name);
        }

        /// <summary>
        /// 写属性值，属性不存在时创建
        /// </summary>
        public static void SetAttributeValue(XmlNode node, string name, string value)
        {
            ((XmlElement)node).SetAttribute(name, value);
        }

        /// <summary>
        /// 成对写多个属性值
        /// </summary>
        public static void Update(XmlNode node, string[] names, string[] values)
        {
            // Names and values are paired by index. If values is shorter than names, the loop
            // throws part way, after the earlier attributes have already been written.
            for (int i = 0; i < names.Length; i++)
            {
                SetAttributeValue(node, names[i], values[i]);
            }
        }
    }
}
