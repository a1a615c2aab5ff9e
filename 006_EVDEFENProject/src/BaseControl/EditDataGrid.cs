using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Data;
using EVDEFEN.BaseControl;
using EVDEFEN.Project;
namespace EVDEFEN.Project.BaseControl
{
    /// <summary>
    /// EditDataGrid provides support for editing data in a grid format. 
    /// </summary>
    public class EditDataGrid : CpDataGrid
    {
        /// <summary>
        /// The offset needed to insure custom style controls can be
        /// uniquely identified and not accidently used as a CpDataGrid.
        /// </summary>
        private const int EDIT_COLUMN_CONTROL_ID_OFFSET = 1000;

		private ColumnValueChangedHandler cellValueChangedHandler = null;
        public event ColumnValueChangedHandler CellValueChanged
        {
            add { cellValueChangedHandler += value; }
            remove { if (null != cellValueChangedHandler) { cellValueChangedHandler -= value; } }
        }

        /// <summary>
        /// Maintains list of dynamically added per-row controls.
        /// </summary>
        private ArrayList m_rowStyleControls = null;

        /// <summary>
        /// Initializes a new instance of the EditDataGrid class.
        /// </summary>
        public EditDataGrid()
        {
            m_rowStyleControls = new ArrayList();
        }

        bool allowEdit = false;
        public bool AllowEdit
        {
            get
            {
                return this.allowEdit;
            }
            set
            {
                this.allowEdit = value;
                // Without a table style there is nothing to change and only the flag is kept. Only
                // the first table style is affected.
                if (this.TableStyles.Count <= 0) return;
                DataGridTableStyle dc = this.TableStyles[0];
                if (value == true)
                {
                    for (int i = 0; i < dc.GridColumnStyles.Count; i++)
                    {
                        // Enabling skips columns whose EditKind is 1, so they stay as set;
                        // disabling covers every edit column.
                        if (dc.GridColumnStyles[i] is EditDataGridColumn && ((EditDataGridColumn)dc.GridColumnStyles[i]).EditKind != 1)
                        {
                            ((EditDataGridColumn)dc.GridColumnStyles[i]).AllowEdit = value;
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < dc.GridColumnStyles.Count; i++)
                    {
                        if (dc.GridColumnStyles[i] is EditDataGridColumn)
                        {
                            ((EditDataGridColumn)dc.GridColumnStyles[i]).AllowEdit = value;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Modifies the style of the current row as appropriate.
        /// </summary>
        protected void ModifyCurrentRowStyle()
        {
            object c = null;
            object editControl = null;
			Form f=null;
            Rectangle cellRect = Rectangle.Empty;
            IColumnStyleArgs column = null;
            IColumnStyleProvider styleProvider = null;

            try
            {
				f=this.FindForm();
				if(f  is IColumnStyleProvider)
				{
                        // Controls from the previous row are removed before the provider supplies
                        // new ones, so each row only ever shows its own.
                        ClearRowControls();
                        c = this;
                        styleProvider = f as IColumnStyleProvider;

						if (this.TableStyles.Count <= 0) return;
						DataGridTableStyle dc=this.TableStyles[0];
						for(int i=0;i<dc.GridColumnStyles.Count ;i++)
						{
							// column control params
							column = new ColumnStyleArgs(i, dc.GridColumnStyles[i].MappingName);

							// grab the column control
							editControl = styleProvider.ColumnStyle(c, column);

							// check to see if we have a column control
							if (editControl != null && editControl is Control)
							{
								// grab the column cell rectangle
								cellRect = this.GetCellBounds(this.CurrentRowIndex, i);

								// prepare column control and remember it
								Control editControlAsControl = editControl as Control;
								// TabIndex is set above EDIT_COLUMN_CONTROL_ID_OFFSET, which the
								// scroll and resize handlers use to find and hide these controls.
								editControlAsControl.TabIndex = (EDIT_COLUMN_CONTROL_ID_OFFSET + this.Controls.Count);
								// The control covers the cell of the current row; it is hidden on
								// scroll or resize because it does not move with the grid.
								editControlAsControl.Location = cellRect.Location;
								editControlAsControl.Size = cellRect.Size;
								editControlAsControl.BringToFront();
								editControlAsControl.Visible = true;
								this.m_rowStyleControls.Add(editControlAsControl);
                                
								// add the column to our control
								this.Controls.Add(editControlAsControl);
                            
							}
						}
					
                }
            }
            catch (Exception ex)
            {
                // Only the message is rethrown; the stack trace and exception type are lost.
                throw new Exception(ex.Message);
            }
            finally
            {
                column = null;
                styleProvider = null;
                c = null;
                editControl = null;
            }
        }
        protected virtual void OnCellValueChanged(DataGridColumnStyle gridColumnStyle, DataRow curRow)
		{
			if(cellValueChangedHandler != null)
				cellValueChangedHandler(gridColumnStyle, curRow);

		}

        /// <summary>
        /// Raises the CurrentRowChanged event.
        /// </summary>
        protected override void OnCurrentRowChanged(EventArgs e)
        {
            base.OnCurrentRowChanged(e);
            this.ModifyCurrentRowStyle();
            
        }

        /// <summary>
        /// Raises the GridHScrolled event and hides any per-row controls.
        /// </summary>
        protected override void GridHScrolled(object sender, ScrollEventArgs se)
        {
            base.GridHScrolled(sender, se);
            for (int i = 0; i < this.Controls.Count; i++)
            {
                Control ctrl = this.Controls[i];
                // Hides but does not remove; the controls are removed on the next row change.
                if (ctrl != null && ctrl.TabIndex > EDIT_COLUMN_CONTROL_ID_OFFSET)
                {
                    ctrl.Visible = false;
                }
            }
        }

        /// <summary>
        /// Raises the GridVScrolled event and hides any per-row controls.
        /// </summary>
        protected override void GridVScrolled(object sender, ScrollEventArgs se)
        {
            base.GridVScrolled(sender, se);
            for (int i = 0; i < this.Controls.Count; i++)
            {
                Control ctrl = this.Controls[i];
                if (ctrl != null && ctrl.TabIndex > EDIT_COLUMN_CONTROL_ID_OFFSET)
                {
                    ctrl.Visible = false;
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            DataGrid.HitTestInfo hti = this.HitTest(e.X, e.Y);
            // Dragging a column border would leave per-row controls at their old sizes, so they
            // are hidden.
            if(hti.Type == DataGrid.HitTestType.ColumnResize)
            {
			    for(int i = 0;i < this.Controls.Count;i ++)
			    {
				    Control ctrl = this.Controls[i];
				    if(ctrl != null && ctrl.TabIndex > EDIT_COLUMN_CONTROL_ID_OFFSET)
				    {
					    ctrl.Visible = false;
				    }
			    }
            }
        }
        /// <summary>
        /// Clears any per-row style controls from the current view.
        /// </summary>
        private void ClearRowControls()
        {
            for (int i = 0; i < this.m_rowStyleControls.Count; i++)
            {
                this.Controls.Remove((Control)this.m_rowStyleControls[i]);
            }
            this.m_rowStyleControls.Clear();
        }
    }
}
