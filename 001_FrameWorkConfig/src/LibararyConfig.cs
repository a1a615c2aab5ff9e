/*
 * Points the code-generation templates at the folders chosen for the TG .NET assemblies and the
 * COM libraries, and reports progress through a step event. ConfigComLibarary and
 * ConfigNetLibarary each store a folder in the registry and then rewrite a template: either the VB
 * reference list or the .NET project reference XML. The type-library GUID, version and LCID
 * written into both templates come from a depth-first search of HKEY_CLASSES_ROOT\TypeLib for the
 * win32 key whose default value is the DLL's path. CreateNetLibarary copies four assemblies out of
 * the application folder, and MaxStep sums the step events all of these raise.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Xml;

namespace FrameWorkConfig
{
    /// <summary>
    /// 引用库操作
    /// </summary>
    public class LibararyConfig : BaseConfig
    {
        /// <summary>
        /// .Net 库位置
        /// </summary>
        public const string TG_LIB_PATH = "TGLibPath";
        /// <summary>
        /// 引用dll的Com文件位置
        /// </summary>
        public const string APP_COM_REF_LIB_PATH = "ComLibPath";

        /// <summary>
        /// 项目模板修改文件描述
        /// </summary>
        public const string PROJECT_REFERENCE_MODEL_VB = "vbProjectReference.list";

        /// <summary>
        /// 步骤改变
        /// </summary>
        private event EventHandler StepChange;

        /// <summary>
        /// 总步骤
        /// </summary>
        public int MaxStep
        {
            // Equals the number of StepChange events a full run raises when both folders are
            // non-empty: one per counted VB reference line, four from the .NET template's COM
            // lookups and four from CreateNetLibarary's copies. For example, 5 VB references give
            // 5 + 4 + 4 = 13.
            get { return this.Step_vb + this.Step_csharp; }
        }
        /// <summary>
        /// VB 步骤
        /// </summary>
        public int Step_vb
        {
            get { return this.ReferenceStep_vb; }
        }

        /// <summary>
        /// Net 项目步骤
        /// </summary>
        public int Step_csharp
        {
            // The added four are the four File.Copy steps in CreateNetLibarary;
            // ReferenceStep_csharp covers the four COM lookups.
            get { return this.ReferenceStep_csharp + 4; }
        }

        /// <summary>
        /// VB.Net 引用步骤
        /// </summary>
        public int ReferenceStep_vb
        {
            get
            {
                // iCount counts the reference lines found; iModel is 0 inside the [ole] part and 1
                // inside any other bracketed section.
                int iCount = 0;
                int iModel = 0;

                string strfile = this.ComLibararyReference;

                DevFile txtFile = null;

                try
                {
                    txtFile = new DevFile(strfile);
                    txtFile.ReadAllLines();

                    // Counts exactly the lines for which ModifyTemplateLibararyReference_vb raises
                    // a step, so both loops must keep the same section rules.
                    for (int i = 0; i < txtFile.Lines.Length; i++)
                    {
                        string strLine = txtFile.Lines[i].Trim();
                        if (strLine.StartsWith("[ole]"))
                        {
                            // Lines before the first header also fall under mode 0, because iModel
                            // starts at 0, and are never counted.
                            iModel = 0;
                        }
                        else if (strLine.StartsWith("["))
                        {
                            iModel = 1;
                        }

                        if (iModel == 0)
                            continue;

                        // Header lines never start with Reference=*, so only entries inside
                        // non-[ole] sections add to the count.
                        if (strLine.StartsWith("Reference=*"))
                        {
                            iCount++;
                        }
                    }

                    return iCount;
                }
                finally
                {
                    // The file is closed whether reading succeeded or threw.
                    if (txtFile != null)
                    {
                        txtFile.Close();
                        txtFile = null;
                    }
                }
            }
        }
        /// <summary>
        /// .Net 引用步骤
        /// </summary>
        public int ReferenceStep_csharp
        {
            get
            {
                // Matches the four fixed COM DLLs looked up in
                // ModifyTemplateLibararyReference_csharp.
                return 4;
            }
        }
        /// <summary>
        /// 其他Com 组件位置
        /// </summary>
        public string ComLibararyReference
        {
            get
            {
                return BaseConfig.AppPath + "\\CreateModel\\" + PROJECT_REFERENCE_MODEL_VB;
            }
        }
        /// <summary>
        /// .Net 项目模板位置
        /// </summary>
        public string TemplateProjectReference
        {
            get
            {
                return BaseConfig.AppPath + "\\NetProjectModel\\ProjectReference.xml";
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public LibararyConfig(EventHandler stepChange)
        {
            // The event is private and nothing else in the class subscribes to it, so the handler
            // given here is the only receiver of progress steps.
            this.StepChange += new EventHandler(stepChange);
        }
        #region 方法


        /// <summary>
        /// 保存到注册表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SaveRegistry(string key, string value)
        {
            RegistryKey reKey = null;
            try
            {
                // CreateSubKey opens the key if it exists or creates it. Writing under
                // HKEY_LOCAL_MACHINE normally needs administrative rights, and any failure is
                // rethrown wrapped, with the original as InnerException.
                reKey = Registry.LocalMachine.CreateSubKey(GARMENIX_REG_KEY);
                reKey.SetValue(key, value);
            }
            catch (Exception ex)
            {
                throw new Exception("注册信息", ex);
            }
            finally
            {
                if (reKey != null)
                {
                    reKey.Close();
                    reKey = null;
                }
            }
        }

        /// <summary>
        /// 配置缺省的序列化属性包
        /// </summary>
        public void ConfigDefaultPackage(string strNetPath)
        {
        }
        /// <summary>
        /// 生成.Net 程序集
        /// </summary>
        /// <param name="strNetPath"></param>
        public void CreateNetLibarary(string strNetPath)
        {
            // Only an exactly empty string is rejected here.
            if (strNetPath == "")
            {
                throw new Exception(".Net组件路径为空");
            }

            // The directory is created from the path as given, before the trailing separator is
            // trimmed.
            if (!Directory.Exists(strNetPath))
            {
                Directory.CreateDirectory(strNetPath);
            }
            if (strNetPath.Trim().EndsWith("\\"))
            {
                // Example: "D:\Lib\ " becomes "D:\Lib", so the copies below get a single
                // separator; leading spaces are kept.
                strNetPath = strNetPath.TrimEnd(new char[] { '\\', ' ' });
            }


            // Each copy overwrites an existing file and is followed by one step event, four in
            // all.
            File.Copy(AppPath + "\\TG.Base.dll", strNetPath + "\\TG.Base.dll", true);
            this.OnStepChanged();
            File.Copy(AppPath + "\\TG.BaseControl.dll", strNetPath + "\\TG.BaseControl.dll", true);
            this.OnStepChanged();

            File.Copy(AppPath + "\\TG.Project.dll", strNetPath + "\\TG.Project.dll", true);
            this.OnStepChanged();
            File.Copy(AppPath + "\\TG.Project.BaseControl.dll", strNetPath + "\\TG.Project.BaseControl.dll", true);
            this.OnStepChanged();

        }
        /// <summary>
        /// 配置Com 组件位置
        /// </summary>
        /// <param name="strComPath"></param>
        public void ConfigComLibarary(string strComPath)
        {
            // The registry value is written first, so if that throws, the template is not touched.
            SaveRegistry(APP_COM_REF_LIB_PATH, strComPath);

            this.ModifyTemplateLibararyReference_vb(strComPath);
        }

        /// <summary>
        /// 配置 .Net 组件位置
        /// </summary>
        public void ConfigNetLibarary(string strComPath, string strNetPath)
        {
            // Only the .NET folder is stored in the registry; the COM folder is used just for the
            // type-library lookups in the template.
            SaveRegistry(TG_LIB_PATH, strNetPath);

            this.ModifyTemplateLibararyReference_csharp(strComPath, strNetPath);
        }

        /// <summary>
        /// 更新 vb.net com 引用 
        /// </summary>
        private void ModifyTemplateLibararyReference_vb(string strComPath)
        {
            // Trimming spaces and backslashes at both ends lets the folder be joined with one
            // separator below. An empty or null folder leaves the file alone and raises no steps,
            // so progress sized by MaxStep stops short.
            strComPath = strComPath == null ? "" : strComPath.Trim(new char[] { ' ', '\\' });
            if (strComPath == "")
            {
                return;
            }

            // Uses the same section rules as ReferenceStep_vb: 0 is the [ole] part or anything
            // before the first header, 1 is any other section.
            int iModel = 0;

            string strfile = this.ComLibararyReference;

            DevFile txtFile = null;

            try
            {
                txtFile = new DevFile(strfile);

                txtFile.Bak(true);
                txtFile.IsTruncate = true;
                
                // All lines are read into Lines before writing starts, so the loop can change
                // Lines[i] in memory before writing it out in order.
                txtFile.ReadAllLines();

                for (int i = 0; i < txtFile.Lines.Length; i++)
                {
                    string strLine = txtFile.Lines[i].Trim();
                    if (strLine.StartsWith("[ole]"))
                    {
                        iModel = 0;
                    }
                    else if (strLine.StartsWith("["))
                    {
                        iModel = 1;
                    }

                    if (iModel == 0)
                    {
                        // Lines in the [ole] part are copied unchanged; every line is written back
                        // so the file keeps its full content. A write error (a full disk) goes to
                        // the catch, which restores the backup.
                        if (!txtFile.WriteLine(txtFile.Lines[i]))
                        {
                            throw new IOException("写入文件");
                        }
                        continue;
                    }

                    if (strLine.StartsWith("Reference=*"))
                    {
                        // For "Reference=*\G{...}#2.0#0#C:\Old\TSQL.dll#TSQL", iLastIndex is the
                        // last '#' and istartFile is the last backslash before it, so strFileName
                        // becomes "TSQL.dll". The old folder is dropped and only the file name is
                        // kept.
                        int iLastIndex = strLine.LastIndexOf("#");
                        int istartFile = strLine.LastIndexOf(@"\", iLastIndex);

                        string strFileName = strLine.Substring(istartFile + 1, (iLastIndex - istartFile - 1));
                        // The line is rewritten only when the file exists in the new folder and a
                        // type library is registered at exactly that path; otherwise it is written
                        // back unchanged.
                        if (File.Exists(strComPath + "\\" + strFileName))
                        {

                            LibInfo infoLib = this.GetGuidFromComFile(strComPath + "\\" + strFileName);
                            if (infoLib.GUID.Trim() != "")
                            {
                                // Rebuilds the line in the same GUID#major.minor#lcid#path#name
                                // layout the parser above reads, using the file name without
                                // extension as the name.
                                txtFile.Lines[i] = "Reference=*\\G{" + infoLib.GUID + "}#" + infoLib.Major + "." + infoLib.Minor + "#" + infoLib.LCID + "#" + strComPath + "\\" + strFileName + "#" + Path.GetFileNameWithoutExtension(strFileName);
                            }
                        }

                        // One step is raised per Reference=* line whether or not it was rewritten,
                        // matching the count from ReferenceStep_vb.
                        this.OnStepChanged();
                    }

                    if (!txtFile.WriteLine(txtFile.Lines[i]))
                    {
                        throw new IOException("写入文件");
                    }
                }
                // Closed here so that a failed flush also reaches the catch.
                txtFile.Close();
            }
            catch
            {
                if (txtFile != null)
                {
                    // The file is closed before rollback, and the rollback runs even when Close
                    // fails on its flush; the finally block then runs Close and Bak(false) again
                    // on the same object.
                    try
                    {
                        txtFile.Close();
                    }
                    finally
                    {
                        txtFile.RollBack();
                    }
                }

                // After rollback, the original exception is rethrown unchanged.
                throw;
            }
            finally
            {
                if (txtFile != null)
                {
                    txtFile.Close();
                    txtFile.Bak(false);
                    txtFile = null;
                }
            }
        }

        /// <summary>
        /// 更新 .Net 程序集所在路径 和 com Guid 信息
        /// </summary>
        private void ModifyTemplateLibararyReference_csharp(string strComPath, string strNetPath)
        {
            // Both folders are trimmed of spaces and backslashes. An empty one skips only its own
            // part of the update; the template is left unread only when both are empty.
            strNetPath = strNetPath == null ? "" : strNetPath.Trim(new char[] { ' ', '\\' });
            strComPath = strComPath == null ? "" : strComPath.Trim(new char[] { ' ', '\\' });
            if (strNetPath == "" && strComPath == "")
            {
                return;
            }

            // The order of these names matches each value array built below: braced GUID, major,
            // minor, LCID.
            string[] arrAtt = new string[] { "Guid", "VersionMajor", "VersionMinor", "Lcid" };
            // Slots 0 to 3 line up with the TG.Base, TG.BaseControl, TG.Project and
            // TG.Project.BaseControl cases in the loop.
            string[] arrNetPath = new string[4];

            if (strNetPath != "")
            {
                arrNetPath[0] = strNetPath + "\\TG.Base.dll";
                arrNetPath[1] = strNetPath + "\\TG.BaseControl.dll";
                arrNetPath[2] = strNetPath + "\\TG.Project.dll";
                arrNetPath[3] = strNetPath + "\\TG.Project.BaseControl.dll";
            }

            // Slots 0 to 3 hold TSQL, TBASE, TSchema and TComponentBase. They stay default, with a
            // null GUID, when no COM folder is given, which is why every read of them below is
            // guarded by strComPath.
            LibInfo[] arrLibInfo = new LibInfo[4];

            if (strComPath != "")
            {
                // The DLLs need not exist on disk, because only the registry is searched for their
                // paths. Each lookup raises one step, four in all.
                arrLibInfo[0] = this.GetGuidFromComFile(strComPath + "\\TSQL.dll"); this.OnStepChanged();
                arrLibInfo[1] = this.GetGuidFromComFile(strComPath + "\\TBASE.dll"); this.OnStepChanged();
                arrLibInfo[2] = this.GetGuidFromComFile(strComPath + "\\TSchema.dll"); this.OnStepChanged();
                arrLibInfo[3] = this.GetGuidFromComFile(strComPath + "\\TComponentBase.dll"); this.OnStepChanged();
            }

            string strfile = this.TemplateProjectReference;
            TextXmlDocument xmlDoc = new TextXmlDocument(strfile);

            // Selects the Reference elements directly under a root element named References.
            XmlNodeList xlList = xmlDoc.SelectNodes("References/Reference");

            #region More
            for (int i = 0; i < xlList.Count; i++)
            {
                XmlNode xn = xlList[i];
                // Names are matched exactly after trimming, letter case included; a Reference with
                // any other name is left as it is.
                string strName = XmlGet.GetAttributeValue(xn, "Name").Trim();
                switch (strName)
                {
                    case "TG.Base":
                        if (strNetPath != "")
                            XmlGet.SetAttributeValue(xn, "HintPath", arrNetPath[0]);
                        break;
                    case "TG.BaseControl":
                        if (strNetPath != "")
                            XmlGet.SetAttributeValue(xn, "HintPath", arrNetPath[1]);
                        break;
                    case "TG.Project":
                        if (strNetPath != "")
                            XmlGet.SetAttributeValue(xn, "HintPath", arrNetPath[2]);
                        break;
                    case "TG.Project.BaseControl":
                        if (strNetPath != "")
                            XmlGet.SetAttributeValue(xn, "HintPath", arrNetPath[3]);
                        break;
                }

                if (strComPath != "")
                {
                    switch (strName)
                    {
                        case "TSQL":
                            // An empty GUID means no registered type library matched the path, so
                            // the node keeps its old values.
                            if (arrLibInfo[0].GUID != "")
                                XmlGet.Update(xn, arrAtt, new string[] { "{" + arrLibInfo[0].GUID + "}", arrLibInfo[0].Major, arrLibInfo[0].Minor, arrLibInfo[0].LCID });
                            break;
                        case "TBASE":
                            if (arrLibInfo[1].GUID != "")
                                XmlGet.Update(xn, arrAtt, new string[] { "{" + arrLibInfo[1].GUID + "}", arrLibInfo[1].Major, arrLibInfo[1].Minor, arrLibInfo[1].LCID });
                            break;
                        case "TSchema":
                            if (arrLibInfo[2].GUID != "")
                                XmlGet.Update(xn, arrAtt, new string[] { "{" + arrLibInfo[2].GUID + "}", arrLibInfo[2].Major, arrLibInfo[2].Minor, arrLibInfo[2].LCID });
                            break;
                        case "TComponentBase":
                            if (arrLibInfo[3].GUID != "")
                                XmlGet.Update(xn, arrAtt, new string[] { "{" + arrLibInfo[3].GUID + "}", arrLibInfo[3].Major, arrLibInfo[3].Minor, arrLibInfo[3].LCID });
                            break;
                    }
                }
            }
            #endregion
            // The parameterless Save writes back to the loaded file as indented UTF-8, with one
            // attribute per line.
            xmlDoc.Save();
        }

        /// <summary>
        /// 读取注册表获取Guid等头文件
        /// </summary>
        /// <param name="strFile"></param>
        /// <returns></returns>
        public LibInfo GetGuidFromComFile(string strFile)
        {
            RegistryKey rkey = null;
            try
            {
                // Starting from Empty means an unregistered path yields empty strings rather than
                // nulls; callers test GUID against "".
                LibInfo infoLib = LibInfo.Empty;

                rkey = Registry.ClassesRoot.OpenSubKey("TypeLib");
                // The path is lowercased and trimmed, and the search lowercases each registered
                // path too, so only letter case and outer spaces may differ.
                string strKey = this.GetGuidFromComFile(rkey, strFile.ToLower().Trim());
                if (strKey != "")
                {
                    // HKEY_CLASSES_ROOT\\TypeLib\\{GUID}\\1.0\\0\\win32
                    string[] str = strKey.Split('\\');
                    // With a key name shaped like the one above, index 2 is the braced GUID
                    // (braces removed). Index 3 is the version, split at '.' into Major "1" and
                    // Minor "0", and index 4 is the LCID "0".
                    infoLib.GUID = str[2].Trim(new char[] { ' ', '{', '}' });
                    infoLib.Major = str[3].Split('.')[0];
                    infoLib.Minor = str[3].Split('.')[1];
                    infoLib.LCID = str[4];
                }
                rkey.Close();
                rkey = null;

                return infoLib;
            }
            catch (Exception ex)
            {
                // Any failure, including the registry reads, is rethrown wrapped, with the
                // original as InnerException.
                throw new Exception("更新引用", ex);
            }
            finally
            {
                if (rkey != null)
                {
                    rkey.Close();
                    rkey = null;
                }
            }
        }

        /// <summary>
        /// 读取注册表获取com 地址信息
        /// </summary>
        /// <param name="strGuid"></param>
        /// <param name="strMajor"></param>
        /// <param name="strMinor"></param>
        /// <param name="strLcid"></param>
        /// <returns></returns>
        public string GetComFileFromGuid(string strGuid, string strMajor, string strMinor, string strLcid)
        {
            RegistryKey rkey = null;
            try
            {
                // Builds TypeLib\{GUID}\major.minor\lcid\win32, the same shape GetGuidFromComFile
                // parses, so that method's LibInfo fields can be passed straight back here.
                string strKeyPath = @"TypeLib\{" + strGuid + @"}\" + strMajor + "." + strMinor + "\\" + strLcid + "\\win32";
                rkey = Registry.ClassesRoot.OpenSubKey(strKeyPath);
                // OpenSubKey returns null for a missing key, so an unregistered library makes this
                // call throw, which surfaces as the wrapped exception.
                object objValue = rkey.GetValue("");
                string strValue = objValue == null ? "" : objValue.ToString();

                return strValue;
            }
            catch (Exception ex)
            {
                throw new Exception("更新引用", ex);
            }
            finally
            {
                if (rkey != null)
                {
                    rkey.Close();
                    rkey = null;
                }
            }
        }

        /// <summary>
        /// 根据com组件获取注册表guid等信息
        /// </summary>
        /// <param name="rkey"></param>
        /// <param name="strFile"></param>
        /// <returns></returns>
        private string GetGuidFromComFile(RegistryKey rkey, string strFile)
        {
            string strValue = "";
            // Only keys whose full name ends in \win32 hold a library path as their default value;
            // other keys are just walked through.
            if (rkey.Name.EndsWith("\\win32"))
            {
                object objValue = rkey.GetValue("");
                strValue = objValue == null ? "" : objValue.ToString().ToLower().Trim();
                if (strFile == strValue)
                {
                    return rkey.Name;
                }
            }

            strValue = "";
            // Depth-first search in which the first match in subkey order wins. When nothing
            // matches, every key under TypeLib is visited and "" is returned.
            string[] strKeys = rkey.GetSubKeyNames();
            foreach (string strAe in strKeys)
            {
                strValue = GetGuidFromComFile(rkey.OpenSubKey(strAe), strFile);
                if (strValue != "")
                {
                    break;
                }
            }

            return strValue;
        }
        #endregion

        #region 工具方法
        /// <summary>
        /// Raises StepChange with this object as sender and does nothing if no handler is attached.
        /// </summary>
        private void OnStepChanged()
        {
            if (this.StepChange != null)
            {
                this.StepChange(this, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// 项目信息描述
        /// </summary>
        public struct LibInfo
        {
            /// <summary>
            /// All four fields keep the registry's text as strings, not parsed numbers. Empty sets
            /// them to "", whereas default(LibInfo) leaves them null.
            /// </summary>
            public string GUID;
            public string LCID;
            public string Major;
            public string Minor;

            public static LibInfo Empty
            {
                get
                {
                    LibInfo lib;
                    lib.GUID = "";
                    lib.LCID = "";
                    lib.Major = "";
                    lib.Minor = "";
                    return lib;
                }
            }
        }
    }
}
