namespace EVDEFEN.BaseControl
{
	using System;
	using System.Collections;
	/// <summary>
	/// UndoManager 的摘要说明。
	/// </summary>
	public class UndoManager
	{
		#region 构造函数
		/// <summary>
		/// 设置
		/// </summary>
		public UndoManager()
		{
			// 默认最多8次
			m_maxUndoLevel = 8;
			// undo 列表
			m_undoList = new ArrayList();
			// 重做
			m_redoStack = new Stack();
		}
		#endregion

		#region 成员
		/// <summary>
		/// 允许的最大的次数
		/// </summary>
		private int m_maxUndoLevel;
		/// <summary>
		/// Undo操作的列表
		/// </summary>
		private ArrayList m_undoList;
		/// <summary>
		/// 堆栈
		/// </summary>
		private Stack m_redoStack;
		/// <summary>
		/// 当前Undo的信息
		/// </summary>
		private UndoInfo m_currentUndo = null;
		#endregion

		#region 获取/设置最大的undo次数
		/// <summary>
		/// 获取/设置最大的undo次数
		/// </summary>
		public int MaxUndoLevel
		{
			get
			{
				// Returns the configured limit, not how many entries are currently stored.
				return m_maxUndoLevel;
			}
			// Assigning the same value keeps the history. Any different value first discards all
			// undo and redo entries, so changing the limit never leaves more entries than the new
			// limit allows.
			set
			{
				// 只有当指定的最大的Undo次数与设置的这次数不一样的时候，
				// 才会进行设置
				if(value != m_maxUndoLevel)
				{
					// 清除已经有的次数
					ClearUndoRedo();
					// 设置值
					m_maxUndoLevel = value;
				}
			}
		}
		#endregion

		#region 添加Undo操作
		/// <summary>
		/// 添加Undo指令
		/// </summary>
		/// <param name="cmd">Undo命令</param>
		public void AddUndoCommand(IUndo cmd)
		{
			// 不支持Undo时直接返回
			if(m_maxUndoLevel == 0)
			{
				// A limit of zero turns undo off: the command is dropped, and the current entry
				// and redo stack stay as they are.
				return;
			}
			UndoInfo undoInfo = null;
			// When the list is full, the oldest entry is evicted and its UndoInfo object is
			// reused. Example with the default of 8: 8 entries, remove index 0 to get 7, then add
			// the previous current entry to get 8 again. The list never exceeds the limit.
			if(m_undoList.Count == m_maxUndoLevel)
			{
				undoInfo = (UndoInfo)(m_undoList[0]);
				m_undoList.RemoveAt(0);	// 删除第一个
			}
			if(undoInfo == null)
			{
				undoInfo = new UndoInfo();
			}
			// 命令
			undoInfo.m_undoCommand = cmd;
			// A reused UndoInfo may still hold the handler of the evicted entry, so it is cleared
			// here. The two-argument overload sets the handler again afterwards.
			undoInfo.m_undoHandler = null;
			/////////////////////////////////////////
			// Undo操作（当前顶部的操作放置到底部）
			if(m_currentUndo != null)
			{
				// 当前操作
				m_undoList.Add(m_currentUndo);
			}
			/////////////////////////////////////////
			// Redo操作 (ClearRedo clears the current entry, so it runs before the new one is set)
			ClearRedo();
			// 指定当前对象
			m_currentUndo = undoInfo;
		}
		#endregion
		#region 添加Undo操作
		/// <summary>
		/// 添加Undo指令
		/// </summary>
		/// <param name="cmd">Undo命令</param>
		/// <param name="undoHandler">Undo操作句柄</param>
		public void AddUndoCommand(IUndo cmd, IUndoHandler undoHandler)
		{
			// 添加通用Undo指令
			AddUndoCommand(cmd);
			/////////////////////
			if(m_currentUndo != null)
			{
				// This runs after the one-argument overload, which has just reset the handler to
				// null, so the handler must be assigned here and not before.
				UndoInfo info = m_currentUndo;
				// 更改Undo操作
				info.m_undoHandler = undoHandler;
			}
		}
		#endregion
		#region 清楚Undo，redo
		/// <summary>
		/// 清楚Undo，redo
		/// </summary>
		public void ClearUndoRedo()
		{
			// Both helpers set m_currentUndo to null, but only when they actually remove
			// something.
			ClearUndo();
			ClearRedo();
		}
		#endregion

