/*
 * Converts the selected pages of a PDF into another format. Each requested page goes through
 * ProcessPage, which by default copies that page into a fresh document. After the loop, the Save
 * that each subclass supplies writes the result to the target path. Progress is reported as pages
 * finish.
 */
using System;

using Newtonsoft.Json.Linq;

using Pdfcore.Src.Protocol.Convert;

namespace Pdfcore.Src.Convert.Pdf
{
    // PDF 转其他格式的共同流程: 逐页取出选中的页 (从1开始), 再保存
    abstract class KPdfPagesWorkBase : KConvertWorkBase
    {
        public KPdfPagesWorkBase(IDispatcher dispatcher)
            : base(dispatcher)
        {
        } // fun

        protected override bool ProcessImpl(int nTaskId, JObject json, out string strError)
        {
            strError = "";

            KInput input = PrepareInput(json);
            if (input == null)
            {
                strError = Constant.Text.EXCEPTION_INPUT;
                return false;
            } // if

            bool b = false;
            Aspose.Pdf.Document pdfDocument = new Aspose.Pdf.Document(input.source_path);
            Aspose.Pdf.Document pdfNewDocument = new Aspose.Pdf.Document();

            // A failing page does not stop the loop. Its message overwrites strError, so only the
            // last failure is kept. b records whether any page succeeded. An empty page list skips
            // the loop and returns false with an empty error.
            for (int i = 0; i < input.pages.Count; i++)
            {
                try
                {
                    int pageIndex = input.pages[i];
                    ProcessPage(pdfDocument, pageIndex, pdfNewDocument, input.target_path);
                    b = true;
                }
                catch (Exception e)
                {
                    strError = e.Message;
                }

                // Progress goes up to 90 across the pages. For example, 3 pages give 30, 60 and
                // 90, using integer division.
                UpdateProgress((i + 1) * 90 / input.pages.Count);

                CheckAbort();
            } // for i

            // If every page failed, nothing is saved.
            if (b)
            {
                Save(pdfNewDocument, input.target_path);
            }

            UpdateProgress(100);

            return b;
        } // fun

        // 默认把该页加入新文档
        protected virtual void ProcessPage(Aspose.Pdf.Document pdfDocument, int pageIndex, Aspose.Pdf.Document pdfNewDocument, string strTargetPath)
        {
            // Page numbers are used as given, since Aspose page collections start at 1.
            pdfNewDocument.Pages.Add(pdfDocument.Pages[pageIndex]);
        } // fun

        protected abstract void Save(Aspose.Pdf.Document pdfNewDocument, string strTargetPath);
    } // class
} // namespace
