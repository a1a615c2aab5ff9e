/*
 * Wraps one file path in lazily opened text streams so callers can read characters, lines, bytes
 * or the whole text, write strings, overwrite a single line in place, and back the file up and
 * restore it. Every read or write goes through SwitchStream, which closes whichever of the reader
 * or writer is open and has Init reopen the file in the mode needed, so each change between
 * reading and writing starts again at the file's beginning. The byte-level line methods and
 * GotoLine work on the raw base stream and treat CRLF as the line end, while ReadLine and
 * IndexLineOf go through the StreamReader. All methods share the instance fields without locking,
 * and Close or one of the CloseAfter methods must run to flush and release the file. The static
 * WriteFile combines these steps: it backs the file up, truncates and rewrites it, and restores
 * the backup if a line fails.
 */
using System;
using System.IO;
using System.Text;

namespace EVDEFEN.IO
{
	/// <summary>
	/// 文件IO友元实现类(not thread-safe)。
	/// </summary>
	public class DevFile
	{
		/// <summary>
		/// 文件路径。
		/// </summary> 
		private string m_fileName;
		/// <summary>
		/// 文件尾标记。
		/// </summary>
		private bool m_eof = false;
		/// <summary>
		/// Base stream of whichever reader or writer is open, or null when nothing is open, which
		/// is what Close, GoToStart and the byte readers test. SwitchStream clears all three before
		/// Init opens one, so at most one of the reader and writer is open at a time.
		/// </summary>
		private Stream m_stream = null;
		private StreamReader m_streamReader = null;
		private StreamWriter m_streamWritter = null;
		/// <summary>
		/// Created on the first Init and kept afterwards, so the existence check and the Create
		/// call for a missing file run only on that first open.
		/// </summary>
		private System.IO.FileInfo m_file = null;

		/// <summary>
		/// Write opens combine OpenOrCreate with this value by bitwise OR; OpenOrCreate is 4 and
		/// Truncate is 5, so 4 | 4 stays OpenOrCreate and 4 | 5 gives Truncate.
		/// </summary>
		private System.IO.FileMode m_writeMode = System.IO.FileMode.OpenOrCreate;

		/// <summary>
		/// Hiding the parameterless constructor means every instance carries a path.
		/// </summary>
		private DevFile(){}

		/// <summary>
		/// Only stores the path; no file is touched until the first read or write call opens it.
		/// </summary>
		public DevFile(string strFilename) 
		{
			m_fileName = strFilename;
		}
		/// <summary>
		/// 文件路径。
		/// </summary> 
		public string FileName 
		{
			get 
			{
				return m_fileName;
			}
        }
		
		/// <summary>
		/// 设置流对象为空
		/// </summary>
		private void SetStreamNull() 
		{
            // The base stream is captured before the finally block clears the fields, so it can
            // still be closed there.
            Stream stream = m_stream;
            try
            {
                if(m_streamReader != null)
                {
                    m_streamReader.Close();
                }

                if(m_streamWritter != null)
                {
                    // Flush pushes buffered text to the file before the writer closes.
                    m_streamWritter.Flush();
                    m_streamWritter.Close();
                }
            }
            finally
            {
                // Clearing all three fields makes the next SwitchStream open the file again. The
                // base stream is closed even when the flush failed (a full disk), so the file is
                // released and WriteFile can roll it back.
                m_stream = null;
                m_streamReader = null;
                m_streamWritter = null;
                if (stream != null)
                {
                    stream.Close();
                }
            }
		}

