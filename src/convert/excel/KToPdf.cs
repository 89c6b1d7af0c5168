/*
 * Converts chosen worksheets of an Excel workbook to PDF with Aspose.Cells. ProcessImpl validates
 * the input, copies a locked source to the temp folder, builds a new workbook holding only the
 * requested sheets in the requested order, and saves it as PDF. KToPdfProgress sends a percentage
 * through the dispatcher after each page is saved.
 */
using System;
using Aspose.Cells;
using Newtonsoft.Json.Linq;
using Aspose.Cells.Rendering;
using Pdfcore.Src.App;
using Pdfcore.Src.Protocol.Convert;

namespace Pdfcore.Src.Convert.Excel
{
    class KToPdf : KConvertWorkBase
    {
        public KToPdf(IDispatcher dispatcher) : base(dispatcher)
        {
        }

        protected override bool ProcessImpl(int nTaskId, JObject json, out string strError)
        {
            strError = "";
            bool bResult = true;
            KInput input = KInput.Parse(json);
            if(input == null)
            {

                strError = Constant.Text.EXCEPTION_INPUT;
                return false;

            }

            UpdateProgress(0, "");
            CheckAbort();

            // A source that cannot be opened for append is copied to TEMP; if that copy fails, the
            // original path is still used.
            if(!KUtils.IsFileWritable(input.source_path))
            {
                string strTempPath = KUtils.CopyToTempFolder(input.source_path);
                if(strTempPath.Length != 0)
                    input.source_path = strTempPath;
            }

            Workbook book = new Workbook(input.source_path);
            Workbook tempBook = new Workbook();
            // The copy keeps workbook-level settings, and clearing its sheets leaves an empty book
            // that the loop below fills.
            tempBook.Copy(book);
            tempBook.Worksheets.Clear();
            

            PdfSaveOptions pdfOption = new PdfSaveOptions();
            pdfOption.PageIndex = 0;//第一页开始
            pdfOption.AllColumnsInOnePagePerSheet = true;//一页输出所有列


            for (int i = 0; i < input.pages.Count; i++)
            {
                int nIndex = tempBook.Worksheets.Add();
                // input.pages is 1-based and keeps its order, so pages [3, 1] yields a book whose
                // first sheet is source sheet 3 and second is sheet 1; a value of 0 or beyond the
                // sheet count throws.
                tempBook.Worksheets[nIndex].Copy(book.Worksheets[input.pages[i] - 1]);
            }

            KToPdfProgress callback = new KToPdfProgress();
            callback.SetParams(m_dispatcher, nTaskId);
            pdfOption.PageSavingCallback = callback;

            tempBook.Save(input.target_path, pdfOption);
    
    
            return bResult;
        }


    }

    class KToPdfProgress : IPageSavingCallback
    {
        protected int m_nPageCount;
        protected int m_nTaskID;
        protected IDispatcher m_dispatcher;

        public void SetParams(IDispatcher dispatcher, int nTaskID)
        {
            m_dispatcher = dispatcher;
            m_nTaskID = nTaskID;
        }
        public void PageStartSaving(PageStartSavingArgs args)
        {

        }
        public void PageEndSaving(PageEndSavingArgs args)
        {
            KProgress progress = new KProgress();
            // Integer division: with PageCount 4, PageIndex 1 reports 25.
            progress.SetProgress(args.PageIndex * 100 / args.PageCount);
            m_dispatcher.SendProgress(m_nTaskID, progress, "");
        }



    }

}
