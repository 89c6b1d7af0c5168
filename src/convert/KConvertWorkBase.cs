/*
 * Base for the conversion workers. Process records the task id, clears the abort flag and runs the
 * subclass's ProcessImpl, then sends exactly one result message; an exception thrown by
 * ProcessImpl becomes a failed result carrying the exception message. The helpers send progress
 * and conversion info through the dispatcher. A send the dispatcher reports as failed sets the
 * abort flag, and CheckAbort turns that flag into an exception at the next check point, so the
 * work unwinds back to Process.
 */
using System;

using Pdfcore.Src.Dispatch;
using Pdfcore.Src.Protocol.Convert;
using Pdfcore.Src.App;

using Newtonsoft.Json.Linq;

namespace Pdfcore.Src.Convert
{
    abstract class KConvertWorkBase : IPdfWork
    {
        protected IDispatcher m_dispatcher = null;
        //中断文档转换处理
        protected bool m_bAbort = false;
        /// <summary>
        /// Process sets this before ProcessImpl runs, because UpdateProgress and SendCovInfo
        /// address their messages by this id instead of taking one as a parameter.
        /// </summary>
        protected int m_nTaskId = 0;

        public KConvertWorkBase(IDispatcher dispatcher)
        {
            m_dispatcher = dispatcher;
        }

        // /////////////////////////////////////////////////////////////////
        public void Process(int nTaskId, JObject json)
        {
            m_nTaskId = nTaskId;
            m_bAbort = false;

            bool b;
            string strError;
            try
            {
                b = ProcessImpl(nTaskId, json, out strError);
            }
            catch (Exception e)
            {
                b = false;
                strError = e.Message;
            } // try(catch)

            KOutput output = new KOutput();
            output.result = (b ? 1 : 0);
            // On success any error text collected along the way is dropped. For example, a
            // per-page failure message is not sent when another page succeeded and ProcessImpl
            // returned true.
            strError = b ? "" : strError;

            m_dispatcher.SendResult(nTaskId, output, strError);
        } // fun

        protected abstract bool ProcessImpl(int nTaskId, JObject json, out string strError);

        // 解析参数 (不正确时返回 null), 进度初始为0; 源文件不可写时改用临时目录的副本
        protected KInput PrepareInput(JObject json)
        {
            KInput input = KInput.Parse(json);
            if (input == null)
                return null;

            UpdateProgress(0);

            CheckAbort();

            if (!KUtils.IsFileWritable(input.source_path))
            {
                string strPath = KUtils.CopyToTempFolder(input.source_path);
                // CopyToTempFolder signals failure with an empty path, and in that case the
                // original source path is kept.
                if (strPath.Length != 0) input.source_path = strPath;
            }
            return input;
        } // fun

        // /////////////////////////////////////////////////////////////////
        protected void UpdateProgress(int nProgress, string strError = "")
        {
            // 进度
            KProgress progress = new KProgress();
            progress.SetProgress(nProgress);

            bool b = m_dispatcher.SendProgress(m_nTaskId, progress, strError);

            if (!b)
            {
                // A refused send is treated as a cancel request. The flag is only read at the next
                // CheckAbort, so any work between checks still runs.
                m_bAbort = true;
            }
        } // fun

        protected void SendCovInfo(object objContent, string strError = "")
        {
            bool b = m_dispatcher.SendCovInfo(m_nTaskId, objContent, strError);
                if (!b)
                {
                    m_bAbort = true;
                }
        }

        // /////////////////////////////////////////////////////////////////
        protected void CheckAbort()
        {
            if (m_bAbort)
            {
                // The abort surfaces as an exception so that it unwinds to the catch in Process
                // and is reported as a failed result with this text.
                throw new Exception(Constant.Text.EXCEPTION_ABORT);
            }
        } // fun
    } // class
} // namespace
