/*
 * Declares the delegate signatures and small enums that this namespace's controls use for events
 * and mode settings; nothing here runs on its own. A handler has to match a delegate's parameter
 * list exactly to be attached. Each enum uses default numbering, so its first member is zero and
 * is what an unassigned field of that type reads as.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TComponentBase;
using TEnvironment;
using EVDEFEN.BaseControl;
using EVDEFEN.Project;
using TSchema;
namespace EVDEFEN.Project.BaseControl
{
	public delegate void BeforeShowHandler(Object sender);
	public delegate void BindCatagoryHandel(EVDEFEN.BaseControl.ListBar bar, CatagoryEventArgs e);
	public delegate void CollectDataHandler(EVDEFEN.BaseControl.BottomBorderRoot sender, TComponentBase.DataObject row);
	/// <summary>
	/// Text is 0 and Bool is 1, so reordering the members changes the numbers any casts produce.
	/// </summary>
	public enum ColumnType
	{
		Text,
		Bool
	}
	public delegate void ColumnValueChangedHandler(DataGridColumnStyle gridColumnStyle, DataRow curRow);
	public delegate void CreateButtonsHandler(Object sender, EVDEFEN.BaseControl.CpToolBar bar);
	public delegate void CreateControlHandler(Object sender, CreateControlArgs e);
	public delegate void CreateSheetHandler(TSchema.ColumnList columns);
	public delegate void DataChangedEventHandler(Object sender, DataChangedArgs e);
	/// <summary>
	/// NONE is 0, so an unassigned DataChangedType field reads as NONE rather than UPDATE, INSERT
	/// or DELETE.
	/// </summary>
	public enum DataChangedType
	{
		NONE,
		UPDATE,
		INSERT,
		DELETE
	}
	public enum DataGridAppendDataType
	{
		Add,
		AddMergeCurrent,
		Merge
	}
	public delegate void DragColumnStyleIndexChangedHandler(Object sender, DragColumnStyleIndexChangedArgs e);
	public delegate void EditColumnHandler(DataGridColumnStyle gridColumnStyle, DataRow curRow);
	public enum FereshAction
	{
		OneByOne,
		Togather
	}
	/// <summary>
	/// SelectedItem is read-only and typed DataRow here, whereas IQueryView exposes its
	/// SelectedItem only as Object.
	/// </summary>
	public interface IAssociationView
	{
		String Text
		{ get; set; }
		Object AssociateTable
		{ get; set; }
		DataRow SelectedItem
		{ get; }
		CurrencyManager CurrencyManager
		{ get; }
	}
	public interface ICurrentRowColumn
	{
		DataRow CurrentRow
		{ get; }
	}
	public interface IQueryView
	{
		String Text
		{ get; set; }
		Object QueryTable
		{ get; set; }
		Object SelectedItem
		{ get; }
		CurrencyManager CurrencyManager
		{ get; }
	}
	public delegate void InitGridContextHandler(CpDgContextMenu x_menu, CpDataGrid contexOwner);
	public delegate void ItemValueChangedHandler(Object sender, EVDEFEN.BaseControl.BottomBorderRoot e);
	/// <summary>
	/// None is 0 and therefore the default, LoadData is 1 and LoadColumns is 2.
	/// </summary>
	public enum LoadDataAction
	{
		None,
		LoadData,
		LoadColumns
	}
	public delegate void LocationControlHandler(int index, System.Windows.Forms.Label lab, EVDEFEN.BaseControl.BottomBorderRoot dataCtrl);
	public enum PageType
	{
		Sheet,
		RichSheet
	}
	public enum QueryAction
	{
		ItemEffect,
		ItemClearEffect,
		ItemsEffect,
		PageEffect,
		SheetEffect
	}
	public delegate void ReturnDataHandler(Object dataID, Object data);
	public delegate void RowCheckedChangedHandler(Object sender, RowCheckedChangedArgs e);
	public delegate void SaveDataHandler(EditSheet sender);
	/// <summary>
	/// Both is its own value 2, not Edit and Query combined, since the enum has no Flags attribute.
	/// </summary>
	public enum SheetMode
	{
		Edit,
		Query,
		Both
	}
	public delegate void SheetPageCreatedHandler(SubSheetPage page);
	public enum SizeState
	{
		Noraml,
		Minimized,
		Maxmized
	}
	public delegate void SymMenuItemClickHandler(EVDEFEN.BaseControl.SymMenutItem x_menu, EventArgs e);
}
