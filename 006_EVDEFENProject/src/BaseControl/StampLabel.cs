using System;
using System.Windows.Forms;
using EVDEFEN.BaseControl;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// 表单印章区标签。
	/// </summary>
	internal class StampLabel:Label
	{
		/// <summary>
		/// The stamp area height. Other spacing depends on it.
		/// </summary>
		public const int TextHeight=18;//印章区高度，若改动请同时修改其它间距位置

		/// <summary>
		/// 表单印章区的“创建人”标签对应的Editor.
		/// </summary>
		public EVDEFEN.BaseControl.BottomBorderRoot CreateManBox=null;
		/// <summary>
		/// 表单印章区的“创建时间”标签对应的Editor.
		/// </summary>
		private EVDEFEN.BaseControl.BottomBorderRoot m_createDateBox=null;
		/// <summary>
		/// 表单印章区的“修改人”标签对应的Editor.
		/// </summary>
		public EVDEFEN.BaseControl.BottomBorderRoot ModifyManBox=null;
		/// <summary>
		/// 表单印章区的“修改时间”标签对应的Editor.
		/// </summary>
		private EVDEFEN.BaseControl.BottomBorderRoot m_modifyDateBox=null;

		/// <summary>
		/// 构造印章标签。
		/// </summary>
		public StampLabel()
		{
		}


		/// <summary>
		/// 印章“创建时间”设置和获取接口
		/// </summary>
		public EVDEFEN.BaseControl.BottomBorderRoot CreateDateBox
		{
			set
			{
				if(m_createDateBox!=value)
				{
					m_createDateBox=value;
					// Subscribes for each new box, but the handler is never removed from the old
					// box.
					m_createDateBox.TextChanged+=new EventHandler(DateTextFromValue);
				}
			}
			get
			{
				return m_createDateBox;
			}
		}

		public EVDEFEN.BaseControl.BottomBorderRoot ModifyDateBox
		{
			set
			{
				if(m_modifyDateBox!=value)
				{
					m_modifyDateBox=value;
					m_modifyDateBox.TextChanged+=new EventHandler(DateTextFromValue);
				}
			}
			get
			{
				return m_modifyDateBox;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			string box1Value=CreateManBox==null?"":CreateManBox.Text;
			string box2Value=CreateDateBox==null?"":CreateDateBox.Text;
			string box3Value=ModifyManBox==null?"":ModifyManBox.Text;
			string box4Value=ModifyDateBox==null?"":ModifyDateBox.Text;

			if(box1Value.Trim()==""){box1Value="无";}
			if(box2Value.Trim()==""){box2Value="无";}
			if(box3Value.Trim()==""){box3Value="无";}
			if(box4Value.Trim()==""){box4Value="无";}

			// Rebuilt on every paint so the label reflects the current box text. Empty parts show
			// "无".
			Text="创建人:"+box1Value
				+" 创建日期:"+box2Value
				+"    修改人:"+box3Value
				+" 修改日期:"+box4Value;

			base.OnPaint (e);
		}

		private void DateTextFromValue(object sender,EventArgs e)
		{
			BottomBorderRoot boxs=sender as BottomBorderRoot;
			DateTime ck;
			// Text that is not a date is left as it is.
			if(boxs.Text.Trim()!="" && DateTime.TryParse(boxs.Text,out ck))
			{
				// Years before 1990 are cleared and shown as empty.
				if(ck.Year<1990)
				{
					boxs.Text="";
				}
				else
				{
					// The standard format list is indexed at position 4, which depends on culture.
					// The handler is off while the text is set: in some cultures the formatted
					// value does not parse back to the same date.
					boxs.TextChanged-=new EventHandler(DateTextFromValue);
					boxs.Text=ck.GetDateTimeFormats()[04];
					boxs.TextChanged+=new EventHandler(DateTextFromValue);
				}
			}
		}
	}
}
