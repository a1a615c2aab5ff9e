/*
 * Shows a small progress window that configures COM and .NET libraries from two command-line
 * paths. When started with no arguments, it instead registers four file extensions with their
 * icons and exits. Main runs the form, and OnLoad starts a timer whose first tick stops it and
 * calls Config on the UI thread. Config drives LibararyConfig and PropertyPackageConfig and
 * reports progress through static members that the form and its painted label share. DevFile wraps
 * one file behind a lazily opened reader or writer and adds CRLF line navigation, in-place line
 * overwrite, and the backup and rollback that WriteFile uses.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace FrameWorkConfig
{
	public class ConfigForm : System.Windows.Forms.Form
	{
		#region 控件
		/// <summary>
		/// Shared by the static progress methods and ProgressLabel's painting; zero means no bar is
		/// drawn.
		/// </summary>
		static private int MaxStep = 0;
		static private int CurrentStep = 0;
		private class ProgressLabel : Label
		{
			protected override void OnPaintBackground(PaintEventArgs pevent)
			{
				base.OnPaintBackground(pevent);
				if (MaxStep > 0)
				{
					// The percentage is truncated to a whole number before it is scaled. With
					// CurrentStep 3 and MaxStep 8, f is 37.5, so the width is 37 * 274 / 100 = 101
					// pixels of the 274-pixel label.
					float f = ConfigForm.CurrentStep * 100.0f / ConfigForm.MaxStep;
					int x = (int)f * Width / 100;
					pevent.Graphics.FillRectangle(Brushes.DarkBlue, 0, 0, x, Height);
				}
			}
		}
		/// <summary>
		/// Static so the static StepProgress, Finish and OutPutMessage can reach the label; the
		/// constructor points it at this instance's lbProgress.
		/// </summary>
		static private System.Windows.Forms.Label Progress;
		private ConfigForm.ProgressLabel lbProgress;
		#endregion				
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.IContainer components;

		string[] args = null;
		public ConfigForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			ConfigForm.Progress = this.lbProgress;
			// StartPosition is Manual, so these values take effect. The window is centred
			// horizontally and vertically within the top 85% of the screen; for a 1080-pixel-high
			// screen, Top is 459 minus half the form height.
			this.Top = (int)((Screen.PrimaryScreen.Bounds.Height * 0.85) / 2 - this.Height / 2);
			this.Left = Screen.PrimaryScreen.Bounds.Width / 2 - this.Width / 2;
		}
		public ConfigForm(string[] args) : this()
		{
			this.args = args;
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfigForm));
			this.lbProgress = new ConfigForm.ProgressLabel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// lbProgress
			// 
			this.lbProgress.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbProgress.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lbProgress.Location = new System.Drawing.Point(64, 19);
			this.lbProgress.Name = "lbProgress";
			this.lbProgress.Size = new System.Drawing.Size(274, 24);
			this.lbProgress.TabIndex = 0;
			this.lbProgress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(18, 14);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// ConfigForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(356, 60);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lbProgress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Load += new System.EventHandler(this.ConfigForm_Load);
			this.ResumeLayout(false);
		}
		#endregion

		#region 配置注册文件类型
		/// <summary>
		/// With no arguments, only the file-type registration runs and no window opens; otherwise
		/// the configuration form runs with the arguments.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			if (args.Length == 0)
			{
				#region 设置文件类型图标

				FileTypeRegInfo fileInfo;

				// Each extension gets a fresh FileTypeRegInfo; only .ncs uses SetExeFile, and the
				// other three assign ExePath directly.
				fileInfo = new FileTypeRegInfo(".ncs");
				fileInfo.Description = "GarmeNix解决方案";
				fileInfo.SetExeFile("GarmeNix.exe");
				fileInfo.SetIcoFile("Icon\\ncs.ICO");
				FileTypeRegister.RegisterFileType(fileInfo);

				fileInfo = new FileTypeRegInfo(".ncproj");
				fileInfo.Description = "GarmeNix基础设计解决方案";
				fileInfo.ExePath = "notepad.exe";
				fileInfo.SetIcoFile("Icon\\ncproj.ICO");
				FileTypeRegister.RegisterFileType(fileInfo);

				fileInfo = new FileTypeRegInfo(".dim");
				fileInfo.Description = "GarmeNix基础设计架构";
				fileInfo.ExePath = "notepad.exe";
				fileInfo.SetIcoFile("Icon\\ncproj.dim.ICO");
				FileTypeRegister.RegisterFileType(fileInfo);

				fileInfo = new FileTypeRegInfo(".deal");
				fileInfo.Description = "处理方法模板";
				fileInfo.ExePath = "notepad.exe";
				fileInfo.SetIcoFile("Icon\\dealfile.ICO");
				FileTypeRegister.RegisterFileType(fileInfo);
				#endregion
				return;
			}
			// Exceptions thrown on the UI thread, including those from Config during the timer
			// tick, reach this handler instead of the default error dialog.
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
			Application.Run(new ConfigForm(args));
			// Removed after Run returns, once the message loop has ended.
			Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
		}

		public static void Finish()
		{
			// Sets the bar to full no matter how many step events arrived.
			ConfigForm.CurrentStep = ConfigForm.MaxStep;
			// Invalidate plus Update repaints at once, because Config runs on the UI thread and
			// the message loop is not pumping. The one-second sleep keeps the full bar visible
			// before Config closes the form.
			ConfigForm.Progress.Invalidate();
			ConfigForm.Progress.Update();
			Application.DoEvents();
			System.Threading.Thread.Sleep(1000);
		}
		public static void StepProgress(int value)
		{
			int i = CurrentStep + value;
			// Past the maximum the bar wraps to empty instead of clamping. With CurrentStep 5,
			// MaxStep 6 and value 2, the sum 7 exceeds 6, so CurrentStep becomes 0.
			ConfigForm.CurrentStep = i <= ConfigForm.MaxStep ? i : 0;
			ConfigForm.Progress.Invalidate();
			ConfigForm.Progress.Update();
			Application.DoEvents();
		}
		public static void OutPutMessage(string msg)
		{
			// Only sets the text, which appears on screen when StepProgress or Finish next forces
			// a repaint.
			ConfigForm.Progress.Text = msg;
		}
		
		public static string Message(Exception ex)
		{
			// Joins the whole chain, outermost first, one message per line; an outer "A" wrapping
			// an inner "B" gives "A\nB".
			if (ex.InnerException != null)
			{
				string str = Message(ex.InnerException);
				str = ex.Message + "\n" + str;
				return str;
			}
			return ex.Message;
		}

		private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			// Shows the whole inner-exception chain and then ends the application, so any failing
			// step aborts the rest.
			System.Windows.Forms.MessageBox.Show(Message(e.Exception), "出错", MessageBoxButtons.OK, MessageBoxIcon.Information);
			Application.Exit();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// The timer defers Config until the form has loaded and can show, instead of blocking
			// inside OnLoad.
			this.timer1.Start();
		}
		private void Config()
		{
			// Requires exactly two non-empty arguments: the COM library path first and the .NET
			// component path second.
			if (args.Length != 2 ||
				args[0] == ""||
				args[1] == "")
			{
				throw new Exception("命令行“" + Environment.CommandLine + "”参数错误！\n请按以下格式输入\nFrameWorkConfig.exe [Com库路径] [.Net组件路径]");
			}
			// LibararyConfig raises the handler to advance the bar one step at a time.
			LibararyConfig Config = new LibararyConfig(new EventHandler(this.lbProgress_StepChanged));
			// One step larger than the count LibararyConfig reports; Finish later sets the bar to
			// this maximum.
			MaxStep = Config.MaxStep + 1;
			// The four stages run in this order, and the third reuses both paths. Any exception
			// leaves the form open and goes to Application_ThreadException.
			OutPutMessage("正在配置Com库。。。");
			Config.ConfigComLibarary(args[0]);
			OutPutMessage("正在创建.Net组件。。。");
			Config.CreateNetLibarary(args[1]);
			OutPutMessage("正在配置.Net组件。。。");
			Config.ConfigNetLibarary(args[0], args[1]);
			OutPutMessage("正在配置默认属性包。。。");
			new PropertyPackageConfig().ConfigDefaultPropertyPackage(args[1]);
			Finish();
			Close();
		}
 
		private void lbConfig_Click(object sender, System.EventArgs e)
		{
		}

		private void ConfigForm_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Each step event from LibararyConfig advances the bar by one.
		/// </summary>
		private void lbProgress_StepChanged(object sender, System.EventArgs e)
		{
			ConfigForm.StepProgress(1);
		}

		#endregion	
	
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Stopped first, so Config runs only once even though it blocks for a long time.
			timer1.Stop();
			Config();
		}
	}

	/// <summary>
	/// Holds at most one open stream at a time: a StreamReader for reads or a StreamWriter for
	/// writes, both with Encoding.Default. SwitchStream closes one before opening the other, so the
	/// position resets with each switch of direction.
	/// </summary>
	public class DevFile
	{
		protected string m_fileName;
		protected bool m_eof = false;
		protected Stream m_stream = null;
		protected System.IO.StreamReader m_streamReader = null;
		protected System.IO.StreamWriter m_streamWritter = null;
		protected System.IO.FileInfo m_file = null;
		/// <summary>
		/// Combined with OpenOrCreate when the writer opens; IsTruncate changes it to Truncate.
		/// </summary>
		protected System.IO.FileMode m_writeMode = System.IO.FileMode.OpenOrCreate;

		protected string[] m_strLines = null;
		protected DevFile(){}

		public DevFile(string strFilename){
			m_fileName = strFilename;
		}
		
		public string FileName{
			get{
				return m_fileName;
			}
		}

		/// <summary>
		/// The writer is flushed before it is closed. Every field is nulled so that the next
		/// SwitchStream reopens the file, and the base stream is closed even when the flush failed
		/// (a full disk), so the file is released for a rollback.
		/// </summary>
		protected void SetStreamNull(){
			Stream stream = m_stream;
			try{
				if(m_streamReader != null)
					m_streamReader.Close();
				if(m_streamWritter != null){
					m_streamWritter.Flush();
					m_streamWritter.Close();
				}
			}finally{
				m_stream = null;
				m_streamReader = null;
				m_streamWritter = null;
				if(stream != null)
					stream.Close();
			}
		}
		
		/// <summary>
		/// Reopens only when the requested kind of stream is not already open, so repeated reads or
		/// writes continue from the current position. Init either returns true or throws, so a
		/// false result never comes from here in practice.
		/// </summary>
		protected bool SwitchStream(bool bWrite){
			bool bl = true;
			if(bWrite && m_streamWritter == null){
				SetStreamNull();
				// FileMode values are not flags. OpenOrCreate (4) | OpenOrCreate stays 4, while
				// OpenOrCreate | Truncate (5) gives 5, which is Truncate.
				bl = this.Init(System.IO.FileMode.OpenOrCreate | m_writeMode);
			}else if(!bWrite && m_streamReader == null){
				SetStreamNull();
				bl = this.Init(System.IO.FileMode.Open);
			}
			if(bl == false) return false;
			return true;
		}
		protected bool Init(System.IO.FileMode fileOpenType){
			if(m_stream == null){
				try{
					System.IO.FileStream stream = null;
					// FileInfo is cached after the first open. A missing file is created only
					// then, and that Create stream is used whatever mode was asked for.
					if(m_file == null){
						m_file = new FileInfo(m_fileName);
						if(!m_file.Exists)
							stream = m_file.Create();
					}
					if(stream == null)
						stream = m_file.Open(fileOpenType, System.IO.FileAccess.ReadWrite);
					// Only exactly FileMode.Open produces a reader; every other mode produces a
					// writer.
					if(fileOpenType == FileMode.Open){
						m_streamReader = new System.IO.StreamReader(stream, System.Text.Encoding.Default);
						m_stream = m_streamReader.BaseStream;
					}else{
						m_streamWritter = new System.IO.StreamWriter(stream, System.Text.Encoding.Default);
						m_stream = m_streamWritter.BaseStream;
					}
				}catch{
					throw;
				}
			}
			return true;
		}

		public bool IsTruncate{
			set{
				// Setting false does nothing, so truncation cannot be turned off once set.
				if(value) this.m_writeMode = System.IO.FileMode.Truncate;
			}
			get{
				return m_writeMode == System.IO.FileMode.Truncate;
			}
		}

		public void Bak(bool isBak){
			// The backup sits beside the file as its name plus "_bak.bak". Bak(true) overwrites
			// any earlier backup, and Bak(false) deletes it.
			string bakfilename =m_fileName + "_bak.bak";
			if(isBak){
				if(System.IO.File.Exists(m_fileName))
					System.IO.File.Copy(m_fileName, bakfilename, true);
			}else{
				if(System.IO.File.Exists(bakfilename))
					System.IO.File.Delete(bakfilename);
			}
		}
		public void RollBack(){
			string bakfilename =m_fileName + "_bak.bak";
			if(System.IO.File.Exists(bakfilename)){
				// Restores the file from the backup and deletes the backup, so a second RollBack
				// does nothing.
				System.IO.File.Copy(bakfilename, m_fileName, true);
				System.IO.File.Delete(bakfilename);
			}
		}
		public bool CanRead{
			get{
				// Only the line readers set m_eof, so this flag does not reflect Read or
				// ReadToEnd.
				return !m_eof;
			}
		}
		public int Read(){ 
			int i = 0;
			bool bl = SwitchStream(false);
			if(!bl) return i;
			try{
				i = m_streamReader.Read();
			}catch{
				// Failures give 0. End of file gives StreamReader's -1.
				return 0;
			}
			return i;
		}

		public string ReadLine(){
			string str = "";
			bool bl = SwitchStream(false);
			if(!bl){
				m_eof = true;
				return "";
			}
			str = m_streamReader.ReadLine();
			// End of file also comes back as "", so only CanRead tells an empty line from the end.
			if(str == null){
				str = "";
				m_eof = true;
			}
			return str;
		}
		public string ReadToEnd(){ 
			string str = "";
			bool bl = SwitchStream(false);
			if(!bl) return "";
			try{
				str = m_streamReader.ReadToEnd();
			}catch{
				return "";
			}
			return str;
		}
		public string ReadLine(int iLineIndex){
			// Goes through ReadLineBytes on m_stream without SwitchStream, so nothing is opened
			// here; with no open stream the result is "" and CanRead turns false.
			byte[] inBytes = this.ReadLineBytes(iLineIndex);
			if(inBytes == null){
				m_eof = true;
				return "";
			}
			string str = System.Text.Encoding.Default.GetString(inBytes);
			if(str == null){
				str = "";
				m_eof = true;
			}
			return str;
		}
		/// <summary>
		/// Reads one byte at a time up to a CR, which is consumed but not returned, together with
		/// an LF right after it. The buffer grows in 500-byte steps.
		/// </summary>
		public string ReadLine(FileStream fs){
			if(fs == null){
				m_eof = true;
				return "";
			}
			string result = null;
			try{
				int size = 1;
				int num =0;
				int capacity = 500;
				byte[] bt = new byte[size];
				byte[] lineBytes= new byte[capacity];
				int userd;
				byte[] lineBytes1 = null;
				userd = fs.Read(bt, 0, size);
				while(userd > 0){
					if(bt[0] == 0x0d){
						int next = fs.ReadByte();
						// A byte after CR that is not LF is pushed back so the next call reads it;
						// -1 means the CR was the last byte.
						if(next != 0x0a && next != -1) fs.Position--;
						break;
					}
					num ++;
					if(num > lineBytes.Length){
						lineBytes1 = lineBytes;
						lineBytes = new byte[lineBytes1.Length + capacity];
						for(int i = 0; i < lineBytes1.Length ;i++){
							lineBytes[i] = lineBytes1[i];
						}
					}
					lineBytes[num - 1] = bt[0];
					userd = fs.Read(bt, 0, size);
				}
				byte[] stIntoBytes = null;
				// Trims the buffer to the bytes used. Exactly 500 bytes fill the first buffer, so
				// num equals its length and it is returned as is.
				if(num < lineBytes.Length){
					stIntoBytes = new byte[num];
					for(int i = 0; i< num; i++){
						stIntoBytes[i] = lineBytes[i];
					}
				}else{
					stIntoBytes = lineBytes;
				}
				// End is flagged only when the loop stopped on an empty read, not when it broke on
				// a CR, even if that CR was the final byte.
				m_eof = userd <= 0;
				result = System.Text.Encoding.Default.GetString(stIntoBytes);
			}catch (Exception  e){
				throw new Exception("读取文件", e);
			}
			if(result == null){
				result = "";
				m_eof = true;
			}
			return result;
		}
		public byte[] ReadLineBytes(Stream fs){
			if(fs == null){
				m_eof = true;
				return null;
			}
			try{
				int size = 1;
				int num =0;
				bool isFirstReaded = false;
				int capacity = 500;
				byte[] bt = new byte[size];
				byte[] lineBytes= new byte[capacity];
				int userd;
				byte[] lineBytes1 = null;
				userd = fs.Read(bt, 0, size);
				while(userd > 0){
					// Every CR is dropped. An LF ends the line only when a CR came earlier in the
					// same call, so a lone LF stays in the data. For "a\rb\n" the result is "ab".
					if(bt[0] == 0x0d)
						isFirstReaded = true;
					else{
						if(bt[0] == 0x0a){
							if(isFirstReaded)
								break;
						}
						num ++;
						if(num > lineBytes.Length){
							lineBytes1 = lineBytes;
							lineBytes = new byte[lineBytes1.Length + capacity];
							for(int i = 0; i < lineBytes1.Length ;i++){
								lineBytes[i] = lineBytes1[i];
							}
						}
						lineBytes[num - 1] = bt[0];
					}
					userd = fs.Read(bt, 0, size);
				}
				byte[] stIntoBytes = null;
				if(num < lineBytes.Length){
					stIntoBytes = new byte[num];
					for(int i = 0; i< num; i++){
						stIntoBytes[i] = lineBytes[i];
					}
				}else{
					stIntoBytes = lineBytes;
				}
				m_eof = userd <= 0;
				return stIntoBytes;
			}catch (Exception  e){
				throw new Exception("读取文件", e);
			}
			
		}
		public byte[] ReadLineBytes(){
			return ReadLineBytes(m_stream);
		}

		public byte[] ReadLineBytes(Stream fs, int iLineIndex){
			if(fs == null)
				return null;
			try{
				int size = 1;
				int num =0;
				int lineNum =-1;
				bool isFirstReaded = false;
				int capacity = 500;
				byte[] bt = new byte[1];
				byte[] lineBytes= new byte[capacity];
				byte[] lineBytes1 = null;

				// Always rewinds the stream to the start and scans from there, moving the shared
				// stream's position.
				fs.Position = 0;

				for(int userd = fs.Read(bt, 0, size); userd > 0; userd = fs.Read(bt, 0, size)){
					if(bt[0] == 0x0d)
						isFirstReaded = true;
					else{
						if(bt[0] == 0x0a){
							if(isFirstReaded){
								// lineNum starts at -1 and counts each CRLF, and bytes are
								// collected while lineNum equals iLineIndex. For "ab\r\ncd\r\n",
								// index 0 returns "cd" and index -1 returns "ab".
								lineNum ++;
								if(lineNum <= iLineIndex)
									continue;
								break;
							}
						}
						if(iLineIndex == lineNum){
							num ++;
							if(num > lineBytes.Length){
								lineBytes1 = lineBytes;
								lineBytes = new byte[lineBytes1.Length + capacity];
								for(int i = 0; i < lineBytes1.Length ;i++){
									lineBytes[i] = lineBytes1[i];
								}
							}
							lineBytes[num - 1] = bt[0];
						}
					}
				}
				byte[] stIntoBytes = null;
				if(num < lineBytes.Length){
					stIntoBytes = new byte[num];
					for(int i = 0; i< num; i++){
						stIntoBytes[i] = lineBytes[i];
					}
				}else{
					stIntoBytes = lineBytes;
				}
				return stIntoBytes;
			}catch (Exception  e){
				throw new Exception("读取文件", e);
			}
			
		}
		public byte[] ReadLineBytes(int iLineIndex){
			return 	ReadLineBytes(m_stream, iLineIndex);
		}

		#region 在读完文件后关闭
		public int CloseAfterRead(){
			int i = Read();
			this.Close();
			return i;
		}
		
		public string CloseAfterReadLine(){
			string str = ReadLine();
			this.Close();
			return str;
		}
		public string CloseAfterReadAll(){
			string str = ReadToEnd();
			this.Close();
			return str;
		}
		#endregion

		protected bool IndexLineOf(StreamReader stream, string strMatch, out int iLine){
			// Searches forward from the reader's current position. A missing match still returns
			// true with iLine -1; false means an exception.
			iLine = -1;
			if(stream == null) return false;
			try{
				int i = 0;
				string str = "";
				while(stream.Peek() != -1){
					str = stream.ReadLine();
					if(str.IndexOf(strMatch) != -1){
						iLine = i;
						break;
					}
					i ++;
				}

			}catch{
				return false;
			}
			return true;
		}

		protected bool IndexLineOf(StreamReader stream, string strMatch, out int[] iLine){
			try{
				iLine = null;
				int i = 0;
				System.Text.StringBuilder strLines = new System.Text.StringBuilder();
				string str = "";
				// Rewinds m_stream and drops the reader's buffer, so the search starts at the
				// first line and counts from 0.
				this.GoToStart();
				stream.DiscardBufferedData();
				while(stream.Peek() != -1){
					str = stream.ReadLine();
					// Empty lines never match, even when strMatch is empty.
					if(str != null && str != "" && str.IndexOf(strMatch) != -1){
						strLines.Append(i.ToString() + ",");
					}
					i ++;
				}
				str = strLines.ToString().Trim();
				string[] tokens = str.Split(',');
				if(tokens != null)
				{
					// Each hit appends "i,", leaving one empty token at the end. "0,3," splits to
					// "0", "3", "", giving {0, 3}; no hits give "", so the array is empty.
					iLine = new int[tokens.Length - 1];
					for (int j = 0; j < iLine.Length; j ++)
					{
						iLine[j] = int.Parse(tokens[j]);
					}
				}
			}catch(Exception e){
				throw new Exception(e.ToString(), e);
			}
			return true;
		}
		
		public bool IndexLineOf(string strMatch, out int iLine){
			iLine = -1;
			bool bl;
			bl = SwitchStream(false);
			if(!bl) return false;
			bl = IndexLineOf(m_streamReader, strMatch, out iLine);
			return bl;
		}

		public bool IndexLineOf(string strMatch, out int[] iLine){
			iLine = null;
			bool bl;
			bl = SwitchStream(false);
			if(!bl) return bl;
			bl = IndexLineOf(m_streamReader, strMatch, out iLine);
			return bl;
		}
		
		public System.IO.StreamWriter Writter{
			get{
				// Opening the writer this way closes any open reader.
				bool bl = SwitchStream(true);
				if(!bl) return null;
				return m_streamWritter;
			}
		}
		public bool Write(string strContent){
			bool bl = SwitchStream(true);
			if(!bl) return bl;
			try{
				m_streamWritter.Write(strContent);
			}catch{
				return false;
			}
			return true;
		}
		
		public bool Write(object obj){
			bool bl = SwitchStream(true);
			if(!bl) return bl;
			try{
				m_streamWritter.Write(obj);
			}catch{
				return false;
			}
			return true;
		}
		
		public bool WriteLine(string strContent){
			bool bl = SwitchStream(true);
			if(!bl) return bl;
			try{
				m_streamWritter.WriteLine(strContent);
			}catch{
				return false;
			}
			return true;
		}
		public bool WriteLine(int iLine, string strContent){
			bool bl = SwitchStream(true);
			if(!bl) return false;
			return true;
		}
		
		public bool WriteFromFile(string strFileName){
			bool bl = SwitchStream(true);
			if(!bl) return bl;
			try{
				// Copies the other file's whole text, decoded with Encoding.Default, and adds a
				// line break; exceptions are rethrown wrapped.
				FileStream fss= new FileStream(strFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				StreamReader sr = new StreamReader(fss, System.Text.Encoding.Default);
				string str = sr.ReadToEnd();
				m_streamWritter.WriteLine(str);
			}catch(Exception e){
				throw new Exception(e.ToString(), e);
			}
			return true;
		}
		#region 写后关闭
		public bool CloseAfterWriteFromFile(string strFileName){
			bool bl = true;
			// Exceptions become false, and the stream is always released afterwards.
			try{
				this.WriteFromFile(strFileName);
			}catch{
				bl = false;
			}finally{
				SetStreamNull();
			}
			return bl;
		}
		
		public bool CloseAfterWrite(string strContent){
			bool bl = this.Write(strContent);
			if(m_stream != null)
				SetStreamNull();
			return bl;
		}
		
		public bool CloseAfterWrite(object obj){
			bool bl = this.Write(obj);
			if(m_stream != null)
				SetStreamNull();
			return bl;
		}
		
		public bool CloseAfterWriteLine(string strContent){
			bool bl = this.WriteLine(strContent);
			if(m_stream != null)
				SetStreamNull();
			return bl;
		}
		#endregion
		public void Close(){
			if(m_stream != null)
				SetStreamNull();
		}
		/// <summary>
		/// The finalizer swallows exceptions so a failing close cannot escape it.
		/// </summary>
		~DevFile(){
			try{
				Close();
			}catch{
			}
		}

		public string[] Lines{
			get{
				return m_strLines;
			}
		}
		
		public bool ReadAllLines(){
			// Closing first makes ReadToEnd reopen from the start. "a\r\nb\r\n" gives "a", "b" and
			// a final "", and the reader stays open at the end.
			this.Close();
			string str = ReadToEnd();
			this.m_strLines = str.Replace("\r\n", "\n").Split(new char[]{'\n'});
			return true;
		}

		public bool OverWriteLine(int iLineIndex, string strContent, StreamWriter sWriter){
			try{
				// Returns false for empty content or a null writer, and for any exception.
				if(strContent == "" || sWriter == null) return false;
				// ReadLineBytes(index) and GotoLine(index + 1) address the same line. In
				// "ab\r\ncd\r\n", index 0 reads "cd" and positions at byte 4.
				byte[] beforeContent = this.ReadLineBytes(sWriter.BaseStream, iLineIndex);
				byte[] nContent = System.Text.Encoding.Default.GetBytes(strContent + "\r\n");
				this.GotoLine(iLineIndex + 1, sWriter.BaseStream);
				if(beforeContent == null) return false;
				// Shorter text is written in place over the old bytes and zero-filled, so the file
				// length stays the same. Old "hello" with new "hi" writes "hi" followed by three
				// zero bytes.
				if(nContent.Length < beforeContent.Length){
					for(int i=0; i < nContent.Length - 2; i++){
						beforeContent[i] = nContent[i];
					}
					for(int i=nContent.Length - 2; i < beforeContent.Length; i++){
						beforeContent[i] = 0;
					}
					sWriter.BaseStream.Write(beforeContent, 0, beforeContent.Length);
				}else{
					// Otherwise the bytes from the next line on are saved, the new line plus CRLF
					// is written at the line start, the saved rest follows, and the file is cut to
					// the new end.
					this.GotoLine(iLineIndex + 2, sWriter.BaseStream);
					byte[] afterContent = new byte[sWriter.BaseStream.Length - sWriter.BaseStream.Position];
					sWriter.BaseStream.Read(afterContent, 0, afterContent.Length);
					sWriter.BaseStream.Position =0;
					this.GotoLine(iLineIndex + 1, sWriter.BaseStream);
					sWriter.BaseStream.Write(nContent, 0, nContent.Length);
					sWriter.BaseStream.Write(afterContent, 0, afterContent.Length);
					sWriter.BaseStream.SetLength(sWriter.BaseStream.Position);
				}
			}catch{
				return false;
			}
			return true;
		}
		public bool OverWriteLine(int iLineIndex, string strContent){
			// Uses the writer field directly without SwitchStream, so it returns false unless a
			// writer is already open, for example through Writter.
			return OverWriteLine(iLineIndex, strContent, this.m_streamWritter);
		}

		public bool GotoLine(int iLineIndex, Stream sm){
			if(sm == null || iLineIndex < 0) return false;
			try{
				int size = 1;
				int num =0;
				bool beegin = false;
				bool isMached = false;
				byte[] bt = new byte[size];
				// Rescans from byte 0 and stops just after the LF that completes the iLineIndex-th
				// CRLF. With fewer line ends, or with index 0, the position ends at the end of the
				// stream.
				sm.Position = 0;
				int userd = sm.Read(bt, 0, size);
				while(userd != -1 && sm.Position != sm.Length){
					if(bt[0] == 13)
						beegin = true;
					else if(bt[0] == 0x0a){
						if(beegin)
							isMached = true;
					}
					if(beegin){
						if(isMached){
							num ++;
							isMached = false;
							beegin = false;
							if(num == iLineIndex)
								break;
						}
					}
					userd = sm.Read(bt, 0, size);
				}

			}catch{
				return false;
			}
			return true;
		}
		public bool GotoLine(int iLineIndex){
			return GotoLine(iLineIndex, m_stream);
		}
		public void GoToStart(){
			if(this.m_stream != null){
				m_stream.Position = 0;
				m_stream.Seek(0, SeekOrigin.Begin);
			}
		}
		public void GotoEnd(){
			if(this.m_stream != null){
				m_stream.Position=m_stream.Length;
				m_stream.Seek(0, SeekOrigin.End);
			}
		}
		public long Size(){
			// Opening a reader here closes any open writer.
			if(this.m_streamReader == null) SwitchStream(false);
			return this.m_streamReader.BaseStream.Length;
		}
		public string SizeString(){
			if(this.m_streamReader == null) SwitchStream(false);
			double i = m_streamReader.BaseStream.Length;
			// 1536 bytes give "1.5KB", and 2,621,440 bytes give "2.5M".
			if(i >= 1024 * 1024)
				return System.Math.Round(i / (1024 * 1024), 2) + "M";
			if(i >= 1024)
				return System.Math.Round(i / 1024, 2) + "KB";
			return i.ToString() + "Bytes";
		}
		public static string SizeString(double size){
			if(size >= 1024 * 1024)
				return System.Math.Round(size / (1024 * 1024), 2) + "M";
			if(size >= 1024)
				return System.Math.Round(size / 1024, 2) + "KB";
			return size.ToString() + "Bytes";
		}
		public static void WriteFile(string fileName, string[] lines)
		{
			DevFile f = null;
			try
			{
				f = new DevFile(fileName);
				// Truncate mode discards the old content on the first write, which is why the
				// backup is taken before writing.
				f.IsTruncate = true;
				f.Bak(true);
				for(int i=0; i < lines.Length; i++)
				{
					// false is a write error (a full disk): the catch restores the backup.
					if(!f.WriteLine(lines[i]))
						throw new IOException("写入文件");
				}
				f.Close();
			}
			catch
			{
				//写入失败后恢复备份文件
				if(f != null)
				{
					// Closed before RollBack so the file is released before the backup is copied
					// over it. The rollback runs even when Close fails on its flush.
					try{
						f.Close();
					}finally{
						f.RollBack();
					}
				}
				throw;
			}
			finally
			{
				if(f != null)
				{
					f.Close();
					// Runs after both success and rollback, deleting the backup once the file is
					// final.
					f.Bak(false);//删备份文件
					f = null;
				}
			}
		}
	}
}
