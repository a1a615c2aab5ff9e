/*
 * Extends the edit sheet so that the value of each control created for a key column (KeyKind
 * KK_KEY) is kept as the sheet's identity text and passed on to WTextChanged listeners.
 */
using System.Windows.Forms;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// WTextControl 的摘要说明。
	/// </summary>
	internal class CoreEditSheet:EditSheet
	{
		#region 自定义事件
		internal event EVDEFEN.BaseControl.BottomBorderEventHandler WTextChanged;
		#endregion

		#region 自定义参数
		private string m_dataIdentyText = "";
		public string DataIdentyText
		{
			get{return m_dataIdentyText;}
		}
		#endregion

		#region 重载事件
		protected override void OnAfterCreateControl(TSchema.ColumnInfo column, int index)
		{
			base.OnAfterCreateControl (column, index);
			if (column.KeyKind == TSchema.KeyKind.KK_KEY)
			{
				dataControls[index].ValueChanged +=new EVDEFEN.BaseControl.BottomBorderEventHandler(WTextControlValueChanged);
			}
		}
		#endregion

		#region 私有方法
		private void WTextControlValueChanged(EVDEFEN.BaseControl.BottomBorderRoot sender)
		{
			// The text is stored before the event is raised, so handlers that read DataIdentyText
			// already see the new value.
			m_dataIdentyText = sender.Value;
			if (WTextChanged != null)
			{
				WTextChanged(sender);
			}
		}
		#endregion
	}
}
