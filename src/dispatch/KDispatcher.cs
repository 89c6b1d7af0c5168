/*
 * Holds two IDispatcher implementations. KPipeDispatcher sends each message as JSON through a
 * native pipe client. Initialize connects and keeps the client id, and every message is sent
 * through the synchronous Post. Progress, result and conversion-info sends all become "notify"
 * messages, and a send counts as delivered only when the reply's result field equals 1.
 * KLogDispatcher builds the same notify and exit JSON without core_id, writes it to the log and
 * returns true for every send, so its sends never set a worker's abort flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using Newtonsoft.Json.Linq;

using Pdfcore.Src.Log;
using Pdfcore.Src.App;

namespace Pdfcore.Src.Dispatch
{
    class KPipeDispatcher : IDispatcher
    {
        [DllImport(@"pipeipc.dll", EntryPoint = "CltConnectServer", CallingConvention = CallingConvention.StdCall)]
        public static extern int CltConnectServer(StringBuilder strName);

        [DllImport(@"pipeipc.dll", EntryPoint = "CltDisConnect", CallingConvention = CallingConvention.StdCall)]
        public static extern void CltDisConnect(int nClientID);

        [DllImport(@"pipeipc.dll", EntryPoint = "CltComunicate", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr CltComunicate(int nClientID, StringBuilder strName);

        public KPipeDispatcher()
        {
            m_nCoreId = 0; 
            m_nClientId = 0;
        }

        public bool Initialize(string strServerName)
        {
            StringBuilder builder = new StringBuilder(strServerName);
            // A returned id of 0 is treated as a failed connection, but it is stored all the same.
            m_nClientId = CltConnectServer(builder);

            KLog.WriteLog("CltConnectServer return:" + m_nClientId.ToString());

            return m_nClientId != 0;
        }

        public bool Uninitialize()
        {
            CltDisConnect(m_nClientId);
            m_nClientId = 0;

            return true;
        }

        /// <summary>
        /// Unlike the notify path, the reply text is returned unparsed for the caller to interpret.
        /// </summary>
        public string Request(int nTaskId, string strCmd)
        {
            JObject json = new JObject();
            json.Add("core_id", m_nCoreId);
            json.Add("task_id", nTaskId);
            json.Add("cmd", strCmd);

            string strParam = json.ToString();

            string strRes = Post(strParam);

            return strRes;
        }

        public bool SendNotify(int nTaskId, object objContent, string strInfo)
        {
            bool b = false;

            // The properties of objContent are serialised first, and cmd, task_id and core_id are
            // added after them. JObject.Add throws if objContent already has a property with one
            // of those names.
            JObject json = JObject.FromObject(objContent);
            json.Add("cmd", "notify");
            json.Add("task_id", nTaskId);
            json.Add("core_id", m_nCoreId);

            // The error field is added only for non-empty text, so a successful result carries no
            // error key.
            if (strInfo.Length > 0)
                json.Add("error", strInfo);

            string strParam = json.ToString();

            string strRes = Post(strParam);
            // An empty reply counts as not delivered, and the worker then sets its abort flag. A
            // reply of {"result":1} succeeds, while {"result":0,"info":"x"} logs the info text and
            // returns false.
            if (strRes.Length > 0)
            {
                JObject jr = JObject.Parse(strRes);
                int nResult = jr.Value<int>("result");
                string strError = jr.Value<string>("info");

                if (nResult == 1)
                {
                    b = true;
                }
                else
                {
                    KLog.WriteLog("SendNotify fail, info:" + strError);
                }
            }

            return b;
        }

        public bool SendProgress(int nTaskId, object objContent, string strInfo)
        {
            return SendNotify(nTaskId, objContent, strInfo);
        }

        public bool SendResult(int nTaskId, object objContent, string strInfo)
        {
            return SendNotify(nTaskId, objContent, strInfo);
        }

        public bool SendExit(int nTaskId, string strInfo)
        {
            bool b = false;

            JObject json = new JObject();
            json.Add("cmd", "exit");
            json.Add("task_id", nTaskId);
            // Unlike notify messages, exit messages always include the error field, even when it
            // is empty.
            json.Add("error", strInfo);
            json.Add("core_id", m_nCoreId);

            string strParam = json.ToString();

            string strRes = Post(strParam);
            if (strRes.Length > 0)
            {
                JObject jr = JObject.Parse(strRes);
                int nResult = jr.Value<int>("result");
                string strError = jr.Value<string>("info");

                if (nResult == 1)
                {
                    b = true;
                }
                else
                {
                    KLog.WriteLog("SendNotify fail, info:" + strError);
                }
            }

            return b;
        }

        public bool SendCovInfo(int nTaskId, object objContent, string strInfo)
        {
            return SendNotify(nTaskId, objContent, strInfo);
        }

        // 同步请求
        protected string Post(string strRawParam)
        {
            StringBuilder builder = new StringBuilder(strRawParam);

            bool bLog = true;
            // Any message whose text contains get_task is sent and received without being logged.
            if (strRawParam.IndexOf("get_task") != -1)
                bLog = false;

            if (bLog) KLog.WriteLog("send json:" + strRawParam);
            IntPtr ptrRes = CltComunicate(m_nClientId, builder);

            // The reply is read as a zero-terminated byte string. Bytes up to the first 0 are
            // counted, copied, and then decoded as UTF-8, so multi-byte characters decode as whole
            // characters.
            int nLength = 0;
            while (Marshal.ReadByte(ptrRes, nLength) != 0) ++nLength;
            byte[] byteRes = new byte[nLength];
            Marshal.Copy(ptrRes, byteRes, 0, byteRes.Length);
            string strRes = Encoding.UTF8.GetString(byteRes);

            if (bLog) KLog.WriteLog("receive json:" + strRes);

            return strRes;
        }

        /// <summary>
        /// The core id is stamped as core_id into every later request, notify and exit message.
        /// </summary>
        public void SetCoreID(int nCoreID)
        {
            m_nCoreId = nCoreID;
        }

        protected int m_nCoreId = 0;
        protected int m_nClientId = 0;
    }

    ////////////////////////////////////////////////////////////////////////////////
    class KLogDispatcher : IDispatcher
    {
        public KLogDispatcher()
        {
        }

        /// <summary>
        /// Builds the same notify JSON as KPipeDispatcher without core_id. Nothing is sent, and
        /// true is returned.
        /// </summary>
        public bool SendNotify(int nTaskId, object objContent, string strInfo)
        {
            JObject json = JObject.FromObject(objContent);
            json.Add("task_id", nTaskId);
            json.Add("cmd", "notify");
            if (strInfo.Length > 0)
                json.Add("error", strInfo);

            string strParam = json.ToString();

            KLog.WriteLog("SendNotify:"); 
            KLog.WriteLog(strParam);

            return true;
        }

        public bool SendProgress(int nTaskId, object objContent, string strInfo)
        {
            return SendNotify(nTaskId, objContent, strInfo);
        }

        public bool SendResult(int nTaskId, object objContent, string strInfo)
        {
            return SendNotify(nTaskId, objContent, strInfo);
        }

        public bool SendExit(int nTaskId, string strInfo)
        {
            JObject json = new JObject();
            json.Add("task_id", nTaskId);
            json.Add("error", strInfo);
            json.Add("cmd", "exit");

            string strParam = json.ToString();

            KLog.WriteLog("SendExit:");
            KLog.WriteLog(strParam);
            return true;
        }

        public bool SendCovInfo(int nTaskId, object objContent, string strInfo)
        {
            return SendNotify(nTaskId, objContent, strInfo);
        }
    }
}
