/*
 * Keeps a process-wide map from task id to the KPdfNative worker running that task, guarded by a
 * lock on the dictionary. A static native callback that receives only a task id can use it to find
 * its worker and to store the latest error text for that task.
 */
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

            lock (gdict)
            {
                // Indexer assignment replaces any entry already stored for the same task id
                // instead of throwing.
                gdict[taskid] = data;
            }
        }

        public static void ClearCallbackData(int taskid)
        {
            lock (gdict)
            {
                gdict.Remove(taskid);
            }
        }

        /// <summary>
        /// Leaves data untouched and returns false when the id is absent.
        /// </summary>
        public static bool GetCallbackData(int taskid, ref CallbackData data)
        {
            lock (gdict)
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
        }


        public KPdfNative native = null;
        public string errinfo = null;
        public CallbackData(KPdfNative native)
        {
            this.native = native;
        }
    }
}
