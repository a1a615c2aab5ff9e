/*
 * A list entry holding display text, a value and optional attached data. Text can be changed
 * later, while Value and Data are fixed at construction. ToString returns the text, so list
 * controls that show items through ToString display it.
 */
namespace EVDEFEN.Collection
{
    /// <summary>
    /// 列表项：显示文本、值和附带数据
    /// </summary>
    public class ArrayItem
    {
        private string m_text;
        private string m_value;
        private object m_data;

        /// <summary>
        /// The two-argument form leaves Data null.
        /// </summary>
        public ArrayItem(string text, string value)
            : this(text, value, null)
        {
        }

        public ArrayItem(string text, string value, object data)
        {
            m_text = text;
            m_value = value;
            m_data = data;
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public string Value
        {
            get { return m_value; }
        }

        public object Data
        {
            get { return m_data; }
        }

        /// <summary>
        /// 列表框显示文本
        /// </summary>
        public override string ToString()
        {
            // Returns the text as stored, which is null if the entry was built with null text.
            return m_text;
        }
    }
}
