namespace EVDEFEN.BaseControl
{
	/// <summary>
	/// Windows 消息编号
	/// </summary>
	public enum Msgs
	{
		/// <summary>
		/// 键按下
		/// </summary>
		WM_KEYDOWN = 0x0100,
		/// <summary>
		/// 键释放
		/// </summary>
		WM_KEYUP = 0x0101,
		/// <summary>
		/// 剪切
		/// </summary>
		WM_CUT = 0x0300,
		/// <summary>
		/// 复制
		/// </summary>
		WM_COPY = 0x0301,
		/// <summary>
		/// 粘贴
		/// </summary>
		WM_PASTE = 0x0302
	}
}
