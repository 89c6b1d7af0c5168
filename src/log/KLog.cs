/*
 * Each log line, stamped with local time and the shared task ID, goes to standard output and is
 * appended to a log file in the temp folder.
 */
using System;
using System.IO;

namespace Pdfcore.Src.Log
{
    class KLog
    {
        public static int m_nTaskID = 0;

        // 一行日志: 时间, 任务ID, 内容; 输出到标准输出并追加到临时目录的日志文件
        public static void WriteLog(string strLog)
        {
            string strLine = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + m_nTaskID.ToString() + "] " + strLog;
            Console.WriteLine(strLine);

            string strPath = Path.Combine(Path.GetTempPath(), Pdfcore.Src.Constant.Text.FILE_NAME_LOG);
            // The file is created on first write and keeps growing.
            File.AppendAllText(strPath, strLine + Environment.NewLine);
        } // fun
    } // class
} // namespace
