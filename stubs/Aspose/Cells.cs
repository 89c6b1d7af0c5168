// Stands in for Aspose.Cells (paid, not served here): only the members that svtcore calls. A workbook is laid
// out by LibreOffice with one PDF page per sheet (SinglePageSheets); sheets are picked and joined as pages with qpdf.
using System.Collections.Generic;
using System.Linq;

using Aspose.Cells.Rendering;
using Stubs;

namespace Aspose.Cells
{
    public class License : RefusingLicense
    {
    } // class

    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new WorksheetCollection();
        } // fun

        public Workbook(string file)
            : this()
        {
            string strPdf = Tools.TempPath(".pdf");
            Tools.Soffice(file, strPdf, "pdf:calc_pdf_Export:{\"SinglePageSheets\":{\"type\":\"boolean\",\"value\":\"true\"}}");
            int nCount = Tools.PageCount(strPdf);
            for (int i = 1; i <= nCount; i++)
            {
                Worksheets.Add(new Worksheet { m_strFile = strPdf, m_nPage = i });
            }
        } // fun

        public WorksheetCollection Worksheets { get; }

        public void Copy(Workbook source)
        {
            Worksheets.Clear();
            foreach (Worksheet sheet in source.Worksheets)
            {
                Worksheets.Add(new Worksheet { m_strFile = sheet.m_strFile, m_nPage = sheet.m_nPage });
            }
        } // fun

        public void Save(string fileName, PdfSaveOptions saveOptions)
        {
            // a sheet that holds nothing prints no page
            List<Worksheet> listSheets = Worksheets.Where(sheet => sheet.m_strFile != null).Skip(saveOptions.PageIndex).ToList();
            for (int i = 0; i < listSheets.Count; i++)
            {
                saveOptions.PageSavingCallback?.PageStartSaving(new PageStartSavingArgs(i, listSheets.Count));
                saveOptions.PageSavingCallback?.PageEndSaving(new PageEndSavingArgs(i, listSheets.Count));
            }
            Tools.Join(listSheets.Select(sheet => (sheet.m_strFile, sheet.m_nPage)), fileName);
        } // fun
    } // class

    public class WorksheetCollection : List<Worksheet>
    {
        public int Add()
        {
            Add(new Worksheet());
            return Count - 1;
        } // fun
    } // class

    public class Worksheet
    {
        internal string m_strFile;
        internal int m_nPage;

        public void Copy(Worksheet sourceSheet)
        {
            m_strFile = sourceSheet.m_strFile;
            m_nPage = sourceSheet.m_nPage;
        } // fun
    } // class

    public class PdfSaveOptions
    {
        public int PageIndex { get; set; }
        // always so here: LibreOffice lays each sheet out on one page
        public bool AllColumnsInOnePagePerSheet { get; set; }
        public IPageSavingCallback PageSavingCallback { get; set; }
    } // class
} // namespace

namespace Aspose.Cells.Rendering
{
    public interface IPageSavingCallback
    {
        void PageStartSaving(PageStartSavingArgs args);
        void PageEndSaving(PageEndSavingArgs args);
    } // interface

    public class PageStartSavingArgs
    {
        internal PageStartSavingArgs(int nIndex, int nCount)
        {
            PageIndex = nIndex;
            PageCount = nCount;
        } // fun

        public int PageIndex { get; }
        public int PageCount { get; }
    } // class

    public class PageEndSavingArgs
    {
        internal PageEndSavingArgs(int nIndex, int nCount)
        {
            PageIndex = nIndex;
            PageCount = nCount;
        } // fun

        public int PageIndex { get; }
        public int PageCount { get; }
    } // class
} // namespace
