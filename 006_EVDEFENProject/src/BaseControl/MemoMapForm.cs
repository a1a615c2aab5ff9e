/*
 * A modal dialog where the user picks one grid column as a title and an ordered list of grid
 * columns as content. ShowMapConfig stores the grid and fills the title combo and the source list
 * from its column styles. It then moves the columns chosen earlier into the selected list and
 * shows the dialog. The buttons move items between the two lists and reorder the selected list.
 * After the dialog closes, the caller reads TitleColumn, ContentColumns and MarkContents.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using EVDEFEN.Data;
using EVDEFEN.Collection;

namespace EVDEFEN.Project.BaseControl
{
	/// <summary>
	/// MemoMapForm 的摘要说明。
	/// </summary>
	internal class MemoMapForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox lbSource;
		private System.Windows.Forms.ListBox lbSelected;
		private System.Windows.Forms.Button btnItemSelect;
		private System.Windows.Forms.Button btnAllSelect;
		private System.Windows.Forms.Button btnItemRemove;
		private System.Windows.Forms.Button btnAllRemove;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.Button bnDown;
		private EVDEFEN.BaseControl.BottomBorderComboBox cbTitle;
		private EVDEFEN.BaseControl.ButtonGroup buttonGroup1;
		private EVDEFEN.BaseControl.PopButton btnOk;
		private EVDEFEN.BaseControl.PopButton btnCancel;
		private System.Windows.Forms.CheckBox cbColumnVisible;
		private CpDataGrid dgSource;
		public bool MarkContents
		{
			get
			{
				return cbColumnVisible.Checked;
			}
		}

		public string TitleColumn
		{
			get
			{
				return cbTitle.Value;
			}
		}

		/// <summary>
		/// Joins the trimmed values of the selected items in list order, separated by commas. For
		/// example, items "A" and " B " give "A,B", and an empty list gives an empty string.
		/// </summary>
		public string ContentColumns
		{
			get
			{
				string split = "";
				string txt = "";
				for (int i = 0; i < lbSelected.Items.Count; i++)
				{
					ArrayItem item = (ArrayItem)lbSelected.Items[i];
					txt += split + item.Value.Trim();
					split = ",";
				}

				return txt;
			}
		}

		public MemoMapForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			// Both lists hold ArrayItem objects, and these members say which of their properties
			// to display and which to use as the value.
			lbSource.DisplayMember = "Text";
			lbSource.ValueMember = "Value";
			lbSelected.DisplayMember = "Text";
			lbSelected.ValueMember = "Value";
		}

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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MemoMapForm));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.bnDown = new System.Windows.Forms.Button();
			this.btnUp = new System.Windows.Forms.Button();
			this.btnAllRemove = new System.Windows.Forms.Button();
			this.btnItemRemove = new System.Windows.Forms.Button();
			this.btnAllSelect = new System.Windows.Forms.Button();
			this.btnItemSelect = new System.Windows.Forms.Button();
			this.lbSelected = new System.Windows.Forms.ListBox();
			this.lbSource = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cbTitle = new EVDEFEN.BaseControl.BottomBorderComboBox();
			this.buttonGroup1 = new EVDEFEN.BaseControl.ButtonGroup();
			this.btnOk = new EVDEFEN.BaseControl.PopButton();
			this.btnCancel = new EVDEFEN.BaseControl.PopButton();
			this.cbColumnVisible = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.bnDown,
																					this.btnUp,
																					this.btnAllRemove,
																					this.btnItemRemove,
																					this.btnAllSelect,
																					this.btnItemSelect,
																					this.lbSelected,
																					this.lbSource});
			this.groupBox1.Location = new System.Drawing.Point(4, 29);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(572, 216);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "内容";
			// 
			// bnDown
			// 
			this.bnDown.Image = ((System.Drawing.Image)(resources.GetObject("bnDown.Image")));
			this.bnDown.Location = new System.Drawing.Point(265, 179);
			this.bnDown.Name = "bnDown";
			this.bnDown.Size = new System.Drawing.Size(32, 23);
			this.bnDown.TabIndex = 9;
			this.bnDown.Click += new System.EventHandler(this.bnDown_Click);
			// 
			// btnUp
			// 
			this.btnUp.Image = ((System.Drawing.Image)(resources.GetObject("btnUp.Image")));
			this.btnUp.Location = new System.Drawing.Point(265, 155);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(32, 23);
			this.btnUp.TabIndex = 8;
			this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
			// 
			// btnAllRemove
			// 
			this.btnAllRemove.Location = new System.Drawing.Point(265, 123);
			this.btnAllRemove.Name = "btnAllRemove";
			this.btnAllRemove.Size = new System.Drawing.Size(32, 23);
			this.btnAllRemove.TabIndex = 7;
			this.btnAllRemove.Text = "<<<";
			this.btnAllRemove.Click += new System.EventHandler(this.btnAllRemove_Click);
			// 
			// btnItemRemove
			// 
			this.btnItemRemove.Location = new System.Drawing.Point(265, 91);
			this.btnItemRemove.Name = "btnItemRemove";
			this.btnItemRemove.Size = new System.Drawing.Size(32, 23);
			this.btnItemRemove.TabIndex = 6;
			this.btnItemRemove.Text = "<-";
			this.btnItemRemove.Click += new System.EventHandler(this.btnItemRemove_Click);
			// 
			// btnAllSelect
			// 
			this.btnAllSelect.Location = new System.Drawing.Point(265, 59);
			this.btnAllSelect.Name = "btnAllSelect";
			this.btnAllSelect.Size = new System.Drawing.Size(32, 23);
			this.btnAllSelect.TabIndex = 5;
			this.btnAllSelect.Text = ">>>";
			this.btnAllSelect.Click += new System.EventHandler(this.btnAllSelect_Click);
			// 
			// btnItemSelect
			// 
			this.btnItemSelect.Location = new System.Drawing.Point(265, 27);
			this.btnItemSelect.Name = "btnItemSelect";
			this.btnItemSelect.Size = new System.Drawing.Size(32, 23);
			this.btnItemSelect.TabIndex = 4;
			this.btnItemSelect.Text = "->";
			this.btnItemSelect.Click += new System.EventHandler(this.btnItemSelect_Click);
			// 
			// lbSelected
			// 
			this.lbSelected.Dock = System.Windows.Forms.DockStyle.Right;
			this.lbSelected.ItemHeight = 12;
			this.lbSelected.Location = new System.Drawing.Point(305, 17);
			this.lbSelected.Name = "lbSelected";
			this.lbSelected.Size = new System.Drawing.Size(264, 196);
			this.lbSelected.TabIndex = 1;
			// 
			// lbSource
			// 
			this.lbSource.Dock = System.Windows.Forms.DockStyle.Left;
			this.lbSource.ItemHeight = 12;
			this.lbSource.Location = new System.Drawing.Point(3, 17);
			this.lbSource.Name = "lbSource";
			this.lbSource.Size = new System.Drawing.Size(253, 196);
			this.lbSource.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "标题";
			// 
			// cbTitle
			// 
			this.cbTitle.BackColor = System.Drawing.Color.Transparent;
			this.cbTitle.BoderColor = System.Drawing.SystemColors.InactiveCaption;
			this.cbTitle.BodyBorderStyle = EVDEFEN.BaseControl.BodyBorderStyle.None;
			this.cbTitle.DataSource = null;
			this.cbTitle.DefaultBorderStyle = true;
			this.cbTitle.DisplayMember = "";
			this.cbTitle.DockPadding.Bottom = 1;
			this.cbTitle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTitle.DroppedDown = false;
			this.cbTitle.ItemHeight = 16;
			this.cbTitle.Location = new System.Drawing.Point(42, 6);
			this.cbTitle.Name = "cbTitle";
			this.cbTitle.NameTable = 0;
			this.cbTitle.SelectedItem = null;
			this.cbTitle.SelectIndex = -1;
			this.cbTitle.Size = new System.Drawing.Size(230, 16);
			this.cbTitle.TabIndex = 5;
			this.cbTitle.ValueMember = "";
			// 
			// buttonGroup1
			// 
			this.buttonGroup1.AutoSize = true;
			this.buttonGroup1.Buttons.AddRange(new EVDEFEN.BaseControl.PopButton[] {
																				  this.btnOk,
																				  this.btnCancel});
			this.buttonGroup1.ButtonSize = new System.Drawing.Size(56, 20);
			this.buttonGroup1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.buttonGroup1.Parent = this;
			this.buttonGroup1.Separate = 0;
			this.buttonGroup1.X = 463;
			this.buttonGroup1.Y = 247;
			// 
			// btnOk
			// 
			this.btnOk.Image = null;
			this.btnOk.ImageAttribute = null;
			this.btnOk.Location = new System.Drawing.Point(463, 247);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(56, 20);
			this.btnOk.TabIndex = 6;
			this.btnOk.Text = "确定";
			this.btnOk.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOk.ToolTipText = null;
			this.btnOk.TransparentImg = true;
			this.btnOk.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Image = null;
			this.btnCancel.ImageAttribute = null;
			this.btnCancel.Location = new System.Drawing.Point(519, 247);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(56, 20);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "取消";
			this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.ToolTipText = null;
			this.btnCancel.TransparentImg = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// cbColumnVisible
			// 
			this.cbColumnVisible.Location = new System.Drawing.Point(310, 9);
			this.cbColumnVisible.Name = "cbColumnVisible";
			this.cbColumnVisible.Size = new System.Drawing.Size(114, 16);
			this.cbColumnVisible.TabIndex = 8;
			this.cbColumnVisible.Text = "内容中包含列头";
			// 
			// MemoMapForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(580, 272);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cbColumnVisible,
																		  this.cbTitle,
																		  this.groupBox1,
																		  this.label1,
																		  this.btnOk,
																		  this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MemoMapForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "内容摘要设置";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public DialogResult ShowMapConfig(CpDataGrid source,string tilte,string[] contents,bool markContents)
		{
			dgSource = source;
			// Columns must be loaded first, because LoadCurrentMap finds the chosen columns by
			// searching the source list.
			LoadColumns(source);
			LoadCurrentMap(tilte, contents, markContents);
			return this.ShowDialog();
		}

		private void LoadColumns(CpDataGrid source)
		{
			cbTitle.Items.Clear();
			lbSource.Items.Clear();
			// A grid with no table styles leaves both the combo and the list empty.
			if (source.TableStyles.Count == 0)
			{
				return;
			}
			ItemObjectList imap = new ItemObjectList();
			ArrayList cs = source.UserStyleColumns;
			// UserStyleColumns take precedence, and the first table style's columns are used only
			// when that list is empty.
			if (cs.Count == 0)
			{
				cs = new System.Collections.ArrayList(source.TableStyles[0].GridColumnStyles);
			}
			for (int i = 0; i < cs.Count; i++)
			{
				DataGridColumnStyle cl = (DataGridColumnStyle)cs[i];
				imap.Add(cl.HeaderText, cl.MappingName, cl);
				lbSource.Items.Add(new ArrayItem(cl.HeaderText, cl.MappingName, cl));
			}
			// The combo is bound to a separate list, so moving content items between the list
			// boxes never removes them from the title choices.
			this.cbTitle.DataSource = imap;
		}


		/// <summary>
		/// Rebuilds only the source list from the stored grid and leaves the title combo as it is.
		/// </summary>
		private void LoadContentColumns()
		{
			lbSource.Items.Clear();
			if (dgSource.TableStyles.Count == 0)
			{
				return;
			}
			ArrayList cs = dgSource.UserStyleColumns;
			if (cs.Count == 0)
			{
				cs = new System.Collections.ArrayList(dgSource.TableStyles[0].GridColumnStyles);
			}
			for (int i = 0; i < cs.Count; i++)
			{
				DataGridColumnStyle cl = (DataGridColumnStyle)cs[i];
				lbSource.Items.Add(new ArrayItem(cl.HeaderText, cl.MappingName, cl));
			}
		}

		private void LoadCurrentMap(string tilte, string[] currentContents, bool markContents)
		{
			cbTitle.Value = tilte;
			cbColumnVisible.Checked = markContents;
			// Each wanted mapping name moves at most its first matching source item, so the
			// selected list follows the order of currentContents. Names with no match are skipped.
			for (int i = 0; i < currentContents.Length; i++)
			{
				for (int j = 0; j < lbSource.Items.Count; j++)
				{
					ArrayItem item = (ArrayItem)lbSource.Items[j];
					if (item.Value == currentContents[i])
					{
						lbSource.Items.RemoveAt(j);
						lbSelected.Items.Add(item);
						break;
					}
				}
			}
		}


		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
            this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnItemSelect_Click(object sender, System.EventArgs e)
		{
			object obj = lbSource.SelectedItem;
			if (obj != null)
			{
				lbSource.Items.Remove(obj);
				lbSelected.Items.Add(obj);
			}
		}

		private void btnAllSelect_Click(object sender, System.EventArgs e)
		{
			while (lbSource.Items.Count > 0)
			{
				// Always taking index 0 keeps the source order in the selected list.
				object obj = lbSource.Items[0];
				lbSource.Items.RemoveAt(0);
				lbSelected.Items.Add(obj);
			}
		}

		private void btnItemRemove_Click(object sender, System.EventArgs e)
		{
			object obj = lbSelected.SelectedItem;
			if (obj != null)
			{
				lbSelected.Items.Remove(obj);
				lbSource.Items.Add(obj);
			}
		}

		private void btnAllRemove_Click(object sender, System.EventArgs e)
		{
			// Rebuilding the source list, instead of moving items back, restores the grid's column
			// order.
			lbSelected.Items.Clear();
			LoadContentColumns();
		}

		private void btnUp_Click(object sender, System.EventArgs e)
		{
			int index = lbSelected.SelectedIndex;
			// The top item (index 0) and no selection (-1) are left unchanged.
			if (index > 0)
			{
				object obj = lbSelected.SelectedItem;
				lbSelected.Items.RemoveAt(index);
				lbSelected.Items.Insert(index - 1, obj);
			}
		}

		private void bnDown_Click(object sender, System.EventArgs e)
		{
			int index = lbSelected.SelectedIndex;
			// No selection and the last item are left unchanged.
			if (index >= 0 && index < lbSelected.Items.Count - 1)
			{
				object obj = lbSelected.SelectedItem;
				lbSelected.Items.RemoveAt(index);
				lbSelected.Items.Insert(index + 1, obj);
			}
		}
	}
}
