/*
 * Runs the worker process. Run takes either a local test path or a pipe-based path; PublishMain
 * parses "-name:value" arguments, connects a KPipeDispatcher to the named server, and initializes
 * and activates the license host. It then fetches task JSON either by polling "get_task" for a
 * core ID or by requesting "get_params" for a task ID. StartWork maps each task's "cmd" to a
 * KCommandType, asks KWorkFactory for an IWork and finishes with SendExit on the same dispatcher.
 * A task's exception becomes its exit message, while an exception outside a task becomes exit code
 * 3.
 */
using System;
using Pdfcore.Src;
using Pdfcore.Src.Log;
using Pdfcore.Src.Dispatch;
using Newtonsoft.Json.Linq;
using Pdfcore.Src.Constant;
using Pdfcore.Src.Protocol;
using Pdfcore.Src.Factory;
using Pdfcore.Src.Defines;
using System.IO;

namespace Pdfcore.App
{
    /// <summary>
    /// Process exit codes that Main returns through Run.
    /// </summary>
    enum ProgramReturnType
    {
        Ok = 0,         // 成功
        ArgsError = 1,  // 请求参数非法
        PipeError = 2,  // 连接管道失败
        ProgramException = 3,   // 程序内部报错
    }
    class KApp : IApp
    {
        /// <summary>
        /// Created with the app and handed out through GetLicenseHost; PublishMain initializes it
        /// and activates all before any task runs.
        /// </summary>
        protected Pdfcore.Src.License.KLicenseHost m_licenseHost = new Pdfcore.Src.License.KLicenseHost();
        /// <summary>
        /// Filled by ParseCmdLine; zero means the argument was not given.
        /// </summary>
        public int m_nTaskID = 0;
        public int m_nCoreID = 0;
        public string m_strServerName = "";
        /// <summary>
        /// When true, the core-ID loop keeps fetching tasks after the first one instead of
        /// stopping.
        /// </summary>
        public bool m_MultiTask = false;

        public KApp()
        {
   

        }

        public Pdfcore.Src.License.KLicenseHost GetLicenseHost()
        {
            return m_licenseHost;
        }
        public int Run(string[] args)
        {
            // An empty argument list exits with ArgsError before any dispatcher or license work.
            if(args.Length < 1)
                return (int)ProgramReturnType.ArgsError;

            int nRet = (int)ProgramReturnType.Ok;
            try
            {
                // Test mode needs the task JSON in args[1]; if it is missing, the index error is
                // caught below and the result is ProgramException.
                if (args[0] == "test")
                {
                    TestMain(args);
                }
                else
                {
                    nRet = (int)PublishMain(args);
                }
            }
            catch(Exception e)
            {
                // Only exceptions escaping TestMain or PublishMain reach here, because StartWork
                // catches failures inside a single task.
                KLog.WriteLog("PublishMain exception: " + e.Message);
                nRet = (int)ProgramReturnType.ProgramException;
            }
            return nRet;
        }

        protected void TestMain(string[] args)
        {
            // Test runs use task ID -1 and a KLogDispatcher instead of a pipe, so no server
            // connection is made.
            int nTaskID = -1;
            string strJson = args[1];
            IDispatcher dispatcher = new KLogDispatcher();
            StartWork(dispatcher, nTaskID, strJson);
        }

