/*
 * Reads an install directory from the local-machine registry and caches it in a static field that
 * subclasses use to build absolute icon and executable paths. The base constructor does the read,
 * so the first construction of any subclass triggers it, and later ones skip it while the cached
 * value is non-blank.
 */
using System;
using Microsoft.Win32;

namespace FrameWorkConfig
{
    #region BaseClass
    public class BaseConfig {
        public static string AppPath = "";
        public const string GARMENIX_REG_KEY = @"SOFTWARE\GarmeNix";
        public BaseConfig() {
            // Any failure below, including a missing key or empty value, is wrapped and rethrown,
            // so construction fails and the next instance retries.
            if (AppPath.Trim() == "") {
                RegistryKey rk = null;
                try {
                    rk = Registry.LocalMachine.OpenSubKey(GARMENIX_REG_KEY + @"\App");
                    if (rk == null) {
                        throw new Exception("未找到注册表项“App”！");
                }
                    object o = rk.GetValue("AppPath");
                    AppPath = o == null ? "" : o.ToString().Trim();
                    if (AppPath == "")
                        throw new Exception("未注册“GarmeNix”安装路径！");
                    // Trailing spaces and backslashes are stripped so the setters append exactly
                    // one separator, e.g. C:\App\ becomes C:\App.
                    if (AppPath.Trim().EndsWith(@"\"))
                        AppPath = AppPath.TrimEnd(new char[] { ' ', '\\' });
                } catch (Exception e) {
                    throw new Exception("读注册表", e);
                } finally {
                    if (rk != null) {
                        rk.Close();
                        rk = null;
                    }
                }
            }
        }
    }
    public class FileTypeRegInfo : BaseConfig {
        public string ExtendName;
        public string Description, IcoPath;
        public string ExePath;
        public FileTypeRegInfo() {
        }
        public FileTypeRegInfo(string extendName)
            : this() {
            this.ExtendName = extendName;
        }
        public void SetIcoFile(string fileName) {
            // With AppPath C:\App, "a.ico" gives C:\App\a.ico.
            IcoPath = AppPath + @"\" + fileName;
        }
        public void SetExeFile(string fileName) {
            ExePath = AppPath + @"\" + fileName;
        }
    }
    #endregion
}
