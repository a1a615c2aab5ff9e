/*
 * An ArrayList whose Add builds a list entry from text, value and data and returns the new entry's
 * index.
 */
using System.Collections;

namespace EVDEFEN.Collection
{
    /// <summary>
    /// 列表项集合
    /// </summary>
    public class ItemObjectList : ArrayList
    {
        public int Add(string text, string value, object data)
        {
            return base.Add(new ArrayItem(text, value, data));
        }
    }
}
