/*
 * Runs a conversion inside the native fpconvert library, identified by an opcode chosen at
 * construction. ProcessImpl registers the worker under its task id in CallbackData and adds page
 * and memory limits to the task JSON before passing it to PDF.MarioFun. During that call, progress
 * arrives through the static CsharpCallback, which looks the worker up by task id and forwards to
 * OnCsharpCallback. After MarioFun returns, the result JSON, the last error text stored by the
 * callback and the abort flag decide the outcome, and the registration is removed.
 */
using fpconvert;
using Newtonsoft.Json.Linq;
using Pdfcore.Src.Convert.Pdf;
using Pdfcore.Src.Dispatch;
using Pdfcore.Src.Log;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Pdfcore.Src.Convert
{
    class KPdfNative : KConvertWorkBase
    {
        private int m_opcode = -1;
        public KPdfNative(IDispatcher dispatcher, int opcode)
            : base(dispatcher)
        {
            m_opcode = opcode;
        }

        /// <summary>
        /// This is static so it can be handed to native code as a delegate. It returns -1 when no
        /// worker is registered for the task id, the same value OnCsharpCallback returns when
        /// aborting or for an unknown subcode.
        /// </summary>
        public static int CsharpCallback(int code, int subcode, int taskid, [MarshalAs(UnmanagedType.LPWStr)]string wstr, ref IntPtr outstr) 
        {
            JObject json = JObject.Parse(wstr);

            CallbackData data = null;
            if (CallbackData.GetCallbackData(taskid, ref data) && data != null)
            {
                return data.native.OnCsharpCallback(code, subcode, taskid, json, ref outstr);
            }
            return -1;
        }

        public int OnCsharpCallback(int code, int subcode, int taskid, JObject json, ref IntPtr outstr)
        {
            KLog.WriteLog("KPdfNative OnCsharpCallback " + subcode + " " + json.ToString());


            if (PDF.SUBCODE_UPDATE_PROGRESS == subcode)
            {
                var progress = json.Value<int>("progress");
                var errorinfo = json.Value<string>("errorinfo");
                var errorcode = json.Value<int>("errorcode");
                var errorfile = json.Value<string>("errorfile");

                CallbackData data = null;
                if (CallbackData.GetCallbackData(taskid, ref data) && data != null)
                {
                    // Each progress message overwrites the stored error text, so ProcessImpl uses
                    // only the last one reported. A later message with an empty errorinfo
                    // therefore hides an earlier error.
                    data.errinfo = errorinfo;
                }

                // 更新进度
                UpdateProgress(progress);

                //abort
                if (this.m_bAbort)
                {
                    return -1;
                }
                return 0;
            }
            return -1;
        }

        protected override bool ProcessImpl(int nTaskId, JObject json, out string strError)
        {
            strError = "";
            // 进度初始为0
            UpdateProgress(0);

            CheckAbort();

            //svtcore.exe的路径获取
            string strFileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            string strCurPath = System.IO.Path.GetDirectoryName(strFileName);
            string strFullPath = System.IO.Path.Combine(strCurPath, "cfgdata\\svtcore.ini");

            var iniReader = new DriverSubmit.IniFile(strFullPath);
            // Int32.Parse throws on non-numeric text, and Process reports that as a failed task.
            // The values are then clamped, pagectrl to 1..100 and memoctrl to 10..1000, so a
            // memoctrl of 5 becomes 10 and a pagectrl of 250 becomes 100.
            int nPageCtrl = Int32.Parse(iniReader.IniReadValue("svtcore", "pagectrl", "10"));
            int nMemoCtrl = Int32.Parse(iniReader.IniReadValue("svtcore", "memoctrl", "100"));

            nPageCtrl = Math.Max(nPageCtrl, 1);
            nPageCtrl = Math.Min(nPageCtrl, 100);

            nMemoCtrl = Math.Max(nMemoCtrl, 10);
            nMemoCtrl = Math.Min(nMemoCtrl, 1000);

            // The limits reach native code inside the task JSON itself, which is modified in place
            // before being serialised into strParam.
            json["remote_pagectrl"] = nPageCtrl;
            json["remote_memoctrl"] = nMemoCtrl;

            KLog.WriteLog("KPdfNative " + System.Diagnostics.Process.GetCurrentProcess().Id + " " + m_opcode + " " + json.ToString());

            CallbackData data = new CallbackData(this);
            CallbackData.SetCallbackData(nTaskId, data);

            PDF.MarioCallback callback = new PDF.MarioCallback(CsharpCallback);
            string strParam = json.ToString();

            IntPtr ptrResult = IntPtr.Zero;
            int code = PDF.MarioFun(callback, m_opcode, nTaskId, strParam, ref ptrResult);

            bool bRes = false;
            // A null result pointer leaves bRes false. Otherwise the UTF-16 string is copied into
            // managed memory before MarioRelease frees the native buffer, and its "ret" field
            // gives the success flag.
            if (ptrResult != IntPtr.Zero)
            {
                var strResult = Marshal.PtrToStringUni(ptrResult);

                JObject jres = JObject.Parse(strResult);

                PDF.MarioRelease(ref ptrResult);

                bRes = jres.Value<bool>("ret");
            }

            if (CallbackData.GetCallbackData(nTaskId, ref data))
            {
                if (data.errinfo != null && data.errinfo.Length > 0)
                {
                    strError = data.errinfo;
                }
            }
            // The entry is removed before CheckAbort, so an abort that is noticed here does not
            // leave the worker in the map.
            CallbackData.ClearCallbackData(nTaskId);

            CheckAbort();

            UpdateProgress(100);

            // Success needs both a zero return code from MarioFun and a true "ret" in its result
            // JSON.
            return code == 0 && bRes;
        }


    } // class
} // namespace
