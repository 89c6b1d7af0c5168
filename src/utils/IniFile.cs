/*
 * Reads and writes keys in an INI file at Path through the Windows profile-string functions in
 * kernel32.
 */
using System.Text;
using System.Runtime.InteropServices;
namespace DriverSubmit
{
    public class IniFile
    {
        /// <summary>
        /// Public and unchecked; every read and write uses whatever path it holds at the moment of
        /// the call.
        /// </summary>
        public string Path;

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section,
        string key, string val, string filePath);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(
        string section, string key, string def, System.Text.StringBuilder retVal,
        int size, string filePath);

        /// <summary>
        /// 构造初始化
        /// </summary>
        /// <param name="inipath"></param>
        public IniFile(string inipath)
        {
            Path = inipath;
        }
        /// <summary>
        /// 写入
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <param name="Value"></param>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            // The Windows call creates the file, section or key when they do not exist yet.
            WritePrivateProfileString(Section, Key, Value, Path);
        }
        /// <summary>
        /// 读取
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string IniReadValue(string Section, string Key, string defstr = "")
        {
            System.Text.StringBuilder temp = new System.Text.StringBuilder(255);
            // When the section or key is absent, defstr is copied into the buffer instead; at most
            // 255 characters, terminator included, are read.
            int i = GetPrivateProfileString(Section, Key, defstr, temp,
            255, Path);
            return temp.ToString();
        }
    }
}
