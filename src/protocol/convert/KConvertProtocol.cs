/*
 * These are the data shapes of a conversion task: the input read from JSON, the result code, and a
 * progress value set as work goes on.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

namespace Pdfcore.Src.Protocol.Convert
{
    // 转换任务参数
    class KInput
    {
        public string source_path;
        public string target_path;
        // 从1开始的页码 (sheet, slide); 任务没有时为空
        public List<int> pages = new List<int>();

        public static KInput Parse(JObject json)
        {
            // Missing JSON keys leave the paths null, so a task without either path gives null; an
            // absent pages key keeps the empty list.
            KInput input = json.ToObject<KInput>();
            if (string.IsNullOrEmpty(input.source_path) || string.IsNullOrEmpty(input.target_path))
            {
                return null;
            }
            return input;
        } // fun
    } // class

    // 转换结果
    class KOutput
    {
        public int result;
    } // class

    // 转换进度
    class KProgress
    {
        public int progress;

        public void SetProgress(int nProgress)
        {
            progress = nProgress;
        } // fun
    } // class
} // namespace
