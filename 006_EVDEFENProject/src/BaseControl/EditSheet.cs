/*
 * An editing control that puts a toolbar above an inherited editor body, saves the shown record to
 * a database table by building insert, update and delete statements from its data controls, and
 * lets the user step between records. Navigation runs through the nested EditRowCollection, which
 * joins the rows of a bound CurrencyManager with an in-memory history of rows this sheet has
 * saved. The history stores the controls' texts and values as EditRow snapshots. Toolbar clicks go
 * through SheetToolBarButtonClickDown to MenuButtonClick, which dispatches on the button tag to
 * the data methods. Those methods record changed identities in two ChangedDataPrimaryCollection
 * lists and pass them to a refresher, either after each save or when the parent form closes.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TComponentBase;
using EVDEFEN.BaseControl;
using EVDEFEN.Data;
using TSchema;

namespace EVDEFEN.Project.BaseControl
{
	public class EditSheet : Editor
	{
		/// <summary>
		/// Holds one record as two parallel string lists, the Text and the Value of every data
		/// control, stored by position. Entry i always belongs to dataControls[i], so Update and
		/// Fill line up only while the control array keeps the length and order it had when the
		/// snapshot was taken.
		/// </summary>
		private class EditRow
		{
            private StringCollection m_texts = null;
			private StringCollection m_values = null;

			/// <summary>
			/// Returns the stored Value, not the display Text. Contains and Remove read it at the
			/// identity index to compare record IDs.
			/// </summary>
			public string this[int index]
			{
				get { return m_values[index]; }
			}

			/// <summary>
			/// Copies every control in order. An empty array gives an empty row.
			/// </summary>
			public EditRow(BottomBorderRoot[] dataControls)
			{
                m_texts = new StringCollection();
				m_values = new StringCollection();

				for (int i = 0; i <dataControls.Length; i++)
				{
					m_texts.Add(dataControls[i].Text);
					m_values.Add(dataControls[i].Value);
				}
			}

			/// <summary>
			/// Overwrites the snapshot in place and adds nothing. An array longer than the one the
			/// snapshot came from makes the StringCollection indexer throw
			/// ArgumentOutOfRangeException.
			/// </summary>
			public void Update(BottomBorderRoot[] dataControls)
			{
				for (int i = 0; i < dataControls.Length; i++)
				{
					m_texts[i] = dataControls[i].Text;
					m_values[i] = dataControls[i].Value;
				}
			}

			/// <summary>
			/// Value is assigned before Text, so the stored display text is the last thing written
			/// to each control.
			/// </summary>
			public void Fill(BottomBorderRoot[] dataControls)
			{
				for (int i = 0; i <dataControls.Length; i++)
				{
					dataControls[i].Value = m_values[i];
					dataControls[i].Text = m_texts[i];
				}
			}
		}

		/// <summary>
		/// Navigation state for the four row buttons, with three modes chosen on every move. With
		/// no manager, only the history list is walked. With a manager and ProjectInfo.FereshAction
		/// set to Togather, the manager rows come first and the history rows follow them as one
		/// sequence. Otherwise only the manager rows are walked. Each move updates the four Enable
		/// flags and pushes them to the toolbar through UpdateButtons.
		/// </summary>
		private class EditRowCollection
		{
			/// <summary>
			/// Position in the manager's list, or -1 when no manager was given.
			/// </summary>
			private int m_currentIndex = -1;

			public int Current
			{
				get { return m_currentIndex; }
				set { m_currentIndex = value; }
			}

			/// <summary>
			/// Position in m_list. It is -1 until a row is added or a move sets it.
			/// </summary>
			private int m_historyIndex = -1;
			/// <summary>
			/// Index of the first control with KeyKind 1. It stays -1 when there is none, and
			/// Contains then always returns false.
			/// </summary>
			private int m_identityIndex = -1;
			/// <summary>
			/// The new-data mode at construction. UpdateButtons(bool) acts only when the caller's
			/// mode differs from it.
			/// </summary>
			private bool m_isNewData = false;
			/// <summary>
			/// True while the controls still show the row at the current index. Each move first
			/// clears it and sets it again only after Fill or FillData runs. Contains and Remove
			/// look at the "current" row only while it is true.
			/// </summary>
			private bool m_currentValidate = true;
			private ArrayList m_list = null;
			private EditSheet m_owner = null;
			private CurrencyManager m_manager = null;

			/// <summary>
			/// Public enable flags for the first, last, previous and next buttons. UpdateButtons
			/// copies them to the buttons tagged FIRSTROW, LASTROW, PREROW and NEXTROW.
			/// </summary>
			public bool EnableFirst = true;
			public bool EnableLast = true;
			public bool EnablePre = true;
			public bool EnableNext = true;

			/// <summary>
			/// The owner must already have its dataControls array, because the identity scan below
			/// reads its Length.
			/// </summary>
			public EditRowCollection(EditSheet owner, CurrencyManager manager)
			{
				m_owner = owner;
				m_manager = manager;
				m_list = new ArrayList();
				m_isNewData = owner.IsNewData;

				//初始化
				if (manager != null)
				{
					// In new-data mode the start is the last manager row. For example, with Count
					// 5 the index starts at 4. Otherwise it starts at the manager's own Position.
					m_currentIndex = m_isNewData ? manager.Count - 1 : manager.Position;
				}

				//标识ID所在的索引
				for (int i = 0; i < owner.dataControls.Length; i++)
				{
					// Only the first KeyKind 1 control counts as the identity. Later ones are
					// ignored.
					if (owner.dataControls[i].KeyKind == 1)
					{
						m_identityIndex = i;
						break;
					}
				}
			}

			/// <summary>
			/// Reports whether an ID is already known to the navigator. Values are compared after
			/// Trim and ToLower, so " a01" and "A01" match. The current history entry and the
			/// current manager row are checked first, and only while m_currentValidate is true.
			/// After that, every history entry is scanned. Bound rows other than the current one
			/// are never searched.
			/// </summary>
			public bool Contains(string strIDValue)
			{
				if (m_identityIndex == -1)
				{
					return false;
				}

				// A null argument throws NullReferenceException here.
				strIDValue = strIDValue.Trim().ToLower();

				//数据修改模式当前数据没变化前
				if (m_currentValidate)
				{
					//看历史列表
					if (m_historyIndex > -1 && m_historyIndex < m_list.Count)
					{
						EditRow hisRow = (EditRow)m_list[m_historyIndex];
						string id = hisRow[m_identityIndex];
						if (id != null && id.Trim().ToLower() == strIDValue)
						{
							return true;
						}
					}

					//看当前数据
					if (m_manager != null && m_currentIndex > -1 && m_currentIndex < m_manager.Count )
					{
						string idField = m_owner.dataControls[m_identityIndex].FieldName;
						DataRow row = ((DataRowView)m_manager.List[m_currentIndex]).Row;
						// A DBNull identity never matches, even against an empty argument.
						if (row[idField] != DBNull.Value && row[idField].ToString().Trim().ToLower() == strIDValue)
						{
							return true;
						}
					}
				}

				//历史列表中已经修改或添加的数据
				foreach (EditRow hisRow in m_list)
				{
					string id = hisRow[m_identityIndex];
					if (id != null && id.Trim().ToLower() == strIDValue)
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Drops the first history entry whose ID matches, and keeps m_historyIndex pointing at
			/// the same logical row. For example, with history [A, B, C] at index 2 (C), removing A
			/// shifts the index to 1, which is still C. Removing the current entry clears
			/// m_currentValidate and leaves the index unchanged, so it now names the following
			/// entry. Manager rows are not touched. The finally block recomputes the flags on every
			/// exit path, including the early returns.
			/// </summary>
			public void Remove(string strIDValue)
			{
				try
				{
					strIDValue = strIDValue.Trim().ToLower();

					//数据修改模式当前数据没变化前
					//看历史列表
					if (m_currentValidate && m_historyIndex > -1 && m_historyIndex < m_list.Count)
					{
						EditRow hisRow = (EditRow)m_list[m_historyIndex];
						string id = hisRow[m_identityIndex];
						if (id != null && id.Trim().ToLower() == strIDValue)
						{
							m_list.RemoveAt(m_historyIndex);
							m_currentValidate = false;
							return;
						}
					}

					//历史列表中已经修改或添加的数据
					int nIndex = 0;
					foreach (EditRow hisRow in m_list)
					{
						string id = hisRow[m_identityIndex];
						if (id != null && id.Trim().ToLower() == strIDValue)
						{
							// Entries after the current one need no adjustment, because removing
							// them does not shift m_historyIndex.
							if (nIndex == m_historyIndex)
							{
								m_currentValidate = false;
							}
							else if (nIndex < m_historyIndex)
							{
								m_historyIndex --;
							}
							m_list.RemoveAt(nIndex);
							return;
						}
						nIndex ++;
					}
				}
				finally
				{
					// Next and Last stay enabled while a later history entry or a later manager
					// row exists. Previous and First stay enabled while any row exists in either
					// source.
					EnableNext = (m_list.Count > 0 && m_historyIndex > -1 && m_historyIndex < m_list.Count - 1) 
						|| (m_manager != null && m_currentIndex >-1 && m_currentIndex < m_manager.Count - 1);
					EnableLast = EnableNext;
					EnablePre = (m_list.Count > 0) || (m_manager != null && m_manager.Count > 0);
					EnableFirst = EnablePre;

					UpdateButtons();
				}
			}

			/// <summary>
			/// Steps one row back. The try/finally makes the toolbar reflect the flags even if
			/// filling the controls throws.
			/// </summary>
			public void MovePreRow()
			{
				try
				{
					m_currentValidate = false;

					// History-only mode: decrement and clamp at 0. For example, from index 1 the
					// index becomes 0 and Previous and First are disabled. Next stays enabled
					// whenever the list is not empty.
					if (m_manager == null)
					{
						m_historyIndex --;

						if (m_historyIndex <= 0)
						{
							EnablePre = false;
							EnableFirst = false;
							m_historyIndex = 0;
						}

						EnableNext = m_list.Count > 0;
						EnableLast = EnableNext;

						if (m_historyIndex < m_list.Count)
						{
							m_currentValidate = true;
							((EditRow)m_list[m_historyIndex]).Fill(m_owner.dataControls);
						}
					}
					else if (ProjectInfo.FereshAction == FereshAction.Togather)
					{
						m_historyIndex --;

						if (m_historyIndex >-1)
						{
							EnablePre = (m_historyIndex > 0 && m_historyIndex < m_list.Count)
								|| (m_manager.Count > 0);
							EnableFirst = EnablePre;
							EnableNext = m_historyIndex > 0 && m_historyIndex < m_list.Count - 1;
							EnableLast = EnableNext;

							// The bounds check guards against an index left past the end by
							// Remove.
							if (m_historyIndex < m_list.Count)
							{
								m_currentValidate = true;
								((EditRow)m_list[m_historyIndex]).Fill(m_owner.dataControls);
							}
						}
						else
						{
							m_historyIndex = 0;
							m_currentIndex --;

							if (m_currentIndex < 0)
							{
								m_currentIndex = 0;
							}

							// Next stays enabled on a manager row whenever history entries exist,
							// because the history is reached by stepping past the last manager
							// row.
							EnablePre = m_currentIndex > 0 && m_currentIndex < m_manager.Count;
							EnableFirst = EnablePre;
							EnableNext = (m_currentIndex > -1 && m_currentIndex < m_manager.Count - 1) ||
								m_list.Count > 0;
							EnableLast = EnableNext;

							if (m_currentIndex < m_manager.Count)
							{
								m_currentValidate = true;
								m_owner.FillData(((DataRowView)m_manager.List[m_currentIndex]).Row);
							}
						}
					}
					else
					{
						m_currentIndex --;
						EnablePre = m_currentIndex > 0;
						EnableFirst = EnablePre;
						EnableNext = m_manager.Count > 0;
						EnableLast = EnableNext;

						if (m_currentIndex < m_manager.Count)
						{
							m_currentValidate = true;
							m_owner.FillData(((DataRowView)m_manager.List[m_currentIndex]).Row);
						}
					}
				}
				finally
				{
					UpdateButtons();
				}
			}

			/// <summary>
			/// Steps one row forward. Next and Last start enabled and are switched off only when
			/// the end is reached.
			/// </summary>
			public void MoveNextRow()
			{
				try
				{
					EnableNext = true;
					EnableLast = true;
					m_currentValidate = false;

					if (m_manager == null)
					{
						m_historyIndex ++;

						// History-only clamp at the last entry. For example, with 3 entries,
						// moving from 1 to 2 disables Next and Last. An empty list sets the index
						// to -1, and nothing is filled.
						if (m_historyIndex >= m_list.Count - 1)
						{
							EnableNext = false;
							EnableLast = false;
							m_historyIndex = m_list.Count - 1;
						}

						EnablePre = m_list.Count > 0;
						EnableFirst = EnablePre;

						if (m_historyIndex > -1 && m_historyIndex <m_list.Count)
						{
							m_currentValidate = true;
							((EditRow)m_list[m_historyIndex]).Fill(m_owner.dataControls);
						}
					}
					else if (ProjectInfo.FereshAction == FereshAction.Togather)
					{
						m_currentIndex ++;
						
						if (m_currentIndex < m_manager.Count)
						{
							EnableNext = (m_currentIndex < m_manager.Count - 1) ||
								m_list.Count > 0;
							EnableLast = EnableNext;
							EnablePre = m_currentIndex > 0 && m_currentIndex < m_manager.Count;
							EnableFirst = EnablePre;

							if (m_currentIndex > -1 )
							{
								m_currentValidate = true;
								m_owner.FillData(((DataRowView)m_manager.List[m_currentIndex]).Row);
							}
						}
						else
						{
							// Pinning the manager index keeps it valid for MovePreRow, which
							// decrements it when the user walks back out of the history.
							m_currentIndex = m_manager.Count - 1;
							m_historyIndex ++;

							if (m_historyIndex >= m_list.Count)
							{
								m_historyIndex = m_list.Count - 1;
							}

							EnablePre = (m_historyIndex > 0 && m_historyIndex < m_list.Count) ||
								(m_currentIndex > 0 && m_currentIndex < m_manager.Count);
							EnableFirst = EnablePre;
							EnableNext = m_historyIndex > -1 && m_historyIndex < m_list.Count - 1;
							EnableLast = EnableNext;

							if (m_historyIndex > -1)
							{
								m_currentValidate = true;
								((EditRow)m_list[m_historyIndex]).Fill(m_owner.dataControls);
							}
						}
					}
					else
					{
						m_currentIndex ++;
				
						if (m_currentIndex >= m_manager.Count - 1)
						{
							EnableNext = false;
							EnableLast = false;
							m_currentIndex = m_manager.Count - 1;
						}

						EnablePre = m_manager.Count > 0;
						EnableFirst = EnablePre;

						if (m_currentIndex > -1 && m_currentIndex < m_manager.Count)
						{
							m_currentValidate = true;
							m_owner.FillData(((DataRowView)m_manager.List[m_currentIndex]).Row);
						}
					}
				}
				finally
				{
					UpdateButtons();
				}
			}

			/// <summary>
			/// Jumps to the first row. In combined mode that is manager row 0, or history entry 0
			/// when the manager is empty. Both indices are reset to 0.
			/// </summary>
			public void MoveFirstRow()
			{
				try
				{
					m_currentValidate = false;

					if (m_manager == null)
					{
						EnableNext = m_list.Count > 0;
						EnableLast = EnableNext;
						EnablePre = false;
						EnableFirst = false;
						m_historyIndex = 0;

						if (m_list.Count > 0)
						{
							m_currentValidate = true;
							((EditRow)m_list[m_historyIndex]).Fill(m_owner.dataControls);
						}
					}
					else if (ProjectInfo.FereshAction == FereshAction.Togather)
					{
						m_currentIndex = 0;
						m_historyIndex = 0;
						EnableNext = m_manager.Count > 0 || m_list.Count > 0;
						EnableLast = EnableNext;
						EnablePre = false;
						EnableFirst = false;

						if (m_manager.Count > 0)
						{
							m_currentValidate = true;
							m_owner.FillData(((DataRowView)m_manager.List[0]).Row);
						}
						else if (m_list.Count > 0)
						{
							m_currentValidate = true;
							((EditRow)m_list[0]).Fill(m_owner.dataControls);
						}
					}
					else
					{
						bool hasRow = m_manager.Count > 0;
						EnableNext = hasRow;
						EnableLast = hasRow;
						EnablePre = false;
						EnableFirst = false;

						if (hasRow)
						{
							m_currentIndex = 0;
							m_currentValidate = true;
							m_owner.FillData(((DataRowView)m_manager.List[m_currentIndex]).Row);
						}
					}
				}
				finally
				{
					UpdateButtons();
				}
			}

			/// <summary>
			/// Jumps to the last row. In combined mode the last history entry wins over the last
			/// manager row, because the history comes after the manager rows in the sequence.
			/// </summary>
			public void MoveLastRow()
			{
				try
				{
					m_currentValidate = false;

					if (m_manager == null)
					{
						EnableNext = false;
						EnableLast = false;
						EnablePre = m_list.Count > 0;
						EnableFirst = EnablePre;
						// With an empty list this sets -1, and no Fill happens.
						m_historyIndex = m_list.Count - 1;

						if (m_list.Count > 0)
						{
							m_currentValidate = true;
							((EditRow)m_list[m_historyIndex]).Fill(m_owner.dataControls);
						}
					}
					else if (ProjectInfo.FereshAction == FereshAction.Togather)
					{
						EnableNext = false;
						EnableLast = false;
						EnablePre = m_manager.Count > 0 || m_list.Count > 0 ;
						EnableFirst = EnablePre;
						m_historyIndex = m_list.Count - 1;
						m_currentIndex = m_manager.Count - 1;

						if (m_list.Count > 0)
						{
							m_currentValidate = true;
							((EditRow)m_list[m_historyIndex]).Fill(m_owner.dataControls);
						}
						else if (m_manager.Count > 0)
						{
							m_currentValidate = true;
							m_owner.FillData(((DataRowView)m_manager.List[ m_currentIndex ]).Row);	
						}
					}
					else
					{
						EnableNext = false;
						EnableLast = false;
						EnablePre = m_manager.Count > 0 ;
						EnableFirst = EnablePre;
						m_currentIndex = m_manager.Count - 1;

						if (m_manager.Count > 0)
						{
							m_currentValidate = true;
							m_owner.FillData(((DataRowView)m_manager.List[m_currentIndex]).Row);	
						}
					}
				}
				finally
				{
					UpdateButtons();
				}
			}

			/// <summary>
			/// Called after each save. It works only in history-using modes, meaning no manager or
			/// Togather. An unknown ID becomes a new history entry taken from the current controls.
			/// A known ID refreshes the current history entry only when that entry is the one on
			/// screen. If the ID matched only the current manager row, nothing is stored.
			/// </summary>
			public void Update(string strIDValue)
			{
				if (m_manager == null || ProjectInfo.FereshAction == FereshAction.Togather)
				{
					if (!Contains(strIDValue))
					{
						AddRow();
					}
					else
					{
						if (m_currentValidate 
							&& m_historyIndex > - 1
							&& m_historyIndex < m_list.Count)
						{
							((EditRow)m_list[m_historyIndex]).Update(m_owner.dataControls);
						}
					}
				}
			}

			/// <summary>
			/// Appends a snapshot of the controls and makes it current at the last index. Previous
			/// and First are enabled because at least one row now exists. Next and Last keep their
			/// values.
			/// </summary>
			public void AddRow()
			{
				EnablePre = true;
				EnableFirst = true;
				m_currentValidate = true;
				m_historyIndex = m_list.Count;
				m_list.Add(new EditRow(m_owner.dataControls));
				UpdateButtons();
			}

			/// <summary>
			/// Resets only the history. The manager index and the Enable flags are left as they
			/// are.
			/// </summary>
			public void Clear()
			{
				m_historyIndex = -1;
				m_list.Clear();
			}

			/// <summary>
			/// Copies the four flags to buttons matched by their trimmed Tag. Buttons with no Tag
			/// are skipped. The loop stops after four matches, so if a tag repeats, a button later
			/// in the toolbar may not be updated.
			/// </summary>
			public void UpdateButtons()
			{
				int count = 0;
				foreach (ToolBarButton btn in m_owner.ToolBar.Buttons)
				{
					if (btn.Tag == null)
					{
						continue;
					}

					switch (btn.Tag.ToString().Trim())
					{
						case "PREROW":
							count ++;
							btn.Enabled = EnablePre;
							break;
						case "NEXTROW":
							count ++;
							btn.Enabled = EnableNext;
							break;
						case "FIRSTROW":
							count ++;
							btn.Enabled = EnableFirst;
							break;
						case "LASTROW":
							count ++;
							btn.Enabled = EnableLast;
							break;
					}

					if (count >= 4)
					{
						break;
					}
				}
			}

			/// <summary>
			/// Used when the sheet switches to a new blank record. Next and Last are disabled, and
			/// Previous and First are enabled when there is any row to go back to in the current
			/// mode. Nothing happens when the mode passed in equals the one recorded at
			/// construction.
			/// </summary>
			public void UpdateButtons(bool isNewData)
			{
				if (m_isNewData != isNewData)
				{
					try
					{
						EnableNext = false;
						EnableLast = false;

						if (m_manager == null)
						{
							EnablePre = m_list.Count > 0;
							EnableFirst = EnablePre;
						}
						else if (ProjectInfo.FereshAction == FereshAction.Togather)
						{
							EnablePre = m_list.Count > 0 || m_manager.Count > 0;
							EnableFirst = EnablePre;
						}
						else
						{
							EnablePre = m_manager.Count > 0;
							EnableFirst = EnablePre;
						}
					}
					finally
					{
						UpdateButtons();
					}
				}
			}
		}

		/// <summary>
		/// An ArrayList of identity strings together with the identity column's name and SQL data
		/// type. The refresh arguments are built from it. ToArray(typeof(string)) throws
		/// InvalidCastException if a non-string item was added.
		/// </summary>
		public class ChangedDataPrimaryCollection : System.Collections.ArrayList
		{
			private string m_name = "";
			public string Name
			{
				get { return m_name; }
			}

			private string m_dataType = "";
			public string DataType
			{
				get { return m_dataType; }
			}

			public ChangedDataPrimaryCollection(string name, string dataType)
			{
				m_name = name;
				m_dataType = dataType;
			}

			public override string ToString()
			{
				string result = "";
				string[] strIDs = (string[])ToArray(typeof(string));
				// Text and date types become quoted literals with single quotes doubled. For
				// example, IDs a and b'c of type varchar give 'a','b''c'. An empty data type is
				// treated as text. Numeric and unknown types are joined bare, so 1, 2 and 3 give
				// 1,2,3. An empty list gives "".
				switch (m_dataType)
				{
					case "":
					case "char":
					case "nchar":
					case "nvarchar":
					case "varchar":
					case "datetime":
					case "smalldatetime":
						// Every ID except the last is followed by the closing-and-opening quote
						// separator. The last one is added below together with the outer quotes.
						for (int i = 0; i < strIDs.Length - 1; i++)
						{
							result += strIDs[i].Replace("'", "''") + "','";
						}
						if (strIDs.Length > 0)
						{
							result = "'" + result + strIDs[strIDs.Length - 1].Replace("'", "''") + "'";
						}
						break;
					case "bit":
					case "decimal":
					case "int":
					case "money":
					case "numeric":
					case "smallint":
					case "smallmoney":
					case "tinyint":
					default:
						result = strIDs.Length == 0 ? 
							"" : string.Join(",", strIDs);
						break;
				}
				return result;
			}
		}

		#region reference and changed data identity
        /// <summary>
        /// DataChanged is raised inside each insert, update or delete transaction, after the
        /// statement and before the commit.
        /// </summary>
        public event DataChangedEventHandler DataChanged = null;
		public event CreateButtonsHandler CreateToolBarButtons = null;
        public event ToolBarButtonClickEventHandler ToolBarButtonClickDown = null;
        public event ToolBarButtonClickEventHandler ToolBarButtonClick = null;
		public event SymMenuItemClickHandler MenuItemClicked = null;

		/// <summary>
		/// Created lazily by AddDeletedData on the first successful delete.
		/// </summary>
		private ChangedDataPrimaryCollection m_deletedList = null;
		[Browsable(false)]
		[Description("获取记录已经被删除的数据的标识")]
		public ChangedDataPrimaryCollection DeletedDataPrimaries
		{
			get { return m_deletedList; }
		}

		/// <summary>
		/// Created lazily by AddEditedData on the first successful insert or update.
		/// </summary>
		private ChangedDataPrimaryCollection m_editDataList = null;
		[Description("获取记录已经修改或创建的数据的标识")]
		[Browsable(false)]
		public ChangedDataPrimaryCollection ChangedDataPrimaries
		{
			get { return m_editDataList; }
		}
		#endregion

        #region fileds
        /// <summary>
        /// Set by InitEditMenu, so WndProc builds the menu only while it is still false.
        /// </summary>
        private bool m_hasInitButtons = false;
        /// <summary>
        /// Prevents Bind from inserting a second set of navigation buttons.
        /// </summary>
        private bool m_hasDataButtons = false;
		private bool m_enableDataNavigate = true;
		/// <summary>
		/// When true, each save or delete refreshes at once through FereshDataOneByOne, and
		/// FereshDataTogather does nothing on close.
		/// </summary>
		private bool m_fereshDataImmediatly = false;
		/// <summary>
		/// Set by the insert path, including when the user agrees to overwrite an existing record.
		/// The SAVE handler uses it to leave new-data mode.
		/// </summary>
		private bool m_dataInserted = false;

		/// <summary>
		/// Created on first use by navigation, the NEW button or the change trackers. It keeps the
		/// manager that was bound at that moment.
		/// </summary>
		private EditRowCollection m_editHistory = null;
		private CurrencyManager m_dataManager = null;

		/// <summary>
		/// An explicit refresh target. When set, it takes precedence over a parent form that
		/// implements IFereshDataProvider.
		/// </summary>
		private IFereshData m_feresher = null;
		protected internal bool m_minState = false;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageList1;
		private System.Drawing.Color m_toolbarEndColor;
		private System.Drawing.Color m_toolbarStartColor;
        private float m_toolbarColorAngle = 0F;
        #endregion
        
		protected internal EVDEFEN.BaseControl.GradientPanel toolbarPanel;
		protected internal EVDEFEN.BaseControl.CpToolBar tbMenu;

        #region constructed and initialized
        public EditSheet()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The default size matches the 200-pixel width used by the designer layout below.
		/// </summary>
		protected override System.Drawing.Size DefaultSize
		{
			get { return new System.Drawing.Size(200, 150); }
		}

		/// <summary>
		/// The refresher reference is dropped before the component container is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			m_feresher = null;
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the gradient toolbar panel is docked at the top with the toolbar inside
		/// it, and the toolbar's ButtonClick is routed to SheetToolBarButtonClickDown. That routing
		/// is the only entry point for button handling.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolbarPanel = new EVDEFEN.BaseControl.GradientPanel();
			this.tbMenu = new EVDEFEN.BaseControl.CpToolBar();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.toolbarPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// body
			// 
			this.body.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.body.GradientTop = true;
			this.body.GradientTopHeight = 3;
			this.body.Location = new System.Drawing.Point(0, 24);
			this.body.Name = "body";
			this.body.Size = new System.Drawing.Size(200, 125);
			// 
			// toolbarPanel
			// 
			this.toolbarPanel.Angle = 0F;
			this.toolbarPanel.BackColor = System.Drawing.SystemColors.Control;
			this.toolbarPanel.Controls.Add(this.tbMenu);
			this.toolbarPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolbarPanel.EndColor = System.Drawing.Color.Empty;
			this.toolbarPanel.Location = new System.Drawing.Point(0, 0);
			this.toolbarPanel.Name = "toolbarPanel";
			this.toolbarPanel.Size = new System.Drawing.Size(200, 24);
			this.toolbarPanel.StartColor = System.Drawing.Color.Empty;
			this.toolbarPanel.TabIndex = 3;
			this.toolbarPanel.TopStartColor = System.Drawing.SystemColors.Control;
			// 
			// tbMenu
			// 
			this.tbMenu.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tbMenu.AutoSize = false;
			this.tbMenu.BottomBorderColor = System.Drawing.Color.Empty;
			this.tbMenu.Divider = false;
			this.tbMenu.DropDownArrows = true;
			this.tbMenu.ImageList = this.imageList1;
			this.tbMenu.Location = new System.Drawing.Point(0, 0);
			this.tbMenu.Name = "tbMenu";
			this.tbMenu.OutButtonClickEvent = false;
			this.tbMenu.ShowToolTips = true;
			this.tbMenu.Size = new System.Drawing.Size(200, 24);
			this.tbMenu.TabIndex = 3;
			this.tbMenu.ButtonClick += new ToolBarButtonClickEventHandler(this.SheetToolBarButtonClickDown);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(1, 1);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// EditSheet
			// 
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.Controls.Add(this.toolbarPanel);
			this.DockPadding.Bottom = 1;
			this.Name = "EditSheet";
			this.Controls.SetChildIndex(this.toolbarPanel, 0);
			this.Controls.SetChildIndex(this.body, 0);
			this.toolbarPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
        #endregion
        
		#region min state

		/// <summary>
		/// Collapses the control to its toolbar or restores it. It also flips the HIDE or SHOW
		/// button's tag and text in the same way MenuButtonClick does, so the button offers the
		/// opposite action.
		/// </summary>
		[Browsable(true)]
        [Description("获取或设置是否最小状态，否则为正常状态")]
        [Category("行为")]
		public virtual bool MinState
		{
			set
			{
				m_minState = value;

				ToolBarButton btnShowHide = null;
				if (value)
				{
					this.body.Visible = false;
					// An empty toolbar has no meaningful height, so 24 pixels are used, the same
					// fallback as in OnHideClicked and MeasureRequireHeight.
					this.Height = tbMenu.Buttons.Count == 0 ?
						24 : tbMenu.Height;
					
					btnShowHide = tbMenu.OfButton("HIDE");
					btnShowHide.Tag = "SHOW";
					btnShowHide.Text = btnShowHide.Text.Replace("隐藏", "显示");
				}
				else
				{
					this.body.Visible = true;
					// The measured height is restored only if MeasureRequireHeight has produced a
					// positive value. Otherwise the current height is kept.
					if (this.m_requireHeight > 0)
					{
						this.Height = this.m_requireHeight;
					}

					btnShowHide = tbMenu.OfButton("SHOW");
					btnShowHide.Tag = "HIDE";
					btnShowHide.Text = btnShowHide.Text.Replace("显示", "隐藏");
				}

				btnShowHide = null;
			}

			get { return m_minState; }
		}
		#endregion

		#region navigation
		/// <summary>
		/// Read by InitStandardToolBar, AddEditedData and AddDeletedData. Bind forces it to true
		/// whenever a manager is bound.
		/// </summary>
		[Description("获取或设置是否启用数据导航功能")]
		[Browsable(true)]
		[Category("行为")]
		public bool EnableDataNavigate
		{
			get { return m_enableDataNavigate; }
			set { m_enableDataNavigate = value; }
		}
		#endregion

		#region Tool bar
		/// <summary>
		/// SheetToolBarButtonClickDown resets this to false after every click. A
		/// ToolBarButtonClickDown handler that sets it therefore suppresses the built-in handling
		/// for that single click.
		/// </summary>
		[Description("获取或设置运行时通知当前控件是否忽略按纽事件的处理")]
		[Browsable(false)]
		public bool OutButtonClickEvent
		{
            set
            {
                tbMenu.OutButtonClickEvent = value;
            }

            get
            {

                return tbMenu.OutButtonClickEvent;
            }
        }

		[Description("获取或设置是否立即刷新数据视图")]
		[DefaultValue(false)]
		[Browsable(true)]
		[Category("行为")]
		public bool FereshDataImmediatly
		{
			set { m_fereshDataImmediatly = value; }
			get { return m_fereshDataImmediatly; }
		}

		[Browsable(false)]
		public IFereshData FereshDataObject
		{
			get { return m_feresher; }
			set { m_feresher = value; }
		}

		[Browsable(true)]
        [Description("获取或设置当工具栏不显示渐进的背景色时,工具栏的背景颜色")]
        [Category("工具栏背景")]
		[DefaultValue("SystemColors.Control")]
		public System.Drawing.Color ToolBarBackColor
		{
			set { toolbarPanel.BackColor = value; }
			get { return toolbarPanel.BackColor; }
		}

		[Description("获取或设置工具栏渐进背景结束颜色")]
		[Browsable(true)]
		[Category("工具栏背景")]
		[DefaultValue("Color.Empty")]
		public System.Drawing.Color ToolBarEndColor
		{
			// The end colour is also copied to the body's TopStartColor.
			set
			{
				m_toolbarEndColor = value;
				toolbarPanel.EndColor = value;
				body.TopStartColor = value;
			}
			get { return m_toolbarEndColor; }
		}

		[Description("获取或设置工具栏渐进背景开始颜色")]
		[Browsable(true)]
		[Category("工具栏背景")]
		[DefaultValue("Color.Empty")]
		public System.Drawing.Color ToolBarStartColor
		{
			set
			{
				m_toolbarStartColor = value;
				toolbarPanel.StartColor = value;
			}
			get { return m_toolbarStartColor; }
		}

		[Browsable(true)]
        [Description("获取或设置是否显示渐进背景")]
        [Category("工具栏背景")]
		[DefaultValue(false)]
		public bool GradientToolBar
		{
			set { toolbarPanel.Gradient = value;}
			get { return toolbarPanel.Gradient; }
		}

		[Browsable(true)]
		[Category("工具栏背景")]
		[DefaultValue(0)]
		[Description("获取或设置工具栏背景颜色渐进的变化角度,以x轴顺时针计算")]
		public float ToolBarColorAngle
		{
			get { return m_toolbarColorAngle; }
			set
			{
				m_toolbarColorAngle = value;
				toolbarPanel.Angle = value;
			}
		}

		[Browsable(true)]
		[Description("获取工具栏")]
        [Category("工具栏背景")]
		public CpToolBar ToolBar
		{
			get { return this.tbMenu; }
			// Only the reference changes. The new toolbar is not added to toolbarPanel here, and
			// its ButtonClick is not connected to SheetToolBarButtonClickDown.
			set
			{
				if (this.tbMenu == value)
				{
					return;
				}

				this.tbMenu = value;
			}
		}

		/// <summary>
		/// Builds the toolbar once the control is shown. Host code first gets the
		/// CreateToolBarButtons event to add its own buttons. If it adds none, the standard set is
		/// created. Otherwise only the enabled state of any navigation buttons is set from the
		/// bound manager.
		/// </summary>
		public void InitEditMenu()
		{
			this.tbMenu.Visible = true;
            m_hasInitButtons = true;
            this.OnCreateToolBarButtons();

			//see whether a menu is created for the sheet outer
			if (this.tbMenu.Buttons.Count == 0)
			{
				this.InitStandardToolBar();
			}
			else
			{
				//modify the child's tag
				if (m_dataManager != null)
				{
					bool enabledPre = true, enabledNext = true, enabledFirst = true, enabledLast = true;
					// Example: Position 0 with Count 5 disables Previous and First and enables
					// Next and Last. Position 4 with Count 5 disables Next and Last. Position 0
					// with Count 0 disables all four.
					switch (m_dataManager.Position)
					{
						case 0:
							enabledPre = false;
							enabledFirst = false;
							enabledNext = enabledLast = (m_dataManager.Count > 0);
							break;
						default:
							if (m_dataManager.Position == m_dataManager.Count - 1)
							{
								enabledNext = false;
								enabledLast = false;
							}
							break;
					}
                    
					// As in UpdateButtons, the scan stops after four tagged navigation buttons
					// have been matched.
					int count = 0;
					foreach (ToolBarButton btn in this.tbMenu.Buttons)
					{
                        if (btn.Tag == null)
                        {
                            continue;
                        }

                        switch (btn.Tag.ToString().Trim())
						{
							case "PREROW":
								count ++;
								btn.Enabled = enabledPre;
								break;
							case "NEXTROW":
								count ++;
								btn.Enabled = enabledNext;
								break;
							case "FIRSTROW":
								count ++;
								btn.Enabled = enabledFirst;
								break;
							case "LASTROW":
								count ++;
								btn.Enabled = enabledLast;
								break;
						}
						if( count >= 4)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds the four navigation buttons. When startIndex falls inside the existing buttons,
		/// they are inserted there followed by a separator. For example, with 6 buttons and
		/// startIndex 4, they take positions 4 to 8 and the old button 4 moves to 9. Otherwise a
		/// separator is appended first and the buttons follow it.
		/// </summary>
		public void CreateDataNavigateButtons(int startIndex)
		{
			m_hasDataButtons = true;
			if (this.tbMenu.Buttons.Count > startIndex)
			{
				ToolBarButton btnFirst = new ToolBarButton("最前");
				btnFirst.Tag = "FIRSTROW";
				this.tbMenu.Buttons.Insert(startIndex++ , btnFirst);

				ToolBarButton btnPre = new ToolBarButton("向前");
				btnPre.Tag = "PREROW";
				this.tbMenu.Buttons.Insert(startIndex++, btnPre);

				ToolBarButton btnNext = new ToolBarButton("向后");
				btnNext.Tag = "NEXTROW";
				this.tbMenu.Buttons.Insert(startIndex++, btnNext);

				ToolBarButton btnLast = new ToolBarButton("最后");
				btnLast.Tag = "LASTROW";
				this.tbMenu.Buttons.Insert(startIndex++, btnLast);

				ToolBarButton btnSep = new ToolBarButton("");
				btnSep.Style = ToolBarButtonStyle.Separator;
				this.tbMenu.Buttons.Insert(startIndex++, btnSep);
			}
			else
			{
				ToolBarButton btnSep = new ToolBarButton("");
				btnSep.Style = ToolBarButtonStyle.Separator;
				this.tbMenu.Buttons.Add(btnSep);

				ToolBarButton btnFirst = new ToolBarButton("最前");
				btnFirst.Tag = "FIRSTROW";
				this.tbMenu.Buttons.Add(btnFirst);

				ToolBarButton btnPre = new ToolBarButton("向前");
				btnPre.Tag = "PREROW";
				this.tbMenu.Buttons.Add(btnPre);

				ToolBarButton btnNext = new ToolBarButton("向后");
				btnNext.Tag = "NEXTROW";
				this.tbMenu.Buttons.Add(btnNext);

				ToolBarButton btnLast = new ToolBarButton("最后");
				btnLast.Tag = "LASTROW";
				this.tbMenu.Buttons.Add(btnLast);
			}
		}

		/// <summary>
		/// The default toolbar holds save, add, modify, delete, clear, print and exit, separated by
		/// separators. The four navigation buttons are placed after delete only when
		/// EnableDataNavigate is true, with their enabled state taken from the manager position by
		/// the same rules as InitEditMenu.
		/// </summary>
		protected virtual void InitStandardToolBar()
		{
			ToolBarButton btnSave = new ToolBarButton("保存");
			btnSave.Tag = "SAVE";
			ToolBarButton btnAdd = new ToolBarButton("添加");
			btnAdd.Tag = "NEW";
			ToolBarButton btnModify = new ToolBarButton("修改");
			btnModify.Tag = "MODIFY";
			ToolBarButton sep1 = new ToolBarButton("");
			sep1.Style = ToolBarButtonStyle.Separator;
			ToolBarButton btnDelete = new ToolBarButton("删除");
			btnDelete.Tag = "DELETE";
			ToolBarButton sep2 = new ToolBarButton("");
			sep2.Style = ToolBarButtonStyle.Separator;
			ToolBarButton btnFirst = null;
			ToolBarButton btnPre = null;
			ToolBarButton btnNext = null;
			ToolBarButton btnLast = null;
			ToolBarButton sep3 = null;
			if (this.m_enableDataNavigate)
			{
				btnFirst = new ToolBarButton("最前");
				btnFirst.Tag = "FIRSTROW";
				btnPre = new ToolBarButton("向前");
				btnPre.Tag = "PREROW";
				btnNext = new ToolBarButton("向后");
				btnNext.Tag = "NEXTROW";
				btnLast = new ToolBarButton("最后");
				btnLast.Tag = "LASTROW";

				sep3 = new ToolBarButton("");
				sep3.Style = ToolBarButtonStyle.Separator;

				this.m_hasDataButtons = true;
				if (m_dataManager != null)
				{
					switch (m_dataManager.Position)
					{
						case 0:
							btnFirst.Enabled = false;
							btnPre.Enabled = false;
							btnNext.Enabled =
								btnLast.Enabled = m_dataManager.Count > 0;
							break;
						default:
							if (m_dataManager.Position == m_dataManager.Count - 1)
							{
								btnNext.Enabled =
									btnLast.Enabled = false;
							}
							break;
					}
				}
			}

			ToolBarButton btnClear = new ToolBarButton("清空");
			btnClear.Tag = "CLEAR";
			ToolBarButton sep4 = new ToolBarButton("");
			sep4.Style = ToolBarButtonStyle.Separator;
			ToolBarButton btnPrint = new ToolBarButton("打印");
			btnPrint.Tag = "PRINT";
			ToolBarButton sep5 = new ToolBarButton("");
			sep5.Style = ToolBarButtonStyle.Separator;
			ToolBarButton btnExit = new ToolBarButton("退出");
			btnExit.Tag = "CANCEL";


			if (!this.m_enableDataNavigate)
			{
				this.tbMenu.Buttons.AddRange(new ToolBarButton[]{btnSave, btnAdd, btnModify, 
					sep1, btnDelete, sep2, btnClear, sep4, btnPrint, sep5, btnExit});
			}
			else
			{
				this.tbMenu.Buttons.AddRange( new ToolBarButton[]{ btnSave, btnAdd, btnModify, sep1, btnDelete, sep2,
																  btnFirst, btnPre, btnNext, btnLast, sep3,
																  btnClear, sep4, btnPrint, sep5, btnExit });
			}
		}

		/// <summary>
		/// Removes the first button, if there is one.
		/// </summary>
		public void RemoveToolBarButton()
		{
			if (this.tbMenu.Buttons.Count > 0)
			{
				this.tbMenu.Buttons.RemoveAt(0);
			}
		}

		/// <summary>
		/// Translates the enum into the tag string that OfButton searches for. NONE, and any value
		/// without a case, leave the string empty and nothing is removed.
		/// </summary>
		public void RemoveToolBarButton(RegistedButton btnID)
		{
			string strID = "";
			switch (btnID)
			{
				case RegistedButton.CANCEL:
					strID = "CANCEL";
					break;
				case RegistedButton.CLEAR:
					strID = "CLEAR";
					break;
				case RegistedButton.DELETE:
					strID = "DELETE";
					break;
				case RegistedButton.HIDE:
					strID = "HIDE";
					break;
				case RegistedButton.MODIFY:
					strID = "MODIFY";
					break;
				case RegistedButton.NEW:
					strID = "NEW";
					break;
				case RegistedButton.NONE:
					strID = "";
					break;
				case RegistedButton.QUERY:
					strID = "QUERY";
					break;
				case RegistedButton.RETURN:
					strID = "RETURN";
					break;
				case RegistedButton.SAVE:
					strID = "SAVE";
					break;
				case RegistedButton.SHOW:
					strID = "SHOW";
					break;

			}

			if (strID.Trim() == "")
			{
				return;
			}

			ToolBarButton btn = this.tbMenu.OfButton(strID);
			if (btn != null) 
			{
				this.tbMenu.Buttons.Remove(btn);
			}
		}

		/// <summary>
		/// Indices out of range are ignored.
		/// </summary>
		public void RemoveToolBarButton(int index)
		{
			if (index >= 0 && index < tbMenu.Buttons.Count)
			{
				this.tbMenu.Buttons.RemoveAt(index);
			}
		}

		public void RemoveToolBarButton(string btnID)
		{
			ToolBarButton btn = tbMenu.OfButton(btnID);
			if (btn != null)
			{
				this.tbMenu.Buttons.Remove(btn);
			}
		}
		#endregion

		#region Form events
		/// <summary>
		/// While minimized, only the table to show is remembered. The controls are built later, by
		/// FillData or OnShowClicked.
		/// </summary>
		public override void ShowSheet(object strEditeTable)
		{
			if (m_minState)
			{
				this.m_sheetTable = strEditeTable;
				return;
			}
			base.ShowSheet(strEditeTable);
		}

		/// <summary>
		/// Navigation can call this while the sheet is minimized and the controls are not yet
		/// built, so they are built from the remembered table before filling.
		/// </summary>
		public override void FillData(DataRow row)
		{
			if (this.dataControls == null)
			{
				base.ShowSheet(m_sheetTable);
			}

			base.FillData (row);
		}

		/// <summary>
		/// Passing null unbinds. Any other manager must wrap a DataView, and DataTable binding
		/// yields one. An EditRowCollection that already exists keeps the manager it was built
		/// with.
		/// </summary>
		public void Bind(CurrencyManager manager)
		{
			if (manager == null)
			{
				m_dataManager = null;
				return;
			}

			if (!(manager.List is System.Data.DataView))
			{
				throw (new System.Exception("只支持DataTable类型的数据源"));
			}

			m_dataManager = manager;
			m_enableDataNavigate = true;

			//状态为已创建,显示和没有添加数据导航按纽的情况下添加数据导航按纽
			if (manager != null
				&& this.Created
				&& this.Visible
				&& !m_hasDataButtons)
			{
				// The navigation buttons go in at the DELETE button's position, or at the start
				// when there is no DELETE button. They are added only if the control is already
				// created and visible, and has no such buttons yet.
				int index = tbMenu.IndexOf("DELETE");
				this.CreateDataNavigateButtons( index == -1 ? 0 : index );
			}
		}

		/// <summary>
		/// Without a host form, neither the menu build nor the close hook happens here, and WndProc
		/// builds the menu later. The menu is built before base.OnLoad runs. FormClosed is attached
		/// so that deferred refreshes run when the form closes.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			//Attatch the sheet's closed event to the parent form's closed event. 
			//this is for feresh data view before close the form.			
			Form frm = this.FindForm();
			if (frm == null)
			{
				base.OnLoad (e);
				return;
			}

			this.InitEditMenu();
			base.OnLoad (e);
			frm.Closed += new EventHandler(FormClosed);
		}

		/// <summary>
		/// On the first window message 0xF that arrives while the buttons are not yet initialised,
		/// the menu is built. m_hasInitButtons then prevents any repeat.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (0xF == m.Msg 
				&& !m_hasInitButtons)
			{
				this.InitEditMenu();
			}

			base.WndProc (ref m);
		}

		/// <summary>
		/// Adds the toolbar height to the height measured by the base class, using 24 pixels when
		/// the toolbar has no buttons.
		/// </summary>
		protected override void MeasureRequireHeight()
		{
			base.MeasureRequireHeight();
			this.m_requireHeight += this.tbMenu.Buttons.Count == 0 ? 
				24 : tbMenu.Height;
		}

		/// <summary>
		/// While minimized, the base class is not allowed to resize the control.
		/// </summary>
		protected override void ShowHeight()
		{
			if (!m_minState)
			{
				base.ShowHeight ();
			}
		}

		/// <summary>
		/// The panel is matched to the toolbar's height before the base class lays the body out.
		/// </summary>
		protected override void OnBeforeShow(object sender)
		{
			toolbarPanel.Height = tbMenu.Height;
			base.OnBeforeShow (sender);
		}
		#endregion

		#region call back event
		protected virtual void OnCreateToolBarButtons()
		{
			if (this.CreateToolBarButtons != null)
			{
				CreateToolBarButtons(this, tbMenu);
			}
		}

		/// <summary>
		/// The event arguments carry the sheet's table together with the change type and the ID.
		/// </summary>
		protected virtual void OnDataChanged(DataChangedType changedType, string strIDValue)
		{
			if (DataChanged != null)
			{
				DataChanged(this, new DataChangedArgs(m_sheetTable , changedType, strIDValue));
			}
		}

		/// <summary>
		/// Dispatches on the clicked button's tag. A null tag becomes "", which matches no case.
		/// Tags are compared exactly here, without trimming.
		/// </summary>
		protected virtual void MenuButtonClick(ToolBarButtonClickEventArgs e)
		{
			switch (e.Button.Tag == null ? "" : e.Button.Tag.ToString())
			{
				// The history is created only when controls exist. A NEW click before the sheet is
				// built therefore just shows an empty sheet.
				case "NEW": //添加数据
					//把打开的SHEET显示到数据历史控件中
					if (m_editHistory == null)
					{
						if (dataControls != null && dataControls.Length > 0)
						{
							m_editHistory = new EditRowCollection(this, m_dataManager);
							m_editHistory.UpdateButtons(true);
						}
					}
					else
					{
						m_editHistory.UpdateButtons(true);
					}
					this.isNewData = true;
					this.ShowSheet(m_sheetTable);
					break;
				case "SAVE": //保存数据
					// Example: in new-data mode a successful insert sets m_dataInserted, so
					// isNewData becomes false and the next SAVE runs an update. If the insert
					// fails or the user cancels, the sheet stays in new-data mode.
					if (isNewData)
					{
						m_dataInserted = false;
						InsertData();
					}
					else
					{
						UpdateData();
					}

					isNewData = isNewData && !m_dataInserted;
					break;
				// After a delete in edit mode, the sheet is shown again and both branches keep the
				// current new-data flag. Outside edit mode the fields are cleared.
				case "DELETE": //删除数据
					DeleteData();
					if (m_isEditMode)
					{
						if (this.isNewData)
						{
							this.isNewData = true;
							this.ShowSheet(m_sheetTable);
						}
						else
						{
							this.isNewData = false;
							this.ShowSheet(m_sheetTable);
						}
					}
					else
					{
						Clear();
					}
					break;
				// The HIDE and SHOW cases swap the button's tag and the matching word in its text,
				// so one button toggles between the two actions.
				case "HIDE": //最小化
					this.OnHideClicked();
					//修改按钮的标识与属性
					e.Button.Tag = "SHOW";
					e.Button.Text = e.Button.Text.Replace("隐藏", "显示");
					break;
				case "SHOW":
					this.OnShowClicked();
					//修改按钮的标识与属性
					e.Button.Tag = "HIDE";
					e.Button.Text = e.Button.Text.Replace("显示", "隐藏");
					break;
				case "CLEAR": //把多行编辑框的内容清空
					this.Clear();
					break;
				case "PRINT": //打印
					SheetPrint.Print(this, true);
					break;
				case "CANCEL":
					this.CancelEdit();
					break;
				// The four navigation cases create the history navigator on demand, bound to
				// whatever manager is current at that moment.
				case "PREROW":
					if (m_editHistory == null)
					{
						m_editHistory = new EditRowCollection(this, m_dataManager);
					}
					m_editHistory.MovePreRow();
					break;
				case "NEXTROW":
					if (m_editHistory == null)
					{
						m_editHistory = new EditRowCollection(this, m_dataManager);
					}
					m_editHistory.MoveNextRow();
					break;
				case "FIRSTROW":
					if (m_editHistory == null)
					{
						m_editHistory = new EditRowCollection(this, m_dataManager);
					}
					m_editHistory.MoveFirstRow();
					break;
				case "LASTROW":
					if (m_editHistory == null)
					{
						m_editHistory = new EditRowCollection(this, m_dataManager);
					}
					m_editHistory.MoveLastRow();
					break;
			}
		}

		protected virtual void OnToolBarButtonClickDown(ToolBarButtonClickEventArgs e)
		{
            if (this.ToolBarButtonClickDown != null)
			{
				ToolBarButtonClickDown(tbMenu, e);
			}
		}

		protected virtual void OnToolBarButtonClicked(ToolBarButtonClickEventArgs e)
		{
            if (this.ToolBarButtonClick != null)
			{
				ToolBarButtonClick(tbMenu, e);
			}
		}

		protected virtual void OnMenuItemClicked(object sender, EventArgs e)
		{
			if (MenuItemClicked != null)
			{
				MenuItemClicked((SymMenutItem)sender, e);
			}
		}

		/// <summary>
		/// Restores the measured height when the controls exist. Otherwise it builds the sheet from
		/// the remembered table.
		/// </summary>
		protected void OnShowClicked()
		{
			m_minState = false;
			body.Visible = true;
			if (dataControls != null)
			{
				this.Height = m_requireHeight;
			}
			else
			{
				ShowSheet(m_sheetTable);
			}
		}

		/// <summary>
		/// Hides the body and shrinks the control to the toolbar height, or to 24 pixels when the
		/// toolbar is empty.
		/// </summary>
		protected void OnHideClicked()
		{
			m_minState = true;
			body.Visible = false;
			this.Height = this.tbMenu.Buttons.Count == 0 ? 
				24 : tbMenu.Height;
		}

		/// <summary>
		/// Order per click: ToolBarButtonClickDown is raised first, so a handler can set
		/// OutButtonClickEvent to skip the built-in handling. The built-in MenuButtonClick then
		/// runs, followed by ToolBarButtonClick. The suppression flag is cleared even if a step
		/// throws.
		/// </summary>
		private void SheetToolBarButtonClickDown(object sender,ToolBarButtonClickEventArgs e)
		{
            try
            {
                this.OnToolBarButtonClickDown(e);
                if (!tbMenu.OutButtonClickEvent)
                {
                    MenuButtonClick(e);
                    this.OnToolBarButtonClicked(e);
                }
            }
            finally
            {
                tbMenu.OutButtonClickEvent = false;
            }
		}

		/// <summary>
		/// Runs the deferred refresh and then detaches itself from the form's Closed event.
		/// </summary>
		private void FormClosed(object sender, EventArgs e)
		{
			Form frm = (Form)sender;
			FereshDataTogather(frm);
			frm.Closed -= new EventHandler(FormClosed);
		}
		#endregion

		#region FereshDataViews
		/// <summary>
		/// Deferred refresh, run once when the form closes. It does nothing in immediate or
		/// OneByOne mode, or when no identity was recorded. The arguments carry the edited column's
		/// name, the quoted literal list from ToString, and the deleted IDs as an array, which is
		/// null when nothing was deleted. Errors are shown in a message box and not thrown out of
		/// the Closed handler. The lists are not cleared here.
		/// </summary>
		private void FereshDataTogather(Form sender)
		{
			//如果数据状态为立即刷新,或者刷新类型为逐条刷新，直接退出
			if (m_fereshDataImmediatly || ProjectInfo.FereshAction == FereshAction.OneByOne)
			{
				return;
			}

			//如果没有数据变更,直接退出
			if ((m_deletedList == null || m_deletedList.Count == 0) 
				&& (m_editDataList == null || m_editDataList.Count == 0))
			{
				return;
			}
			
			//如果指定了刷新对象
			if (m_feresher != null)
			{
				FereshArgs args = null;
				try
				{
					args = new DataFereshArgs(
						this.m_sheetTable,
						m_editDataList == null ? "" : m_editDataList.Name,
						m_editDataList == null ? "" : m_editDataList.ToString(),
						m_deletedList == null ? null : 
						(string[])m_deletedList.ToArray(typeof(string)));
					m_feresher.Feresh(this, args);
				}
				catch (Exception ex)
				{
					MessageBox.Show(CErr.Message(ex),
						"提示",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
				finally
				{
					args = null;
					sender.Closed -= new EventHandler(FormClosed);
					sender = null;
				}
			}
				//如果父类实现了刷新对象的接口
			else if (sender is IFereshDataProvider)
			{
				IFereshData feresher = null;
				FereshArgs args = null;
				IFereshDataProvider provider = null;
				try
				{
					args = new DataFereshArgs(
						this.m_sheetTable,
						m_editDataList == null ? "" : m_editDataList.Name,
						m_editDataList == null ? "" : m_editDataList.ToString(),
						m_deletedList == null ? null : 
						(string[])m_deletedList.ToArray(typeof(string)));
					
					provider = sender as IFereshDataProvider;
					feresher = provider.Feresher;

					if (feresher != null)
					{
						feresher.Feresh(this, args);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(CErr.Message(ex),
						"提示",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
				finally
				{
					args = null;
					feresher = null;
					provider = null;
					sender.Closed -= new EventHandler(FormClosed);
					sender = null;
				}
			}
		}

		/// <summary>
		/// Immediate refresh, called after each successful save or delete. Both lists are cleared
		/// only after a refresher has been called, so identities accumulate until one is available.
		/// Exceptions from the refresher are not caught here. They reach the calling data method's
		/// catch block.
		/// </summary>
		private void FereshDataOneByOne()
		{
			//如果没有数据变更,直接退出
            if ((m_deletedList == null || m_deletedList.Count == 0)
                && (m_editDataList == null || m_editDataList.Count == 0))
			{
                return;
			}
			
			//如果指定了刷新对象
			if (m_feresher != null)
			{
				FereshArgs args = null;
				try
				{
					args = new DataFereshArgs(
						this.m_sheetTable,
						m_editDataList == null ? "" : m_editDataList.Name,
						m_editDataList == null ? "" : m_editDataList.ToString(),
						m_deletedList == null ? null : 
						(string[])m_deletedList.ToArray(typeof(string)));
					m_feresher.Feresh(this, args);
					if (m_editDataList != null)
					{
						m_editDataList.Clear();
					}
					if (m_deletedList != null)
					{
						m_deletedList.Clear();
					}
				}
				finally
				{
					args = null;
				}
			}
				//如果父类实现了刷新对象的接口
			else
			{
				Form frm = this.FindForm();
				if (frm is IFereshDataProvider)
				{
					IFereshData feresher = null;
					FereshArgs args = null;
					IFereshDataProvider provider = null;
					try
					{
						args = new DataFereshArgs(
							this.m_sheetTable,
							m_editDataList == null ? "" : m_editDataList.Name,
							m_editDataList == null ? "" : m_editDataList.ToString(),
							m_deletedList == null ? null : 
							(string[])m_deletedList.ToArray(typeof(string)));

						provider = frm as IFereshDataProvider;
						feresher = provider.Feresher;

						if (feresher != null)
						{
							feresher.Feresh(this, args);
							if (m_editDataList != null)
							{
								m_editDataList.Clear();
							}
							if (m_deletedList != null)
							{
								m_deletedList.Clear();
							}
						}
					}
					finally
					{
						args = null;
						feresher = null;
						provider = null;
					}
				}
			}
		}
		#endregion
		
		#region cancel edit
		/// <summary>
		/// Closes the host form with a Cancel result. When there is no host form, nothing happens.
		/// </summary>
		private void CancelEdit()
		{
			Form frm = this.FindForm();
			if (frm == null)
			{
				return;
			}

			frm.DialogResult = DialogResult.Cancel;
			frm.Close();
		}
		#endregion

        #region data operation
        #region helper
        /// <summary>
        /// Checks the table for a row matching the current identity values. The condition joins
        /// every KeyKind 1 control with " and ". Any failure, including having no identity control,
        /// is rethrown wrapped in a new exception.
        /// </summary>
        public bool IsExistCurrentItem
        {
            get
            {
                bool result = false;
                DBSchema schema = null;
                try
                {
                    string strConditionAnd = "";
                    string strCondition = "";

                    //编辑SHEET行标识的条件信息
                    schema = new DBSchemaClass();
                    for (int i = 0; i < this.dataControls.Length; i++)
                    {
                        if (dataControls[i] != null && this.dataControls[i].KeyKind == 1)
                        {
                            strCondition += (strConditionAnd + dataControls[i].FieldName + "=" + this.S(i));
                            strConditionAnd = " and ";
                        }
                    }
                    
                    if (strCondition.Trim() == "")
                    {
                        throw (new Exception("没有行标识!"));
                    }

                    result = schema.Exist(this.m_sheetTable, strCondition);
                }
                catch (Exception ex)
                {
                    throw (new Exception("查找已存在的数据", ex));
                }
                finally
                {
                    schema.Dispose();
                    schema = null;
                }

                return result;
            }
        }
        #endregion

        #region insert
        public void InsertData()
        {
            this.InternalInsertData();
        }

        /// <summary>
        /// Builds one INSERT from the controls inside a transaction. It validates required fields,
        /// collects the column and value lists, and builds the unique-key condition. It then asks
        /// CheckInsert whether the ID is free, substitutes the final identity, inserts, uploads any
        /// long-data field, notifies listeners and commits. Success then updates the change lists
        /// and the history, and may refresh.
        /// </summary>
        private void InternalInsertData()
        {
            DBSchema schema = null;
            try
            {
                //检查数据的完整性
                //获取主键的值
                //初始化SQL所需的信息
                int identityIndex = 0;
                // Index of the KeyKind 6 control, if any. That control is not inserted as a column
                // but is uploaded after the insert.
                int lastIndex = -1;

                string columnBegin = "";
                string conditionAnd = "";
                string columns = "";
                string values = "";
                string primaryColumn = "";
                string primaryValue = "";
                string uniqueCondition = "";
                string condition = "";
                string members = "";

                for (int i = 0; i < dataControls.Length; i++)
                {
                    if (dataControls[i] == null)
                    {
                        continue;
                    }

                    //ID值为空时,非空则抛出异常
                    if (dataControls[i].Value.Trim() == "" )
                    {
                        if (dataControls[i].Nullable == false)
                        {
                            throw (new Exception(this.Lab[i].Text + "不能为空！"));
                        }                           
                    }                    
                    else
                    {
                        switch (dataControls[i].KeyKind)
                        {
                            //标识主键
                            case 1:
                                primaryValue = dataControls[i].QuotatedValue;
                                condition = dataControls[i].FieldName + "=" + this.S(i);
                                identityIndex = i;
                                // The identity goes in as a quoted placeholder and is replaced
                                // after CheckInsert, because the ID may change. For example, an
                                // assigned ID O'K is escaped to O''K and the value becomes 'O''K'.
                                values += columnBegin + "'@primarykeyvalue'";

                                if (dataControls[i].IsCheckPoint)
                                {
                                    // Check-point members are collected as {FieldName:value} pairs
                                    // and later passed to SetRightKey.
                                    members += "{" + dataControls[i].FieldName + ":@primarykeyvalue}";
                                }

                                primaryColumn += columnBegin + dataControls[i].FieldName;
                                columnBegin = ",";
                                break;
                            //记录联合唯一关系的字段列表
                            case 5:
                            case 50:
                            case 52:
                            case 54:
                                if (this.Lab[i].Visible)
                                {
                                    columns += "," + this.Lab[i].Text;
                                }

                                uniqueCondition += (conditionAnd + dataControls[i].FieldName + "=" + this.S(i));
                                conditionAnd = " and ";

                                values += columnBegin + S(i);

                                if (dataControls[i].IsCheckPoint && dataControls[i].Value.Trim() != "")
                                {
                                    members += "{" + dataControls[i].FieldName + ":" + dataControls[i].QuotatedValue + "}";
                                }

                                primaryColumn += columnBegin + dataControls[i].FieldName;
                                columnBegin = ",";
                                break;
                            //记录长型检查点
                            case 6:
                                lastIndex = i;
                                break;
                            default:
                                values += columnBegin + S(i);

                                if (dataControls[i].IsCheckPoint && dataControls[i].Value.Trim() != "")
                                {
                                    members += "{" + dataControls[i].FieldName + ":" + dataControls[i].QuotatedValue + "}";
                                }

                                primaryColumn += columnBegin + dataControls[i].FieldName;
                                columnBegin = ",";
                                break;
                        }
                    }
                }

                // The condition is set only by a non-blank KeyKind 1 control, so a blank or
                // missing identity stops the insert here.
                if (condition.Trim() == "")
                {
                    throw (new Exception("没有行标识!"));
                }

                schema = new DBSchemaClass();
                // The transaction covers the unique check, CheckInsert, the insert, the file
                // upload and the change notification.
                schema.Base.Base.BeginTrans();

                //如果存在唯一关系
                if (uniqueCondition.Trim() != "")
                {
                    // An existing row with the same unique values aborts the insert.
                    // columns.Remove(0, 1) strips the leading comma from the label list.
                    bool hasIndexRow = schema.ExistIndex(m_sheetTable, uniqueCondition, condition);
                    if (hasIndexRow)
                    {
                        throw (new Exception("违反唯一规则,已经存在相同的" + columns.Remove(0, 1)));
                    }
                }

                string newId = "";
                int error = schema.CheckInsert(
                    m_sheetTable, 
                    dataControls[identityIndex].FieldName, 
                    dataControls[identityIndex].ListenSenders, 
                    ParentID, 
                    dataControls[identityIndex].QuotatedValue,
                    condition,
                    ref newId);

                switch (error)
                {
                    // Result 1 means the ID already exists. Cancel returns without inserting, and
                    // the finally block ends the transaction. OK commits and switches to
                    // UpdateData, which runs its own transaction. m_dataInserted is set so SAVE
                    // leaves new-data mode.
                    case 1:
                        if (MessageBox.Show("已经存在相同编号的数据,覆盖已有数据请按确定",
                            "提示！",
                            MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Information) == DialogResult.Cancel)
                        {
                            return;
                        }
                        else
                        {
                            schema.Base.Base.EndTrans();
                            this.UpdateData();
                            m_dataInserted = true;
                            return;
                        }
                    case 2:
                        // Result 2 supplies the ID to use. An empty one is reported as an
                        // integrity error and nothing is inserted.
                        if (newId == "")
                        {
                            MessageBox.Show("检查数据完整性出错!",
                                "错误",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                            return;
                        }
                        else
                        {
                            // The user is asked only when the assigned ID differs from the typed
                            // one and the identity label is visible. A hidden identity takes the
                            // new ID silently.
                            if (newId != dataControls[identityIndex].Value && Lab[identityIndex].Visible)
                            {
                                if (MessageBox.Show("当前" + Lab[identityIndex].Text + ":" 
                                    + dataControls[identityIndex].Value + "已被其他用户使用,\r\n系统为你分配了一个新的编号"
                                    + newId + ",\r\n如果接受该编号,请点击[是],系统将保存提交的数据,\r\n否则,请点击[否],系统将不保存提交的数据",
                                    "提示！",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Information) == DialogResult.No)
                                {
                                    return;
                                }
                            }
                           
                            primaryValue = newId.Replace("'", "''");
                            dataControls[identityIndex].Value = newId;

                            // The control's KeptValue also takes the new ID when it already holds
                            // a value, or when the control is the auto-ID box.
                            if (dataControls[identityIndex].KeptValue != null)
                            {
                                dataControls[identityIndex].KeptValue = newId;
                            }

                            if (dataControls[identityIndex].Equals(m_autoIdBox))
                            {
                                dataControls[identityIndex].KeptValue = newId; 
                            }
                        }                        
                        break;
                }

                // Both the value list and the check-point members receive the escaped final ID in
                // place of the placeholder.
                values= values.Replace("@primarykeyvalue", primaryValue);
                members = members.Replace("@primarykeyvalue", primaryValue);

                schema.Base.Base.SetRightKey(members);

                //执行插入动作
                schema.Insert(m_sheetTable, primaryColumn, values);

                // The long-data field is uploaded only when its DataState is ViewData, keyed by
                // the final ID. The control is expected to implement ILongDataControl.
                if (lastIndex != -1)
                {
                    EVDEFEN.BaseControl.BottomBorderRoot checkPointField = dataControls[lastIndex];
                    ILongDataControl longData = checkPointField as ILongDataControl;
                    if (longData.DataState == LongDataBoxDataState.ViewData)
                    {
                        DataGet.UploadFile(this.m_sheetTable,
                            checkPointField.Value,
                            primaryValue,
                            true);
                    }
                }

                //执行数据变化通知
                this.OnDataChanged(DataChangedType.INSERT, primaryValue);
                schema.Base.Base.EndTrans();
                m_dataInserted = true;

                //加入最近编辑数据
                this.AddEditedData(identityIndex, primaryValue);

                // In immediate or OneByOne mode the refresher runs now. Otherwise it waits for the
                // form's Closed event.
                if (this.m_fereshDataImmediatly || ProjectInfo.FereshAction == FereshAction.OneByOne)
                {
                    this.FereshDataOneByOne();
                }

                MessageBox.Show("保存成功",
                    "提示！",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // OutPutDataOperateExcetion always throws, so after the rollback the error travels
                // to the caller with any {FieldName} token rewritten.
                if (schema != null)
                {
                    schema.Base.Base.RollBack();
                }

                this.OutPutDataOperateExcetion(ex);
            }
            finally
            {
                if (schema != null)
                {
                    schema.Base.Base.EndTrans();
                    schema.Dispose();
                    schema = null;
                }
            }
        }
        #endregion

        #region update
        public void UpdateData()
        {
            this.InternalUpdateData();
        }
        /// <summary>
        /// Builds one UPDATE inside a transaction. If a stamp label exists, its modifier and date
        /// controls are filled with the current user and time before the SET list is built, so the
        /// stamp values can be included in it. On failure, the earlier stamp values are restored.
        /// </summary>
        private void InternalUpdateData()
        {
            //是否需要操作标识
            bool needReckon = m_stampLabel != null;
            string oldModifyMan = string.Empty;
            string oldModifyManText = string.Empty;
            string oldModifyDate = string.Empty;

            DBSchema schema = null;
            try
            {
                //如果需要操作标识
                if (needReckon)
                {
                    //保存过去的信息
                    oldModifyMan = m_stampLabel.ModifyManBox.Value;
                    oldModifyManText = m_stampLabel.ModifyManBox.Text;
                    oldModifyDate = m_stampLabel.ModifyDateBox.Value;

                    //设置标识环境参数及其控件
                    m_stampLabel.ModifyManBox.Text = Current.Param.UserName;
                    m_stampLabel.ModifyManBox.Value = Current.Param.UserID;
                    m_stampLabel.ModifyDateBox.Value = DateTime.Now.ToString();
                    m_stampLabel.ModifyDateBox.Text = DateTime.Now.ToString();
                }

                //检查数据的完整性
                //获取主键的值
                //初始化SQL所需的信息
                int identityIndex = -1;

                string columns = "";
                string columnBegin = "";
                string values = "";
                string conditionBegin = "";

                string condition = "";
                string conditionAnd = "";

                string members = "";
                string primaryValue = "";
                int lastIndex = -1;
                // Unlike insert, a blank field is accepted here unless it is not nullable.
                for (int i = 0; i < dataControls.Length; i++)
                {
                    if (dataControls[i] == null)
                    {
                        continue;
                    }

                    //ID值为空时,非空则抛出异常
                    if (dataControls[i].Nullable == false && dataControls[i].Value.Trim() == "")
                    {
                        throw (new Exception(this.Lab[i].Text + "不能为空！"));
                    }                        
                    
                    //自己的信息
                    if (dataControls[i].IsCheckPoint && dataControls[i].Value.Trim() != "")
                    {
                        members += "{" + dataControls[i].FieldName + ":" + dataControls[i].QuotatedValue + "}";
                    }

                    // The value is computed once per control and reused in both the SET list and
                    // the conditions.
                    string fieldValue = S(i);
                    switch (dataControls[i].KeyKind)
                    {
                        //标识主键
                        case 1:
                            identityIndex = i;
                            primaryValue = dataControls[i].QuotatedValue;
                            condition = dataControls[i].FieldName + "=" + fieldValue;
                            break;
                        //记录唯一关系的字段集
                        case 5:
                        case 50:
                        case 52:
                        case 54:
                            if (this.Lab[i].Visible)
                            {
                                columns += "," + this.Lab[i].Text;
                            }

                            conditionBegin += (conditionAnd + dataControls[i].FieldName + "=" + fieldValue);
                            conditionAnd = " and ";

                            values += (columnBegin + dataControls[i].FieldName + "=" + fieldValue);
                            columnBegin = ",";
                            break;
                        //记录检查点的索引
                        case 6:
                            lastIndex = i;
                            break;
                        // All other fields are written only when their value text is not blank.
                        // KeyKind 6 is never written and is uploaded afterwards instead.
                        default:
                            if (fieldValue.Trim() != "")
                            {
                                values += columnBegin + dataControls[i].FieldName + "=" + fieldValue;
                                columnBegin = ",";
                            }
                            break;
                    }
                }

                // With nothing to set, the method returns before any transaction, without a
                // message and without touching the change lists.
                if (values.Trim() == "")
                {
                    return;
                }
                if (condition.Trim() == "")
                {
                    throw (new Exception("没有行标识!"));
                }
                schema = new DBSchemaClass();
                schema.Base.Base.BeginTrans();

                if (conditionBegin.Trim() != "")
                {
                    // Both the unique condition and the identity condition are passed to
                    // ExistIndex.
                    bool hasIndexRow = schema.ExistIndex(m_sheetTable, conditionBegin, condition);
                    if (hasIndexRow)
                    {
                        throw (new Exception("违反唯一规则,已经存在相同的" + columns.Remove(0, 1)));
                    }
                }

                ///把修改的记录放入数据上下文中
                schema.Base.Base.SetRightKey(members);

                //得到ADO的执行信息
                schema.Update(m_sheetTable, values, condition);

                //如果保存了检查点
                if (lastIndex != -1)
                {
                    BottomBorderRoot checkPointField = dataControls[lastIndex];
                    ILongDataControl longData = checkPointField as ILongDataControl;
                    if (longData.DataState == LongDataBoxDataState.ViewData)
                    {
                        DataGet.UploadFile(this.m_sheetTable,
                            checkPointField.Value,
                            primaryValue,
                            true);
                    }
                }

                //执行数据变化通知
                this.OnDataChanged(DataChangedType.UPDATE, primaryValue);

                schema.Base.Base.EndTrans();

                //加入最近编辑数据
                this.AddEditedData(identityIndex, primaryValue);
                if (this.m_fereshDataImmediatly || ProjectInfo.FereshAction == FereshAction.OneByOne)
                {
                    this.FereshDataOneByOne();
                }

                MessageBox.Show("保存成功",
                    "提示！",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                //如果操作过标识
                if (needReckon)
                {
                    //回复操作人信息
                    //恢复操作日期信息
                    m_stampLabel.ModifyManBox.Text = oldModifyManText;
                    m_stampLabel.ModifyManBox.Value = oldModifyMan;
                    m_stampLabel.ModifyDateBox.Value = oldModifyDate;
                    m_stampLabel.Refresh();
                }


                if (schema != null)
                {
                    schema.Base.Base.RollBack();
                }

                this.OutPutDataOperateExcetion(ex);
            }
            finally
            {
                // The stamp label is redrawn whether the save succeeded or not.
                if (m_stampLabel != null)
                {
                    m_stampLabel.Refresh();
                }

                if (schema != null)
                {
                    schema.Base.Base.EndTrans();
                    schema.Dispose();
                    schema = null;
                }
            }
        }
        #endregion

        #region delete
        public void DeleteData()
        {
            this.InternalDeleteData();
        }
        /// <summary>
        /// Deletes the record identified by dataIdenty through a business object, inside a
        /// transaction. An empty identity does nothing. The ID is quote-escaped for the delete call
        /// and the notification. The unescaped, trimmed ID goes to the deleted list and the
        /// navigation history.
        /// </summary>
        private void InternalDeleteData()
        {
            BussinessBase db = null;
            BussinessObject busObj = null;
            try
            {
                //编辑框为空,直接返回
                if (dataIdenty == null || dataIdenty.Trim() == "")
                {
                    return;
                }

                string strPK = dataIdenty.Replace("'","''");

                busObj = new AppBusObjectClass() as BussinessObject;
                db = busObj.NewObj(0);
                db.Base.BeginTrans();
				db.Delete(this.m_sheetTable, strPK);

				//执行数据变化通知
				this.OnDataChanged(DataChangedType.DELETE, strPK);

                db.Base.EndTrans();

                //加入最近编辑数据
                this.AddDeletedData(dataIdenty.Trim());

                if (this.m_fereshDataImmediatly || ProjectInfo.FereshAction == FereshAction.OneByOne)
                {
                    this.FereshDataOneByOne();
                }

                MessageBox.Show("删除数据成功！",
                    "提示！",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                if (db != null)
                {
                    db.Base.RollBack();
                }

                this.OutPutDataOperateExcetion(ex);
            }
            finally
            {
                db = null;
                busObj = null;
            }
        }
        #endregion

        #region modified data
        /// <summary>
        /// Records a deleted ID and removes it from the navigation history. The list copies its
        /// name and data type from the edit list when one exists, so both lists describe the same
        /// column. Otherwise it uses the first KeyKind 1 control, or empty strings, which ToString
        /// treats as text. ArrayList.Contains compares exactly, so IDs that differ only in case are
        /// both kept.
        /// </summary>
        private void AddDeletedData(string strIDValue)
        {
            if (m_deletedList == null)
            {
                //判断与修改集合的类型是否一致,是,同类型
                if (m_editDataList != null)
                {

                    m_deletedList = new ChangedDataPrimaryCollection(this.m_editDataList.Name, this.m_editDataList.DataType);
                }
                else
                {
                    //否则遍历组件,查找第一个行标识集
                    BottomBorderRoot firstDataControl = null;
                    for (int i = 0; i < dataControls.Length; i++)
                    {
                        if (
                            dataControls[i].KeyKind == 1)
                        {
                            firstDataControl = dataControls[i];
                            break;
                        }
                    }

                    if (firstDataControl == null)
                    {
                        m_deletedList = new ChangedDataPrimaryCollection("", "");
                    }
                    else
                    {
                        m_deletedList = new ChangedDataPrimaryCollection(firstDataControl.FieldName, firstDataControl.DataType);
                    }
                }
            }

            if (!m_deletedList.Contains(strIDValue))
            {
                m_deletedList.Add(strIDValue);
            }

            if (this.m_enableDataNavigate)
            {
                if (m_editHistory == null)
                {
                    m_editHistory = new EditRowCollection(this, m_dataManager);
                }

                m_editHistory.Remove(strIDValue);
            }
        }

        /// <summary>
        /// Records a saved ID and updates the navigation history. Both callers reach this only
        /// after a KeyKind 1 control supplied the condition, so idIndex points at that control. The
        /// list's name and data type are fixed by the first call.
        /// </summary>
        private void AddEditedData(int idIndex, string strIDValue)
        {
            if (m_editDataList == null)
            {
                m_editDataList = new ChangedDataPrimaryCollection(dataControls[idIndex].FieldName,
                    this.dataControls[idIndex].DataType);
            }

            if (!m_editDataList.Contains(strIDValue))
            {
                m_editDataList.Add(strIDValue);
            }

            if (this.m_enableDataNavigate)
            {
                if (m_editHistory == null)
                {
                    m_editHistory = new EditRowCollection(this, m_dataManager);
                }

                m_editHistory.Update(strIDValue);
            }
        }
        #endregion

        #region raise data exception

        /// <summary>
        /// Rewrites the first {FieldName} token in the error text as the field's label followed by
        /// its text in brackets, then always throws a new exception with that message. A brace at
        /// index 0 is ignored because the check is open &gt; 0. For example, "{Code} exists" is
        /// left as it is, while "Value {Code} exists" becomes "Value CodeLabel[ABC] exists".
        /// </summary>
        internal void OutPutDataOperateExcetion(Exception ex)
        {
            int open = 0;
            int close = 0;
			
            string fieldName = "";
            string message = CErr.Message(ex);

            open = message.IndexOf("{");
            if (open > 0)
            {
                close = message.IndexOf("}", open);

                if (close > 0)
                {
                    fieldName = message.Substring(open + 1, close - open - 1);
                    BottomBorderRoot checkBox = this[fieldName];
                    message = message.Replace("{" + fieldName + "}", Lab[checkBox.ID].Text + "[" + checkBox.Text + "]");
                }
            }

            throw (new Exception(message));
        }
		#endregion
        #endregion
	}
}
