/*
 * Edits a grid cell through a date text box laid over the column's own text box. Edit copies the
 * cell text in, fits the date box one pixel inside the text box and hides the text box. Later
 * changes copy the box's Value, not its Text, to both the text box and the current row. Leaving
 * the box hides it and ends the edit.
 */
using System;
using System.Windows.Forms;
using EVDEFEN.BaseControl;

namespace EVDEFEN.Project.BaseControl
{
    public class DateTimeTextBoxColunm :EditDataGridColumn
    {
        public DateTimeTextBox DateTimeTB
        {
            get { return this.editControl as DateTimeTextBox; }
            set { this.editControl = value; }
        }

        /// <summary>
        /// The field has the base type, so the DateTimeTB setter accepts any BottomBorderRoot, and
        /// its getter returns null for anything that is not a DateTimeTextBox.
        /// </summary>
        BottomBorderRoot editControl;
        public DateTimeTextBoxColunm()
        {
            this.editControl = new DateTimeTextBox();
            this.editControl.Leave+=new EventHandler(editControl_Leave);
            this.editControl.TextChanged += new EventHandler(editControl_TextChanged);
        }

        protected override void Edit(CurrencyManager dataSource, int rowNum, System.Drawing.Rectangle bounds, bool readOnly, string instanttext, bool cellVisible)
        {
            base.Edit(dataSource, rowNum, bounds, readOnly, instanttext, cellVisible);
            this.editControl.Text = TextBox.Text;

            this.editControl.Left = this.TextBox.Left + 1;
            this.editControl.Top = this.TextBox.Top + 1;
            this.editControl.Width = this.TextBox.Width - 2;
            this.editControl.Height = this.TextBox.Height - 2;
            this.editControl.Parent = TextBox.Parent;

            this.editControl.BringToFront();
            this.TextBox.Visible = false;
            // When AllowEdit is false the text box stays hidden too, so neither control is shown.
            this.editControl.Visible = AllowEdit;
        }

        private void editControl_TextChanged(object sender, EventArgs e)
        {
            TextBox.Text = this.editControl.Value;
            this.SetColumnValueAtRow(this.Source, this.Source.Position, this.editControl.Value);
        }

        private void editControl_Leave(object sender, EventArgs e)
        {
            this.editControl.Visible = false;
            this.EndEdit();
        }
    }
}