		#region 确定是否可以UNDO操作
		/// <summary>
		/// 确定是否可以UNDO操作
		/// </summary>
		public bool CanUndo
		{
			get
			{
				// Only the list is counted, not m_currentUndo. After the first AddUndoCommand the
				// command sits in m_currentUndo and CanUndo stays false.
				return m_undoList.Count > 0;
			}
		}
		#endregion

		#region 确定是否可以REDO操作
		/// <summary>
		/// 确定是否可以REDO操作
		/// </summary>
		public bool CanRedo
		{
			get
			{
				return m_redoStack.Count > 0;
			}
		}
		#endregion

		#region 执行UNDO操作
		/// <summary>
		/// 执行UNDO操作
		/// </summary>
		public void Undo()
		{
			if(!CanUndo)
			{
				// An empty list makes Undo a no-op rather than an error.
				return;
			}
			////////////////////////////////////
			UndoInfo info = (UndoInfo)m_undoList[m_undoList.Count - 1];
			// 删除操作
			m_undoList.RemoveAt(m_undoList.Count - 1);
			// A handler, when present, takes over the call, and the command's own Undo is not
			// invoked.
			if(info.m_undoHandler != null)
			{
				// 指定该操作句柄执行Undo操作
				info.m_undoHandler.Undo(info.m_undoCommand);
			}
			else
			{
				//执行Undo操作
				info.m_undoCommand.Undo();
			}
			// 添加Redo操作
			if(m_currentUndo != null)
			{
				// The entry that was current moves to the redo stack, and the entry just taken
				// from the list becomes current.
				m_redoStack.Push(m_currentUndo);
			}
			// 指定当前Undo操作
			m_currentUndo = info;
		}
		#endregion

		#region 执行REDO操作
		/// <summary>
		/// 执行REDO操作
		/// </summary>
		public void Redo()
		{
			if(!CanRedo)
			{
				// An empty redo stack makes Redo a no-op.
				return;
			}
			//////////////////////////////
			UndoInfo info = (UndoInfo)m_redoStack.Pop();
			// Same rule as Undo: the handler, if set, is used instead of the command's own Redo.
			if(info.m_undoHandler != null)
			{
				// 指定该操作句柄执行Redo操作
				info.m_undoHandler.Redo(info.m_undoCommand);
			}
			else
			{
				// 执行REDO操作
				info.m_undoCommand.Redo();
			}
			// 把当前放置在后面
			if(m_currentUndo != null)
			{
				// Mirror of Undo: the previous current entry goes back onto the end of the list,
				// and the popped entry becomes current.
				m_undoList.Add(m_currentUndo);
			}
			// 指定当前undo对象
			m_currentUndo = info;
		}
		#endregion

		#region 获取undo参数
		/// <summary>
		/// 获取undo命令参数
		/// </summary>
		/// <returns>这个命令参数</returns>
		public object GetUndoData()
		{
			IUndo command = this.GetNextUndoCommand();
			if(command == null)
			{
				// With nothing to undo, an empty string is returned instead of null, so callers
				// always get an object.
				return "";
			}
			return command.Data;
		}
		#endregion
		#region 获取redo参数
		/// <summary>
		/// 获取redo命令参数
		/// </summary>
		/// <returns>这个命令参数</returns>
		public object GetRedoData()
		{
			IUndo command = this.GetNextRedoCommand();
			if(command == null)
			{
				// Same empty-string result as GetUndoData when the redo stack is empty.
				return "";
			}
			return command.Data;
		}
		#endregion

