/*
 * Enumerates only the first count items of an object array in place, so a partly filled buffer can
 * be walked without copying it.
 */
using System.Collections;

namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// 系统数组的部分实例的枚举器
	/// </summary>
	internal class ArraySubsetEnumerator : IEnumerator
	{
		private object[] array;
		private int current;
		private int total;

		public ArraySubsetEnumerator(object[] array, int count)
		{
			this.array   = array;
			this.total   = count;
			this.current = -1;
		}

		public bool MoveNext()
		{
			// With count 3, current steps 0, 1, 2 and the fourth call returns false; a count of
			// zero or less never advances.
			if(current < total - 1)
			{
				current++;
				return true;
			}
			return false;
		}

		public void Reset()
		{
			current = -1;
		}

		public object Current
		{
			get
			{
				if(current == -1)
					return null;
				return array[current];
			}
		}
	}
}
