/*
 * Lets the user design how a DataGrid will be printed, using a preview grid (dgDesign) that holds
 * at most ten copied rows and a checked list of columns to choose from. All settings live in one
 * DataGridPrintOption (m_options); its PrintColumns is the preview table style's column
 * collection, so every check, uncheck, drag or resize changes what gets printed. Pixel widths are
 * spread so the columns fill dgDesign's client width, and they are turned into fractions
 * (WidthPercent) on Print and Save, then back into pixels on load, template open and resize. Three
 * flag fields stop the list, drag and width handlers from triggering each other. When the result
 * is OK, the caller reads Options.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace EVDEFEN.Project.BaseControl
{
	public class DataGridPrintOptionsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckedListBox chklst;
		private System.Windows.Forms.Label labColumns;
		private EVDEFEN.BaseControl.GradientPanel plToolBar;
		private EVDEFEN.BaseControl.CpToolBar toolBarTop;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel plToolBox;
		private System.Windows.Forms.Panel panel2;
		internal System.Windows.Forms.TextBox tbTitle;
		private EVDEFEN.BaseControl.GradientPanel gradientPanel1;
		private EVDEFEN.BaseControl.CpToolBar cpToolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButton11;
		private System.Windows.Forms.ToolBarButton toolBarButton12;
		private System.Windows.Forms.ToolBarButton tbnSave;
		private System.Windows.Forms.ToolBarButton tbnOpen;
		private System.Windows.Forms.ToolBarButton tbnPrint;
		private System.Windows.Forms.ToolBarButton sperator1;
		private System.Windows.Forms.ToolBarButton tbnExit;
		private System.Windows.Forms.ToolBarButton tbnLeft;
		private System.Windows.Forms.ToolBarButton tbnCenter;
		private System.Windows.Forms.ToolBarButton tbnRight;
		private System.Windows.Forms.ToolBarButton sperator2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private PrintDesignDataGrid dgDesign;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.ToolBarButton tbnFont;
		private System.Windows.Forms.ToolBarButton tbnForeColor;
		private System.Windows.Forms.ToolBarButton tbnBgColor;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.CheckBox chMultiLine;
		private System.Windows.Forms.CheckBox chPrintDate;
		private System.Windows.Forms.CheckBox chPrintTitle;
		private System.Windows.Forms.Label labDate;
		private System.Windows.Forms.Label labTitle;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.CheckBox chDefault;
		private System.Windows.Forms.ToolBarButton tbnWholeStyle;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private EVDEFEN.BaseControl.PopButton popButton6;
		private EVDEFEN.BaseControl.PopButton popButton7;
		private EVDEFEN.BaseControl.PopButton popButton8;
		private EVDEFEN.BaseControl.PopButton popButton9;
		private EVDEFEN.BaseControl.PopButton popButton10;
		private EVDEFEN.BaseControl.PopButton popButton11;
		private EVDEFEN.BaseControl.PopButton popButton12;
		private EVDEFEN.BaseControl.PopButton btnDateFont;
		private EVDEFEN.BaseControl.PopButton btnTitleFont;
		private EVDEFEN.BaseControl.PopButton btnDateForeColor;
		private EVDEFEN.BaseControl.PopButton btnTitleBgColor;
		private EVDEFEN.BaseControl.PopButton btnTitleForeColor;
		private System.Windows.Forms.Label labHeader;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		/// <summary>
		/// Starts true, so any ItemCheck raised while the constructor fills chklst is ignored until
		/// OnLoad clears it; OpenModel and the drag handler set it again while they rebuild the
		/// list.
		/// </summary>
		private bool m_ignoreItemCheck = true;
		/// <summary>
		/// Set by a mouse-down on a column-resize edge and cleared by the first width handler that
		/// sees it, so only widths the user drags cause the right-hand columns to be spread again.
		/// </summary>
		private bool m_dragColumnWidth = false;
		/// <summary>
		/// True only while Select All checks every item, so SetCursorRightColumnsWidth skips its
		/// per-item spreading and the grid style is adjusted once at the end.
		/// </summary>
		private bool m_selectAllCliked = false;
		/// <summary>
		/// Created by CreatePrintOption in the public constructor; the private constructor leaves
		/// it null, so code that uses it needs the DataGrid constructor.
		/// </summary>
		private DataGridPrintOption m_options=null;
		public DataGridPrintOption Options
		{
			get{return this.m_options;}
		}
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		private DataGridPrintOptionsDialog()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// Expects dg.TableStyles[0] to describe the grid's columns, because the column list is
		/// built from its GridColumnStyles; when DataSource is not a DataTable, nothing is added to
		/// the preview or the list.
		/// </summary>
		public DataGridPrintOptionsDialog(DataGrid dg)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			CreatePrintOption(dg);

			DataTable dt=dg.DataSource as DataTable;
			if(dt!=null)
			{
				// The preview only needs sample rows, so it copies at most ten, and Clone gives an
				// empty table with the same schema to hold them.
				int rowCount=(dt.Rows.Count>10)?10:dt.Rows.Count;//只取其中10行
				DataTable dtt=dt.Clone();
				dtt.DefaultView.AllowNew=false;dtt.DefaultView.AllowEdit=false;
				for(int i=0;i<rowCount;i++)
				{
					DataRow dr=dtt.NewRow();
					dr.ItemArray=dt.Rows[i].ItemArray;
					dtt.Rows.Add(dr);
				}
				dgDesign.DataSource=dtt;

				DataGridTableStyle dgds=new DataGridTableStyle();
				dgds.MappingName=dtt.TableName;
				// Each assignment sets the new table style and dgDesign to the same value, so the
				// preview looks the same whether or not the style is applied.
				dgds.AllowSorting=dgDesign.AllowSorting=false;
				dgds.SelectionBackColor=dgDesign.SelectionBackColor=dg.BackColor;
				dgds.SelectionForeColor=dgDesign.SelectionForeColor=dg.ForeColor;
				dgds.HeaderFont=dgDesign.HeaderFont=m_options.HeaderFont;
				dgds.HeaderForeColor=dgDesign.HeaderForeColor=m_options.HeaderForeColor;
				dgds.HeaderBackColor=dgDesign.HeaderBackColor=m_options.HeaderBackColor;
				dgds.ForeColor=dgDesign.ForeColor=m_options.RowForeColor;
				dgds.GridLineColor=dgDesign.GridLineColor=m_options.RowGridLineColor;
				dgds.RowHeadersVisible=dgDesign.RowHeadersVisible=false;

				int width=dgDesign.ClientSize.Width;
				int PrintCount=dg.TableStyles[0].GridColumnStyles.Count;
				// Starting share of each new column, e.g. a client width of 272 with 4 grid
				// columns gives 68 pixels and WidthPercent 0.25.
				int columnWidth=width/PrintCount;

				// A non-null PrintColumns means CreatePrintOption found a saved template, whose
				// columns come first in their saved order and checked; grid columns it does not
				// name are added unchecked afterwards.
				if(this.m_options.PrintColumns!=null)
				{
					//已经将打印的列保存
					DataGridTableStyle grdtablestyle=dg.TableStyles[0];
					
					// Zero-filled; each grid column matched by a saved column is set to -1, so the
					// entries still at 0 mark the columns to add unchecked below.
					int[] columnIndex=new int[grdtablestyle.GridColumnStyles.Count];
					//填满要打印的列,都是打印的列的子集,将该列添加到列集合中
					foreach(DataGridPrintColumn pc in m_options.PrintColumns)
					{
						int gridIndex=-1;
						foreach(DataGridColumnStyle gcs in grdtablestyle.GridColumnStyles)
						{
							gridIndex++;
							// Saved columns are matched to grid columns by header text, and the
							// saved column object itself is reused, with its mapping taken from
							// the grid.
							if(pc.HeaderText==gcs.HeaderText)
							{
								columnIndex[gridIndex]=-1;
								pc.NullText=string.Empty;
								pc.MappingName=gcs.MappingName;
								pc.WidthChanged+=new EventHandler(ColumnWidthChanged);
								dgds.GridColumnStyles.Add(pc);
								chklst.Items.Add(pc,true);
								break;
							}
						}
					}//循环结束

					// Extra columns are needed only when the template matched fewer columns than
					// the grid has.
					if(this.chklst.Items.Count<grdtablestyle.GridColumnStyles.Count)
					{
						//添加others列
						for(int i=0;i<columnIndex.Length;i++)
						{
							if(columnIndex[i]!=-1)
							{
								DataGridColumnStyle gcs=grdtablestyle.GridColumnStyles[i];
								DataGridPrintColumn dgpc=new DataGridPrintColumn();
								//创建新的列
								dgpc.Font=m_options.RowFont;
								dgpc.ForeColor=m_options.RowForeColor;
								dgpc.BackColor=m_options.RowBackColor;
								dgpc.Width=columnWidth;
								dgpc.WidthPercent=(double)columnWidth/(double)width;
								dgpc.HeaderText=gcs.HeaderText;
								dgpc.Alignment=gcs.Alignment;
								dgpc.PrintOption=this.m_options;
								dgpc.NullText=string.Empty;
								dgpc.MappingName=gcs.MappingName;
								dgpc.WidthChanged+=new EventHandler(ColumnWidthChanged);
								if(gcs is DataGridBoolColumn)
								{
									//如果是布尔类型
									dgpc.PrintType=ColumnType.Bool;
									if(gcs.HeaderText.Trim()=="")
									{
										dgpc.HeaderText="布尔";
									}
								}
								else
								{
									dgpc.PrintType=ColumnType.Text;
								}
								// Added to the list only, not to dgds, so the column is left out
								// of the preview and the printout until the user checks it.
								chklst.Items.Add(dgpc,false);
							}
						}
					}
				}
				else
				{
					//所有的都保存
					foreach(DataGridColumnStyle gcs in dg.TableStyles[0].GridColumnStyles)
					{
						DataGridPrintColumn dgpc=new DataGridPrintColumn();
						dgpc.Font=m_options.RowFont;
						dgpc.ForeColor=m_options.RowForeColor;
						dgpc.BackColor=m_options.RowBackColor;
						dgpc.Width=columnWidth;
						dgpc.WidthPercent=(double)columnWidth/(double)width;
						dgpc.HeaderText=gcs.HeaderText;
						dgpc.Alignment=gcs.Alignment;
						dgpc.PrintOption=this.m_options;
						dgpc.NullText=string.Empty;
						dgpc.MappingName=gcs.MappingName;
						dgpc.WidthChanged+=new EventHandler(ColumnWidthChanged);
						dgds.GridColumnStyles.Add(dgpc);
						if(gcs is DataGridBoolColumn)
						{
							dgpc.PrintType=ColumnType.Bool;
							if(gcs.HeaderText.Trim()=="")
							{
								dgpc.HeaderText="布尔";
							}
						}
						else
						{
							dgpc.PrintType=ColumnType.Text;
						}
						chklst.Items.Add(dgpc,true);
					}
				}
				// From here on PrintColumns and the preview's table style share one collection, so
				// later changes to the grid's columns are the print settings.
				this.m_options.PrintColumns=dgds.GridColumnStyles;
				dgDesign.TableStyles.Clear();
				dgDesign.TableStyles.Add(dgds);
			}
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DataGridPrintOptionsDialog));
			this.dgDesign = new EVDEFEN.Project.BaseControl.PrintDesignDataGrid();
			this.labColumns = new System.Windows.Forms.Label();
			this.chklst = new System.Windows.Forms.CheckedListBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.chDefault = new System.Windows.Forms.CheckBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.popButton12 = new EVDEFEN.BaseControl.PopButton();
			this.popButton11 = new EVDEFEN.BaseControl.PopButton();
			this.popButton7 = new EVDEFEN.BaseControl.PopButton();
			this.popButton6 = new EVDEFEN.BaseControl.PopButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.popButton10 = new EVDEFEN.BaseControl.PopButton();
			this.popButton9 = new EVDEFEN.BaseControl.PopButton();
			this.popButton8 = new EVDEFEN.BaseControl.PopButton();
			this.chMultiLine = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnDateForeColor = new EVDEFEN.BaseControl.PopButton();
			this.btnDateFont = new EVDEFEN.BaseControl.PopButton();
			this.chPrintDate = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btnTitleBgColor = new EVDEFEN.BaseControl.PopButton();
			this.btnTitleForeColor = new EVDEFEN.BaseControl.PopButton();
			this.btnTitleFont = new EVDEFEN.BaseControl.PopButton();
			this.tbTitle = new System.Windows.Forms.TextBox();
			this.chPrintTitle = new System.Windows.Forms.CheckBox();
			this.plToolBox = new System.Windows.Forms.Panel();
			this.gradientPanel1 = new EVDEFEN.BaseControl.GradientPanel();
			this.cpToolBar1 = new EVDEFEN.BaseControl.CpToolBar();
			this.toolBarButton11 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton12 = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.plToolBar = new EVDEFEN.BaseControl.GradientPanel();
			this.toolBarTop = new EVDEFEN.BaseControl.CpToolBar();
			this.tbnOpen = new System.Windows.Forms.ToolBarButton();
			this.tbnSave = new System.Windows.Forms.ToolBarButton();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.tbnWholeStyle = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.tbnPrint = new System.Windows.Forms.ToolBarButton();
			this.sperator1 = new System.Windows.Forms.ToolBarButton();
			this.tbnFont = new System.Windows.Forms.ToolBarButton();
			this.tbnForeColor = new System.Windows.Forms.ToolBarButton();
			this.tbnBgColor = new System.Windows.Forms.ToolBarButton();
			this.tbnLeft = new System.Windows.Forms.ToolBarButton();
			this.tbnCenter = new System.Windows.Forms.ToolBarButton();
			this.tbnRight = new System.Windows.Forms.ToolBarButton();
			this.sperator2 = new System.Windows.Forms.ToolBarButton();
			this.tbnExit = new System.Windows.Forms.ToolBarButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labHeader = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.labTitle = new System.Windows.Forms.Label();
			this.labDate = new System.Windows.Forms.Label();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.dgDesign)).BeginInit();
			this.panel2.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.plToolBox.SuspendLayout();
			this.gradientPanel1.SuspendLayout();
			this.plToolBar.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgDesign
			// 
			this.dgDesign.AllowDelete = true;
			this.dgDesign.AllowSelect = true;
			this.dgDesign.AlternatingBackColor = System.Drawing.Color.White;
			this.dgDesign.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.dgDesign.BackColor = System.Drawing.Color.White;
			this.dgDesign.BackgroundColor = System.Drawing.Color.White;
			this.dgDesign.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgDesign.CanPrint = true;
			this.dgDesign.CaptionVisible = false;
			this.dgDesign.CheckBox = false;
			this.dgDesign.Checked = false;
			this.dgDesign.DataID = null;
			this.dgDesign.DataMember = "CATA";
			this.dgDesign.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgDesign.InvalidateScrolling = false;
			this.dgDesign.IsCreateDefaultContextMenu = true;
			this.dgDesign.Location = new System.Drawing.Point(104, 80);
			this.dgDesign.Name = "dgDesign";
			this.dgDesign.ShowColumnHeaderWhileDragging = true;
			this.dgDesign.ShowColumnWhileDragging = true;
			this.dgDesign.Size = new System.Drawing.Size(272, 320);
			this.dgDesign.TabIndex = 1;
			this.dgDesign.TotalCpCount = 0;
			this.dgDesign.Layout += new System.Windows.Forms.LayoutEventHandler(this.dgDesign_Layout);
			this.dgDesign.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgDesign_MouseDown);
			this.dgDesign.DragColumnStyleIndexChanged += new EVDEFEN.Project.BaseControl.DragColumnStyleIndexChangedHandler(this.dgDesign_DragColumnStyleIndexChanged);
			// 
			// labColumns
			// 
			this.labColumns.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(218)), ((System.Byte)(232)), ((System.Byte)(250)));
			this.labColumns.Dock = System.Windows.Forms.DockStyle.Top;
			this.labColumns.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labColumns.Location = new System.Drawing.Point(0, 0);
			this.labColumns.Name = "labColumns";
			this.labColumns.Size = new System.Drawing.Size(216, 16);
			this.labColumns.TabIndex = 16;
			this.labColumns.Text = "选择要打印的列";
			// 
			// chklst
			// 
			this.chklst.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.chklst.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.chklst.CheckOnClick = true;
			this.chklst.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.chklst.Location = new System.Drawing.Point(5, 40);
			this.chklst.Name = "chklst";
			this.chklst.Size = new System.Drawing.Size(211, 555);
			this.chklst.TabIndex = 27;
			this.chklst.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chklst_ItemCheck);
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(218)), ((System.Byte)(232)), ((System.Byte)(250)));
			this.panel2.Controls.Add(this.chDefault);
			this.panel2.Controls.Add(this.groupBox4);
			this.panel2.Controls.Add(this.groupBox3);
			this.panel2.Controls.Add(this.groupBox1);
			this.panel2.Controls.Add(this.groupBox2);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel2.DockPadding.Bottom = 3;
			this.panel2.DockPadding.Left = 3;
			this.panel2.DockPadding.Right = 3;
			this.panel2.DockPadding.Top = 3;
			this.panel2.Location = new System.Drawing.Point(712, 26);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(208, 660);
			this.panel2.TabIndex = 4;
			// 
			// chDefault
			// 
			this.chDefault.Checked = true;
			this.chDefault.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chDefault.Enabled = false;
			this.chDefault.Location = new System.Drawing.Point(8, 8);
			this.chDefault.Name = "chDefault";
			this.chDefault.Size = new System.Drawing.Size(160, 20);
			this.chDefault.TabIndex = 5;
			this.chDefault.Text = "默认模板";
			this.chDefault.CheckedChanged += new System.EventHandler(this.chDefault_CheckedChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.popButton12);
			this.groupBox4.Controls.Add(this.popButton11);
			this.groupBox4.Controls.Add(this.popButton7);
			this.groupBox4.Controls.Add(this.popButton6);
			this.groupBox4.Location = new System.Drawing.Point(5, 344);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(200, 88);
			this.groupBox4.TabIndex = 16;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "列头";
			// 
			// popButton12
			// 
			this.popButton12.Image = null;
			this.popButton12.ImageAttribute = null;
			this.popButton12.Location = new System.Drawing.Point(80, 56);
			this.popButton12.Name = "popButton12";
			this.popButton12.Size = new System.Drawing.Size(64, 22);
			this.popButton12.TabIndex = 20;
			this.popButton12.Text = "网线颜色";
			this.popButton12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.popButton12.ToolTipText = null;
			this.popButton12.TransparentImg = true;
			this.popButton12.Visible = false;
			this.popButton12.Click += new System.EventHandler(this.btnHeaderLineColor_Click);
			// 
			// popButton11
			// 
			this.popButton11.Image = null;
			this.popButton11.ImageAttribute = null;
			this.popButton11.Location = new System.Drawing.Point(8, 60);
			this.popButton11.Name = "popButton11";
			this.popButton11.Size = new System.Drawing.Size(64, 22);
			this.popButton11.TabIndex = 19;
			this.popButton11.Text = "列头背景";
			this.popButton11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.popButton11.ToolTipText = null;
			this.popButton11.TransparentImg = true;
			this.popButton11.Click += new System.EventHandler(this.btnHeaderBgColor_Click);
			// 
			// popButton7
			// 
			this.popButton7.Image = null;
			this.popButton7.ImageAttribute = null;
			this.popButton7.Location = new System.Drawing.Point(8, 38);
			this.popButton7.Name = "popButton7";
			this.popButton7.Size = new System.Drawing.Size(64, 22);
			this.popButton7.TabIndex = 18;
			this.popButton7.Text = "字体颜色";
			this.popButton7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.popButton7.ToolTipText = null;
			this.popButton7.TransparentImg = true;
			this.popButton7.Click += new System.EventHandler(this.btnHeaderForeColor_Click);
			// 
			// popButton6
			// 
			this.popButton6.Image = null;
			this.popButton6.ImageAttribute = null;
			this.popButton6.Location = new System.Drawing.Point(8, 16);
			this.popButton6.Name = "popButton6";
			this.popButton6.Size = new System.Drawing.Size(64, 22);
			this.popButton6.TabIndex = 17;
			this.popButton6.Text = "列头字体";
			this.popButton6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.popButton6.ToolTipText = null;
			this.popButton6.TransparentImg = true;
			this.popButton6.Click += new System.EventHandler(this.btnHeaderFont_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.popButton10);
			this.groupBox3.Controls.Add(this.popButton9);
			this.groupBox3.Controls.Add(this.popButton8);
			this.groupBox3.Controls.Add(this.chMultiLine);
			this.groupBox3.Location = new System.Drawing.Point(5, 440);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(200, 127);
			this.groupBox3.TabIndex = 21;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "正文";
			// 
			// popButton10
			// 
			this.popButton10.Image = null;
			this.popButton10.ImageAttribute = null;
			this.popButton10.Location = new System.Drawing.Point(8, 68);
			this.popButton10.Name = "popButton10";
			this.popButton10.Size = new System.Drawing.Size(64, 22);
			this.popButton10.TabIndex = 24;
			this.popButton10.Text = "网线颜色";
			this.popButton10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.popButton10.ToolTipText = null;
			this.popButton10.TransparentImg = true;
			this.popButton10.Click += new System.EventHandler(this.btnRowLineColor_Click);
			// 
			// popButton9
			// 
			this.popButton9.Image = null;
			this.popButton9.ImageAttribute = null;
			this.popButton9.Location = new System.Drawing.Point(8, 46);
			this.popButton9.Name = "popButton9";
			this.popButton9.Size = new System.Drawing.Size(64, 22);
			this.popButton9.TabIndex = 23;
			this.popButton9.Text = "字体颜色";
			this.popButton9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.popButton9.ToolTipText = null;
			this.popButton9.TransparentImg = true;
			this.popButton9.Click += new System.EventHandler(this.button1_Click);
			// 
			// popButton8
			// 
			this.popButton8.Image = null;
			this.popButton8.ImageAttribute = null;
			this.popButton8.Location = new System.Drawing.Point(8, 24);
			this.popButton8.Name = "popButton8";
			this.popButton8.Size = new System.Drawing.Size(64, 22);
			this.popButton8.TabIndex = 22;
			this.popButton8.Text = "正文字体";
			this.popButton8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.popButton8.ToolTipText = null;
			this.popButton8.TransparentImg = true;
			this.popButton8.Click += new System.EventHandler(this.btnFont_Click);
			// 
			// chMultiLine
			// 
			this.chMultiLine.Location = new System.Drawing.Point(4, 96);
			this.chMultiLine.Name = "chMultiLine";
			this.chMultiLine.Size = new System.Drawing.Size(160, 20);
			this.chMultiLine.TabIndex = 25;
			this.chMultiLine.Text = "单行显示,省略超长文本";
			this.chMultiLine.CheckedChanged += new System.EventHandler(this.chMultiLine_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnDateForeColor);
			this.groupBox1.Controls.Add(this.btnDateFont);
			this.groupBox1.Controls.Add(this.chPrintDate);
			this.groupBox1.Location = new System.Drawing.Point(5, 32);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(200, 96);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "日期";
			// 
			// btnDateForeColor
			// 
			this.btnDateForeColor.Image = null;
			this.btnDateForeColor.ImageAttribute = null;
			this.btnDateForeColor.Location = new System.Drawing.Point(8, 66);
			this.btnDateForeColor.Name = "btnDateForeColor";
			this.btnDateForeColor.Size = new System.Drawing.Size(64, 22);
			this.btnDateForeColor.TabIndex = 9;
			this.btnDateForeColor.Text = "字体颜色";
			this.btnDateForeColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnDateForeColor.ToolTipText = null;
			this.btnDateForeColor.TransparentImg = true;
			this.btnDateForeColor.Click += new System.EventHandler(this.bntDateForeColor_Click);
			// 
			// btnDateFont
			// 
			this.btnDateFont.Image = null;
			this.btnDateFont.ImageAttribute = null;
			this.btnDateFont.Location = new System.Drawing.Point(8, 44);
			this.btnDateFont.Name = "btnDateFont";
			this.btnDateFont.Size = new System.Drawing.Size(64, 22);
			this.btnDateFont.TabIndex = 8;
			this.btnDateFont.Text = "日期字体";
			this.btnDateFont.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnDateFont.ToolTipText = null;
			this.btnDateFont.TransparentImg = true;
			this.btnDateFont.Click += new System.EventHandler(this.btnDateFont_Click);
			// 
			// chPrintDate
			// 
			this.chPrintDate.Checked = true;
			this.chPrintDate.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chPrintDate.Dock = System.Windows.Forms.DockStyle.Top;
			this.chPrintDate.Location = new System.Drawing.Point(3, 17);
			this.chPrintDate.Name = "chPrintDate";
			this.chPrintDate.Size = new System.Drawing.Size(194, 23);
			this.chPrintDate.TabIndex = 7;
			this.chPrintDate.Text = "打印日期";
			this.chPrintDate.CheckedChanged += new System.EventHandler(this.chPrintDate_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.BackColor = System.Drawing.Color.Transparent;
			this.groupBox2.Controls.Add(this.btnTitleBgColor);
			this.groupBox2.Controls.Add(this.btnTitleForeColor);
			this.groupBox2.Controls.Add(this.btnTitleFont);
			this.groupBox2.Controls.Add(this.tbTitle);
			this.groupBox2.Controls.Add(this.chPrintTitle);
			this.groupBox2.Location = new System.Drawing.Point(5, 136);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(200, 200);
			this.groupBox2.TabIndex = 10;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "题头";
			// 
			// btnTitleBgColor
			// 
			this.btnTitleBgColor.Image = null;
			this.btnTitleBgColor.ImageAttribute = null;
			this.btnTitleBgColor.Location = new System.Drawing.Point(8, 164);
			this.btnTitleBgColor.Name = "btnTitleBgColor";
			this.btnTitleBgColor.Size = new System.Drawing.Size(64, 22);
			this.btnTitleBgColor.TabIndex = 15;
			this.btnTitleBgColor.Text = "题头背景";
			this.btnTitleBgColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnTitleBgColor.ToolTipText = null;
			this.btnTitleBgColor.TransparentImg = true;
			this.btnTitleBgColor.Click += new System.EventHandler(this.btnTitleBackColor_Click);
			// 
			// btnTitleForeColor
			// 
			this.btnTitleForeColor.Image = null;
			this.btnTitleForeColor.ImageAttribute = null;
			this.btnTitleForeColor.Location = new System.Drawing.Point(8, 142);
			this.btnTitleForeColor.Name = "btnTitleForeColor";
			this.btnTitleForeColor.Size = new System.Drawing.Size(64, 22);
			this.btnTitleForeColor.TabIndex = 14;
			this.btnTitleForeColor.Text = "字体颜色";
			this.btnTitleForeColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnTitleForeColor.ToolTipText = null;
			this.btnTitleForeColor.TransparentImg = true;
			this.btnTitleForeColor.Click += new System.EventHandler(this.btnTitleForeColor_Click);
			// 
			// btnTitleFont
			// 
			this.btnTitleFont.Image = null;
			this.btnTitleFont.ImageAttribute = null;
			this.btnTitleFont.Location = new System.Drawing.Point(8, 120);
			this.btnTitleFont.Name = "btnTitleFont";
			this.btnTitleFont.Size = new System.Drawing.Size(64, 22);
			this.btnTitleFont.TabIndex = 13;
			this.btnTitleFont.Text = "题头字体";
			this.btnTitleFont.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnTitleFont.ToolTipText = null;
			this.btnTitleFont.TransparentImg = true;
			this.btnTitleFont.Click += new System.EventHandler(this.btnTitleFont_Click);
			// 
			// tbTitle
			// 
			this.tbTitle.AcceptsReturn = true;
			this.tbTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbTitle.Location = new System.Drawing.Point(3, 41);
			this.tbTitle.Multiline = true;
			this.tbTitle.Name = "tbTitle";
			this.tbTitle.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbTitle.Size = new System.Drawing.Size(194, 71);
			this.tbTitle.TabIndex = 12;
			this.tbTitle.Text = "";
			this.tbTitle.TextChanged += new System.EventHandler(this.tbTitle_TextChanged);
			// 
			// chPrintTitle
			// 
			this.chPrintTitle.Checked = true;
			this.chPrintTitle.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chPrintTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.chPrintTitle.Location = new System.Drawing.Point(3, 17);
			this.chPrintTitle.Name = "chPrintTitle";
			this.chPrintTitle.Size = new System.Drawing.Size(194, 24);
			this.chPrintTitle.TabIndex = 11;
			this.chPrintTitle.Text = "打印题头";
			this.chPrintTitle.CheckedChanged += new System.EventHandler(this.chPrintTitle_CheckedChanged);
			// 
			// plToolBox
			// 
			this.plToolBox.BackColor = System.Drawing.Color.White;
			this.plToolBox.Controls.Add(this.gradientPanel1);
			this.plToolBox.Controls.Add(this.labColumns);
			this.plToolBox.Controls.Add(this.chklst);
			this.plToolBox.Dock = System.Windows.Forms.DockStyle.Left;
			this.plToolBox.Location = new System.Drawing.Point(0, 26);
			this.plToolBox.Name = "plToolBox";
			this.plToolBox.Size = new System.Drawing.Size(216, 660);
			this.plToolBox.TabIndex = 26;
			// 
			// gradientPanel1
			// 
			this.gradientPanel1.Angle = 90F;
			this.gradientPanel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("gradientPanel1.BackgroundImage")));
			this.gradientPanel1.Controls.Add(this.cpToolBar1);
			this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.gradientPanel1.EndColor = System.Drawing.Color.White;
			this.gradientPanel1.Gradient = true;
			this.gradientPanel1.GradientTop = false;
			this.gradientPanel1.GradientTopHeight = 20;
			this.gradientPanel1.Location = new System.Drawing.Point(0, 16);
			this.gradientPanel1.Name = "gradientPanel1";
			this.gradientPanel1.Size = new System.Drawing.Size(216, 24);
			this.gradientPanel1.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(218)), ((System.Byte)(232)), ((System.Byte)(250)));
			this.gradientPanel1.TabIndex = 25;
			this.gradientPanel1.TopStartColor = System.Drawing.Color.Empty;
			// 
			// cpToolBar1
			// 
			this.cpToolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.cpToolBar1.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.cpToolBar1.BottomBorderColor = System.Drawing.Color.Empty;
			this.cpToolBar1.BottomBorderStyle = System.Windows.Forms.BorderStyle.None;
			this.cpToolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						  this.toolBarButton11,
																						  this.toolBarButton12});
			this.cpToolBar1.ButtonSize = new System.Drawing.Size(30, 22);
			this.cpToolBar1.Divider = false;
			this.cpToolBar1.DropDownArrows = true;
			this.cpToolBar1.ImageList = this.imageList1;
			this.cpToolBar1.Location = new System.Drawing.Point(0, 0);
			this.cpToolBar1.Name = "cpToolBar1";
			this.cpToolBar1.OutButtonClickEvent = false;
			this.cpToolBar1.ShowToolTips = true;
			this.cpToolBar1.Size = new System.Drawing.Size(216, 26);
			this.cpToolBar1.TabIndex = 1;
			this.cpToolBar1.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.cpToolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBarButtonClick);
			// 
			// toolBarButton11
			// 
			this.toolBarButton11.ImageIndex = 8;
			this.toolBarButton11.Tag = "SELECT_ALL";
			this.toolBarButton11.Text = "全选";
			// 
			// toolBarButton12
			// 
			this.toolBarButton12.ImageIndex = 9;
			this.toolBarButton12.Tag = "UNSELECT_ALL";
			this.toolBarButton12.Text = "反选";
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// plToolBar
			// 
			this.plToolBar.Angle = 90F;
			this.plToolBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("plToolBar.BackgroundImage")));
			this.plToolBar.Controls.Add(this.toolBarTop);
			this.plToolBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.plToolBar.DockPadding.Bottom = 1;
			this.plToolBar.DockPadding.Top = 1;
			this.plToolBar.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(175)), ((System.Byte)(208)), ((System.Byte)(238)));
			this.plToolBar.Gradient = true;
			this.plToolBar.GradientTop = false;
			this.plToolBar.GradientTopHeight = 20;
			this.plToolBar.Location = new System.Drawing.Point(0, 0);
			this.plToolBar.Name = "plToolBar";
			this.plToolBar.Size = new System.Drawing.Size(920, 26);
			this.plToolBar.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(218)), ((System.Byte)(232)), ((System.Byte)(250)));
			this.plToolBar.TabIndex = 24;
			this.plToolBar.TopStartColor = System.Drawing.Color.Empty;
			// 
			// toolBarTop
			// 
			this.toolBarTop.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBarTop.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.toolBarTop.BottomBorderColor = System.Drawing.Color.Empty;
			this.toolBarTop.BottomBorderStyle = System.Windows.Forms.BorderStyle.None;
			this.toolBarTop.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						  this.tbnOpen,
																						  this.tbnSave,
																						  this.tbnWholeStyle,
																						  this.toolBarButton2,
																						  this.tbnPrint,
																						  this.sperator1,
																						  this.tbnFont,
																						  this.tbnForeColor,
																						  this.tbnBgColor,
																						  this.tbnLeft,
																						  this.tbnCenter,
																						  this.tbnRight,
																						  this.sperator2,
																						  this.tbnExit});
			this.toolBarTop.Divider = false;
			this.toolBarTop.DropDownArrows = true;
			this.toolBarTop.ImageList = this.imageList1;
			this.toolBarTop.Location = new System.Drawing.Point(0, 1);
			this.toolBarTop.Name = "toolBarTop";
			this.toolBarTop.OutButtonClickEvent = false;
			this.toolBarTop.ShowToolTips = true;
			this.toolBarTop.Size = new System.Drawing.Size(920, 26);
			this.toolBarTop.TabIndex = 1;
			this.toolBarTop.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.toolBarTop.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBarButtonClick);
			// 
			// tbnOpen
			// 
			this.tbnOpen.ImageIndex = 1;
			this.tbnOpen.Tag = "OPEN";
			this.tbnOpen.Text = "打开";
			// 
			// tbnSave
			// 
			this.tbnSave.DropDownMenu = this.contextMenu1;
			this.tbnSave.ImageIndex = 0;
			this.tbnSave.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.tbnSave.Tag = "SAVE";
			this.tbnSave.Text = "保存";
			// 
			// tbnWholeStyle
			// 
			this.tbnWholeStyle.ImageIndex = 15;
			this.tbnWholeStyle.Tag = "WHOLE_STYLE";
			this.tbnWholeStyle.Text = "保存整体样式";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbnPrint
			// 
			this.tbnPrint.ImageIndex = 2;
			this.tbnPrint.Tag = "PRINT";
			this.tbnPrint.Text = "打印";
			// 
			// sperator1
			// 
			this.sperator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.sperator1.Tag = "";
			// 
			// tbnFont
			// 
			this.tbnFont.ImageIndex = 10;
			this.tbnFont.Tag = "FONT";
			// 
			// tbnForeColor
			// 
			this.tbnForeColor.ImageIndex = 11;
			this.tbnForeColor.Tag = "FORECOLOR";
			// 
			// tbnBgColor
			// 
			this.tbnBgColor.ImageIndex = 12;
			this.tbnBgColor.Tag = "BGCOLOR";
			// 
			// tbnLeft
			// 
			this.tbnLeft.ImageIndex = 3;
			this.tbnLeft.Tag = "ALIGN_LEFT";
			// 
			// tbnCenter
			// 
			this.tbnCenter.ImageIndex = 4;
			this.tbnCenter.Tag = "ALIGN_CENTER";
			// 
			// tbnRight
			// 
			this.tbnRight.ImageIndex = 5;
			this.tbnRight.Tag = "ALIGN_RIGHT";
			// 
			// sperator2
			// 
			this.sperator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbnExit
			// 
			this.tbnExit.ImageIndex = 7;
			this.tbnExit.Tag = "EXIT";
			this.tbnExit.Text = "退出";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.labHeader);
			this.panel1.Controls.Add(this.label7);
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.dgDesign);
			this.panel1.Controls.Add(this.labTitle);
			this.panel1.Controls.Add(this.labDate);
			this.panel1.DockPadding.Bottom = 50;
			this.panel1.Location = new System.Drawing.Point(224, 32);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(480, 648);
			this.panel1.TabIndex = 0;
			this.panel1.SizeChanged += new System.EventHandler(this.panel1_SizeChanged);
			// 
			// labHeader
			// 
			this.labHeader.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.labHeader.BackColor = System.Drawing.SystemColors.InactiveCaption;
			this.labHeader.ForeColor = System.Drawing.Color.Transparent;
			this.labHeader.Location = new System.Drawing.Point(101, 64);
			this.labHeader.Name = "labHeader";
			this.labHeader.Size = new System.Drawing.Size(272, 1);
			this.labHeader.TabIndex = 14;
			this.labHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labHeader.UseMnemonic = false;
			// 
			// label7
			// 
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label7.Location = new System.Drawing.Point(104, 481);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(272, 14);
			this.label7.TabIndex = 13;
			this.label7.Text = "选中一列,当列的背景高亮时,按住鼠标,可以将该列拖动到您想放置的位置";
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label6.BackColor = System.Drawing.SystemColors.InactiveCaption;
			this.label6.ForeColor = System.Drawing.Color.Transparent;
			this.label6.Location = new System.Drawing.Point(104, 432);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(272, 1);
			this.label6.TabIndex = 12;
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label6.UseMnemonic = false;
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label5.Location = new System.Drawing.Point(104, 561);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(272, 40);
			this.label5.TabIndex = 11;
			this.label5.Text = "如果您对当前设计的样式非常满意,可以选择[保存整体样式],这样,设计其他的打印模板时,可以自动加载该样式";
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label4.Location = new System.Drawing.Point(104, 537);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(272, 16);
			this.label4.TabIndex = 10;
			this.label4.Text = "如果不想自动加载设计好的模板,请选择另存为";
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label3.Location = new System.Drawing.Point(104, 521);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(272, 16);
			this.label3.TabIndex = 9;
			this.label3.Text = "点击保存时,系统会将模板保存为默认的打印模板,执行打印时自动加载该模板";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label2.Location = new System.Drawing.Point(104, 497);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(272, 16);
			this.label2.TabIndex = 8;
			this.label2.Text = "将鼠标移动到某列的末尾,当鼠标改变形状时,按住鼠标,可以改变该列的宽度";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label1.Location = new System.Drawing.Point(104, 465);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(272, 16);
			this.label1.TabIndex = 7;
			this.label1.Text = "点击列的头部,选中该列,可以设置该列的字体大小,颜色,背景,文本的对齐方式.";
			// 
			// labTitle
			// 
			this.labTitle.AutoSize = true;
			this.labTitle.BackColor = System.Drawing.Color.Transparent;
			this.labTitle.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.labTitle.Location = new System.Drawing.Point(100, 49);
			this.labTitle.Name = "labTitle";
			this.labTitle.Size = new System.Drawing.Size(54, 17);
			this.labTitle.TabIndex = 2;
			this.labTitle.Text = "题头文本";
			this.labTitle.SizeChanged += new System.EventHandler(this.labTitle_SizeChanged);
			// 
			// labDate
			// 
			this.labDate.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.labDate.Location = new System.Drawing.Point(104, 57);
			this.labDate.Name = "labDate";
			this.labDate.Size = new System.Drawing.Size(272, 17);
			this.labDate.TabIndex = 3;
			this.labDate.Text = "打印日期";
			this.labDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.labDate.FontChanged += new System.EventHandler(this.labDate_FontChanged);
			// 
			// DataGridPrintOptionsDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.ClientSize = new System.Drawing.Size(920, 686);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.plToolBox);
			this.Controls.Add(this.plToolBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DataGridPrintOptionsDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "打印设计";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.SizeChanged += new System.EventHandler(this.DataGridPrintOptionsDialog_SizeChanged);
			((System.ComponentModel.ISupportInitialize)(this.dgDesign)).EndInit();
			this.panel2.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.plToolBox.ResumeLayout(false);
			this.gradientPanel1.ResumeLayout(false);
			this.plToolBar.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs after the constructor, so the preview has a size that SetColumnWidth can turn into
		/// pixel widths; ItemCheck handling starts only after the options have been pushed into the
		/// controls.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			CreateMenu();
			SetColumnWidth();
			ApplyOptionsToControl();
			m_ignoreItemCheck=false;

			// Stacks the preview from top to bottom: title label, a 1-pixel line in the title
			// colour, the date aligned right over the grid's width, then the grid 2 pixels lower.
			this.labHeader.Top=labTitle.Bottom;
			this.labHeader.Left=dgDesign.Left;
			this.labHeader.Width=dgDesign.Width;
			this.labHeader.BackColor=this.labTitle.ForeColor;
			this.labDate.Width=dgDesign.Width;		
			this.labDate.Left=dgDesign.Right-this.labDate.Width;
			this.labDate.Top=labHeader.Bottom+5;
			this.dgDesign.HeaderFont=this.Font;
			this.dgDesign.TableStyles[0].HeaderFont=this.Font;
			this.dgDesign.HeaderFont=m_options.HeaderFont;
			this.dgDesign.TableStyles[0].HeaderFont=m_options.HeaderFont;
			dgDesign.Top=labDate.Bottom+2;
			this.dgDesign.Refresh();

		}

		/// <summary>
		/// Adds the Save As item to the Save button's drop-down menu; it uses image 16 from
		/// imageList1.
		/// </summary>
		private void CreateMenu()
		{
			//创建菜单
			EVDEFEN.BaseControl.ImgSymMenutItem img=new EVDEFEN.BaseControl.ImgSymMenutItem("另存为",imageList1.Images[16]);
			img.ID="SAVEAS";
			img.Click+=new EventHandler(menuItem1_Click);
			this.contextMenu1.MenuItems.Add(img);
			img=null;
		}

		/// <summary>
		/// Copies option values into the side-panel controls; setting the checkboxes raises their
		/// CheckedChanged handlers, which write the same values back and enable or disable the
		/// matching buttons.
		/// </summary>
		private void ApplyOptionsToControl()
		{
			this.tbTitle.Text=m_options.Title;
			this.labDate.Text=DateTime.Now.ToLongDateString();
			this.chPrintDate.Checked=m_options.IsPrintDate;
			this.chPrintTitle.Checked=m_options.IsPrintTitle;
			// The checkbox means "single line, cut long text", so it shows the inverse of
			// MultiLine.
			this.chMultiLine.Checked=!m_options.MultiLine;
			this.labDate.Font=m_options.DateFont;
			this.labDate.ForeColor=m_options.DateForeColor;
			this.labTitle.Font=m_options.TitleFont;
			this.labTitle.ForeColor=m_options.TitleForeColor;
			this.labTitle.BackColor=m_options.TitleBackColor;
		}
		/// <summary>
		/// Cancel leaves everything as it was; otherwise the template is loaded and the widths are
		/// recomputed from its fractions. A template marked as default leaves the Default box
		/// checked and locked.
		/// </summary>
		private void OpenModel()
		{
			this.openFileDialog1.InitialDirectory=PrintPath.UserDefineDirectory;
			this.openFileDialog1.Filter="模板文件(*.pmf)|*.pmf";
			if(this.openFileDialog1.ShowDialog()!=DialogResult.Cancel)
			{
				OpenModel(this.openFileDialog1.FileName);
				ApplyOptionsToControl();
				SetColumnWidth();
				chDefault.Checked=m_options.IsDefault;
				this.chDefault.Enabled=!chDefault.Checked;
			}
		}
		/// <summary>
		/// Rebuilds the preview columns in the checklist's order, not the file's, and only for list
		/// items whose header text matches a column in the loaded file; the rest end up unchecked.
		/// </summary>
		private void OpenModel(string strModelFile)
		{
			m_options.Load(strModelFile);
			DataGridTableStyle gridtablestyle=dgDesign.TableStyles[0];
			// Emptied first, so only columns found in the template are added back; their pixel
			// widths are not set here but by the later SetColumnWidth call.
			gridtablestyle.GridColumnStyles.Clear();

			gridtablestyle.HeaderBackColor=m_options.HeaderBackColor;
			gridtablestyle.HeaderFont=m_options.HeaderFont;
			gridtablestyle.HeaderForeColor=m_options.HeaderForeColor;
			gridtablestyle.ForeColor=m_options.RowForeColor;
			gridtablestyle.GridLineColor=m_options.RowGridLineColor;

			int countIndex=0;
			if(this.m_options.PrintColumns!=null)
			{
				m_ignoreItemCheck=true;
				foreach(DataGridPrintColumn chkPct in this.chklst.Items)
				{
					chklst.SetItemChecked(countIndex,false);
					foreach(DataGridPrintColumn pc in m_options.PrintColumns)
					{
						if(pc.HeaderText==chkPct.HeaderText)
						{
							//设置样式,将已经保存的样式全部设置给当前的列
							chkPct.Font=pc.Font;
							chkPct.ForeColor=pc.ForeColor;
							chkPct.BackColor=pc.BackColor;
							chkPct.WidthPercent=pc.WidthPercent;
							chkPct.Alignment=pc.Alignment;
							gridtablestyle.GridColumnStyles.Add(chkPct);
							chklst.SetItemChecked(countIndex,true);
							break;
						}
					}
					countIndex++;
				}
				m_ignoreItemCheck=false;
			}		
			// Makes PrintColumns the preview's collection again, replacing whatever Load put
			// there.
			this.m_options.PrintColumns=gridtablestyle.GridColumnStyles;
			dgDesign.TableStyles.Clear();
			dgDesign.TableStyles.Add(gridtablestyle);
		}

		/// <summary>
		/// Turns each print column's WidthPercent into pixels of dgDesign's client width; called on
		/// load, after a template opens and on every resize of the form.
		/// </summary>
		private void SetColumnWidth()
		{
			int width=(this.dgDesign.ClientSize.Width);
			int PrintCount=this.m_options.PrintColumns.Count;
			if(PrintCount==0)
			{
				return;
			}
			int lastColumnWidth=0;
			int i=0;
			foreach(DataGridPrintColumn pc in this.m_options.PrintColumns)
			{
				// The widths come from the stored fractions, and the last column takes the
				// rounding remainder. For example, 272 × 0.333 gives 90 and 90, and the last gets
				// 92. With no print column there is nothing to size.
				pc.Width=(int)(width*pc.WidthPercent);
				if(i<PrintCount-1)
				{
					lastColumnWidth+=pc.Width;
				}
				i++;
			}
			lastColumnWidth=width-lastColumnWidth;
			// The last column takes whatever the others leave, so the total always equals the
			// client width.
			this.m_options.PrintColumns[PrintCount-1].Width=lastColumnWidth;
		}


		#region 事件处理
		private void btnAll_Click(object sender, System.EventArgs e)
		{
			for(int i=0;i<this.chklst.Items.Count;i++)
			{
				this.chklst.SetItemChecked(i,true);
			}
		}

		private void btnUnAll_Click(object sender, System.EventArgs e)
		{
			for(int i=0;i<this.chklst.Items.Count;i++)
			{
				this.chklst.SetItemChecked(i,false);
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.Cancel;
			this.Close();
		}


		private void btnFont_Click(object sender, System.EventArgs e)
		{
			Font font=GetFont(m_options.RowFont);
			m_options.RowFont=font;
			dgDesign.Font=font;
			dgDesign.Refresh();
		}


		/// <summary>
		/// Handles both toolbars and picks the action from the button's Tag string.
		/// </summary>
		private void ToolBarButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			switch(e.Button.Tag.ToString())
			{
				case "SAVE":
					SaveAs();
					break;
				case "OPEN":
					OpenModel();
					break;
				case "WHOLE_STYLE":
					SaveWholeStyle();
					break;
				case "PRINT":
					// DialogResult is set before the fractions are computed, so the caller
					// receives OK together with WidthPercent values that match what the preview
					// shows.
					this.DialogResult=DialogResult.OK;
					m_options.PrintWidth=this.dgDesign.ClientSize.Width;//实际打印的宽度
					foreach(DataGridPrintColumn pc in this.m_options.PrintColumns)
					{
						// E.g. a column 68 pixels wide in a 272-pixel preview is stored as 0.25,
						// so the printout scales it to the page.
						pc.WidthPercent=(double)pc.Width/(double)m_options.PrintWidth;//得到所占的比例
					}
					this.Close();
					break;
				case "FONT":
					SetColumnFont();
					break;
				case "FORECOLOR":
					SetColumnForeColor();
					break;
				case "BGCOLOR":
					SetColumnBgColor();
					break;
				case "ALIGN_LEFT":
					SetColumnAlign(HorizontalAlignment.Left);
					break;
				case "ALIGN_CENTER":
					SetColumnAlign(HorizontalAlignment.Center);
					break;
				case "ALIGN_RIGHT":
					SetColumnAlign(HorizontalAlignment.Right);
					break;
				case "SELECT_ALL":
					// While the flag is set, each checked item is still inserted by
					// chklst_ItemCheck, but the width spreading is left to the single
					// ModifyDataGridStyle call.
					this.m_selectAllCliked=true;
					for(int i=0;i<this.chklst.Items.Count;i++)
					{
						this.chklst.SetItemChecked(i,true);
					}
					this.dgDesign.ModifyDataGridStyle();
					m_selectAllCliked=false;
					break;
				case "UNSELECT_ALL":
					for(int i=0;i<this.chklst.Items.Count;i++)
					{
						this.chklst.SetItemChecked(i,false);
					}
					break;
				case "EXIT":
					Close();
					break;
			}
		}

		private void dgDesign_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// With no scroll bars, ClientSize.Width is the full width that the width calculations
			// divide up.
			dgDesign.VScrollBar.Width=0;//不显示滚动条
			dgDesign.HScrollBar.Height=0;
		}

		private void dgDesign_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//如果在调整列的宽度
			DataGrid.HitTestInfo hitInfo=dgDesign.HitTest(e.X,e.Y);
			// Only a press on a column edge counts as a width drag; ColumnWidthChanged ignores
			// width changes from any other source.
			if((hitInfo.Type&DataGrid.HitTestType.ColumnResize)!=0)
			{
				m_dragColumnWidth=true;
			}
		}

		/// <summary>
		/// After a column is dragged to a new place, rebuilds chklst so the checked items follow
		/// the new PrintColumns order and the unchecked ones keep their relative order at the end.
		/// </summary>
		private void dgDesign_DragColumnStyleIndexChanged(object sender, DragColumnStyleIndexChangedArgs e)
		{
			// Items are re-added with their check state, so ItemCheck is suppressed to keep the
			// grid from being rebuilt during the refill.
			m_ignoreItemCheck=true;
			
			ArrayList list=new ArrayList();
			for(int i=0;i<this.chklst.Items.Count;i++)
			{
				if(chklst.GetItemChecked(i)==false)
					list.Add(this.chklst.Items[i]);
			}
			this.chklst.Items.Clear();
			for(int i=0;i<this.m_options.PrintColumns.Count;i++)
			{
				this.chklst.Items.Add(this.m_options.PrintColumns[i],true);
			}
			for(int i=0;i<list.Count;i++)
			{
				this.chklst.Items.Add(list[i],false);
			}
			m_ignoreItemCheck=false;
			list.Clear();
			list=null;
		}

		/// <summary>
		/// ItemCheck fires before the item's state changes, so CheckedIndices does not yet contain
		/// e.Index; the handler rebuilds the table style so the grid columns keep the checklist's
		/// order.
		/// </summary>
		private void chklst_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if(this.m_ignoreItemCheck)
				return;
			DataGridTableStyle grdtablestyle=this.dgDesign.TableStyles[0];
			switch(e.NewValue)
			{
				case CheckState.Checked:
				{
					int next=0,newIndex=-1;
					DataGridPrintColumn[] columns;
					//choose the checked items
					columns=new DataGridPrintColumn[this.chklst.CheckedIndices.Count+1];
					foreach(int i in this.chklst.CheckedIndices)
					{
						if(i<e.Index)
						{
							columns[next]=(DataGridPrintColumn)this.chklst.Items[i];
						}
						else
						{
							if(newIndex==-1)
							{
								columns[next]=(DataGridPrintColumn)chklst.Items[e.Index];
								newIndex=next++;
							}
							columns[next]=(DataGridPrintColumn)chklst.Items[i];
						}
						next++;
					}
					// No checked item lies below e.Index, so the new column goes last.
					if(newIndex==-1)
					{
						columns[next]=(DataGridPrintColumn)chklst.Items[e.Index];
						newIndex=next;
					}
					//Set Color
					Color cl=columns[newIndex].BackColor;
					// A colour whose R, G and B are all zero (black or Color.Empty) is taken as
					// unset and replaced with the row background.
					if(cl.R+cl.G+cl.B==0)
						columns[newIndex].BackColor=this.m_options.RowBackColor;
					this.dgDesign.SuspendLayout();
					grdtablestyle.GridColumnStyles.Clear();
					grdtablestyle.GridColumnStyles.AddRange(columns);
					this.dgDesign.ResumeLayout();
					this.dgDesign.ResetActiveColumn();
					//for Width  Batch change width by the position
					SpliteColumnWidth(newIndex);
				}
					break;
				case CheckState.Unchecked:
				{
					int index=grdtablestyle.GridColumnStyles.IndexOf((DataGridPrintColumn)chklst.Items[e.Index]);
					if(index!=-1)
					{
						grdtablestyle.GridColumnStyles.RemoveAt(index);
						this.dgDesign.ResetActiveColumn();
						// When the removed column was the last one, spreading starts from the new
						// last column; an empty grid gives -1, which resets the style in
						// SetCursorRightColumnsWidth.
						SetCursorRightColumnsWidth(index==grdtablestyle.GridColumnStyles.Count?index-1:index);
					}
				}
					break;
			}
		}

		/// <summary>
		/// Handles WidthChanged for every print column, but acts only after a resize drag; the flag
		/// is cleared first, so one mouse-down leads to one round of spreading.
		/// </summary>
		private void ColumnWidthChanged(object sender, System.EventArgs e)
		{
			if(m_dragColumnWidth)
			{
				m_dragColumnWidth=false;
				DataGridTableStyle grdTable=dgDesign.TableStyles[0];
				DataGridColumnStyle column=sender as DataGridColumnStyle;
				int columnIndex=grdTable.GridColumnStyles.IndexOf(column);
				SetCursorRightColumnsWidth(columnIndex);
				int columnCount=grdTable.GridColumnStyles.Count;
				// When the last column is dragged, no column lies to its right, so nothing more is
				// adjusted.
				if(columnCount-columnIndex==1)
				{
					//is the last column,doesnot to adjust
					return;
				}
				//involved leftMargin and rightMargin;
				int usedWidth=0;
				for(int i=0;i<=columnIndex;i++)
				{
					usedWidth+=grdTable.GridColumnStyles[i].Width;
				}
				int leftWidth=this.dgDesign.ClientSize.Width-usedWidth;
				// Shares the space left of the client width equally among the columns to the
				// right; the last of them takes the rounding remainder.
				int average=leftWidth/(columnCount-(columnIndex+1));
				for(int i=columnIndex+1;i<columnCount-1;i++)
				{
					grdTable.GridColumnStyles[i].Width=average;
				}
				grdTable.GridColumnStyles[columnCount-1].Width=leftWidth-average*(columnCount-(columnIndex+1)-1);
				dgDesign.Refresh();
			}
		}
		/// <summary>
		/// Makes room for a newly checked column by taking width from a neighbour: the wider
		/// neighbour inside the grid, the only neighbour at either end.
		/// </summary>
		private void SpliteColumnWidth(int columnIndex)
		{
			DataGridTableStyle grdTable=dgDesign.TableStyles[0];
			DataGridColumnStyle theSibling=null;
			if(grdTable.GridColumnStyles.Count>1)
			{
				//do not the first or last 
				if(columnIndex>0)
				{
					if(columnIndex<grdTable.GridColumnStyles.Count-1)
					{
						if(grdTable.GridColumnStyles[columnIndex-1].Width>grdTable.GridColumnStyles[columnIndex+1].Width)
						{
							theSibling=grdTable.GridColumnStyles[columnIndex-1];
						}
						else
						{
							theSibling=grdTable.GridColumnStyles[columnIndex+1];
						}
					}
					else
					{
						theSibling=grdTable.GridColumnStyles[columnIndex-1];
					}
				}
				else
				{
					theSibling=grdTable.GridColumnStyles[columnIndex+1];
				}
				// E.g. a neighbour of 120 and a new column of 90: 150 > 90, so the neighbour drops
				// to 30. With a neighbour of 50, 80 ≤ 90, so both get 25.
				if(theSibling.Width+30>grdTable.GridColumnStyles[columnIndex].Width)
				{
					theSibling.Width-=grdTable.GridColumnStyles[columnIndex].Width;
				}
				else
				{
					grdTable.GridColumnStyles[columnIndex].Width=theSibling.Width/2;
					theSibling.Width-=theSibling.Width/2;
				}
			}
			else
			{
				//the only one column
				grdTable.GridColumnStyles[columnIndex].Width=this.dgDesign.ClientSize.Width;
			}
		}
		/// <summary>
		/// Keeps columns 0..startColumnIndex as they are and fills the rest of the client width,
		/// e.g. width 400 with columns 0..1 using 180 and three to the right gives 73, 73 and 74.
		/// </summary>
		private void SetCursorRightColumnsWidth(int startColumnIndex)
		{
			if(m_selectAllCliked)
				return;
			m_dragColumnWidth=false;
			if(startColumnIndex>=0)
			{
				DataGridTableStyle grdTable=dgDesign.TableStyles[0];
				int columnCount=grdTable.GridColumnStyles.Count;
				int usedWidth=0;
				for(int i=0;i<=startColumnIndex;i++)
				{
					usedWidth+=grdTable.GridColumnStyles[i].Width;
				}
				int leftWidth=this.dgDesign.ClientSize.Width-usedWidth;
				// When the start column is the last one, it absorbs all remaining width, which may
				// be negative if the columns already overflow.
				if(columnCount-startColumnIndex==1)
				{
					grdTable.GridColumnStyles[startColumnIndex].Width+=leftWidth;
				}
				else
				{
					int average=leftWidth/(columnCount-(startColumnIndex+1));
				
					for(int i=startColumnIndex+1;i<columnCount-1;i++)
					{
						grdTable.GridColumnStyles[i].Width=average;
					}
					grdTable.GridColumnStyles[columnCount-1].Width=leftWidth-average*(columnCount-(startColumnIndex+1)-1);
				}
				dgDesign.Refresh();
			}
			else
			{
				dgDesign.ModifyDataGridStyle();
			}
		}
		/// <summary>
		/// Applies to the column selected in the preview; with no selection it only shows a prompt,
		/// whatever button is pressed.
		/// </summary>
		private void SetColumnAlign(HorizontalAlignment ha)
		{
			DataGridColumnStyle column=this.dgDesign.ActiveColumnStyle;
			if(column==null)
			{
				MessageBox.Show("请选择要设置的列","提示",MessageBoxButtons.OKCancel,MessageBoxIcon.Information);
				return;
			}
			column.Alignment=ha;
			this.dgDesign.PaintActiveColumn();
		}
		private void SetColumnFont()
		{
			DataGridPrintColumn column=this.dgDesign.ActiveColumnStyle as DataGridPrintColumn;
			if(column==null)
			{
				MessageBox.Show("请选择要设置的列","提示",MessageBoxButtons.OKCancel,MessageBoxIcon.Information);
				return;
			}
			column.Font=GetFont(column.Font);
			this.dgDesign.PaintActiveColumn();
		}
		private void SetColumnForeColor()
		{
			DataGridPrintColumn column=this.dgDesign.ActiveColumnStyle as DataGridPrintColumn;
			if(column==null)
			{
				MessageBox.Show("请选择要设置的列","提示",MessageBoxButtons.OKCancel,MessageBoxIcon.Information);
				return;
			}
			column.ForeColor=GetColor(column.ForeColor);
			this.dgDesign.PaintActiveColumn();
		}
		private void SetColumnBgColor()
		{
			DataGridPrintColumn column=this.dgDesign.ActiveColumnStyle as DataGridPrintColumn;
			if(column==null)
			{
				MessageBox.Show("请选择要设置的列","提示",MessageBoxButtons.OKCancel,MessageBoxIcon.Information);
				return;
			}
			column.BackColor=GetColor(column.BackColor);
			this.dgDesign.PaintActiveColumn();
		}
		#endregion



		#region 辅助函数
		/// <summary>
		/// Starts from the saved default template for this grid's caption; only if none supplies
		/// columns are the options filled from the grid itself.
		/// </summary>
		private void CreatePrintOption(DataGrid dg)
		{
			m_options=new DataGridPrintOption();
			m_options.PrintName=dg.CaptionText;
			m_options.LoadDefaultModel();
			if(this.m_options.PrintColumns==null)
				m_options.LoadDefaultOptions(dg);
		}
		/// <summary>
		/// The dialog opens on the current font, and cancelling returns the font unchanged.
		/// </summary>
		private Font GetFont(Font sourceFont)
		{
			FontDialog fd=new FontDialog();
			fd.ShowColor=false;
			fd.Font=sourceFont;//当前选定的字体
			if(fd.ShowDialog()==DialogResult.OK)
			{
				return fd.Font;
			}
			else
			{
				return sourceFont;
			}
		}
		/// <summary>
		/// The dialog does not open on sourceColor; it is used only as the result on cancel.
		/// </summary>
		private Color GetColor(Color sourceColor)
		{
			ColorDialog cd=new ColorDialog();
			if(cd.ShowDialog()==DialogResult.OK)
			{
				return cd.Color;
			}
			else
			{
				return sourceColor;
			}
		}
		private ArrayList GetSelectedColumns()
		{
			ArrayList arr=new ArrayList();
			foreach(object ob in chklst.CheckedItems)
			{
				arr.Add(ob.ToString());
			}
			return arr;
		}
		/// <summary>
		/// Writes "R,G,B" with alpha dropped, e.g. Color.Red gives "255,0,0".
		/// </summary>
		private string Parse(Color c)
		{
			return c.R.ToString()+","+c.G.ToString()+","+c.B.ToString();
		}
		/// <summary>
		/// Quotes text as an XPath string literal: single quotes when it has no single quote,
		/// double quotes when it has no double quote, else concat, e.g. a'b"c becomes
		/// concat('a',"'",'b"c').
		/// </summary>
		private string XPathLiteral(string text)
		{
			if(text==null)
				return "''";
			if(text.IndexOf('\'')<0)
				return "'"+text+"'";
			if(text.IndexOf('"')<0)
				return "\""+text+"\"";
			return "concat('"+text.Replace("'","',\"'\",'")+"')";
		}
		/// <summary>
		/// Returns name, size, comma-joined FontStyle numbers and "R,G,B", in the same order as the
		/// Name, Size, Style and Color attribute names that Save and SaveWholeStyle pass with it;
		/// e.g. Bold and Underline give "1,4".
		/// </summary>
		private string[] GetFontInfo(Font f,Color foreColor)
		{
			string[] retVal={"","","",""};
			retVal[0]=f.Name;
			retVal[1]=f.Size.ToString();
			FontStyle[] fs=DataGridPrintColumn.FontStyles(f);
			for(int i=0;i<fs.Length;i++)
			{
				if(i==0)
				{
					retVal[2]=((int)fs[i]).ToString();
				}
				else
				{
					retVal[2]+=","+((int)fs[i]).ToString();
				}
			}
			retVal[3]=foreColor.R.ToString()+","+foreColor.G.ToString()+","+foreColor.B.ToString();
			return retVal;
		}
		/// <summary>
		/// Writes the whole template as XML under a Model root: date, title, header and row
		/// settings, then one Column element per print column, in grid order, with a Font child.
		/// </summary>
		private void Save(string strModelFile)
		{
			string[] arrFont={"Name","Size","Style","Color"};

			System.Xml.XmlDocument doc=EVDEFEN.Xml.XmlGet.Document("Model");
			
			EVDEFEN.Xml.XmlGet.CreateAttribute(doc.DocumentElement,"Name",this.m_options.PrintName);
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Date","Print",m_options.IsPrintDate.ToString());

			EVDEFEN.Xml.XmlGet.Insert(doc,"/Date/Font",arrFont,GetFontInfo(this.m_options.DateFont,this.m_options.DateForeColor));
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Title",new string[]{"Print","Text","BackGroundColor"},new string[]{m_options.IsPrintTitle.ToString(),tbTitle.Text,Parse(this.m_options.TitleBackColor)});
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Title/Font",arrFont,GetFontInfo(this.m_options.TitleFont,this.m_options.TitleForeColor));
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Header","BackGroundColor",Parse(this.m_options.HeaderBackColor));
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Header/Font",arrFont,GetFontInfo(this.m_options.HeaderFont,this.m_options.HeaderForeColor));
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Row",new string[]{"MultiLine","RowLineColor"},new string[]{m_options.MultiLine.ToString(),Parse(this.m_options.RowGridLineColor)});
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Row/Font",arrFont,GetFontInfo(this.m_options.RowFont,this.m_options.RowForeColor));
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Columns");
			// Fractions are taken from the current pixel widths at save time, so the file matches
			// the preview as shown.
			m_options.PrintWidth=this.dgDesign.ClientSize.Width;
			for(int i=0;i<this.m_options.PrintColumns.Count;i++)
			{
				DataGridPrintColumn pc=this.m_options.PrintColumns[i] as DataGridPrintColumn;
				pc.WidthPercent=(double)pc.Width/(double)m_options.PrintWidth;
				string [] arrColumn={"Name","Type","Align","WidthPercent","BackGroundColor"};
				string [] arrColumn2={pc.HeaderText,((int)pc.PrintType).ToString(),((int)pc.Alignment).ToString(),pc.WidthPercent.ToString(),Parse(pc.BackColor)};
				EVDEFEN.Xml.XmlGet.Insert(doc,"/Columns/Column",arrColumn,arrColumn2);
				// The Font child is located by the column's header text, so the text is quoted
				// safely even when it has quotes in it.
				EVDEFEN.Xml.XmlGet.Insert(doc,"/Columns/Column[@Name="+XPathLiteral(pc.HeaderText)+"]/Font",arrFont,GetFontInfo(pc.Font,pc.ForeColor));

			}
			doc.Save(strModelFile);
		}
		private void SaveAs()
		{
			this.saveFileDialog1.FileName=this.m_options.PrintName;
			this.saveFileDialog1.InitialDirectory=PrintPath.UserDefineDirectory;
			this.saveFileDialog1.Filter="模板文件(*.pmf)|*.pmf";
			if(this.saveFileDialog1.ShowDialog()==DialogResult.Cancel)
			{
				return;
			}
			else
			{
				Save(this.saveFileDialog1.FileName);
			}
		}
		/// <summary>
		/// Stores only fonts and colours for date, title, header and rows; title text, print flags
		/// and columns are not written, so the file can be reused for other templates.
		/// </summary>
		private void SaveWholeStyle()
		{
			string[] arrFont={"Name","Size","Style","Color"};
			
			System.Xml.XmlDocument doc=EVDEFEN.Xml.XmlGet.Document("Model");
			
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Date/Font",arrFont,GetFontInfo(this.m_options.DateFont,this.m_options.DateForeColor));
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Title","BackGroundColor",Parse(this.m_options.TitleBackColor));
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Title/Font",arrFont,GetFontInfo(this.m_options.TitleFont,this.m_options.TitleForeColor));
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Header","BackGroundColor",this.m_options.HeaderBackColor.R.ToString()+","+this.m_options.HeaderBackColor.G.ToString()+","+this.m_options.HeaderBackColor.B.ToString());
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Header/Font",arrFont,GetFontInfo(this.m_options.HeaderFont,this.m_options.HeaderForeColor));
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Row","RowLineColor",this.m_options.RowGridLineColor.R.ToString()+","+this.m_options.RowGridLineColor.G.ToString()+","+this.m_options.RowGridLineColor.B.ToString());
			EVDEFEN.Xml.XmlGet.Insert(doc,"/Row/Font",arrFont,GetFontInfo(this.m_options.RowFont,this.m_options.RowForeColor));
			doc.Save(PrintPath.WholeStyleFile);
		}
		private void chPrintDate_CheckedChanged(object sender, System.EventArgs e)
		{
			m_options.IsPrintDate=this.chPrintDate.Checked;
			this.btnDateFont.Enabled=this.chPrintDate.Checked;
			this.btnDateForeColor.Enabled=this.chPrintDate.Checked;
		}

		private void chPrintTitle_CheckedChanged(object sender, System.EventArgs e)
		{
			m_options.IsPrintTitle=this.chPrintTitle.Checked;
			this.tbTitle.Enabled=this.chPrintTitle.Checked;
			this.btnTitleFont.Enabled=this.chPrintTitle.Checked;
			this.btnTitleForeColor.Enabled=this.chPrintTitle.Checked;
			this.btnTitleBgColor.Enabled=this.chPrintTitle.Checked;
		}

		/// <summary>
		/// Inverted because the checkbox means single-line output.
		/// </summary>
		private void chMultiLine_CheckedChanged(object sender, System.EventArgs e)
		{
			m_options.MultiLine=!this.chMultiLine.Checked;
		}

		private void btnDateFont_Click(object sender, System.EventArgs e)
		{
			Font font=GetFont(m_options.DateFont);
			m_options.DateFont=font;
			this.labDate.Font=font;
			this.labDate.Refresh();
		}

		/// <summary>
		/// Keeps the preview title, and through its SizeChanged handler the layout below it, in
		/// step with each edit.
		/// </summary>
		private void tbTitle_TextChanged(object sender, System.EventArgs e)
		{
			this.labTitle.Text=tbTitle.Text;
			m_options.Title=tbTitle.Text;
		}

		private void btnTitleFont_Click(object sender, System.EventArgs e)
		{
			Font font=GetFont(m_options.TitleFont);
			m_options.TitleFont=font;
			this.labTitle.Font=font;
		}

		private void btnHeaderFont_Click(object sender, System.EventArgs e)
		{
			Font font=GetFont(m_options.HeaderFont);
			m_options.HeaderFont=font;
			dgDesign.TableStyles[0].HeaderFont=font;
			this.dgDesign.HeaderFont=font;
			dgDesign.Refresh();
		}

		private void btnHeaderBgColor_Click(object sender, System.EventArgs e)
		{
			Color cl=GetColor(m_options.HeaderBackColor);
			m_options.HeaderBackColor=cl;
			dgDesign.TableStyles[0].HeaderBackColor=cl;
			this.dgDesign.HeaderBackColor=cl;
			dgDesign.Refresh();
		}

		/// <summary>
		/// Only stores the colour; nothing in the preview shows the header grid-line colour.
		/// </summary>
		private void btnHeaderLineColor_Click(object sender, System.EventArgs e)
		{
			Color cl=GetColor(m_options.HeaderGridLineColor);
			m_options.HeaderGridLineColor=cl;
		}

		private void btnRowLineColor_Click(object sender, System.EventArgs e)
		{
			Color cl=GetColor(m_options.RowGridLineColor);
			m_options.RowGridLineColor=cl;
			dgDesign.TableStyles[0].GridLineColor=cl;
			this.dgDesign.GridLineColor=cl;
			dgDesign.Refresh();
		}

		private void bntDateForeColor_Click(object sender, System.EventArgs e)
		{
			Color cl=GetColor(m_options.DateForeColor);
			m_options.DateForeColor=cl;
			this.labDate.ForeColor=cl;
			labDate.Refresh();
		}

		/// <summary>
		/// The title colour also colours the line under the title, matching OnLoad.
		/// </summary>
		private void btnTitleForeColor_Click(object sender, System.EventArgs e)
		{
			Color cl=GetColor(m_options.TitleForeColor);
			m_options.TitleForeColor=cl;
			
			this.labHeader.BackColor=cl;
			labHeader.Refresh();
			this.labTitle.ForeColor=cl;
			labTitle.Refresh();
		}

		private void btnTitleBackColor_Click(object sender, System.EventArgs e)
		{
			Color cl=GetColor(m_options.TitleBackColor);
			m_options.TitleBackColor=cl;
			this.labTitle.BackColor=cl;
			labTitle.Refresh();
		}

		private void btnHeaderForeColor_Click(object sender, System.EventArgs e)
		{
			Color cl=GetColor(m_options.HeaderForeColor);
			m_options.HeaderForeColor=cl;
			dgDesign.TableStyles[0].HeaderForeColor=cl;
			this.dgDesign.HeaderForeColor=cl;
			dgDesign.Refresh();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			Color cl=GetColor(m_options.RowForeColor);
			m_options.RowForeColor=cl;
			dgDesign.TableStyles[0].ForeColor=cl;
			this.dgDesign.ForeColor=cl;
			dgDesign.Refresh();
		}
		#endregion

		/// <summary>
		/// Moves the header line, date and grid down below the resized title while keeping the
		/// grid's bottom in place; e.g. old bottom 400 and new top 95 give height 305. When the new
		/// top reaches the old bottom, the height is left as it is.
		/// </summary>
		private void labTitle_SizeChanged(object sender, System.EventArgs e)
		{
			int oldBottom=this.dgDesign.Bottom;
			this.labHeader.Top=this.labTitle.Bottom;
			this.labDate.Top=labHeader.Bottom+5;
			this.dgDesign.Top=this.labDate.Bottom+2;

			int height=oldBottom-this.dgDesign.Top;
			if(height>0)
			{
				this.dgDesign.Height=height;
			}

			this.dgDesign.Invalidate();
		}

		/// <summary>
		/// Sizes the date label to the measured height of its text in the new font, then moves the
		/// grid below it the same way as the title handler.
		/// </summary>
		private void labDate_FontChanged(object sender, System.EventArgs e)
		{
			using(Graphics g=this.labDate.CreateGraphics())
			{
				int oldBottom=this.dgDesign.Bottom;
				Size size=g.MeasureString(this.labDate.Text,this.labDate.Font).ToSize();
				this.labDate.Height=size.Height;
				this.labDate.Top=this.labHeader.Bottom+5;
				this.dgDesign.Top=this.labDate.Bottom+2;
				int height=oldBottom-this.dgDesign.Top;
				if(height>0)
				{
					this.dgDesign.Height=height;
				}

				this.dgDesign.Invalidate();
			}
		}

		/// <summary>
		/// Recomputes pixel widths from WidthPercent, which only Print and Save update, so widths
		/// dragged since then are replaced by the stored fractions.
		/// </summary>
		private void DataGridPrintOptionsDialog_SizeChanged(object sender, System.EventArgs e)
		{
			this.SetColumnWidth();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.SaveAs();
		}

		private void chDefault_CheckedChanged(object sender, System.EventArgs e)
		{
			m_options.IsDefault=this.chDefault.Checked;
		}

		/// <summary>
		/// Keeps the header line right under the title when the preview panel is resized.
		/// </summary>
		private void panel1_SizeChanged(object sender, System.EventArgs e)
		{
			this.labHeader.Top=labTitle.Bottom;
		}
	}
}
