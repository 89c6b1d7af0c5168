// Stand-in helper shared by the Aspose and fpconvert stand-ins: runs the Debian tools that do their work
// (LibreOffice headless, qpdf, poppler-utils and ImageMagick) and keeps their working files in one temp folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Stubs
{
    static class Tools
    {
        static readonly string m_strTempDir = Directory.CreateTempSubdirectory("svtcore-stubs-").FullName;

        static Tools()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Directory.Delete(m_strTempDir, true);
        } // fun

        public static string TempPath(string strExt = "")
        {
            return Path.Combine(m_strTempDir, Guid.NewGuid().ToString("N") + strExt);
        } // fun

        // runs a tool and returns what it printed; a tool that fails throws with its own message
        public static string Run(string strExe, params string[] arrArgs)
        {
            ProcessStartInfo info = new ProcessStartInfo(strExe, arrArgs);
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process process = Process.Start(info))
            {
                var taskError = process.StandardError.ReadToEndAsync();
                string strOutput = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new IOException(strExe + " failed: " + taskError.Result.Trim());
                return strOutput;
            }
        } // fun

        // LibreOffice converts strSource into strTarget, each call with a user profile of its own
        public static void Soffice(string strSource, string strTarget, string strConvertTo, string strInFilter = null)
        {
            string strOutDir = TempPath();
            string strProfile = TempPath();
            List<string> listArgs = new List<string> { "--headless", "-env:UserInstallation=" + new Uri(strProfile).AbsoluteUri };
            if (strInFilter != null)
                listArgs.Add("--infilter=" + strInFilter);
            listArgs.AddRange(new[] { "--convert-to", strConvertTo, "--outdir", strOutDir, Path.GetFullPath(strSource) });
            Run("soffice", listArgs.ToArray());
            Directory.Delete(strProfile, true);

            string[] arrFiles = Directory.Exists(strOutDir) ? Directory.GetFiles(strOutDir) : new string[0];
            if (arrFiles.Length == 0)
                throw new IOException("LibreOffice could not convert " + strSource);
            File.Move(arrFiles[0], strTarget, true);
            Directory.Delete(strOutDir);
        } // fun

        public static int PageCount(string strPdf)
        {
            return int.Parse(Run("qpdf", "--show-npages", strPdf));
        } // fun

        // joins the pages (file, 1-based number) into one PDF
        public static void Join(IEnumerable<(string, int)> pages, string strTarget)
        {
            List<string> listArgs = new List<string> { "--warning-exit-0", "--empty", "--pages" };
            foreach ((string strFile, int nPage) in pages)
            {
                listArgs.Add(strFile);
                listArgs.Add(nPage.ToString());
            }
            listArgs.AddRange(new[] { "--", strTarget });
            Run("qpdf", listArgs.ToArray());
        } // fun

        // a stream's content as a file of our own
        public static string SaveStream(Stream stream, string strExt)
        {
            string strPath = TempPath(strExt);
            using (FileStream file = File.Create(strPath))
            {
                stream.CopyTo(file);
            }
            return strPath;
        } // fun

        // renders pages nFrom to nTo of a PDF into one image file, of the kind that strTarget's extension names
        public static void Render(string strPdf, int nFrom, int nTo, int nDpi, string strTarget)
        {
            string strPrefix = TempPath();
            Run("pdftoppm", "-f", nFrom.ToString(), "-l", nTo.ToString(), "-r", nDpi.ToString(), "-png", strPdf, strPrefix);
            List<string> listArgs = Directory.GetFiles(m_strTempDir, Path.GetFileName(strPrefix) + "-*.png").OrderBy(s => s).ToList();
            listArgs.Add(strTarget);
            Run("convert", listArgs.ToArray());
        } // fun
    } // class
} // namespace
