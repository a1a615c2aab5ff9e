/*
 * Holds nine process-wide Hashtables, declared outside any namespace, with object keys and values.
 */
using System.Collections;
using System.Windows.Forms;
using TComponentBase;
using TEnvironment;
using EVDEFEN.BaseControl;
using EVDEFEN.Base;
using EVDEFEN.Project;
using TSchema;

internal class SharedTables
{
	/// <summary>
	/// Each field has no initializer, so it stays null until code assigns it.
	/// </summary>
	internal static Hashtable Table1;
	internal static Hashtable Table2;
	internal static Hashtable Table3;
	internal static Hashtable Table4;
	internal static Hashtable Table5;
	internal static Hashtable Table6;
	internal static Hashtable Table7;
	internal static Hashtable Table8;
	internal static Hashtable Table9;
}
