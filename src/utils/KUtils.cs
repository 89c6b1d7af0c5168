/*
 * File and time helpers for conversion work: a writability probe, a copy of a source file into the
 * TEMP folder for when it cannot be written, and a Unix-style seconds timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;

namespace Pdfcore.Src.App
{
    class KUtils
    {

        public static bool IsFileWritable(string path)
        {
            try
            {
                // Append mode needs write access, so a sharing violation or denied access raises
                // and returns false; a missing file is created by this mode and reported as
                // writable.
                FileStream stream = new FileStream(path, FileMode.Append);
                stream.Close();
            }catch(Exception)
            {
                // 文件正被其他进程使用
                return false;
            } 
            return true;
            
        }

        public static string CopyToTempFolder(string path)
        {
            string outPath = "";
            try
            {
                string strTempPath = Environment.GetEnvironmentVariable("TEMP");
                // 判断文件是否存在
                if (File.Exists(path))
                {
                    FileInfo fileInfo = new FileInfo(path);
                    // 获取文件内容大小，大于100M不拷贝
                    long size = fileInfo.Length;
                    // Files over 100 MiB (104,857,600 bytes) are not copied, and the method
                    // returns an empty string.
                    if (size <= 100 * 1024 * 1024)
                    {
                        // 目标文件名加上原文件大小
                        string strTo = fileInfo.Name + "_" + size.ToString() + fileInfo.Extension;
                        string toPath = strTempPath + "\\" + strTo;
                        if (File.Exists(toPath))
                        {
                            outPath = toPath;
                        }
                        else
                        {
                            fileInfo.CopyTo(toPath);
                            outPath = toPath;
                        }

                    }
                }
            }
            catch(Exception )
            {
                // Any IO error also yields an empty string, which callers treat as no copy made.
                outPath = "";
            }
            return outPath;
        }


        public static long GetTimeStamp()
        {
            // Uses local time from DateTime.Now measured against midnight 1970-01-01, with no UTC
            // conversion.
            return (long)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
        }

    }
}