		/// <summary>
		/// 流切换到写-true-,读-false-（写：可写可读,读：可读不可写）
		/// </summary>
		/// <param name="bWrite"></param>
		/// <returns></returns>
		protected bool SwitchStream(bool bWrite) 
		{
			bool bResult = true;
			// Switching direction closes the open stream first, so a reader opened after writing,
			// or a writer opened after reading, starts at offset 0 of a freshly opened file. A
			// call that finds the right stream already open keeps it and its current position.
			if (bWrite && m_streamWritter == null)
			{
				this.SetStreamNull();
				// With IsTruncate set this opens with Truncate, emptying an existing file;
				// otherwise existing bytes are overwritten from the start.
				bResult = this.Init(System.IO.FileMode.OpenOrCreate | m_writeMode);
			}
			else 
				if(!bWrite && m_streamReader == null)
			{
				this.SetStreamNull();
				bResult = this.Init(System.IO.FileMode.Open);
			}
			if(!bResult)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true or throws, because the catch rethrows, so an open failure reaches callers
		/// of SwitchStream as an exception rather than as false. Does nothing while a stream is
		/// already open.
		/// </summary>
		protected bool Init(System.IO.FileMode fileOpenType) 
		{
			//如果流没有打开,则打开它
			if(m_stream == null)
			{
				try
				{
                    System.IO.FileStream tmpfs = null;
					if(m_file == null)
					{
						m_file = new System.IO.FileInfo(m_fileName);
                        if (!m_file.Exists)
                        {
                            // A missing file is created here and the created stream is used as is,
                            // so even a read open of a missing file leaves an empty file on disk.
                            tmpfs = this.m_file.Create();
                        }
					}
					
                    if(tmpfs == null)
                    {
                        // Opened ReadWrite in both modes, which lets OverWriteLine and GotoLine
                        // read and write through the writer's base stream.
                        tmpfs = this.m_file.Open(fileOpenType, FileAccess.ReadWrite);
                    }
                    // Any mode other than Open, including OpenOrCreate and Truncate, gets a
                    // writer.
                    if (fileOpenType == System.IO.FileMode.Open)
                    {
                        m_streamReader = new StreamReader(tmpfs, System.Text.Encoding.Default);
                        m_stream = m_streamReader.BaseStream;
                    }
                    else
                    {
                        m_streamWritter = new StreamWriter(tmpfs, System.Text.Encoding.Default);
                        m_stream = m_streamWritter.BaseStream;
                    }
				}
				catch
				{
					throw;
				}
			}
			return true;
		}

		/// <summary>
		/// Setting false does nothing, so once set the flag stays set for the life of the object;
		/// it affects only later write opens.
		/// </summary>
		public bool IsTruncate 
		{
			get 
			{
				return m_writeMode == System.IO.FileMode.Truncate;
			}
			set 
			{
				if(value)
				{
					m_writeMode = System.IO.FileMode.Truncate;
				}
			}
		}

        public void Bak(bool isBak)
        {
            // The backup sits beside the file under its name plus a fixed suffix, the same path
            // RollBack looks for.
            string strMpBakPath = m_fileName + "_bak.bak";
            // True copies the current file over any older backup; false deletes the backup. With
            // true and no file yet, nothing is copied and a later RollBack has nothing to restore.
            if (isBak)
            {
                if (File.Exists(m_fileName))
                {
                    File.Copy(m_fileName, strMpBakPath, true);
                    return;
                }
            }
            else if (File.Exists(strMpBakPath))
            {
                File.Delete(strMpBakPath);
            }
        }

		/// <summary>
		/// Restores the backup over the file and deletes the backup; does nothing when no backup
		/// exists.
		/// </summary>
		public void RollBack()
		{
			string strMpBakPath = m_fileName + "_bak.bak";
			if(File.Exists(strMpBakPath))
			{
				File.Copy(strMpBakPath,m_fileName,true);
				File.Delete(strMpBakPath);
			}
		}

		public bool CanRead
		{
			// Reflects the end flag set by the ReadLine and ReadLineBytes overloads; Read,
			// ReadToEnd and opening a new stream leave it unchanged, and only
			// ReadLineBytes(Stream) and ReadLine(FileStream) can set it back to false.
			get{return !m_eof;}
		}

		/// <summary>
		/// Returns 0 when reading throws and -1 at the end of the file, as StreamReader.Read does.
		/// </summary>
		public int Read()
		{
			int iRet = 0;
			bool bRet = this.SwitchStream(false);
			if(!bRet)
			{
				return iRet;
			}
            try
            {
                iRet = m_streamReader.Read();
            }
            catch
            {
                return 0;
            }
			return iRet;
		}

		public string ReadLine()
		{
			string strRet = "";
			bool bRet = this.SwitchStream(false);
			if(!bRet)
			{
				m_eof = true;
				return "";
			}
			// A null from ReadLine marks the end: it becomes an empty string and sets the end
			// flag, so an empty line and the end differ only through CanRead.
			strRet = m_streamReader.ReadLine();
			if(strRet == null)
			{
				strRet = "";
				m_eof = true;
			}
			return strRet;
		}

		public string ReadToEnd()
		{
			string strRet = "";
			bool bRet = SwitchStream(false);
			if(!bRet)
			{
				return "";
			}
            try
            {
                strRet = m_streamReader.ReadToEnd();
            }
            catch
            {
                return "";
            }
			return strRet;
		}

		/// <summary>
		/// Goes through ReadLineBytes on the raw stream, so it rewinds to the start and uses that
		/// method's line numbering, not the StreamReader's.
		/// </summary>
		public string ReadLine(int iLineIndex)
		{
			byte[] bytes = this.ReadLineBytes(iLineIndex);
			if(bytes == null)
			{
				m_eof = true;
				return "";
			}
            string strRet = Encoding.Default.GetString(bytes);
			if(strRet == null)
			{
				strRet = "";
				m_eof = true;
			}
			return strRet;
		}

		/// <summary>
		/// Reads the given stream one byte at a time and ends the line at a CR; a bare LF stays in
		/// the returned text. Exceptions are wrapped with the original kept as the inner exception.
		/// </summary>
		public string ReadLine(System.IO.FileStream fs)
		{
			if(fs == null)
			{
				this.m_eof = true;
				return "";
			}
			string strRet = null;
			try
			{
				int len = 1;
				int count = 0;
				int baseLen = 500;
				byte[] bytes = new byte[1];
				byte[] outBytes = new byte[baseLen];
                int bytesRead = fs.Read(bytes, 0, len);
				while(bytesRead > 0)
				{
					// Reading stops at a CR, and an LF right after it is read with it, so the next
					// call starts at the next line.
					if (bytes[0] == 13)
					{
						// If the byte after the CR is not LF, Position steps back one so that byte
						// begins the next line; at end of stream (-1) there is nothing to step
						// back over.
						int next = fs.ReadByte();
						if (next != 10 && next != -1)
						{
							fs.Position--;
						}
						break;
					}
					count++;
					// The buffer starts at 500 bytes and grows by 500 when full: the 501st byte
					// triggers a copy into a 1000-byte array.
					if(count > outBytes.Length)
					{
						byte[] temBytes = outBytes;
						outBytes = new byte[temBytes.Length + baseLen];
						for(int i=0;i<temBytes.Length;i++)
						{
							outBytes[i] = temBytes[i];
						}
					}
					outBytes[count-1] = bytes[0];
					bytesRead = fs.Read(bytes, 0, len);
				}
				byte[] outBytes2 = null;
				// Trims to exactly count bytes; when count equals the buffer length the buffer is
				// returned without copying.
				if(count < outBytes.Length)
				{
					outBytes2 = new byte[count];
					for(int i=0;i<count;i++)
					{
						outBytes2[i] = outBytes[i];
					}
				}
				else
				{
					outBytes2 = outBytes;
				}
				// As in ReadLineBytes, running out of bytes marks the end of the file.
				this.m_eof = bytesRead <= 0;
                strRet = Encoding.Default.GetString(outBytes2);
			}
			catch(System.Exception ex)
			{
				throw new System.Exception("读取文件",ex);
			}
			if(strRet == null)
			{
				strRet = "";
				this.m_eof = true;
			}
			return strRet;
		}

        /// <summary>
        /// Unlike ReadLine(FileStream), a CR is dropped rather than ending the line; the line ends
        /// at the first LF seen after a CR. An LF with no CR before it is kept, so "a\nb\r\n"
        /// returns a, LF, b.
        /// </summary>
        public byte[] ReadLineBytes(System.IO.Stream fs)
        {
            if (fs == null)
            {
                m_eof = true;
                return null;
            }
            try
            {
                int bytesLen = 1;
                int outBytesCount = 0;
                // Set once a CR is seen and never cleared within the call, so after the first CR
                // any LF ends the line.
                bool isLF = false;
                int baseLen = 500;
                byte[] bytes = new byte[1];
                byte[] outBytes = new byte[baseLen];
                int bytesRead = fs.Read(bytes, 0, bytesLen);
                while (bytesRead > 0)
                {
                    if (bytes[0] == 13)//如果是\r
                    {
                        isLF = true;
                    }
                    else
                    {
                        if (bytes[0] == 10)//如果是\n
                        {
                            if (isLF)
                            {
                                break;
                            }
                        }
                        outBytesCount++;
                        if (outBytesCount > outBytes.Length)
                        {
                            byte[] temBytes = outBytes;
                            outBytes = new byte[temBytes.Length + baseLen];
                            for (int i = 0; i < temBytes.Length; i++)
                            {
                                outBytes[i] = temBytes[i];
                            }
                        }
                        outBytes[outBytesCount - 1] = bytes[0];
                    }

                    bytesRead = fs.Read(bytes, 0, bytesLen);
                }
                byte[] outBytes2 = null;
                if (outBytesCount < outBytes.Length)
                {
                    outBytes2 = new byte[outBytesCount];
                    for (int i = 0; i < outBytesCount; i++)
                    {
                        outBytes2[i] = outBytes[i];
                    }
                }
                else
                {
                    outBytes2 = outBytes;
                }
                // The end of the stream was reached when the loop ran out of bytes rather than
                // stopping at a CRLF.
                m_eof = bytesRead <= 0;
                return outBytes2;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("读取文件", ex);
            }
        }

		/// <summary>
		/// Works on the base stream of whichever reader or writer is open, directly rather than
		/// through the StreamReader, so after ReadLine calls the position can already be past text
		/// the reader has buffered. With nothing open it returns null and sets the end flag.
		/// </summary>
		public byte[] ReadLineBytes()
		{
			return this.ReadLineBytes(m_stream);
		}

        /// <summary>
        /// Rewinds and counts CRLF pairs, keeping bytes while the pairs passed number iLineIndex +
        /// 1: index 0 returns the text after the first CRLF, index 2 the text after the third, and
        /// -1 the text before the first. This matches where GotoLine(iLineIndex + 1) stops, which
        /// OverWriteLine relies on. CR bytes are dropped, an index past the last line gives an
        /// empty array, and only a null stream gives null.
        /// </summary>
        public byte[] ReadLineBytes(System.IO.Stream fs, int iLineIndex)
        {
            if (fs == null)
            {
                return null;
            }
            try
            {
                int bytesLen = 1;
                int outBytesCount = 0;
                int realLine = -1;
                // Once the first CR is seen this stays true, so every later LF counts as a line
                // end.
                bool isCR = false;
                int baseLen = 500;
                byte[] bytes = new byte[1];
                byte[] outBytes = new byte[baseLen];

                fs.Position = 0;
                for (int bytesRead = fs.Read(bytes, 0, bytesLen); bytesRead > 0; bytesRead = fs.Read(bytes, 0, bytesLen))
                {
                    if (bytes[0] == 13)//如果是\r
                    {
                        isCR = true;
                    }
                    else
                    {
                        if (bytes[0] == 10)//如果是\n
                        {
                            if (isCR)
                            {
                                realLine++;
                                if (realLine > iLineIndex)
                                {
                                    // The stream is left just past the CRLF that ends the selected
                                    // line.
                                    break;
                                }
                                continue;
                            }
                        }
                        if (iLineIndex == realLine)
                        {
                            outBytesCount++;
                            if (outBytesCount > outBytes.Length)
                            {
                                byte[] temBytes = outBytes;
                                outBytes = new byte[temBytes.Length + baseLen];
                                for (int i = 0; i < temBytes.Length; i++)
                                {
                                    outBytes[i] = temBytes[i];
                                }
                            }
                            outBytes[outBytesCount - 1] = bytes[0];
                        }
                    }
                }
                byte[] outBytes2 = null;
                if (outBytesCount < outBytes.Length)
                {
                    outBytes2 = new byte[outBytesCount];
                    for (int i = 0; i < outBytesCount; i++)
                    {
                        outBytes2[i] = outBytes[i];
                    }
                }
                else
                {
                    outBytes2 = outBytes;
                }
                return outBytes2;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("读取文件", ex);
            }
        }

		/// <summary>
		/// Uses whichever stream is open; returns null when none is.
		/// </summary>
		public byte[] ReadLineBytes(int iLineIndex)
		{
			return this.ReadLineBytes(m_stream,iLineIndex);
		}

		/// <summary>
		/// Each CloseAfter method runs one operation and then closes, so the next call reopens the
		/// file at its start.
		/// </summary>
		public int CloseAfterRead()
		{
			int iRet = this.Read();
			this.Close();
			return iRet;
		}

		public string CloseAfterReadLine()
		{
			string strRet = this.ReadLine();
			this.Close();
			return strRet;
		}

		public string CloseAfterReadAll()
		{
			string strRet = this.ReadToEnd();
			this.Close();
			return strRet;
		}

        /// <summary>
        /// 取指定字符在指定流中，如果找到将返回行号（从0开始计算行号）。
        /// </summary>
        /// <param name="stream">指定读取的流.</param>
        /// <param name="strMatch">匹配的字符串。</param>
        /// <param name="iLine">返回的匹配到的行码，如果没有找到，返回值为-1,从0开始计算行码。</param>
        /// <returns></returns>
        protected bool IndexLineOf(StreamReader stream, string strMatch, out int iLine)
        {
            // Counts lines from the reader's current position, not the file start, and returns
            // true whether or not a match was found; iLine stays -1 without one. Only a null
            // reader or a read exception gives false. An empty strMatch matches the first line
            // read, since IndexOf returns 0 for it.
            iLine = -1;

            if (stream == null)
            {
                return false;
            }
            try
            {
                int index = 0;
                string lineStr = "";
                while (!stream.EndOfStream)
                {
                    lineStr = stream.ReadLine();
                    if (lineStr.IndexOf(strMatch) != -1)
                    {
                        iLine = index;
                        break;
                    }
                    index++;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

		protected bool IndexLineOf(StreamReader stream,string strMatch, out int[] iLine)
		{
			try
			{
				iLine = null;
                int index = 0;
                StringBuilder indexStr = new StringBuilder();
                string lineStr = "";
                // GoToStart rewinds m_stream, not the stream argument; the public overload passes
                // the reader built on m_stream, so both refer to the same stream.
                // DiscardBufferedData then drops text read before the rewind, so ReadLine starts
                // at byte 0.
                GoToStart();
                stream.DiscardBufferedData();
                while (!stream.EndOfStream)
                {
                    lineStr = stream.ReadLine();
                    // Empty lines never match, even when strMatch is empty.
                    if (lineStr != null && lineStr != "" && lineStr.IndexOf(strMatch) != -1)
                    {
                        indexStr.Append(index.ToString()+",");
                    }
                    index++;
                }
                // Matches collect as "0,3,", so Split yields "0", "3" and a trailing empty entry,
                // which the length minus one leaves out. With no match the text is empty, Split
                // gives one empty entry, and the result is an empty array.
                lineStr = indexStr.ToString().Trim();
                string[] strs = lineStr.Split(',');
                if(strs != null)
                {
                    iLine = new int[strs.Length-1];
                    for (int i = 0; i < iLine.Length; i++)
                    {
                        iLine[i] = int.Parse(strs[i]);
                    }
                }
			}
			catch(Exception ex)
			{
				// The new message carries the full inner exception text.
				throw new Exception(ex.ToString(),ex);
			}
			return true;
		}

		/// <summary>
		/// Opens a reader if needed but keeps its position, so a second call continues below the
		/// previous match and numbers lines from there.
		/// </summary>
		public bool IndexLineOf(string strMatch,out int iLine)
		{
			iLine = -1;
			bool bRet = this.SwitchStream(false);
			if(!bRet)
			{
				return false;
			}
			bRet = this.IndexLineOf(this.m_streamReader,strMatch,out iLine);
			return bRet;
		}

		/// <summary>
		/// The array overload rewinds first, so its indexes count from the file start.
		/// </summary>
		public bool IndexLineOf(string strMatch,out int[] iLine)
		{
			iLine = null;
			bool bRet = this.SwitchStream(false);
			if(!bRet)
			{
				return bRet;
			}
			bRet = this.IndexLineOf(this.m_streamReader,strMatch,out iLine);
			return bRet;
		}

		/// <summary>
		/// Hands out the open writer; text written through it is only sure to reach the file when
		/// Close or a CloseAfter method runs, and any read call closes the writer first.
		/// </summary>
		public System.IO.StreamWriter Writter
		{
			get
			{
				bool bRet = this.SwitchStream(true);
				if(!bRet)
				{
					return null;
				}
				return m_streamWritter;
			}
		}

		/// <summary>
		/// Returns false when the write itself throws; errors opening the file still surface as
		/// exceptions from Init.
		/// </summary>
		public bool Write(string strContent)
		{
			bool bRet = this.SwitchStream(true);
			if(!bRet)
			{
				return bRet;
			}
            try
            {
                m_streamWritter.Write(strContent);
            }
            catch
            {
                return false;
            }
			return true;
		}

        /// <summary>
        /// 写入当前对象字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool Write(Object obj)
        {
            bool bRet = this.SwitchStream(true);
            if (!bRet)
            {
                return bRet;
            }
            try
            {
                m_streamWritter.Write(obj);
            }
            catch
            {
                return false;
            }
            return true;
        }

		public bool WriteLine(string strContent)
		{
			bool bRet = this.SwitchStream(true);
			if(!bRet)
			{
				return bRet;
			}
            try
            {
                m_streamWritter.WriteLine(strContent);
            }
            catch
            {
                return false;
            }
			return true;
		}

		public bool WriteLine(int iLine,string strContent)
		{
			bool bRet = this.SwitchStream(true);
			if(!bRet)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Appends the whole text of the other file at the writer's current position, followed by a
		/// line break.
		/// </summary>
		public bool WriteFromFile(string strFileName)
		{
			bool bRet = this.SwitchStream(true);
			if(!bRet)
			{
				return bRet;
			}
			try
			{
                using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                {
                    // The source file is decoded with Encoding.Default, the encoding it is written
                    // out with, unless a BOM names another.
                    using (StreamReader sr = new StreamReader(fs, Encoding.Default))
                    {
                        string strContent = sr.ReadToEnd();
                        m_streamWritter.WriteLine(strContent);
                    }
                }
			}
			catch(Exception ex)
			{
				throw new Exception(ex.ToString(),ex);
			}
            return true;
		}

		/// <summary>
		/// Returns false for any failure in WriteFromFile, including open errors, and closes the
		/// streams in every case.
		/// </summary>
		public bool CloseAfterWriteFromFile(string strFileName)
		{
			bool b = true;
			try 
			{
				this.WriteFromFile(strFileName);
			}
			catch
			{
				b = false;
			}
			finally
			{
				this.SetStreamNull();
			}
			return b;
		}

		/// <summary>
		/// Closes only when something is open; the write result is returned either way.
		/// </summary>
		public bool CloseAfterWrite(string strContent)
		{
			bool bRet = this.Write(strContent);
			if(m_stream != null)
			{
				this.SetStreamNull();
			}
			return bRet;
		}

        /// <summary>
        /// 写完当前对象字符串后关闭流
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool CloseAfterWrite(Object obj)
        {
            bool bRet = this.Write(obj);
            if (m_stream != null)
            {
                this.SetStreamNull();
            }
            return bRet;
        }

		public bool CloseAfterWriteLine(string strContent)
		{
			bool bRet = this.WriteLine(strContent);
			if(m_stream != null)
			{
				this.SetStreamNull();
			}
			return bRet;
		}

		/// <summary>
		/// A second call does nothing, since the fields are already null.
		/// </summary>
		public void Close()
		{
			if(m_stream != null)
			{
				this.SetStreamNull();
			}			
		}

		/// <summary>
		/// Closes the file if the object is dropped while still open, and ignores exceptions, since
		/// one escaping a finalizer would end the process.
		/// </summary>
		~DevFile()
		{
            try
            {
                Close();
            }
            catch
            {
            }
		}

        /// <summary>
        /// Filled by ReadAllLines; null until it has run.
        /// </summary>
        private string[] m_strLines = null;
        /// <summary>
        /// 所有文本行数据
        /// </summary>
        public string[] Lines
		{
            get { return m_strLines; }
		}
        /// <summary>
        /// 获取所有文本行;
        /// </summary>
        /// <returns></returns>
        public bool ReadAllLines()
        {
            // Closing first makes ReadToEnd open the file again at its start.
            this.Close();
            string text = ReadToEnd();
            // "a\r\nb\r\n" becomes "a", "b" and a trailing empty string; a lone CR stays inside
            // its line.
            m_strLines = text.Replace("\r\n", "\n").Split('\n');
            return true;
        }

        /// <summary>
        /// 指定行用新行内容覆盖。
        /// </summary>
        /// <param name="iLineIndex"></param>
        /// <param name="strContent"></param>
        /// <param name="sWriter"></param>
        /// <returns></returns>
        public bool OverWriteLine(int iLineIndex, string strContent, StreamWriter sWriter)
        {
            // Works on the writer's base stream using the line numbering of ReadLineBytes(Stream,
            // int). A shorter replacement is written in place over the old bytes; a longer or
            // equal one rewrites the rest of the file. Returns false for an empty string, a null
            // writer or any exception.
            try
            {
                if (strContent == "" || sWriter == null)
                {
                    return false;
                }
                byte[] oldbuff = this.ReadLineBytes(sWriter.BaseStream, iLineIndex);
                // The CRLF gives the rewrite path a complete line; the in-place path drops these
                // two bytes again.
                byte[] newbuff = Encoding.Default.GetBytes(strContent + "\r\n");

                // Moves back to the start of the target line, since ReadLineBytes left the stream
                // past it.
                this.GotoLine(iLineIndex + 1, sWriter.BaseStream);

                if (oldbuff == null)
                {
                    return false;
                }
                else
                {
                    // oldbuff holds the line without its CRLF. When the new text plus CRLF is
                    // shorter, the byte count is kept by padding with zeros: old "abcdef" (6
                    // bytes) and new "ab" give a 4-byte newbuff, and oldbuff becomes a, b and four
                    // zero bytes, written over the same 6 positions so later lines do not move.
                    if (newbuff.Length < oldbuff.Length)
                    {
                        for (int i = 0; i < newbuff.Length - 2; i++)
                        {
                            oldbuff[i] = newbuff[i];
                        }
                        for (int i = newbuff.Length - 2; i < oldbuff.Length; i++)
                        {
                            oldbuff[i] = 0;
                        }
                        sWriter.BaseStream.Write(oldbuff, 0, oldbuff.Length);
                    }
                    else
                    {
                        // This branch buffers everything after the target line to the end of the
                        // file in memory before rewriting.
                        this.GotoLine(iLineIndex + 2, sWriter.BaseStream);
                        // GotoLine(iLineIndex + 2) left the position just past the target line's
                        // CRLF, so this buffer receives the rest of the file.
                        byte[] filebuff = new byte[sWriter.BaseStream.Length - sWriter.BaseStream.Position];
                        sWriter.BaseStream.Read(filebuff, 0, filebuff.Length);
                        sWriter.BaseStream.Position = 0;
                        this.GotoLine(iLineIndex + 1, sWriter.BaseStream);
                        sWriter.BaseStream.Write(newbuff, 0, newbuff.Length);
                        sWriter.BaseStream.Write(filebuff, 0, filebuff.Length);
                        // Cuts off leftover old bytes when the result is shorter, which happens
                        // when newbuff is at most one byte longer than oldbuff, since oldbuff
                        // lacks the old CRLF.
                        sWriter.BaseStream.SetLength(sWriter.BaseStream.Position);
                    }

                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定行用新行内容覆盖。
        /// </summary>
        /// <param name="iLineIndex"></param>
        /// <param name="strContent"></param>
        /// <returns></returns>
        public bool OverWriteLine(int iLineIndex, string strContent)
        {
            // Uses the writer field without opening it, so it returns false unless a write call
            // has already opened the writer.
            return this.OverWriteLine(iLineIndex, strContent, this.m_streamWritter);
        }

		/// <summary>
		/// Rewinds and reads byte by byte, counting CRLF pairs, and stops just past the pair
		/// numbered iLineIndex, the start of the next line. The loop also stops once the last byte
		/// is read, so with fewer pairs the stream is left at the end and true is still returned.
		/// Only a null stream, a negative index or an exception gives false.
		/// </summary>
		public bool GotoLine(int iLineIndex,System.IO.Stream sm)
		{
			if(sm == null || iLineIndex < 0)
			{
				return false;
			}
			try
			{
				int bytesLen = 1;
				int lineCount = 0;
				bool isCR = false;
                bool isLF = false;
				byte[] bytes = new byte[1];
				sm.Position = 0;
				int bytesRead = sm.Read(bytes, 0, bytesLen);
				while(bytesRead != -1 && sm.Position != sm.Length)
				{
					if (bytes[0] == 13)//如果是\r
					{
						isCR = true;
					}
					else if (bytes[0] == 10)//如果是\n
					{
                        if (isCR)
						{
                            isLF = true;
						}
					}
                    if(isCR)
                    {
                        if (isLF)
                        {
                            lineCount++;
                            isLF = false;
                            isCR = false;
                            if (lineCount == iLineIndex)
                            {
                                break;
                            }
                        }
                    }
					bytesRead = sm.Read(bytes, 0, bytesLen);
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Uses whichever stream is open; false when none is.
		/// </summary>
		public bool GotoLine(int iLineIndex)
		{
			return this.GotoLine(iLineIndex, m_stream);
		}

		/// <summary>
		/// A StreamReader on this stream keeps its buffered text, so reader callers must also call
		/// DiscardBufferedData after this, as the array IndexLineOf does.
		/// </summary>
		public void GoToStart()
		{
			if(m_stream != null)
			{
				this.m_stream.Position = 0;
                this.m_stream.Seek(0, SeekOrigin.Begin);
			}
		}

        public void GotoEnd()
        {
            if (m_stream != null)
            {
                this.m_stream.Position = this.m_stream.Length;
                this.m_stream.Seek(0, SeekOrigin.End);
            }
        }

        /// <summary>
        /// When no reader is open this switches to reading, which closes and flushes an open
        /// writer, so the length includes the text written so far.
        /// </summary>
        public long Size()
        {
            if (m_streamReader == null)
            {
                this.SwitchStream(false);
            }
            return m_streamReader.BaseStream.Length;
        }

        /// <summary>
        /// Same formatting as the static SizeString, applied to the file length after the reader
        /// switch that Size also makes.
        /// </summary>
        public string SizeString()
        {
            if (m_streamReader == null)
            {
                this.SwitchStream(false);
            }
            double size = m_streamReader.BaseStream.Length;
			if (size >= 1024 * 1024)
			{
				return (System.Math.Round(size/(1024 * 1024),2)).ToString() + "M";
			}
			if (size >= 1024)
			{
				return (System.Math.Round(size/(1024) , 2)).ToString() + "KB";
			}
			return  size.ToString() + "Bytes";
        }

		/// <summary>
		/// Thresholds use 1024-based units: 1536 gives 1.5KB and 2,097,152 gives 2M, and below 1024
		/// the raw count is printed with Bytes. Rounding keeps two decimals, and ToString uses the
		/// current culture's decimal separator.
		/// </summary>
		public static string SizeString(double size)
		{
			if (size >= 1024 * 1024)
			{
				return (System.Math.Round(size/(1024 * 1024),2)).ToString() + "M";
			}
			if (size >= 1024)
			{
				return (System.Math.Round(size/(1024) , 2)).ToString() + "KB";
			}
			return  size.ToString() + "Bytes";
		}
        /// <summary>
        /// 将行写入指定文件中,原文件自动备份
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="lines"></param>
        public static void WriteFile(string fileName, string[] lines)
        {
            DevFile file = null;
            try
            {
                file = new DevFile(fileName);
                // Set before the first WriteLine, whose open then uses Truncate and empties the
                // file; the backup is taken before that open, while the old content is still
                // intact.
                file.IsTruncate = true;
                file.Bak(true);
                // A null array throws here before anything is opened; the catch then restores the
                // untouched backup and rethrows.
                for (int i = 0; i < lines.Length; i++)
                {
                    // WriteLine returns false on a write error (a full disk); the catch restores
                    // the backup.
                    if (!file.WriteLine(lines[i]))
                    {
                        throw new IOException("写入文件");
                    }
                }
                file.Close();
            }
            catch
            {
                // The file is closed before RollBack, because the open handle shares nothing and
                // the copy back onto it would fail. Close releases the file even when its flush
                // fails, and the rollback runs then too.
                if (file != null)
                {
                    try
                    {
                        file.Close();
                    }
                    finally
                    {
                        file.RollBack();
                    }
                }
                throw;
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                    // Runs after success and after a rollback alike; RollBack has already deleted
                    // the backup, so this removes it only after a successful write.
                    file.Bak(false);
                    file = null;
                }
            }
        }

	}
}
