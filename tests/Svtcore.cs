using System.Diagnostics;

using Newtonsoft.Json.Linq;

namespace Svtcore.Tests
{
    // runs the built svtcore as the host or a user would, from the test's output folder
    static class Svtcore
    {
        public static readonly string Dir = AppContext.BaseDirectory;

        public static string Input(string strName)
        {
            return Path.Combine(Dir, "testdata", strName);
        } // fun

        public static string Output(string strName)
        {
            // Every call makes a new temp folder, so outputs never collide and a folder can be
            // listed for one run's files.
            return Path.Combine(Directory.CreateTempSubdirectory("svtcore-test-").FullName, strName);
        } // fun

        public static (int, string) Run(params string[] arrArgs)
        {
            return Tool(Path.Combine(Dir, "svtcore"), arrArgs);
        } // fun

        // test mode: the log that the task printed
        public static string Test(object task)
        {
            (int nExit, string strLog) = Run("test", JObject.FromObject(task).ToString());
            Assert.Equal(0, nExit);
            return strLog;
        } // fun

        public static (int, string) Tool(string strExe, params string[] arrArgs)
        {
            ProcessStartInfo info = new ProcessStartInfo(strExe, arrArgs) { RedirectStandardOutput = true };
            using Process process = Process.Start(info);
            // Reading all output before WaitForExit keeps the child from blocking on a full pipe.
            string strOutput = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return (process.ExitCode, strOutput);
        } // fun

        // the text of a document, read back by LibreOffice and pdftotext
        public static string TextOf(string strPath)
        {
            if (Path.GetExtension(strPath) != ".pdf")
            {
                string strDir = Directory.CreateTempSubdirectory("svtcore-test-").FullName;
                // A profile inside the fresh folder keeps LibreOffice runs from sharing one user
                // profile.
                Tool("soffice", "--headless", "-env:UserInstallation=file://" + strDir + "/profile", "--convert-to", "pdf", "--outdir", strDir, strPath);
                strPath = Path.Combine(strDir, Path.GetFileNameWithoutExtension(strPath) + ".pdf");
            }
            // "-" makes pdftotext write to standard output.
            return Tool("pdftotext", strPath, "-").Item2;
        } // fun

        public static void AssertSucceeded(string strLog)
        {
            Assert.Contains("\"result\": 1", strLog);
            // This matches the log's exact JSON layout: two-space indent and \n. An empty error
            // must be followed by the exit command.
            Assert.Contains("\"error\": \"\",\n  \"cmd\": \"exit\"", strLog);
        } // fun

        public static void AssertFailed(string strLog)
        {
            Assert.Contains("\"result\": 0", strLog);
            Assert.Matches("\"error\": \"[^\"]+\"", strLog);
        } // fun

        // the pages' texts appear in this order, and no others
        public static void AssertPages(string strText, params string[] arrPages)
        {
            string[] arrAll = { "Page one alpha", "Page two bravo", "Page three charlie" };
            // Only known page texts that occur are kept, ordered by first position. A missing
            // page, an extra page or a wrong order all fail.
            Assert.Equal(arrPages, arrAll.Where(strText.Contains).OrderBy(s => strText.IndexOf(s)));
        } // fun
    } // class
} // namespace
