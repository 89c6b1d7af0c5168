/*
 * Converts a Word document to PDF with Aspose.Words, then rebuilds the output so it holds only the
 * requested pages. The full conversion is saved to the target path and read back into memory. The
 * listed pages are then copied in request order into a new document, which overwrites the same
 * path when at least one page was copied.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Pdfcore.Src.Protocol.Convert;
using Pdfcore.Src.Dispatch;
using Pdfcore.Src.App;

namespace Pdfcore.Src.Convert.Word
{
    class KToPdf : KConvertWorkBase
    {
        public KToPdf(IDispatcher dispatcher)
            : base(dispatcher)
        {
        } // fun

        protected override bool ProcessImpl(int nTaskId, JObject json, out string strError)
        {
            strError = "";

            // 解析参数
            KInput input = KInput.Parse(json);
            if (input == null)
            {
                strError = Constant.Text.EXCEPTION_INPUT;
                return false;
            } // if
            
            UpdateProgress(0);

            CheckAbort();

            if (!KUtils.IsFileWritable(input.source_path))
            {
                string strPath = KUtils.CopyToTempFolder(input.source_path);
                if (strPath.Length != 0) input.source_path = strPath;
            }

            bool b = false;
            // The load and the first save sit outside any try, so their failures propagate to
            // Process.
            Aspose.Words.Document doc = new Aspose.Words.Document(input.source_path);

            doc.Save(input.target_path);

            // Reading the bytes into a MemoryStream leaves the file on disk free to be overwritten
            // by the final save.
            Aspose.Pdf.Document pdfDocument = new Aspose.Pdf.Document(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(input.target_path)));
            Aspose.Pdf.Document pdfNewDocument = new Aspose.Pdf.Document();

            for (int i = 0; i < input.pages.Count; i++)
            {
                try
                {
                    int pageIndex = input.pages[i];
                    // Aspose.Pdf page collections are 1-based, so input page numbers are used
                    // unchanged. For example, pages [3, 1] give a two-page document with page 3
                    // first; a missing page is recorded in strError and skipped.
                    pdfNewDocument.Pages.Add(pdfDocument.Pages[pageIndex]);
                    b = true;
                }
                catch (Exception e)
                {
                    strError = e.Message;
                }

                UpdateProgress((i + 1) * 90 / input.pages.Count);

                CheckAbort();
            } // for i

            // If every page failed, the full conversion saved earlier stays at the target path
            // while the task reports failure.
            if (b)
            {
                pdfNewDocument.Save(input.target_path);
            }

            UpdateProgress(100);

            return b;
        } // fun
    } // class
} // namespace
