/*
 * COM-visible item list; NewObj returns an instance whose List field points to itself, so it can
 * be passed by reference as an IList, and Add stores each title, ID and value as an ArrayItem.
 */
using System.Runtime.InteropServices;
using TBASE;
using EVDEFEN.Collection;

namespace EVDEFEN.Data
{
	/// <summary>
	/// 数组对象
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class CArrayList:ItemObjectList,IList 
	{
		public IList List = null;
		public CArrayList()
		{
		}

		public static CArrayList NewObj
		{
			get
			{
				CArrayList obj = new CArrayList();
				obj.List = obj;
				return obj;
			}
		}

		public void Add(string itemTitle,string itemID,ref object data)
		{
			ArrayItem item = new ArrayItem(itemTitle,itemID,data);
			base.Add(item);
		}
	}
}