        public bool ParseCmdLine(string[] args)
        {
            for(int i = 0; i < args.Length; i++)
            {
                string strParam = args[i];
                // Each argument must split into exactly two parts: "-task:12" sets m_nTaskID to
                // 12, but "-server:a:b" gives three parts and is ignored; unknown names are
                // skipped, and int.Parse throws on a non-numeric value, which Run catches.
                string[] arrParam = strParam.Split(':');
                if(arrParam.Length == 2)
                {
                    if(arrParam[0] == "-task")
                    {
                        m_nTaskID = int.Parse(arrParam[1]);
                    }
                    else if (arrParam[0] == "-core")
                    {
                        m_nCoreID = int.Parse(arrParam[1]);
                    }
                    else if (arrParam[0] == "-server")
                    {
                        m_strServerName = arrParam[1];
                    }
                    else if(arrParam[0] == "-multi_task")
                    {
                        // The comparison ignores case, so "True" also enables multi-task; any
                        // other value leaves the flag unchanged.
                        if(arrParam[1].ToLower() == "true")
                        {
                            m_MultiTask = true;
                        }
                    }

                }
               
            }
            // Succeeds only when a server name is present and at least one of the core ID and task
            // ID is nonzero.
            if (m_nCoreID == 0 && m_nTaskID == 0)
                return false;
            if (m_strServerName.Length == 0)
                return false;
            return true;
        }
        protected int PublishMain(string[] args)
        {
            int nResultCode = (int)ProgramReturnType.Ok;
            // Created before parsing so that Uninitialize at the end runs on every path; when
            // ParseCmdLine fails, the result stays Ok.
            KPipeDispatcher dispatcher = new KPipeDispatcher();

            if (ParseCmdLine(args))
            {
                // The pipe connects first and its failure gives PipeError; if the license host
                // fails to initialize, that is only logged and no task runs.
                if(!dispatcher.Initialize(m_strServerName))
                {
                    nResultCode = (int)ProgramReturnType.PipeError;
                }
                else if(!m_licenseHost.Initialize())
                {
                    KLog.WriteLog("m_licenseHost.Initialize fail");
                }
                else
                {
                    m_licenseHost.ActiveAll();

                    if(m_nCoreID != 0)
                    {
                        // 系统发起请求
                        KLog.WriteLog("core_id:" + m_nCoreID.ToString());
                        dispatcher.SetCoreID(m_nCoreID);
                        int nTaskID = 0;
                        // An empty reply or a "result" of 0 ends polling; a reply with "task_id"
                        // runs with the whole reply as its JSON; a reply with neither key is
                        // simply polled again.
                        while(true)
                        {
                            string result = dispatcher.Request(0, "get_task");
                            if(result.Length == 0)
                                break;
                            JObject json = JObject.Parse(result);
                            if(json.ContainsKey("result"))
                            {
                                int exitFlag = json.Value<int>("result");
                                if(exitFlag == 0 )
                                {
                                    KLog.WriteLog("service exited, core_id:" + m_nCoreID.ToString());
                                    break;
                                }
                            }
                            if (json.ContainsKey("task_id"))
                            {
                                nTaskID = json.Value<int>("task_id");
                                StartWork(dispatcher, nTaskID, result);
                                // Without -multi_task the process handles one task and then stops
                                // polling.
                                if (!m_MultiTask)
                                {
                                    nResultCode = (int)ProgramReturnType.Ok;
                                    break;
                                }

                            }

                        }

                    }
                    // Both branches run in one call when both -core and -task are given, and this
                    // one starts after the core loop ends.
                    if (m_nTaskID != 0)
                    {
                        // 用户启动
                        KLog.WriteLog("task_id:" + m_nTaskID.ToString());
                        // The get_params reply goes to StartWork unchanged, so it must carry the
                        // "cmd" field.
                        string result = dispatcher.Request(m_nTaskID, "get_params");
                        StartWork(dispatcher, m_nTaskID, result);
                        nResultCode = (int)ProgramReturnType.Ok;

                    }
                }
            }
            dispatcher.Uninitialize();
            return nResultCode;
        }

        /// <summary>
        /// Polls get_task until a reply containing "cmd" arrives and returns it, or returns an
        /// empty string once the server sends an empty reply.
        /// </summary>
        protected string GetTaskParamByCoreID(KPipeDispatcher dispatcher)
        {
            string strResult = "";
            while (true)
            {
                string result = dispatcher.Request(0, "get_task");
                if (result.Length == 0)
                    break;
                var json = JObject.Parse(result);
                if (json.ContainsKey("cmd"))
                {
                    strResult = result;
                    break;
                }

            }
            return strResult;
        }
        protected void StartWork(IDispatcher dispatcher, int nTaskId, string strJson)
        {
            string strError = "";
            try
            {
                // Set first so that every log line of this task carries its ID.
                KLog.m_nTaskID = nTaskId;
               
                KLog.WriteLog("StartWork json param:" + strJson);
                var json = JObject.Parse(strJson);
                string strCmd = json.Value<string>("cmd");
                // Enum.Parse matches the member name exactly, for example "pdf_merge"; an unknown
                // or missing cmd throws and becomes the exit message.
                KCommandType cmd = (KCommandType)Enum.Parse(typeof(KCommandType), strCmd);




                IWork work = KWorkFactory.Create(this, dispatcher, cmd);
                if (work != null)
                {
                    work.Process(nTaskId, cmd, json);
                }
                else
                {
                    // Produces a message such as "pdf_merge no impliment." when the factory has no
                    // worker for the command.
                    strError = cmd.ToString() + " " + Pdfcore.Src.Constant.Text.EXCEPTION_NO_IMPL;
                }
            }
            catch (Exception e)
            {
                strError = e.Message;

            }
            // Runs whether the work succeeded or failed; an empty string means no error.
            dispatcher.SendExit(nTaskId, strError);
        }
    }
}
