/*
 * Runs each incoming task on the calling thread, using a worker that KConvertFactory builds for
 * the task's command, and passes along the task id and the JSON parameters.
 */
using System;

using Pdfcore.Src.Log;
using Pdfcore.Src.App;
using Pdfcore.Src.Protocol;
using Pdfcore.Src.Dispatch;
using Pdfcore.Src.Defines;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Pdfcore.Src.Convert
{
    class KConvertMain : IWork
    {
        protected IDispatcher m_dispatcher;
        protected IApp m_app = null;

        public KConvertMain(IApp app, IDispatcher dispatcher)
        {
            m_app = app;
            m_dispatcher = dispatcher;
        }

        public void Process(int nTaskId, KCommandType cmd, JObject json)
        {
            // A fresh worker is created for every task, so per-task state such as the abort flag
            // and the task id does not carry over between tasks.
            IPdfWork work = KConvertFactory.Create(m_dispatcher, cmd);
            work.Process(nTaskId, json);
        } // fun
    } // class
} // namespace
