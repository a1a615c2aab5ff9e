/*
 * Sets the assembly's title, description, product and version attributes, and declares a delegate.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
[assembly:AssemblyTitle("EVDEFEN.Project.BaseControl.dll")]
[assembly:AssemblyDescription("工程基础控件库")]
[assembly:AssemblyProduct("EVDEFEN.Project.BaseControl.dll")]
[assembly:AssemblyTrademark("")]
[assembly:AssemblyCulture("")]
[assembly:AssemblyVersion("1.0.1.0")]
namespace EVDEFEN.Project.Forms
{
	/// <summary>
	/// Takes no arguments and returns nothing.
	/// </summary>
	public delegate void RunHandler();
}
