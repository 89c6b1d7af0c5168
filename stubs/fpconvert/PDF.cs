// Stands in for fpconvert, the native conversion engine (mario) that KPdfNative drives and that can't be had here:
// only what KPdfNative calls. PDF pages become images through pdftoppm and ImageMagick, an image becomes a
// one-page PDF through LibreOffice Draw. Progress goes to the callback after each step, as the engine's does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;

using Stubs;

namespace fpconvert
{
    public static class PDF
    {
        public const int CODE_PDF_TO_IMAGE = 1;
        public const int CODE_IMAGE_TO_PDF = 2;
        public const int SUBCODE_UPDATE_PROGRESS = 1;

        public delegate int MarioCallback(int code, int subcode, int taskid, [MarshalAs(UnmanagedType.LPWStr)] string wstr, ref IntPtr outstr);

        public static int MarioFun(MarioCallback callback, int opcode, int taskid, string param, ref IntPtr result)
        {
            JsonNode json = JsonNode.Parse(param);
            string strSource = (string)json["source_path"];
            string strTarget = (string)json["target_path"];

            // one step an image, or the one PDF
            List<Action> listSteps = new List<Action>();
            if (opcode == CODE_IMAGE_TO_PDF)
            {
                listSteps.Add(() => Tools.Soffice(strSource, strTarget, "pdf"));
            }
            else
            {
                string strBase = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(strTarget)), Path.GetFileNameWithoutExtension(strTarget));
                foreach (JsonNode node in json["pages"]?.AsArray() ?? new JsonArray())
                {
                    int nPage = (int)node;
                    listSteps.Add(() => Tools.Render(strSource, nPage, nPage, 150, strBase + "_" + nPage + Path.GetExtension(strTarget)));
                }
            }

            bool bRet = true;
            for (int i = 0; i < listSteps.Count; i++)
            {
                JsonObject progress = new JsonObject { ["progress"] = (i + 1) * 100 / listSteps.Count, ["errorinfo"] = "", ["errorcode"] = 0, ["errorfile"] = "" };
                try
                {
                    listSteps[i]();
                }
                catch (Exception e)
                {
                    bRet = false;
                    progress["errorinfo"] = e.Message;
                    progress["errorcode"] = 1;
                    progress["errorfile"] = strSource;
                }
                IntPtr outstr = IntPtr.Zero;
                if (callback(opcode, SUBCODE_UPDATE_PROGRESS, taskid, progress.ToJsonString(), ref outstr) == -1)
                {
                    bRet = false;
                    break;
                }
            }

            result = Marshal.StringToHGlobalUni(new JsonObject { ["ret"] = bRet }.ToJsonString());
            return 0;
        } // fun

        public static void MarioRelease(ref IntPtr result)
        {
            Marshal.FreeHGlobal(result);
            result = IntPtr.Zero;
        } // fun
    } // class
} // namespace
