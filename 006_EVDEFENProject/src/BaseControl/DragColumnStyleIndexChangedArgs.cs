/*
 * Event data for a column dragged to a new position, carrying its source and destination indexes.
 */
using System;

namespace EVDEFEN.Project.BaseControl
{
public class DragColumnStyleIndexChangedArgs : EventArgs
	{
		private int m_destineIndex = -1;
		private int m_sourceIndex = -1;

public DragColumnStyleIndexChangedArgs(int destine, int source)
		{
			m_destineIndex = destine;
			m_sourceIndex  = source;
		}

public int DestineIndex
		{
			get{return m_destineIndex;}
		}

public int SourceIndex
		{
			get{return m_sourceIndex;}
		}
	}
}