		#region 获取下一个Undo命令
		/// <summary>
		/// 获取下一个Undo命令
		/// </summary>
		/// <returns>Undo命令</returns>
		public IUndo GetNextUndoCommand()
		{
			if(m_undoList.Count == 0)
			{
				return null;
			}
			// The last list element is the one Undo will take next.
			UndoInfo info = (UndoInfo)m_undoList[m_undoList.Count - 1];
			return info.m_undoCommand;
		}
		#endregion
		#region 获取下一个redo命令
		/// <summary>
		/// 获取下一个redo命令
		/// </summary>
		/// <returns>redo命令</returns>
		public IUndo GetNextRedoCommand()
		{
			if(m_redoStack.Count == 0)
			{
				return null;
			}
			// Peek leaves the entry on the stack, so this lookup does not change redo state.
			UndoInfo info = (UndoInfo)m_redoStack.Peek();
			return info.m_undoCommand;
		}
		#endregion

		#region 获取Undo命令
		/// <summary>
		/// 获取Undo命令
		/// </summary>
		/// <returns>Undo命令</returns>
		public IUndo[] GetUndoCommands()
		{
			if(m_undoList.Count == 0)
			{
				// An empty history yields null, not an empty array, so callers must check for
				// null.
				return null;
			}
			IUndo[] undos = new IUndo[m_undoList.Count];
			// ArrayList.ToArray keeps insertion order, so the result runs from oldest to newest.
			object[] objs = m_undoList.ToArray();
			for(int i = 0; i < objs.Length; i++)
			{
				UndoInfo info = (UndoInfo)(objs[i]);
				undos[i] = info.m_undoCommand;
			}
			return undos;
		}
		#endregion
		#region 获取Redo命令
		/// <summary>
		/// 获取REdo命令
		/// </summary>
		/// <returns>Redo命令</returns>
		public IUndo[] GetRedoCommands()
		{
			if(m_redoStack.Count == 0)
			{
				return null;
			}
			IUndo[] undos = new IUndo[m_redoStack.Count];
			// Stack.ToArray returns items in pop order, so index 0 is the next command Redo will
			// run.
			Object[] objects = m_redoStack.ToArray();
			for(int i = 0; i < objects.Length; i++)
			{
				UndoInfo info = (UndoInfo)(objects[i]);
				undos[i] = info.m_undoCommand;
			}
			return undos;
		}
		#endregion
		#region 清除Undo信息
		/// <summary>
		/// 清除Undo信息
		/// </summary>
		private void ClearUndo()
		{
			// m_currentUndo is cleared inside the loop, so it is only reset when the list had at
			// least one entry.
			while(m_undoList.Count > 0)
			{
				// 指定Undo操作为空白
				m_currentUndo = null;
				////////////////////////////
				UndoInfo undoInfo = (UndoInfo)m_undoList[m_undoList.Count - 1];
				// 删除Undo操作
				m_undoList.RemoveAt(m_undoList.Count - 1);
				// The references are dropped so that removed commands and handlers are no longer
				// held by this manager.
				undoInfo.m_undoCommand = null;
				undoInfo.m_undoHandler = null;
			}
		}
		#endregion
		#region 清除Redo操作
		/// <summary>
		/// 清除Redo操作
		/// </summary>
		private void ClearRedo()
		{
			// 删除Redo操作
			while(m_redoStack.Count > 0)
			{
				// 置为空白
				m_currentUndo = null;
				// As in ClearUndo, m_currentUndo is only nulled if the redo stack had entries, and
				// popped entries lose their references.
				UndoInfo undoInfo = (UndoInfo)m_redoStack.Pop();
				undoInfo.m_undoCommand = null;
				undoInfo.m_undoHandler = null;
			}
		}
		#endregion
		#region 命令对象
		/// <summary>
		/// 命令对象
		/// </summary>
		private class UndoInfo
		{
			#region 构造函数
			/// <summary>
			/// 构造函数
			/// </summary>
			public UndoInfo()
			{
				// Undo操作
				m_undoCommand = null;
				// Undo操作句柄
				m_undoHandler = null;
			}
			#endregion
			#region 成员
			/// <summary>
			/// Undo指令
			/// </summary>
			public IUndo m_undoCommand;
			/// <summary>
			/// Undo处理器
			/// </summary>
			public IUndoHandler m_undoHandler;
			#endregion
		}
		#endregion
	}
}
