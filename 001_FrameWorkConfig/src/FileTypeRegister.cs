/*
 * Associates a file extension with a program under HKEY_CLASSES_ROOT. The extension key's default
 * value names a type key, and the type key holds the description, the icon path and the open
 * command. Every value is written to the default ("") value of its key.
 */
using System;
using Microsoft.Win32;

namespace FrameWorkConfig
{
    /// <summary>
    /// 注册文件类型
    /// </summary>
    public class FileTypeRegister
    {
        /// <summary>
        /// 把扩展名关联到程序：HKEY_CLASSES_ROOT\.ext 指向类型项，类型项记描述、图标和打开命令
        /// </summary>
        public static void RegisterFileType(FileTypeRegInfo info)
        {
            // Builds the type key name from the extension, e.g. ".abc" gives "ABC_FileType". The
            // extension key's default value must equal this name for the shell to find the type.
            string relationName = info.ExtendName.TrimStart('.').ToUpper() + "_FileType";
            RegistryKey extKey = Registry.ClassesRoot.CreateSubKey(info.ExtendName);
            extKey.SetValue("", relationName);
            extKey.Close();

            RegistryKey typeKey = Registry.ClassesRoot.CreateSubKey(relationName);
            typeKey.SetValue("", info.Description);
            RegistryKey iconKey = typeKey.CreateSubKey("DefaultIcon");
            iconKey.SetValue("", info.IcoPath);
            iconKey.Close();
            RegistryKey commandKey = typeKey.CreateSubKey(@"Shell\Open\Command");
            // The command is the quoted program path followed by "%1", which the shell replaces
            // with the opened file's path. The quotes keep paths with spaces as one argument.
            commandKey.SetValue("", "\"" + info.ExePath + "\" \"%1\"");
            commandKey.Close();
            typeKey.Close();
        }
    }
}
