/*
 * RichQueryEdit is a sheet control that switches its rows between an edit mode, with one value box
 * per row, and a query mode, where numeric and date rows become range boxes. It also turns the
 * rows into query condition arrays. The toolbar's show/hide button gets a two-item drop-down menu
 * (edit mode, query mode) when SheetMode is Both. Toolbar clicks and menu clicks both first set
 * the shared flags m_isEditMode and m_symbolVisible, then call ChangeItemState to rebuild the row
 * controls, then lay the rows out again. CollectCondition reads whichever row controls are current
 * at that time, so the mode decides what shape each condition takes.
 */
namespace EVDEFEN.Project.BaseControl
{
	using System;
	using System.Drawing;
	using System.Resources;
	using System.ComponentModel;
	using System.Windows.Forms;
    using EVDEFEN.Base;
	using TSchema;
	using EVDEFEN.BaseControl;
	/// <summary>
	/// RichQueryEdit 的摘要说明。
	/// </summary>
	public class RichQueryEdit : QuerySheet
	{
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Drop-down for the show/hide button, holding the edit item at index 0 and the query item
		/// at index 1; MinState and ShowHideButtonMenuClicked reach the items by those positions,
		/// so the order they are added in matters.
		/// </summary>
		private System.Windows.Forms.ContextMenu cmEditBar;
		/// <summary>
		/// Image 0 of this strip marks the menu item for the active mode; the other item's Icon is
		/// set to null.
		/// </summary>
		private System.Windows.Forms.ImageList imgState;

		/// <summary>
		/// Read only by InitStandardToolBar, so changing it after the toolbar is built has no
		/// effect until the toolbar is built again.
		/// </summary>
		private bool m_exitButtonVisible = true;

		[Browsable(true),DefaultValue(true),
		 Category("外观"),
		 Description("获取或设置如果创建默认的工具栏,是否显示退出按纽")]
		public bool ExitButtonVisible
		{
			get 
			{
				return m_exitButtonVisible;
			}
			set 
			{
				m_exitButtonVisible = value;
			}
		}

		/// <summary>
		/// Decides whether symbol boxes are shown in ShowSymbol and whether the base location hooks
		/// run in OnBeforeLocationControl and OnAfterLocationControl.
		/// </summary>
		private bool m_symbolVisible = true;
		/// <summary>
		/// One-shot flag so that OnPaintBackground looks for the show/hide button only on the first
		/// paint.
		/// </summary>
		private bool m_checkDropDown=true;//是否检查下拉菜单
		private SheetMode m_sheetMode = SheetMode.Both;

		[Browsable(true),DefaultValue(SheetMode.Both),Category("行为") ,
		 Description("获取或设置表单的编辑模式.\n" +
			"控制[\"显示填写栏\"或\"隐藏填写栏\"]\n"+
			"为SheetMode.Both,则显示为DropDownButton,用户可以点击弹出菜单,改变模式\n"+
			"为SheetMode.Query,则不显示为DropDownButton,为普通按纽,并且点击\"显示填写栏\"时,显示为查询状态\n"+
			"为SheetMode.Edit,则不显示为DropDownButton,为普通按纽,并且点击\"显示填写栏\"时,显示为编辑状态")
		]
		public SheetMode SheetMode
		{
			get 
			{
				return m_sheetMode;
			}
			set 
			{
				m_sheetMode = value;
				// Setting the mode also sets symbol visibility: Edit hides the symbol boxes, while
				// Query and Both show them. It neither rebuilds the toolbar nor converts the rows.
				switch(value)
				{
					case SheetMode.Query:
						this.m_symbolVisible = true;
						break;
					case SheetMode.Edit:
						this.m_symbolVisible = false;
						break;
					case SheetMode.Both:
						this.m_symbolVisible = true;
						break;
				}
			}
		}

		public override bool MinState 
		{
			get 
			{
				return base.MinState;
			}
			set 
			{
				base.MinState = value;
				// Menu items exist only once a toolbar was built in Both mode; otherwise the list
				// is empty and the index casts below would fail, so the setter stops here.
				if(this.cmEditBar.MenuItems.Count <=0)return;
				// Minimizing moves the marker icon to the query item (index 1); expanding moves it
				// to the edit item (index 0).
				if(value)
				{
					((ImgSymMenutItem)this.cmEditBar.MenuItems[0]).Icon = null;
					((ImgSymMenutItem)this.cmEditBar.MenuItems[1]).Icon = imgState.Images[0];
				}
				else
				{
					((ImgSymMenutItem)this.cmEditBar.MenuItems[0]).Icon = imgState.Images[0];
					((ImgSymMenutItem)this.cmEditBar.MenuItems[1]).Icon = null;
				}
			}
		}

