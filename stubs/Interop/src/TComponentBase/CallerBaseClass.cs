// 代替 TComponentBase 的调用者对象：事务（全进程共用一个连接上下文，嵌套时用保存点）与下一次操作的权限键。
namespace TComponentBase
{
	public class CallerBaseClass : CallerBase
	{
		private string m_rightKey = "";

		public void SetRightKey(string rightKey)
		{
			m_rightKey = rightKey ?? "";
		}

		/// <summary>
		/// 取出权限键（只用于下一次操作）
		/// </summary>
		internal string TakeRightKey()
		{
			string key = m_rightKey;
			m_rightKey = "";
			return key;
		}

		public void BeginTrans()
		{
			TSchema.Store.Run(s => TSchema.Store.Begin(this));
		}

		/// <summary>
		/// 加入已开始的事务：所有调用共用一个连接，故不需另做什么；没有事务时自动提交
		/// </summary>
		public void AppendTrans()
		{
		}

		public void EndTrans()
		{
			TSchema.Store.End(this, true);
		}

		public void RollBack()
		{
			TSchema.Store.End(this, false);
		}
	}
}
