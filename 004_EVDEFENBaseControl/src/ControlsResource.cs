/*
 * Holds a single static Hashtable shared across this assembly.
 */
using System.Windows.Forms;
using System.Collections;


/// <summary> 
/// 取得资源的类
/// </summary>
internal class ControlsResource
{
	/// <summary>
	/// Being static, every caller reads and writes the same table.
	/// </summary>
	internal static Hashtable resources ; 

}
