/*
 * Extends the grid's text-box column with per-column type checking, write-back to the bound
 * DataRow and edit events. Edit remembers the CurrencyManager, raises BeforeEdit, opens the text
 * box only when AllowEdit is set, and then raises BeginEdit. Each text change runs two handlers in
 * order: TextChanged checks the text against DataType with CheckType and stores the result in the
 * row at ColunmIndex, then NotifyTextChanged raises ValueChanged. Leaving the text box ends the
 * edit and hides it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using EVDEFEN.Project;
namespace EVDEFEN.Project.BaseControl
{
    /// <summary>
    /// EditDataGridColumn lists all the properties and methods of EditDataGridColumn
    /// inherits from DataGridTextBoxColumn.
    /// </summary>
    public class EditDataGridColumn : DataGridTextBoxColumn ,ICurrentRowColumn
    {
        /// <summary>
        /// Each event is kept in a private delegate behind custom add/remove accessors, so only
        /// this class can raise it.
        /// </summary>
        private KeyEventHandler keyDownHandler = null;
        public event KeyEventHandler KeyDown
        {
            add { keyDownHandler += value; }
            remove { keyDownHandler -= value; }
        }
        private EditColumnHandler beforeEditHandler = null;
        private EditColumnHandler beginEditHandler = null;
        private ColumnValueChangedHandler valueChangedHandler = null;
        /// <summary>
        /// Value left by the last CheckType call; DBNull.Value means the row cell is cleared.
        /// </summary>
        private object m_value = DBNull.Value;
        /// <summary>
        /// Set on each Edit call and read by every handler; while it is null the text handlers
        /// write nothing and raise nothing.
        /// </summary>
        private CurrencyManager source;
        private bool lowerSymbol = false;
        private bool allowEdit = true;
        private int keyKind = 0;
        /// <summary>
        /// -1 means unset, and IdColumnIndex then falls back to columnIndex.
        /// </summary>
        private int idColumnIndex = -1;
        /// <summary>
        /// Index of the DataRow column written on each text change; while it is -1, TextChanged
        /// neither checks nor writes.
        /// </summary>
        private int columnIndex = -1;
        private int varCharLen = 0;
        /// <summary>
        /// Selects the CheckType branch: char, varchar, int, float or money. Any other value passes
        /// every check but leaves m_value as DBNull, so the cell is written as DBNull.
        /// </summary>
        private string dataType = "varchar";
        /// <summary>
        /// EditDataGrid.AllowEdit skips columns whose kind is 1 when it switches editing on.
        /// </summary>
        private int editkind = 0;
        
        public virtual event EditColumnHandler BeforeEdit
        {
            add { beforeEditHandler += value; }
            remove { beforeEditHandler -= value; }
        }

        public virtual event EditColumnHandler BeginEdit
        {
            add { beginEditHandler += value; }
            remove { beginEditHandler -= value; }
        }

        public virtual event ColumnValueChangedHandler ValueChanged
        {
            add { valueChangedHandler += value; }
            remove { valueChangedHandler -= value; }
        }

        /// <summary>
        /// Initializes a new instance of the EditDataGridColumn
        /// </summary>
        public EditDataGridColumn()
        {
            TextBox.KeyDown +=new KeyEventHandler(OnKeyDown);
            // The two TextChanged handlers run in the order they are attached, so the row is
            // written before ValueChanged is raised. ValueChanged is still raised when CheckType
            // rejects the text.
            TextBox.TextChanged +=new EventHandler(TextChanged);
            TextBox.TextChanged+=new EventHandler(NotifyTextChanged);
            TextBox.Leave +=new EventHandler(TextBox_Leave);
        }

        /// <summary>
        /// Gets the CurrencyManager for a DataGridColumnStyle.
        /// 得到当前控制的数据源（可能是一个子集）
        /// </summary>
        public CurrencyManager Source
        {
            get
            {
                return source;
            }
        }

        public DataRow CurrentRow
        {
            get
            {
                // Returns null when no edit has set the source or the source has no current item;
                // otherwise Current is cast to DataRowView.
                if (source == null) return null;
                if (source.Current==null)return null;
                return ((DataRowView)source.Current).Row; 
            }
        }

        /// <summary>
        /// LowerSymbol 负数支持
        /// </summary>
        public bool LowerSymbol
        {
            get
            { 
                return lowerSymbol;
            }
            set
            {
                lowerSymbol = value;
            }
        }

        public System.Windows.Forms.TextBox CpTextBox
        {
            get
            {
                return this.TextBox;
            }
        }

        public int EditKind
        {
            get
            {
                return this.editkind;
            }
            set
            {
                this.editkind = value;
            }
        }

        public int KeyKind
        {
            get { return keyKind; }
            set { keyKind = value; }
        }

        public bool AllowEdit
        {
            get
            {
                return allowEdit;
            }
            set
            {
                this.allowEdit = value;
            }
        }

        public int IdColumnIndex
        {
            get
            {
                // Falls back to ColunmIndex when unset, so this returns -1 only when both indexes
                // are unset.
                if (idColumnIndex == -1)
                    return columnIndex;
                return idColumnIndex;
            }
            set
            {
                idColumnIndex = value;
            }
        }


        public int ColunmIndex
        {
            get
            { return columnIndex; }
            set
            { columnIndex = value; }
        }


        public string DataType
        {
            get
            {
                return dataType;
            }
            set
            {
                dataType = value;
            }
        }
        public int VarCharLen
        {
            get
            {
                return varCharLen;
            }
            set
            {
                varCharLen = value;
            }

        }

        private string m_fieldName = "";
        public string FieldName
        {
            get
            {
                return this.m_fieldName;
            }
            set
            {
                this.m_fieldName = value;
            }
        }

        /// <summary>
        /// Prepares the cell for editing a value.
        /// 　保证控制是可见的，数据源是可以正确赋值与返回
        /// </summary>
        protected override void Edit(CurrencyManager dataSource, int rowNum, System.Drawing.Rectangle bounds, bool readOnly, string instanttext, bool cellVisible)
        {
            try
            {
                // Stored before the events are raised because OnBeforeEdit and the later handlers
                // read the current row through it.
                this.source = dataSource;
                this.OnBeforeEdit();
                // When editing is off the base editor is never opened, so no text box appears for
                // the cell.
                if (this.allowEdit)
                {
                    // The grid's readOnly flag is replaced by false, so this column's allowEdit
                    // alone decides whether the text box opens.
                    base.Edit(dataSource, rowNum, bounds, false, instanttext, cellVisible);
                    this.TextBox.Focus();
                }
                ((DataRowView)dataSource.Current).DataView.AllowEdit = this.allowEdit;
                this.OnBeginEdit();
            }
            catch (System.Exception ex)
            {
                // Any failure in the events or the base editor is shown in a message box and is
                // not rethrown.
                System.Windows.Forms.MessageBox.Show(ex.ToString(), "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 被当前编辑的行必须由本事件返回，此事件发生在被编辑的控制进人编辑状态之前，一般
        ///要做的工作是：给出锁标志，以免他人可以编辑。
        /// </summary>
        protected void OnBeforeEdit()
        {
            // Handlers receive the source's current row before the editor is shown.
            if (this.beforeEditHandler != null)
                this.beforeEditHandler.Invoke(this, ((DataRowView)source.Current).Row);
              }
        protected virtual void OnBeginEdit()
        {
            // Unlike OnBeforeEdit, this checks for a source before reading the current row.
            if (this.source != null && this.beginEditHandler != null)
            {
                this.beginEditHandler.Invoke(this, ((DataRowView)source.Current).Row);
            }
        }

        /// <summary>
        /// int.Parse throws on empty, non-numeric or out-of-range text, and each such failure gives
        /// false; for example "2147483648" gives false.
        /// </summary>
        public bool IsNumber(string str)
        {
            try
            {
                int.Parse(str);
            }
            catch
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Works like IsNumber but uses float.Parse under the current culture, so the accepted
        /// decimal separator depends on that culture.
        /// </summary>
        public bool IsFloat(string str)
        {
            try
            {
                float.Parse(str);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Keyboard event that is raised when a key is pressed on he keyboard.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
        protected virtual void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyDown is raised again with the column as sender, not the text box.
            if (this.keyDownHandler != null)
                keyDownHandler(this, e);
        }

        /// <summary>
        /// Raises the ValueChanged event for the current row.
        /// </summary>
        protected void NotifyTextChanged(object sender,EventArgs  e)
        {
            if (this.source == null) return;
            if (!allowEdit) return;
            if (this.valueChangedHandler != null)
                this.valueChangedHandler(this, ((DataRowView)source.Current).Row);
        }

        /// <summary>
        /// Writes the current cell contents to the data source for a DataGridColumnStyle.
        /// 　写更改后的文本到数据源
        /// </summary>
        protected virtual void TextChanged(object sender,EventArgs e)
        {
            // Without a column index there is nowhere to write, so no check runs either.
            if (this.columnIndex == -1) return;
            string res = this.CheckType();
            // A non-empty result is an error message. CheckType has already trimmed the text box,
            // and nothing is written for this change.
            if(res!="")
            {
                System.Windows.Forms.MessageBox.Show(res,"提示",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }
            // Writes m_value as CheckType left it, so an empty int or float field clears the cell
            // to DBNull.
            this.SetColumnDataValue();
        }

        protected void SetColumnDataValue()
        {
            if (this.source != null)
            {
                // Writes to the row at the source's current position, not to the row number that
                // was passed to Edit.
                DataRow row = ((DataRowView)source.Current).Row;
                // m_value is either DBNull or the checked text itself, never a parsed number.
                if (this.m_value == DBNull.Value)
                    row[this.columnIndex] = DBNull.Value;
                else
                    row[this.columnIndex] = this.m_value;
            }
        }

        protected  string CheckUnique()
        { 
            return "S_OK";
        }

        protected string CheckType()
        {
            // Reset first so that every early return leaves DBNull, which SetColumnDataValue then
            // writes as an empty cell.
            m_value = DBNull.Value;
            if (this.source == null) return "";
            if (!allowEdit) return "";
            int i = 0;
            string tmp = this.TextBox.Text;	  //单行输入值：tmp
            switch (this.dataType)
            {
                case "char":
                case "varchar":
                    #region char
                    int tmp_Len = tmp.Length;
                    // With the default VarCharLen of 0, any non-empty text counts as too long.
                    if (tmp_Len > varCharLen)
                    { 
                        // Only the character at position varCharLen is removed, for example limit
                        // 5 and text "abcdef" gives "abcde". Assigning Text raises TextChanged
                        // again, which checks the shorter text.
                        this.TextBox.Text = this.TextBox.Text.Remove(this.varCharLen, 1); 
                        this.TextBox.Select(this.varCharLen, 0);
                        return "你输入的字符数超过了数据库可以容纳的数目";
                    }
                    else
                    {
                        this.m_value = tmp;
                    }
                    break;
                    #endregion
                case "int":
                    #region int
                    // Empty text is accepted and leaves m_value as DBNull.
                    if (tmp == "")
                    {
                        return "";
                    }
                    // With LowerSymbol set, the text is forced to be negative: typing "5" becomes
                    // "-5", and a lone "-" is accepted with nothing stored.
                    if (lowerSymbol)
                    {
                        if (tmp[0] != '-')
                        {
                            this.TextBox.Text = tmp = tmp.Insert(0, "-");
                        }
                        else if (tmp.Trim() == "-") return "";
                    }
                    else if (!Char.IsNumber(tmp[0]))
                    {
                        // Without LowerSymbol, a first character that is not a digit is removed,
                        // so "a12" becomes "12" and "-5" becomes "5".
                        this.TextBox.Text = tmp.Remove(i, 1);
                        this.TextBox.Focus();
                        this.TextBox.Select(i, 0);
                        return "请输入数字";

                    }
                    // Starting at 1 skips the first character, which was checked above or set to
                    // '-'.
                    i = 1;
                    // The first non-digit found after that is removed; for example "12a3" becomes
                    // "123" with the caret at 2.
                    for (; i < tmp.Length; i++)
                    {
                        if (!Char.IsNumber(tmp[i]))
                        {
                            this.TextBox.Text = tmp.Remove(i, 1);
                            this.TextBox.Select(i, 0);
                            return "请输入数字";
                        }
                    }
                    // The text is parsed as long, so values just past int range are caught; text
                    // that long cannot hold loses its last character.
                    long parsed;
                    if (!long.TryParse(tmp, out parsed))
                    {
                        this.TextBox.Text = tmp.Remove(i - 1, 1);
                        this.TextBox.Select(i, 0);
                        return "请输入数字";
                    }
                    // Example: "2147483648" exceeds int.MaxValue, so its last character is dropped
                    // and it becomes "214748364".
                    if (parsed > int.MaxValue)
                    {
                        this.TextBox.Text = tmp.Remove(i - 1, 1);
                        this.TextBox.Select(i, 0);
                        return "输入数字太大";
                    }
                    if (parsed < int.MinValue)
                    {
                        this.TextBox.Text = tmp.Remove(i - 1, 1);
                        this.TextBox.Focus();
                        this.TextBox.Select(i, 0);
                        return "输入数字太小";
                    }
                    else
                    {
                        // The checked text is stored, not the parsed number.
                        this.m_value = tmp;
                    }
                    break;
                    #endregion
                case "money":
                case "float":
                    #region float
                    if (tmp == "")
                    {
                        return "";
                    }
                    // The same negative-only rule as the int branch applies here.
                    if (lowerSymbol)
                    {
                        if (tmp[0] != '-')
                        {
                            this.TextBox.Text = tmp = tmp.Insert(0, "-");
                        }
                        else if (tmp.Trim() == "-") return "";
                    }
                    // When the parse fails, the last character is dropped, so "1.2." becomes
                    // "1.2".
                    try
                    {
                        float.Parse(tmp);
                    }
                    catch
                    {
                        this.TextBox.Text = tmp.Remove(tmp.Length - 1, 1);
                        this.TextBox.Select(tmp.Length, 0);
                        this.TextBox.Focus();
                        return "请输入数字";
                    }
                    if (double.Parse(tmp) > float.MaxValue)
                    {
                        this.TextBox.Text = tmp.Remove(i - 1, 1);
                        this.TextBox.Select(i, 0);
                        return "输入数目太大";
                    }
                    // The range checks parse the text again as double and compare it with the
                    // float limits.
                    if (double.Parse(tmp) < float.MinValue)
                    {
                        this.TextBox.Text = tmp.Remove(tmp.Length - 1, 1);
                        this.TextBox.Focus();
                        this.TextBox.Select(tmp.Length, 0);
                        return "输入数目太小";
                    }
                    else
                    {
                        this.m_value = tmp;
                    }
                    #endregion
                    break;
            }
            return "";
        }
        private void TextBox_Leave(object sender,EventArgs e)
        {
            // Leaving the text box ends the edit with EndEdit and EndUpdate before the box is
            // hidden.
            this.EndEdit();
            this.EndUpdate();
            this.TextBox.Visible = false;
        }
    }
}