		public override bool IsEditMode 
		{
			get 
			{
				return base.IsEditMode;
			}
			set 
			{
				// Writes the field directly rather than calling the base setter. It also does not
				// call ChangeItemState, so the rows keep their controls until a caller rebuilds
				// them.
				m_isEditMode = value;
				if(!value)
				{
					// Leaving edit mode tightens only the spacing values that still hold their
					// exact edit-mode defaults. For example, a left margin of 20 becomes -2, but a
					// left margin of 15 stays 15.
					if(this.m_leftMargin == 20)
						this.m_leftMargin=-2;
					if(this.m_rightMargin == 20)
						this.m_rightMargin=5;
					if(this.m_topMargin == 20)
						this.m_topMargin=5;
					if(this.m_bottomMargin == 16)
						this.m_bottomMargin=5;
					if(this.vEntityControlSpace == 5)
						this.vEntityControlSpace = 1;
				}			
			}
		}

		/// <summary>
		/// Builds the menu and image list and loads the image strip from resources. It then hides
		/// the stamp label and forces OnlyBottomBorder, which SetEditItemStyle later copies to
		/// every row control.
		/// </summary>
		public RichQueryEdit()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RichQueryEdit));
			this.cmEditBar = new System.Windows.Forms.ContextMenu();
			this.imgState = new System.Windows.Forms.ImageList(this.components);
			//
			// toolbarPanel
			//
			this.toolbarPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolbarPanel
			// 
			this.toolbarPanel.Name = "toolbarPanel";
			// 
			// tbMenu
			// 
			this.tbMenu.Name = "tbMenu";
			this.tbMenu.Size = new System.Drawing.Size(712, 24);
			// 
			// body
			// 
			this.body.Name = "body";
			this.body.Size = new System.Drawing.Size(712, 0);
			// 
			// imgState
			// 
			this.imgState.ImageSize = new System.Drawing.Size(16, 16);
			this.imgState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgState.ImageStream")));
			this.imgState.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// RichQueryEdit
			// 
			this.Name = "RichQueryEdit";
			this.toolbarPanel.ResumeLayout(false);
			this.ResumeLayout(false);

			this.m_showStampLabel = false;
			
			//强制把表单的样式指定为 OnlyBottomBorder
			this.ItemBodyBorderStyle = BodyBorderStyle.OnlyBottomBorder;
		}

		/// <summary>
		/// Repeats the constructor's setup and also names m_stampLabel; because it creates a new
		/// container, menu and image list, calling it would replace cmEditBar and imgState.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RichQueryEdit));
			this.cmEditBar = new System.Windows.Forms.ContextMenu();
			this.imgState = new System.Windows.Forms.ImageList(this.components);
			//
			// toolbarPanel
			//
			this.toolbarPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolbarPanel
			// 
			this.toolbarPanel.Name = "toolbarPanel";
			// 
			// tbMenu
			// 
			this.tbMenu.Name = "tbMenu";
			this.tbMenu.Size = new System.Drawing.Size(712, 24);
			// 
			// body
			// 
			this.body.Name = "body";
			this.body.Size = new System.Drawing.Size(712, 0);
			// 
			// m_stampLabel
			// 
			this.m_stampLabel.Name = "m_stampLabel";
			// 
			// imgState
			// 
			this.imgState.ImageSize = new System.Drawing.Size(16, 16);
			this.imgState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgState.ImageStream")));
			this.imgState.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// RichQueryEdit
			// 
			this.Name = "RichQueryEdit";
			this.toolbarPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		//更改编辑项状态
		private void ChangeItemState()
		{
			// Rebuilds each row to match m_isEditMode, so callers must set that flag first and lay
			// the rows out afterwards. In edit mode, range boxes become single boxes seeded with
			// their lower value. In query mode, single numeric and date boxes become range boxes.
			if(this.dataControls == null)return;
			for(int k = 0; k<dataControls.Length;k++)
			{
				if(dataControls[k] != null)
				{
					BottomBorderRoot t = dataControls[k];
					//KeyKind为5  如果已经有文本,则把文本框类型清空
					if(t.KeyKind == 5)
					{
						// In both directions, rows with KeyKind 5 lose any controls placed inside
						// their label.
						this.Lab[k].Controls.Clear();
						this.Lab[k].Refresh();
					}

					if(m_isEditMode)
					{
						//是编辑模式,则切换编辑项的状态到编辑模式
						//如果原编辑项是BottomBordAutoIDBox,让他 CheckBox有效
						if(t is BottomBordAutoIDBox)
						{
							((BottomBordAutoIDBox)t).CheckAutoBox = true;
							((BottomBordAutoIDBox)t).CheckBoxVisible = true;
						}
							//如果原编辑项是DoubleNumberTextBox,则清空他的第一个值(后面的代码会清空第二个值)
							//并且转换为EDIT模式的编辑框,同时大小,紧急度,提示信息,提示标志
							//名称,关联数据库字段,数据类型,编辑状态的所有属性继承
						else if(t is DoubleNumberTextBox)
						{
							// CreateControl stores the new control in dataControls[k], while t
							// still refers to the old one, so attributes and the first value can
							// be copied from it before it is disposed.
							this.CreateControl(k,t.KeyKind,t.EditKind,(t.ListenerType!=ListenerType.None),
											   t.FieldName,t.DataType,null);
							this.dataControls[k].CopyArribute(t);
							//清空后来输入的值(在编辑模式中是用户不需要输入的)
							this.dataControls[k].Value = ((DoubleNumberTextBox)t).FirstValue;
							// The new control carries no handlers, so sender rows are wired to
							// SenderTextChanged again.
							if(this.dataControls[k].IsSender)
								this.dataControls[k].ValueChanged += new BottomBorderEventHandler(this.SenderTextChanged);
							// Disposes the replaced control; setting t to null clears only the
							// local variable.
							t.Dispose();
							t = null;

						}
						//转换成编辑模式的时间框
						else if(t is DoubleDateTextBox)
						{
							this.CreateControl(k,t.KeyKind,t.EditKind,(t.ListenerType!=ListenerType.None),
								t.FieldName,t.DataType,null);
							this.dataControls[k].CopyArribute(t);
							//清空后来输入的值(在编辑模式中是用户不需要输入的)
							this.dataControls[k].Value = ((DoubleDateTextBox)t).StartTime;
							if(this.dataControls[k].IsSender)
								this.dataControls[k].ValueChanged += new BottomBorderEventHandler(this.SenderTextChanged);
							t.Dispose();
							t = null;

						}
					}
					//如果不是编辑模式--->就是查询模式!
					else
					{					
						//如果原编辑项是BottomBordAutoIDBox,则让其有效但不可编辑,
						//清空值,取消其CheckBox
						if(t is BottomBordAutoIDBox)
						{
							// In query mode the auto ID box stays enabled, loses its kept value,
							// and has its checkbox hidden and unchecked.
							t.Enabled = true;
							t.KeptValue = null;
							((BottomBordAutoIDBox)t).CheckAutoBox = false;
							((BottomBordAutoIDBox)t).CheckBoxVisible = false;
						}
						else switch(t.DataType)
						{
							// float is absent from this list, unlike in CollectCondition, so float
							// rows stay as single boxes in query mode.
							case"int":
							case"long":
							case"bigint":
							case"decimal":
							case"money":
							case"smallmoney":
								//添加一个双重数字选择器(条件从 x到y) 到数据栏
								//新生成的条件选择器将从原条件选择器(仅仅包含字段和控件数据属性)中继承属性
								if(t.EditKind >= 10 || this.Lab[k].RowIndex <= 0)continue;
								// The range box is built directly rather than through
								// CreateControl, so it is added to body here. Only KeyKind 1 rows
								// get IDValueTextChanged; SenderTextChanged is not wired.
								this.dataControls[k] = new DoubleNumberTextBox();
								this.dataControls[k].CopyArribute(t);
								//将ID控件赋值
								this.dataControls[k].Value = t.Value;
								//将双重数字选择器添加到控件集中
								this.body.Controls.Add(this.dataControls[k]);
								if(t.KeyKind == 1)
									this.dataControls[k].TextChanged += new EventHandler(this.IDValueTextChanged);
								t.Dispose();
								t=null;
								break;
							case"smalldatetime":
							case"datetime":
								if(this.Lab[k].RowIndex<=0)continue;
								//添加一个双重时间选择器(条件从 x到y) 到数据栏
								//新生成的条件选择器将从原条件选择器(仅仅包含字段和控件数据属性)中继承属性
								this.dataControls[k] = new DoubleDateTextBox();
								this.dataControls[k].CopyArribute(t);
								// Date range boxes are read-only, matching the boxes made in
								// OnBeforeCreateControl.
								this.dataControls[k].ReadOnly = true;
								this.dataControls[k].Value = t.Value;
								this.body.Controls.Add(this.dataControls[k]);
								if(t.KeyKind == 1)
									this.dataControls[k].TextChanged += new EventHandler(this.IDValueTextChanged);
							
								t.Dispose();
								t=null;
								break;

						}
					}
				}

			}			
		}


		/// <summary>
		/// The Tag strings on the buttons are the keys that MenuButtonClick switches on. The
		/// show/hide button's caption and tag follow m_minState: when minimized it reads "显示填写栏"
		/// with tag SHOW, otherwise HIDE.
		/// </summary>
		protected override void InitStandardToolBar()
		{
			//工具条
			this.tbMenu.Buttons.Clear();
			ToolBarButton tb;

			//保存
			tb = new ToolBarButton("保存");
			tb.Tag = "SAVE";
			this.tbMenu.Buttons.Add(tb);

			//添加
			tb = new ToolBarButton("添加");
			tb.Tag = "NEW";
			this.tbMenu.Buttons.Add(tb);

			//删除
			tb = new ToolBarButton("删除");
			tb.Tag = "DELETE";
			this.tbMenu.Buttons.Add(tb);

			tb = new ToolBarButton("");
			tb.Style = ToolBarButtonStyle.Separator;
			this.tbMenu.Buttons.Add(tb);

			//显示/隐藏查询条
			string strCaption = this.m_minState?"显示填写栏":"隐藏填写栏";
			string strTagCaption = this.m_minState?"SHOW":"HIDE";

			tb = new ToolBarButton(strCaption);
			tb.Tag = strTagCaption;
			//是否是查询模式+编辑模式均存在
			if(m_sheetMode == SheetMode.Both)
			{
				tb.Style = ToolBarButtonStyle.DropDownButton;
				tb.DropDownMenu = this.cmEditBar;
				ImgSymMenutItem im = new ImgSymMenutItem("编辑模式");
				im.ID = "EIDT_STATE";
				im.Click += new EventHandler(this.ShowHideButtonMenuClicked);
				this.cmEditBar.MenuItems.Add(im);

				im = new ImgSymMenutItem("查询模式");
				im.ID = "QUERY_STATE";
				// The query item starts out marked.
				im.Icon = imgState.Images[0];
				im.Click += new EventHandler(this.ShowHideButtonMenuClicked);
				this.cmEditBar.MenuItems.Add(im);
			}
			this.tbMenu.Buttons.Add(tb);

			//清空
			tb = new ToolBarButton("清空");
			tb.Tag = "CLEAR";
			this.tbMenu.Buttons.Add(tb);

			tb = new ToolBarButton("");
			tb.Style = ToolBarButtonStyle.Separator;
			this.tbMenu.Buttons.Add(tb);

			//查询
			tb = new ToolBarButton("查询");
			tb.Tag = "QUERY";
			this.tbMenu.Buttons.Add(tb);

			// The exit button and the separator before it are added together, or both are left
			// out.
			if(this.m_exitButtonVisible)
			{
				tb = new ToolBarButton("");
				tb.Style = ToolBarButtonStyle.Separator;
				this.tbMenu.Buttons.Add(tb);

				//退出
				tb = new ToolBarButton("退出");
				tb.Tag = "CANCEL";
				this.tbMenu.Buttons.Add(tb);
			}
		}

		/// <summary>
		/// On the first paint of a Both sheet, finds the SHOW or HIDE button by tag and turns it
		/// into a drop-down. It adds the two menu items only if the menu is empty, so a menu
		/// already filled by InitStandardToolBar is not duplicated.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			base.OnPaintBackground (pevent);
			//只有在下拉菜单模式下才检查,查询模式下不检查
			if(this.m_checkDropDown && this.m_sheetMode == SheetMode.Both)
			{
				// The flag is cleared before the search, so if no matching button exists the
				// search is not tried again on later paints.
				this.m_checkDropDown=false;
				ToolBarButton bt = null;
				for(int i=0;i<this.tbMenu.Buttons.Count;i++)
				{
					ToolBarButton atmp = this.tbMenu.Buttons[i];
					string strBtTag = atmp.Tag==null?"":atmp.Tag.ToString();
					if(strBtTag == "SHOW" || strBtTag == "HIDE")
					{
						bt = atmp;
						break;
					}
				}
				if(bt == null)return;
				bt.Style = ToolBarButtonStyle.DropDownButton;
				bt.DropDownMenu = this.cmEditBar;
				if(this.cmEditBar.MenuItems.Count == 0)
				{
					ImgSymMenutItem im = new ImgSymMenutItem("编辑模式");
					im.ID = "EIDT_STATE";
					im.Click += new EventHandler(this.ShowHideButtonMenuClicked);
					this.cmEditBar.MenuItems.Add(im);
					
					im = new ImgSymMenutItem("查询模式");
					im.ID = "QUERY_STATE";
					im.Icon = imgState.Images[0];
					im.Click += new EventHandler(this.ShowHideButtonMenuClicked);
					this.cmEditBar.MenuItems.Add(im);
				}
			}
		}

		/// <summary>
		/// Reads the column schema of m_sheetTable and disposes the schema object at once. As side
		/// effects it sets isNewData to the current edit mode and hides the body shadow.
		/// </summary>
		public override ColumnList GetEntityInfo()
		{
			DBSchema dbSchema = new DBSchemaClass();

			//获取控件的结构化信息
			ColumnList ret = dbSchema.GetColumnsInfo(m_sheetTable,true);
			dbSchema.Dispose();
			//
			isNewData = this.m_isEditMode;
			this.body.ShadowVisible = false;
			//
			return ret;
		}

		/// <summary>
		/// Returns an array as long as dataControls, in which slot k is filled only for rows in
		/// range whose value is not blank. An exact condition is {field, type, operator from the
		/// symbol box or "=", value}; a range is {field, type, "-", low, high}. For example, with a
		/// current page of rows 3 to 7 out of 10, slots 0-2 and 8-9 stay null.
		/// </summary>
		public override object[] CollectCondition(ref string strChecks)
		{
			//如果编辑控件数组未初始化
			if(this.dataControls == null)return null;
			//
			int nEndFor=0,nStartFor=0;
			SheetPage page=null;
			switch(this.QueryAction)
			{
				case QueryAction.ItemEffect:
				case QueryAction.ItemClearEffect:
				case QueryAction.ItemsEffect:
				case QueryAction.PageEffect:
					//如果是这几种查询-->获取当前页面的开始和结束编辑控件序号
					page = this.Pages.CurrentPage;
					nEndFor = page.EndIndex;
					nStartFor = page.StartIndex;
					break;
				default:
					//全部查询--->获取整个编辑控件的开始和结束控件序号
					nEndFor = this.dataControls.Length-1;
					nStartFor = 0;
					break;
			}

			// Each check-point row with a value adds "{field:quoted value}" to this string.
			strChecks = "";//结构化错误检查项

			object oFor=null; //查询结构临时数组
			//存放到查询结构中
			object[] ret = new object[dataControls.Length];

			//填写希望提取的控件序号中的数据
			for(int k = nStartFor; k<=nEndFor;k++)
			{
				//当前编辑行的提示标签
				DataLabel lab = Lab[k];
				//当前编辑行的编辑控件
				BottomBorderRoot edit = dataControls[k];
				//当前编辑行的符号编辑区
				BottomBorderRoot sym =SymbolBoxs[k];
				// The check string is built before the skip tests below, so a skipped row can
				// still add to strChecks.
				if(edit.IsCheckPoint && edit.Value.Trim()!="")
				{
					strChecks += "{" + edit.FieldName + ":" + edit.QuotatedValue + "}";
				}
				//如果ID mode的文本是不可编辑的且当前行是第一行(说明是新增行)
				if(edit.KeyKind == 1 && lab.RowIndex <= 0)continue;
					//如果不是新增行--->则检查这个编辑控件是否被初始化过
				else if(edit.KeptValue == null && lab.RowIndex <= 0)continue;

				//检查编辑区的条件是否不为空
				if(edit.Value.Trim()!="")
				{
					//判断编辑控件应该执行是范围查询还是确定查询
					//默认.....--->是执行确定查询
					//如果编辑控件的数据类型是数字类型
					//若是编辑控件是双重数字控件-->存入双重数字控件的第一值和第二值到双重查询中
					//如果不是-->存入相等查询到确定结构中
					switch(edit.DataType)
					{
						case "int":
						case "long":
						case "bigint":
						case "float":
						case "decimal":
						case "money":
						case "smallmoney":
							// A range box gives a range condition; a single numeric box gives an
							// exact condition that uses its symbol box operator.
							if(edit is DoubleNumberTextBox)
							{
								string val = ((DoubleNumberTextBox)edit).FirstValue;
								string val2 = ((DoubleNumberTextBox)edit).NextValue;
								//表示双重查询
								oFor = new string[] {edit.FieldName,edit.DataType,"-",val,val2};
							}
							else
							{
								//表示确定查询
								oFor = new string[]
									{edit.FieldName,edit.DataType,sym!=null?sym.Value:"=",
										 edit.Value};
							}
							break;
							//如果编辑控件的数据类型是日期类型
							//存入双重日期控件的第一值和第二值到双重查询中
						case "smalldatetime":
						case "datetime":
							// A date row whose label RowIndex is 0 or less is skipped entirely.
							// Any other date row holding a range box gives a range condition;
							// a single date box gives an exact condition.
							if(Lab[k].RowIndex <= 0)continue;
							if(!(edit is DoubleDateTextBox))
							{
								oFor = new string[]
									{edit.FieldName,edit.DataType,sym!=null?sym.Value:"=",edit.Value};
								break;
							}
							string vals = ((DoubleDateTextBox)edit).StartTime;
							string vals2 = ((DoubleDateTextBox)edit).EndTime;
							oFor = new string[] {edit.FieldName,edit.DataType,"-",vals,vals2};
							break;
						// Any other type, text for example, gives an exact condition using the
						// symbol box operator, or "=" when the row has no symbol box.
						default:
							oFor = new string[]
								{edit.FieldName,edit.DataType,sym!=null?sym.Value:"=",edit.Value};
							break;
					}
					//把整理好的数组赋值进返回数据栈中
					ret[k] = oFor;
					//清空临时栈
					oFor= null;
				}
			}
			return ret;
		}

		/// <summary>
		/// Builds the condition for one row, returning a one-element array. It returns null when
		/// the index is out of range or the row is skipped; the element is null when the value is
		/// blank.
		/// </summary>
		public override object[] CollectCondition(ref string strChecks, int itemIndex)
		{
			if(this.dataControls == null || itemIndex < 0 || itemIndex >= this.dataControls.Length)return null;
			strChecks = "";//结构化错误检查项

			object oFor=null; //查询结构临时数组
			object[] forReturn = new object[1];

			DataLabel lab = Lab[itemIndex];
			BottomBorderRoot edit = dataControls[itemIndex];
			BottomBorderRoot sym =SymbolBoxs[itemIndex];


			//如果ID mode的文本是不可编辑的且当前行是第一行(说明是新增行)
			if(edit.KeyKind == 1 && lab.RowIndex <= 0)
				return null;
			//如果当前行没有行项
			if(edit.KeptValue == null && lab.RowIndex <= 0)
				return null;
			// Unlike the whole-sheet overload, the check string here is built only after the skip
			// tests pass.
			if(edit.IsCheckPoint && edit.Value.Trim()!="")
			{
				strChecks += "{" + edit.FieldName + ":" + edit.QuotatedValue + "}";
			}
			//
			//检查编辑区的条件是否不为空
			if(edit.Value.Trim()!="")
			{
				//判断编辑控件应该执行是范围查询还是确定查询
				//默认.....--->是执行确定查询
				//如果编辑控件的数据类型是数字类型
				//若是编辑控件是双重数字控件-->存入双重数字控件的第一值和第二值到双重查询中
				//如果不是-->存入相等查询到确定结构中
				switch(edit.DataType)
				{
					case "int":
					case "long":
					case "bigint":
					case "float":
					case "decimal":
					case "money":
					case "smallmoney":
						if(edit is DoubleNumberTextBox)	
						{
							string val = ((DoubleNumberTextBox)edit).FirstValue;
							string val2 = ((DoubleNumberTextBox)edit).NextValue;
							//表示双重查询
							oFor = new string[] {edit.FieldName,edit.DataType,"-",val,val2};
						}
						else
						{
							//表示确定查询
							oFor = new string[]
								{edit.FieldName,edit.DataType,sym!=null?sym.Value:"=",
									 edit.Value};
						}
						break;
						//如果编辑控件的数据类型是日期类型
						//存入双重日期控件的第一值和第二值到双重查询中
					case "smalldatetime":
					case "datetime":
						// A date row with a label RowIndex of 0 or less leaves the element null
						// instead of returning null.
						if(Lab[itemIndex].RowIndex <= 0)
							break;
						string vals = ((DoubleDateTextBox)edit).StartTime;
						string vals2 = ((DoubleDateTextBox)edit).EndTime;
						oFor = new string[] {edit.FieldName,edit.DataType,"-",vals,vals2};
						break;
					default:
						oFor = new string[]
							{edit.FieldName,edit.DataType,sym!=null?sym.Value:"=",edit.Value};
						break;
				}
			}
			//把整理好的数组赋值进返回数据栈中
			forReturn[0] = oFor;
			return forReturn;
		}


		/// <summary>
		/// Every button reaching here needs a non-null Tag, since its string is switched on. HIDE
		/// and the other tags fall through to the base handler.
		/// </summary>
		protected override void MenuButtonClick(ToolBarButtonClickEventArgs e)
		{
			switch(e.Button.Tag.ToString())
			{
				// Saving is allowed only in edit mode or on an Edit-only sheet.
				case "SAVE":
					//本组件对权限没有校验,强行保存可能会引起表数据的正确性
					//所以必须在编辑模式下才能更新数据
					if(!this.m_isEditMode && this.m_sheetMode != SheetMode.Edit)
					{
						MessageBox.Show("不能在查询模式下保存数据!","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
						return;
					}
					base.MenuButtonClick (e);
					break;
				// Expanding first moves the menu marker to the edit item through MinState; the
				// rows are rebuilt before the base handler runs.
				case "NEW"://切换为编辑模式
					//先缩小填写栏,然后切换到编辑模式
					MinState = false;
					this.m_symbolVisible = false;
					this.m_isEditMode = true;
					ChangeItemState();
					
					base.MenuButtonClick(e);
					break;
				// Edit-only sheets open in edit mode; other sheets open in query mode.
				case"SHOW":
					if(this.m_sheetMode == SheetMode.Edit)
					{
						this.m_symbolVisible = false;
						this.m_isEditMode = true;
					}
					else
					{
						this.m_symbolVisible = true;
						this.m_isEditMode = false;
					}
					ChangeItemState();
					base.MenuButtonClick(e);
					// Checked only after the base handler has run. The loop then makes every row
					// enabled and writable, which also lifts the read-only state set on date range
					// boxes.
					if(this.dataControls==null)throw new Exception("“RichQueryEdit”中没有编辑项");
					for(int i=0;i<this.dataControls.Length;i++)
					{
						if(!this.dataControls[i].Enabled)
							this.dataControls[i].Enabled = true;
						if(this.dataControls[i].ReadOnly)
							this.dataControls[i].ReadOnly = false;
					}
					break;
				// In edit mode the whole sheet is cleared. In query mode only rows with no kept
				// value are blanked, so kept values survive.
				case "CLEAR":
					if(m_isEditMode)
						Clear();
					else
					{
						if(this.dataControls == null)return;
						for(int i = 0; i<this.dataControls.Length;i++)
						{
							if(this.dataControls[i].KeptValue == null)
								this.dataControls[i].Value = "";
						}
					}
					break;

				default:
					base.MenuButtonClick (e);
					break;
			}
		}
		
		/// <summary>
		/// Applies m_symbolVisible to the symbol boxes of the current page only, and only while the
		/// control is visible and a page exists.
		/// </summary>
		protected override void ShowSymbol()
		{
			if(this.Visible)
			{
				SheetPage curPage = m_pages.CurrentPage;
				if(curPage == null)
				{
					return;
				}
				for(int k = curPage.StartIndex; k<= curPage.EndIndex; k++)
				{
					if(SymbolBoxs[k] != null)
					{
						SymbolBoxs[k].Visible = m_symbolVisible;
					}
				}
			}
		}


		/// <summary>
		/// 虚函数调用,在编辑行被设定后,刷新编辑区之前调用
		/// </summary>
		/// <param name="column">当前编辑区的属性集</param>
		/// <param name="index">现在设置编辑区的位置</param>
		protected override void SetEditItemStyle(TSchema.ColumnInfo column, int index)
		{
			//切换到我们强制的border style
			dataControls[index].BodyBorderStyle = this.ItemBodyBorderStyle;
			// Labels are aligned to the bottom right so they line up with the bottom-border
			// editors.
			this.Lab[index].TextAlign = ContentAlignment.BottomRight;
		}		

		/// <summary>
		/// 虚函数:创建控件前调用
		/// </summary>
		/// <param name="column">当前编辑区的属性集</param>
		/// <param name="index">创建编辑区的位置</param>
		protected override void OnBeforeCreateControl(TSchema.ColumnInfo column, int index)
		{
			//如果数据类型是数字的话,则创建一个双重数字编辑框
			switch(column.DataType)
			{
				// For numeric and date columns the base hook is not called. A range box is put in
				// place only when the sheet is not Edit-only, not in edit mode, and the column's
				// HPos is above 0; numeric columns also need EditKind below 10.
				case"int":
				case"long":
				case"bigint":
				case"decimal":
				case"money":
				case"smallmoney":
					//如果不是编辑模式的表单+没有处于编辑模式+编辑控件不是只读--->创建双重编辑框
					//否则-->不创建任何编辑框
					if(this.m_sheetMode != SheetMode.Edit
						&& ! this.m_isEditMode && column.EditKind < 10)
					{
						//
						if(column.HPos > 0)//只有非 如同草原一望无际的天空一样宽广的 声明区
							this.dataControls[index] = new DoubleNumberTextBox();
					}
					break;
					//如果数据类型是datetime的话
				case"datetime":
				case"smalldatetime":
					//如果不是编辑模式的表单+没有处于编辑模式--->创建双重编辑框
					//否则-->不创建任何编辑框
					if(this.m_sheetMode != SheetMode.Edit && !this.m_isEditMode)
					{
						if(column.HPos > 0)//只有非 如同草原一望无际的天空一样宽广的 声明区
						{
							//如果是双重日期类型,创建双重控件,并把初始值置为空
							dataControls[index] = new DoubleDateTextBox();//添加一个双重时间选择器(条件从 x到y)
							dataControls[index].ReadOnly = true;//设为只读
							dataControls[index].Value = "";//init 
						}
					}
					break;
				default:
					// All other data types leave control creation to the base hook.
					base.OnBeforeCreateControl (column, index);
					break;
			}
		}


		/// <summary>
		/// 虚函数,创建控件类后,设置控件类的属性前调用
		/// </summary>
		/// <param name="column">当前编辑区的属性集</param>
		/// <param name="index">创建编辑区的位置</param>
		protected override void OnAfterCreateControl(TSchema.ColumnInfo column, int index)
		{
			base.OnAfterCreateControl (column, index);
			// On Query-only sheets, auto ID boxes never show their checkbox.
			if(this.m_sheetMode == SheetMode.Query && this.dataControls[index] is BottomBordAutoIDBox)
			{
				((BottomBordAutoIDBox)this.dataControls[index]).CheckAutoBox = false;
				((BottomBordAutoIDBox)this.dataControls[index]).CheckBoxVisible = false;
			}
		}

		/// <summary>
		/// 保护级虚方法:
		/// 在对编辑行数据进行定找时,对编辑控件对象进行初始化之前触发
		/// 派生类在此引发位置确定
		/// </summary>
		/// <param name="index">编辑控件的序号</param>
		/// <param name="lab">编辑控件的提示标签</param>
		/// <param name="dataCtrl">编辑控件本身</param>
		protected override void OnBeforeLocationControl(int index, System.Windows.Forms.Label lab, BottomBorderRoot dataCtrl)
		{
			// The base positioning runs only while symbol boxes are shown, so edit mode skips it.
			if(m_symbolVisible)
			{
			   base.OnBeforeLocationControl (index, lab, dataCtrl);
			}
		}

		/// <summary>
		/// 保护级虚方法:
		/// 在对编辑行数据进行定找时,对编辑控件对象重整完成之后触发
		/// 派生类在此引发位置确定
		/// </summary>
		/// <param name="index">编辑控件的序号</param>
		/// <param name="lab">编辑控件的提示标签</param>
		/// <param name="dataCtrl">编辑控件本身</param>
		protected override void OnAfterLocationControl(int index, System.Windows.Forms.Label lab, BottomBorderRoot dataCtrl)
		{
			// As in OnBeforeLocationControl, the base hook runs only while symbol boxes are
			// visible.
			if(m_symbolVisible)
			{
				base.OnAfterLocationControl (index, lab, dataCtrl);
			}
		}

		/// <summary>
		/// 虚函数:编辑行的值被修改之后被触发，而且处理完成其它逻辑控制，最后发生事情
		/// </summary>
		/// <param name="sender">作为触发事件的对象</param>
		protected override void OnItemValueChangedEffect(BottomBorderRoot sender)
		{
			// Value-change effects are passed to the base only outside edit mode.
			if(!IsEditMode)
			{
				base.OnItemValueChangedEffect (sender);
			}
		}

		
		/// <summary>
		/// Marks the clicked item and clears the other one. If the sheet is minimized, it selects
		/// the SHOW button first. It always ends by laying the rows out again.
		/// </summary>
		private void ShowHideButtonMenuClicked(object sender, System.EventArgs e)
		{
			ImgSymMenutItem im = (ImgSymMenutItem)sender;
			im.Icon = this.imgState.Images[0];
			switch(im.ID)
			{
				// Edit mode is applied even when the sheet is minimized, after the SHOW button has
				// been selected.
				case "EIDT_STATE":
					
					if(this.m_minState)
					{
						this.tbMenu.SelectButton("SHOW");
					}
					this.m_symbolVisible = false;
					this.m_isEditMode = true;
					((ImgSymMenutItem)this.cmEditBar.MenuItems[1]).Icon = null;
					this.ChangeItemState();
					this.DataControlLocation();
					break;
				case "QUERY_STATE":
					// When minimized, only the SHOW button is selected and the flags are left
					// unchanged; otherwise the sheet switches to query mode and rebuilds its rows.
					if(this.m_minState)
					{
						this.tbMenu.SelectButton("SHOW");
					}
					else
					{
						this.m_symbolVisible = true;
						this.m_isEditMode = false;
						this.ChangeItemState();
					}
					((ImgSymMenutItem)this.cmEditBar.MenuItems[0]).Icon = null;
					this.DataControlLocation();
					break;
				default:return;
			}
		}
	}
}
