/*
 * Exercises svtcore's service mode against a Python task server started afresh for each test. The
 * constructor launches taskserver.py under a unique name with one prepared task and waits for its
 * ready line, and Dispose kills it once the test ends. The tests check svtcore's exit code and log
 * when no server answers, when no licence exists and when a licence file is refused. One test
 * talks to the server directly through KPipeDispatcher.
 */
using System.Diagnostics;

using Pdfcore.Src.Dispatch;

namespace Svtcore.Tests
{
    // service mode against the task-server stand-in; one class, so that the licence file it writes is seen by no other test
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance gives every test its own server name, so a server left over
        /// from another test cannot answer.
        /// </summary>
        protected readonly string m_strServer = "svtcore-test-" + Guid.NewGuid().ToString("N");
        protected readonly Process m_server;

        public ServiceTests()
        {
            string strTask = Svtcore.Output("task.json");
            // The one task given to the server, whose cmd the later get_task check looks for.
            File.WriteAllText(strTask, "{\"cmd\":\"pdf_to_txt\",\"source_path\":\"a.pdf\",\"target_path\":\"a.txt\"}");
            ProcessStartInfo info = new ProcessStartInfo("python3", new[] { Path.Combine(Svtcore.Dir, "taskserver.py"), m_strServer, strTask }) { RedirectStandardOutput = true };
            m_server = Process.Start(info);
            // Blocks on the server's first output line, so no test connects before the server is
            // ready; any other first line fails the test at construction.
            Assert.Equal("listening as " + m_strServer, m_server.StandardOutput.ReadLine());
        } // fun

        public void Dispose()
        {
            // Kill ends the server even while it still waits for a client, and Dispose then frees
            // the process object.
            m_server.Kill();
            m_server.Dispose();
        } // fun

        [Fact]
        public void NobodyListeningIsPipeError()
        {
            // Connecting to a name nobody serves must end svtcore with exit code 2.
            Assert.Equal(2, Svtcore.Run("-task:7", "-server:nobody-" + m_strServer).Item1);
        } // fun

        [Theory]
        [InlineData("-task:7")]
        [InlineData("-core:1")]
        public void NoLicenceTakesNoTask(string strArg)
        {
            (int nExit, string strLog) = Svtcore.Run(strArg, "-server:" + m_strServer);
            Assert.Equal(0, nExit);
            // The connection result is logged as a nonzero return, yet without a licence the run
            // still exits 0 and never reaches StartWork, for a task argument and a core argument
            // alike.
            Assert.Matches("CltConnectServer return:[1-9]", strLog);
            Assert.Contains("m_licenseHost.Initialize fail", strLog);
            Assert.DoesNotContain("StartWork", strLog);
        } // fun

        [Fact]
        public void LicenceFileIsRefused()
        {
            string strLicense = Path.Combine(Svtcore.Dir, "AppCer.config");
            // A licence file with minimal content must make the run end with exit code 3 and a
            // PublishMain exception.
            File.WriteAllText(strLicense, "<License />");
            try
            {
                (int nExit, string strLog) = Svtcore.Run("-task:7", "-server:" + m_strServer);
                Assert.Equal(3, nExit);
                Assert.Contains("PublishMain exception", strLog);
                Assert.DoesNotContain("StartWork", strLog);
            }
            finally
            {
                // Deleting in finally keeps a failed assertion from leaving the licence file
                // behind for other tests.
                File.Delete(strLicense);
            }
        } // fun

        [Fact]
        public void DispatcherGetsTheServersAnswers()
        {
            KPipeDispatcher dispatcher = new KPipeDispatcher();
            Assert.True(dispatcher.Initialize(m_strServer));
            // get_params answers for the task id passed in, here 7.
            Assert.Contains("\"task_id\": 7", dispatcher.Request(7, "get_params"));
            Assert.Contains("pdf_to_txt", dispatcher.Request(0, "get_task"));
            // The second get_task must return result 0, so the server hands out its one task only
            // once.
            Assert.Equal("{\"result\": 0}", dispatcher.Request(0, "get_task"));
            Assert.True(dispatcher.SendNotify(7, new { progress = 50 }, ""));
            Assert.True(dispatcher.SendExit(7, ""));
            dispatcher.Uninitialize();
        } // fun
    } // class
} // namespace
