/*
 * Builds condition lists in which each entry is a four-string array of field, data type, operator
 * and value text. For instance use, Add(int) allocates a fixed-size buffer and resets the cursor,
 * and the other Add overloads fill consecutive slots. NewAdd enlarges the buffer, and Items()
 * hands the finished array over and empties the instance. The static Item and Items overloads
 * build one entry, or a one-element list, without touching instance state. Omitted arguments
 * default to "varchar" and "=".
 */
using System;


namespace EVDEFEN.Data
{
	public class Conditions
	{

        /// <summary>
        /// m_pos is the next free slot in m_items. Add(int), Items() and Clear() always reset both
        /// together.
        /// </summary>
        private int m_pos = 0;
        private object[] m_items = null;

		/// <summary>
		/// Call this before any entry-adding Add, or the indexing throws on a null array. With
		/// Add(2), a third entry throws IndexOutOfRangeException unless NewAdd grows the buffer
		/// first.
		/// </summary>
		public void Add(Int32 count)
		{
            m_pos = 0;
            m_items = new System.Object[count];
		}

		public void Add(string strField, Object dataObj)
		{
			Add(strField,"varchar","=",dataObj);
		}

		public void Add(string strField, string dataType, Object dataObj)
		{
			Add(strField,dataType,"=",dataObj);
		}

		public void Add(string strField, string dataType,string strSym, Object dataObj)
		{
            m_items[m_pos++] = Conditions.Item(strField, dataType, strSym, dataObj);
		}

        /// <summary>
        /// Keeps m_pos and copies the old slots. After Add(2), two entries and NewAdd(1), the
        /// length is 3 and the next Add fills slot 2. m_items must already exist.
        /// </summary>
        public void NewAdd(int count)
        {
            object[] objs = m_items;
            m_items = new System.Object[objs.Length + count];
            for (int i = 0; i < objs.Length; i++)
            {
                m_items[i] = objs[i];
            }
            objs = null;
        }

		/// <summary>
		/// Slots never filled stay null. A second call returns null because the buffer is detached.
		/// </summary>
		public Object Items()
		{
            object o = m_items;
            m_pos = 0;
            m_items = null;
            return o;
		}

		public void Clear()
		{
            m_pos = 0;
            m_items = null;
		}

        static public object Item(string strField, Object dataObj)
        {
            return Item(strField, "varchar", "=", dataObj);
        }

        static public object Item(string strField, string dataType, Object dataObj)
        {
            return Item(strField, dataType, "=", dataObj);
        }

        /// <summary>
        /// The value is stored through ToString, so a null dataObj throws. Item("qty", 5) yields
        /// {"qty","varchar","=","5"}.
        /// </summary>
        static public object Item(string strField, string dataType, string strSym, Object dataObj)
        {
            return new string[] { strField, dataType, strSym, dataObj.ToString() };
        }

        /// <summary>
        /// The value defaults to an empty string.
        /// </summary>
        static public object Items(string strField)
        {
            return Items(strField, "varchar", "=", "");
        }

        static public object Items(string strField, Object dataObj)
        {
            return Items(strField, "varchar", "=", dataObj);
        }

        static public object Items(string strField, string dataType, Object dataObj)
        {
            return Items(strField, dataType, "=", dataObj);
        }

        static public object Items(string strField, string dataType, string strSym, Object dataObj)
        {
            return new object[] { Conditions.Item(strField, dataType, strSym, dataObj) };
        }
	}
}
