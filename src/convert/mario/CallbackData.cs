using Pdfcore.Src.Convert;
using System;
using System.Collections.Generic;

namespace Pdfcore.Src.Convert
{
    class CallbackData
    {
        static Dictionary<int, CallbackData> gdict = new Dictionary<int, CallbackData>();

        public static void SetCallbackData(int taskid, CallbackData data)
        {

            var dItem = gdict;
            System.Threading.Monitor.Enter(dItem);
            try
            {
                gdict[taskid] = data;
            }
            finally
            {
                System.Threading.Monitor.Exit(dItem);
            }
        }

        public static void ClearCallbackData(int taskid)
        {
            var dItem = gdict;
            System.Threading.Monitor.Enter(dItem);
            try
            {
                gdict.Remove(taskid);
            }
            finally
            {
                System.Threading.Monitor.Exit(dItem);
            }
        }

        public static bool GetCallbackData(int taskid, ref CallbackData data)
        {
            var dItem = gdict;
            System.Threading.Monitor.Enter(dItem);
            try
            {
                if (gdict.ContainsKey(taskid))
                {
                    data = gdict[taskid];
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(dItem);
            }
        }


        public KPdfNative native = null;
        public string errinfo = null;
        public CallbackData(KPdfNative native)
        {
            this.native = native;
        }
    }
}
