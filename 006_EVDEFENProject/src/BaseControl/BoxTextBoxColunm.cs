/*
 * Edits a grid cell through a combo box laid over the column's own text box. Edit places the combo
 * one pixel inside the text box's bounds, loads the cell text and hides the text box. Each change
 * in the combo is copied back to the text box and written to the row at the source's current
 * position. Leaving the combo hides it and ends the edit.
 */
using System;

using System.Windows.Forms;
using EVDEFEN.BaseControl;

namespace EVDEFEN.Project.BaseControl
{
    public class BoxTextBoxColunm :EditDataGridColumn
    {
        private BottomBorderRoot editControl;

        public BoxTextBoxColunm()
        {
            this.editControl = new BottomBorderComboBox();
            this.editControl.Leave += new EventHandler(editControl_Leave);
            this.editControl.TextChanged += new EventHandler(editControl_TextChanged);
        }

        public BottomBorderComboBox BoxTextBox
        {
            set { this.editControl = value; }
            get { return this.editControl as BottomBorderComboBox; }
        }

        protected override void Edit(CurrencyManager dataSource, int rowNum, System.Drawing.Rectangle bounds, bool readOnly, string instanttext, bool cellVisible)
        {
            base.Edit(dataSource, rowNum, bounds, readOnly, instanttext, cellVisible);
            this.editControl.Left = this.TextBox.Left + 1;
            this.editControl.Top = this.TextBox.Top + 1;
            this.editControl.Width = this.TextBox.Width - 2;
            this.editControl.Height = this.TextBox.Height - 2;
            this.editControl.Parent = TextBox.Parent;
            // The handler is detached while the cell text is loaded, so filling the combo does not
            // write the unchanged value straight back to the row.
            this.editControl.TextChanged -= new EventHandler(editControl_TextChanged);
            this.editControl.Text = this.TextBox.Text;
            this.editControl.TextChanged += new EventHandler(editControl_TextChanged);

            this.editControl.BringToFront();
            this.TextBox.Visible = false;
            // The text box is hidden either way, so when AllowEdit is false neither control is
            // shown.
            this.editControl.Visible = AllowEdit;
        }

        private void editControl_TextChanged(object sender, EventArgs e)
        {
            // Setting TextBox.Text also runs the base column's text-box handlers, so the text is
            // checked and written by column index as well as by position below.
            TextBox.Text = this.editControl.Text;
            this.SetColumnValueAtRow(this.Source, this.Source.Position, this.editControl.Text);
        }

        private void editControl_Leave(object sender, EventArgs e)
        {
            this.editControl.Visible = false;
            this.EndEdit();
        }
    }
}
