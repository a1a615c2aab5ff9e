/*
 * Shows a dialog for editing grid column styles (IUserStyle): one list-view row per style holds
 * its caption, back color, fore color, format string and alignment, and the row's checkbox marks
 * it visible. The caller must call LoadStyle before showing the form, because it fills the rows
 * and stores the default colors. Those defaults decide both which colors show as blank cells and
 * what a blank cell becomes when OK copies the edits back into the same style objects. Reset
 * closes with OK but skips that write-back and sets ResetStyle instead.
 */
namespace EVDEFEN.Project.BaseControl
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using EVDEFEN.BaseControl;

	/// <summary>
	/// Summary description for DataGridStyleForm.
	/// </summary>
	internal class DataGridStyleForm : System.Windows.Forms.Form
	{
		private DataListView lvStyles;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnReset;
		private EVDEFEN.BaseControl.BottomBorderTextBox tbCaption;
		private EVDEFEN.BaseControl.BottomBorderTextBox tbBackColor;
		private EVDEFEN.BaseControl.BottomBorderTextBox tbForeColor;
		private EVDEFEN.BaseControl.BottomBorderComboBox cbAlign;
		private EVDEFEN.BaseControl.BottomBorderTextBox tbFormat;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set only by the reset button, so an OK result together with true means the caller should
		/// restore defaults.
		/// </summary>
		private bool m_reset = false;
		public bool ResetStyle
		{
			get
			{
				return m_reset;
			}
		}

		public DataGridStyleForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// These strings are HorizontalAlignment member names, which btnOK_Click parses back
			// with Enum.Parse.
			cbAlign.DataSource = new string[] {"Left","Center","Right"};
			// Binds each column index to its inline editor, so column order must match the
			// sub-item indexes used in LoadStyle and btnOK_Click.
			lvStyles.ColumnStyles.Add(0, 30,tbCaption);
			lvStyles.ColumnStyles.Add(1,20,tbBackColor);
			lvStyles.ColumnStyles.Add(2,20,tbForeColor);
			lvStyles.ColumnStyles.Add(3,15,tbFormat);
			lvStyles.ColumnStyles.Add(4,15,cbAlign);
		}

		/// <summary>
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DataGridStyleForm));
			this.lvStyles = new EVDEFEN.BaseControl.DataListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnReset = new System.Windows.Forms.Button();
			this.tbCaption = new EVDEFEN.BaseControl.BottomBorderTextBox();
			this.tbBackColor = new EVDEFEN.BaseControl.BottomBorderTextBox();
			this.tbForeColor = new EVDEFEN.BaseControl.BottomBorderTextBox();
			this.cbAlign = new EVDEFEN.BaseControl.BottomBorderComboBox();
			this.tbFormat = new EVDEFEN.BaseControl.BottomBorderTextBox();
			this.SuspendLayout();
			// 
			// lvStyles
			// 
			this.lvStyles.AutoStretchColumns = true;
			this.lvStyles.CheckBoxes = true;
			this.lvStyles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader1,
																					   this.columnHeader3,
																					   this.columnHeader4,
																					   this.columnHeader5,
																					   this.columnHeader6});
			this.lvStyles.CurrentCellIndex = -1;
			this.lvStyles.CurrentCellText = "";
			this.lvStyles.CurrentCellValue = null;
			this.lvStyles.DataSource = null;
			this.lvStyles.Dock = System.Windows.Forms.DockStyle.Top;
			this.lvStyles.FullRowSelect = true;
			this.lvStyles.GridLines = true;
			this.lvStyles.HideSelection = false;
			this.lvStyles.HighLightSelection = false;
			this.lvStyles.ItemHeight = 16;
			this.lvStyles.Location = new System.Drawing.Point(0, 0);
			this.lvStyles.MultiCheck = true;
			this.lvStyles.Name = "lvStyles";
			this.lvStyles.NewItemAfterEditBackColor = System.Drawing.Color.Empty;
			this.lvStyles.NewItemBackColor = System.Drawing.SystemColors.Control;
			this.lvStyles.ReadOnly = false;
			this.lvStyles.SelectedIndex = -1;
			this.lvStyles.Size = new System.Drawing.Size(586, 280);
			this.lvStyles.TabIndex = 0;
			this.lvStyles.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "标题";
			this.columnHeader1.Width = 168;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "背景色";
			this.columnHeader3.Width = 115;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "前景色";
			this.columnHeader4.Width = 113;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "格式字符串";
			this.columnHeader5.Width = 94;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "对齐";
			this.columnHeader6.Width = 78;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(424, 288);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "确定";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(504, 288);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "取消";
			// 
			// btnReset
			// 
			this.btnReset.Location = new System.Drawing.Point(344, 288);
			this.btnReset.Name = "btnReset";
			this.btnReset.TabIndex = 3;
			this.btnReset.Text = "恢复默认";
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// tbCaption
			// 
			this.tbCaption.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
			this.tbCaption.DefaultBorderStyle = true;
			this.tbCaption.DockPadding.Bottom = 1;
			this.tbCaption.DockPadding.Left = 1;
			this.tbCaption.DockPadding.Right = 1;
			this.tbCaption.DockPadding.Top = 1;
			this.tbCaption.Location = new System.Drawing.Point(8, 384);
			this.tbCaption.Name = "tbCaption";
			this.tbCaption.NameTable = 0;
			this.tbCaption.Size = new System.Drawing.Size(144, 18);
			this.tbCaption.TabIndex = 4;
			// 
			// tbBackColor
			// 
			this.tbBackColor.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
			this.tbBackColor.DefaultBorderStyle = true;
			this.tbBackColor.DockPadding.Bottom = 1;
			this.tbBackColor.DockPadding.Left = 1;
			this.tbBackColor.DockPadding.Right = 1;
			this.tbBackColor.DockPadding.Top = 1;
			this.tbBackColor.Location = new System.Drawing.Point(8, 408);
			this.tbBackColor.Name = "tbBackColor";
			this.tbBackColor.NameTable = 0;
			this.tbBackColor.ReadOnly = true;
			this.tbBackColor.Size = new System.Drawing.Size(144, 18);
			this.tbBackColor.TabIndex = 5;
			this.tbBackColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBackColor_MouseDown);
			// 
			// tbForeColor
			// 
			this.tbForeColor.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
			this.tbForeColor.DefaultBorderStyle = true;
			this.tbForeColor.DockPadding.Bottom = 1;
			this.tbForeColor.DockPadding.Left = 1;
			this.tbForeColor.DockPadding.Right = 1;
			this.tbForeColor.DockPadding.Top = 1;
			this.tbForeColor.Location = new System.Drawing.Point(8, 432);
			this.tbForeColor.Name = "tbForeColor";
			this.tbForeColor.NameTable = 0;
			this.tbForeColor.ReadOnly = true;
			this.tbForeColor.Size = new System.Drawing.Size(144, 18);
			this.tbForeColor.TabIndex = 6;
			this.tbForeColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbForeColor_MouseDown);
			// 
			// cbAlign
			// 
			this.cbAlign.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
			this.cbAlign.DataSource = null;
			this.cbAlign.DefaultBorderStyle = true;
			this.cbAlign.DisplayMember = "";
			this.cbAlign.DockPadding.All = 1;
			this.cbAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAlign.DroppedDown = false;
			this.cbAlign.ItemHeight = 12;
			this.cbAlign.Location = new System.Drawing.Point(160, 384);
			this.cbAlign.Name = "cbAlign";
			this.cbAlign.NameTable = 0;
			this.cbAlign.SelectedItem = null;
			this.cbAlign.SelectIndex = -1;
			this.cbAlign.Size = new System.Drawing.Size(168, 18);
			this.cbAlign.TabIndex = 8;
			this.cbAlign.ValueMember = "";
			// 
			// tbFormat
			// 
			this.tbFormat.BoderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(254)));
			this.tbFormat.DefaultBorderStyle = true;
			this.tbFormat.DockPadding.Bottom = 1;
			this.tbFormat.DockPadding.Left = 1;
			this.tbFormat.DockPadding.Right = 1;
			this.tbFormat.DockPadding.Top = 1;
			this.tbFormat.Location = new System.Drawing.Point(8, 456);
			this.tbFormat.Name = "tbFormat";
			this.tbFormat.NameTable = 0;
			this.tbFormat.Size = new System.Drawing.Size(144, 18);
			this.tbFormat.TabIndex = 9;
			// 
			// DataGridStyleForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(586, 320);
			this.Controls.Add(this.tbFormat);
			this.Controls.Add(this.cbAlign);
			this.Controls.Add(this.tbForeColor);
			this.Controls.Add(this.tbBackColor);
			this.Controls.Add(this.tbCaption);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lvStyles);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "DataGridStyleForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DataGrid样式定义";
			this.ResumeLayout(false);
		}
		#endregion


		private Color m_defaultBackColor;
		private Color m_defaultForeColor;

		public void LoadStyle(IUserStyle[] styles,Color defaultBackColor,Color defaultForeColor)
		{
			m_defaultBackColor = defaultBackColor;
			m_defaultForeColor = defaultForeColor;
			for( int i=0;i<styles.Length;i++ )
			{
				ListViewItem item = new ListViewItem(styles[i].Text);
				// A color equal to the default is shown blank, and on OK a blank cell maps back to
				// the default.
				item.SubItems.Add(defaultBackColor == styles[i].BackColor ? "" : ColorTranslator.ToHtml(styles[i].BackColor));
				item.SubItems.Add(defaultForeColor == styles[i].ForeColor ? "" : ColorTranslator.ToHtml(styles[i].ForeColor));
				item.SubItems.Add(styles[i].Format);
				item.SubItems.Add(styles[i].Alignment.ToString());
				// The checkbox is cleared only for styles whose Visual is exactly "normal.hide".
				item.Checked = styles[i].Visual != "normal.hide";
				// The Tag keeps the original object so btnOK_Click can update it in place.
				item.Tag = styles[i];
				lvStyles.Items.Add(item);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			lvStyles.StretchColumns();
		}

		/// <summary>
		/// Seeds the dialog with the current color when the text is not blank. Returns the chosen
		/// color as HTML text, or the trimmed input if the dialog is cancelled.
		/// </summary>
		private string GetColor(string strColor)
		{
			strColor = strColor.Trim();
			ColorDialog colorDialog = new ColorDialog();			
			if( strColor != "" )
			{
				colorDialog.Color = ColorTranslator.FromHtml(strColor);
			}
			colorDialog.FullOpen = true;
			if( colorDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel )
			{
				return ColorTranslator.ToHtml(colorDialog.Color);
			}
			return strColor;
		}

		private void tbBackColor_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The color pickers open only while a row is selected.
			ListViewItem item = lvStyles.SelectedItem;
			if( item == null )
				return;
			tbBackColor.Value = GetColor(tbBackColor.Value);
		}

		private void tbForeColor_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{			
			ListViewItem item = lvStyles.SelectedItem;
			if( item == null )
				return;
			tbForeColor.Value = GetColor(tbForeColor.Value);
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			m_reset = true;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			for( int i=0;i<lvStyles.Items.Count;i++ )
			{
				string strColor = "";
				ListViewItem item =  lvStyles.Items[i];
				// Items must come from LoadStyle, or the cast yields null.
				IUserStyle style = item.Tag as IUserStyle;
				style.Text = item.SubItems[0].Text;
				style.Format = item.SubItems[3].Text;
				// Checking a row writes an empty Visual, replacing any earlier value other than
				// "normal.hide".
				style.Visual = item.Checked ? "" : "normal.hide";
				// Throws if the alignment text is not a HorizontalAlignment name.
				style.Alignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment),item.SubItems[4].Text);

				strColor = item.SubItems[1].Text.Trim();
				if( strColor != "" )
				{
					style.BackColor = ColorTranslator.FromHtml(strColor);
				}
				else
				{
					style.BackColor = m_defaultBackColor;
				}

				strColor = item.SubItems[2].Text.Trim();
				if( strColor != "" )
				{
					style.ForeColor = ColorTranslator.FromHtml(strColor);
				}
				else
				{
					style.ForeColor = m_defaultForeColor;
				}
			}
		}
	}
}
