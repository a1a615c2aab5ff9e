/*
 * Carries a refresh notice: an identifier, a data-changed flag and an optional array of deleted
 * keys. Data and LoadChangedData return null here and are virtual, so subclasses can carry a
 * payload.
 */
namespace EVDEFEN.BaseControl
{
	public class FereshArgs:IFereshArgs
	{
		public FereshArgs(object fereshID, bool dataChanged)
		{
			m_id = fereshID;
			m_dataChanged = dataChanged;
		}

		/// <summary>
		/// Chains to the two-argument constructor; without this overload Deleted stays null.
		/// </summary>
		public FereshArgs(object fereshID, bool dataChanged,string[] deleted):this(fereshID,dataChanged)
		{
			m_deleted = deleted;
		}

		public object ID
		{
			get{ return m_id; }
		}

		public bool DataChanged
		{
			get{ return m_dataChanged; }
		}
		
		public virtual string[] Deleted
		{
			get{ return m_deleted; }
		}
		//获取传递的泛型数据对象
		public virtual object Data
		{
			get{return null;}
		}
		//获取传递的泛型数据对象的改变
		public virtual object LoadChangedData(object dataID)
		{
			return null;
		}

		private object m_id = null;
		private string[] m_deleted = null;
		private bool m_dataChanged = false;
	}
}
