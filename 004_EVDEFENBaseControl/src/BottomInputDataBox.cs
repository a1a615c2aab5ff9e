/*
 * A read-only text field with a small button label. Clicking the button raises ButtonClick. When
 * EnableAcceptData is set and the hosting form implements IInputProviderCreator, the click also
 * opens that form's data-selection window for this control. The window returns rows through
 * AcceptData: the NameID column goes into Value and the NameCode column into Text, joined with
 * commas when there are several rows. Backspace and a context-menu item clear both fields.
 */
namespace EVDEFEN.BaseControl
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using System.Resources;

	/// <summary>
	/// BottomInputDataBox 
	/// </summary>
	[Designer(typeof(EVDEFEN.BaseControl.Designer.BottomInputDataBoxDesigner),typeof(EVDEFEN.BaseControl.Designer.InterfaceDataSourceDesigner))] 
	public class BottomInputDataBox : BottomBorderTextBoxRoot, IListDataSelect, IInputCaller
	{
		private System.Windows.Forms.Label TSLB;
		/// <summary>
		/// 组件设计器变量
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// A multicast delegate combined and removed by hand; OnButtonClick invokes it with this
		/// control as its only argument.
		/// </summary>
		private DataButtonClick m_buttonClick =null;
		/// <summary>
		/// 按纽按下的时发生
		/// </summary>
		public event DataButtonClick ButtonClick
		{
			add
			{
				this.m_buttonClick=(DataButtonClick)(Delegate.Combine(this.m_buttonClick,value));
			}
			remove
			{
				this.m_buttonClick=(DataButtonClick)(Delegate.Remove(this.m_buttonClick,value));
			}
		}
		private bool m_enableAcceptData = true;
		/// <summary>
		/// 是否能够自行接收返回的数据.如果设置为true控件将自己处理Click事件,并检查当前窗体是否实现IInputProviderCreator,如果实现该接口控件将调用该接口的方法打开数据选择窗体,并自行处理窗体返回的数据;如果设置为false控件将忽略处理Click事件,该事件由用户自己处理,用户可在该事件的处理中选择实现IInputProviderCreator的对象和及实现IInputCaller的对象,控件通过它们打开数据选择窗体和接收数据.默认设置为true
		/// </summary>
		[Category("行为"),DefaultValue(true),Description("是否能够自行接收返回的数据.如果设置为true控件将自己处理Click事件,并检查当前窗体是否实现IInputProviderCreator,如果实现该接口控件将调用该接口的方法打开数据选择窗体,并自行处理窗体返回的数据;如果设置为false控件将忽略处理Click事件,该事件由用户自己处理,用户可在该事件的处理中选择实现IInputProviderCreator的对象和及实现IInputCaller的对象,控件通过它们打开数据选择窗体和接收数据.默认设置为true"),Browsable(true)]
		public bool EnableAcceptData
		{
			get
			{
				return this.m_enableAcceptData;
			}
			set
			{
				this.m_enableAcceptData = value;
			}
		}
		/// <summary>
		/// Only read or changed through MultiSelection, which tells the selection window whether
		/// one row or several come back.
		/// </summary>
		private bool m_mutiSelection = false;
		private string m_inputCaption = "";
		/// <summary>
		/// 当指定了需要的数据ID时.获取或设置自动接收数据时显示的窗体标题
		/// 需要调用SetListData方法同时指定一个ID.
		/// </summary>
		[Category("行为"),Description("获取或设置控件被设置为能够自行接收返回的数据,并成功打开数据选择窗体时,窗体显示的标题"),Browsable(true)]
		public string InputCaption
		{
			get
			{
				return this.m_inputCaption;
			}
			set
			{
				this.m_inputCaption = value;
			}
		}
	
		/// <summary>
		/// BottomInputDataBox 的构造函数.开打单选
		/// </summary>
		public BottomInputDataBox()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();

			Image image = this.TSLB.Image;
			// The resource image is rescaled to an 11x13 bitmap and centred in the 16x16 label.
			Bitmap virtualImage=new Bitmap(image,new Size(11,13));
			this.TSLB.Image=virtualImage;
			this.TSLB.ImageAlign=ContentAlignment.MiddleCenter;
			// The label is added to Controls here rather than in InitializeComponent. It is docked
			// right while WorkTB is docked left, and LayoutInit sets their exact positions.
			this.Controls.Add(TSLB);
			this.TSLB.Dock = DockStyle.Right; 
			this.WorkTB.Dock = DockStyle.Left;
			this.WorkTB.ReadOnly = true;
			// The context menu is built lazily on the first right-click.
			this.WorkTB.MouseUp += new MouseEventHandler(WorkTB_MouseUp);
			this.TSLB.MouseDown +=new MouseEventHandler(TSLB_MouseDown);
			this.TSLB.MouseUp +=new MouseEventHandler(TSLB_MouseUp);
		}
		#region auto add
		/// <summary>
		/// BottomInputDataBox 的构造函数.可设置是否多选和是否默认打开数据选择窗体.
		/// </summary>
		/// <param name="mutiSelect">多选或单选</param>
		/// <param name="enableAcceptData">是否默认自动打开窗体接收返回数据</param>
		public BottomInputDataBox(bool mutiSelect,bool enableAcceptData):this()
		{
			// The parameterless constructor runs first; these values then replace its defaults.
			this.m_mutiSelection = mutiSelect;
			this.m_enableAcceptData = enableAcceptData;
		}
		/// <summary>
		/// BottomInputDataBox 的构造函数,可设置是否多选和是否默认打开数据选择窗体并可指定打开的数据选择窗体的标题
		/// </summary>
		/// <param name="mutiSelect">多选或单选</param>
		/// <param name="enableAcceptData">是否默认自动打开窗体接收返回数据</param>
		/// <param name="inputCaption">当指定了需要的数据ID.自动接收数据时可实现窗体小标题.设置的方法:首先调用SetListData方法同时指定一个Dictionary的ID,然后设置EnableAcceptData属性为true</param>
		public BottomInputDataBox(bool mutiSelect,bool enableAcceptData,string inputCaption):this(mutiSelect,enableAcceptData)
		{
			this.m_inputCaption = inputCaption;
		}
		#endregion
		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BottomInputDataBox));
			this.TSLB = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// WorkTB
			// 
			this.WorkTB.Name = "WorkTB";
			this.WorkTB.Size = new System.Drawing.Size(534, 16);
			// 
			// TSLB
			// 
			this.TSLB.BackColor = System.Drawing.Color.Transparent;
			this.TSLB.Image = ((System.Drawing.Image)(resources.GetObject("TSLB.Image")));
			this.TSLB.Location = new System.Drawing.Point(264, 0);
			this.TSLB.Name = "TSLB";
			this.TSLB.Size = new System.Drawing.Size(16, 16);
			this.TSLB.TabIndex = 4;
			this.TSLB.Click += new System.EventHandler(this.TSLB_Click);
			// 
			// BottomInputDataBox
			// 
			this.DockPadding.Bottom = 1;
			this.DockPadding.Left = 1;
			this.DockPadding.Right = 1;
			this.DockPadding.Top = 1;
			this.Name = "BottomInputDataBox";
			this.Size = new System.Drawing.Size(536, 18);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// 获取或设置Value属性值.
		/// </summary>
		public override string Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				// Unless the base flag m_valueTextDiff is set, Text mirrors Value, so assigning
				// only Value also shows it in the box.
				base.Value = value;
				if (!this.m_valueTextDiff)
				{
					base.Text = value;
				}
			}
		}

		protected internal override void LayoutInit()
		{
			base.LayoutInit ();
			// WorkTB gets the width left after 2 px of padding, the icon and a 1 px gap. For
			// example, a width of 536 with a 16 px icon gives 517, and the icon starts at
			// WorkTB.Right. If the control is narrower than the icon plus 3, the layout is left as
			// it is.
			int workWidth = this.Width - 2 - this.TSLB.Width-1;
			if (workWidth<0) return;
			this.WorkTB.Width = workWidth;
			this.TSLB.Left = this.WorkTB.Right;
			this.TSLB.Top = 0;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch(keyData)
			{
				// Backspace anywhere in the control clears Text and Value and is consumed, so the
				// read-only box never receives it.
				case (Keys.Back):
					this.Text = "";
					this.Value = "";
					return true;
				default:
					return base.ProcessCmdKey (ref msg,keyData);
			}
		}

		/// <summary>
		/// Overridden with an empty body, so no text-change handling runs in this control.
		/// </summary>
		protected override void CheckChangedText(EventArgs e)
		{
		}
		/// <summary>
		/// 调用OnButtonClick事件
		/// </summary>
		protected virtual void OnButtonClick()
		{
			if(this.m_buttonClick!=null)
			{
				this.m_buttonClick(this);
			}
		}
		private void InternaButtonClicked()
		{
			Form frm=null;
			IInputProviderCreator iipc=null;
			IInputProvider provider=null;
			try
			{
				frm = this.FindForm();
				// If the form does not implement IInputProviderCreator, nothing opens and no error
				// is raised.
				if(frm is IInputProviderCreator)
				{
					iipc = frm as IInputProviderCreator;
					// The provider gets NameTable as DataID and InputCaption as its title, and
					// this control is passed to Show.
					provider = iipc.InputProvider(this);
					provider.DataID = this.NameTable;
					provider.Text = this.m_inputCaption;
					provider.Show(this);
				}
			}
			catch(Exception exp)
			{
				// Any failure, including a null provider, is rethrown wrapped, with the cause kept
				// as the inner exception.
				throw new Exception("创建数据选择窗体",exp);
			}
			finally
			{
				provider = null;
				iipc = null;
				frm = null;
			}
		}
		protected virtual void AcceptInputData(DataRow row)
		{
			try
			{
				// Null cells come back as DBNull, whose ToString is empty, so they clear the
				// field. A missing column throws, and the error is wrapped below. Value is set
				// before Text so that the code in Text replaces the text mirrored by the Value
				// setter.
				if (row[this.NameID] != null)
				{
					this.Value = row[this.NameID].ToString();
				}
				if (row[this.NameCode] != null)
				{
					this.Text = row[this.NameCode].ToString();
				}
			}
			catch (Exception exp)
			{
				throw new  Exception("接收数据出错！", exp);
			}
		}
		protected virtual void AcceptInputData(DataRow[] rows)
		{
			try
			{
				string texts = "";
				string values = "";
				string valueSeparator = "";
				string textSeparator = "";
				// The separators start empty, so no comma leads; for example, rows with IDs 3 and
				// 7 give "3,7".
				for (int i = 0; i<rows.Length; i++)
				{
					if (rows[i][this.NameID] != null)
					{
						values += valueSeparator+rows[i][this.NameID].ToString();
						valueSeparator = ",";
					}
					if (rows[i][this.NameCode] != null)
					{
						texts += textSeparator+rows[i][this.NameCode].ToString();
						textSeparator = ",";
					}
				}
				// Value is set first again so that the joined codes end up in Text.
				this.Value = values;
				this.Text = texts;
			}
			catch (Exception exp)
			{
				throw new  Exception("接收数据出错！", exp);
			}
		}

		private void TSLB_Click(object sender, EventArgs e)
		{
			// ButtonClick handlers run even when automatic opening is turned off.
			this.OnButtonClick();
			if (this.m_enableAcceptData)
			{
				this.InternaButtonClicked();
			}
		}
		#endregion

		private void TSLB_MouseDown(object sender, MouseEventArgs e)
		{
			this.OnMouseDown(e);
			// Mono 改变 Label 的边框时重建窗口, 随后的 MouseUp 和 Click 都会丢失
			if (!Win32.IsMono) this.TSLB.BorderStyle = BorderStyle.Fixed3D;
		}

		private void TSLB_MouseUp(object sender, MouseEventArgs e)
		{
			base.OnMouseUp (e);
			this.TSLB.BorderStyle = BorderStyle.None;
		}

		private void WorkTB_MouseUp(object sender, MouseEventArgs e)
		{
			// Built only on the first right-click, while WorkTB has no menu. The menu's fifth item
			// is hidden, and a separator and a clear item are appended.
			if (e.Button == MouseButtons.Right
				&& this.WorkTB.ContextMenu == null)
			{
				TextBoxContextMenu.Bind(this.WorkTB);
				ContextMenu con = this.WorkTB.ContextMenu;
				con.MenuItems[4].Visible = false;
				con.MenuItems.Add(new MenuItem("-"));
				SymMenutItem m = new SymMenutItem("清空(&Backspace)");
				m.ID = "CLEAR_VALUE";
				m.Click += new EventHandler(MenuItemClick);
				con.MenuItems.Add(m);
				this.WorkTB.ContextMenu = con;
				con.Show(this.WorkTB,new Point(e.X,e.Y));
			}
		}

		private void MenuItemClick(object sender, EventArgs e)
		{
			SymMenutItem item = sender as SymMenutItem;
			switch(item.ID)
			{
				case "CLEAR_VALUE":
					// Clears through the base properties, bypassing this class's Value override.
					base.Text = "";
					base.Value = "";
					break;
			}
		}

		#region IInputCaller 成员

		/// <summary>
		/// 实现IInputCaller接口方法.指示当前对象是否允许接收多选数据.如果返回结果指示允许接收多选数据,那么数据选择窗体将把所有被选中的项目返回,该方法将以AcceptData(System.Data.DataRow[])形式接收所有数据,否则仅能接收一项数据,方法表现形式为AcceptData(System.Data.DataRow)
		/// </summary>
		public bool MultiSelection
		{
			get
			{
				return this.m_mutiSelection;
			}
			set
			{
				this.m_mutiSelection = value;
			}
		}
		/// <summary>
		/// 实现IInputCaller接口方法,返回输入的数据的说明.此说明将在缺省的数据选择窗体显示.
		/// </summary>
		/// <param name="dataID">数据ID</param>
		/// <returns></returns>
		public string GetInputName(object dataID)
		{
			// Always returns an empty description, whatever the dataID.
			return "";
		}

		/// <summary>
		/// 实现IInputCaller接口方法,返回被选中数据的信息.
		/// </summary>
		/// <param name="dataID">数据ID</param>
		/// <returns></returns>
		public object GetCurrentValue(object dataID)
		{
			// dataID is ignored; the current Value is returned.
			return this.Value;
		}
		/// <summary>
		/// 实现IInputCaller接口的方法.用于完成对数据选择窗体返回数据的接收.接收的数据可能是一个DataRow或一个DataRow[]类型的对象.您应该正确地转换他们
		/// </summary>
		/// <param name="dataID"></param>
		/// <param name="obj"></param>
		public void AcceptData(object dataID, object obj)
		{
			// Objects of any other type are ignored.
			if (obj is DataRow)
			{
				this.AcceptInputData((DataRow)obj);
			}
			else if (obj is DataRow[])
			{
				this.AcceptInputData((DataRow[])obj);
			}
		}

		#endregion
	}
}
