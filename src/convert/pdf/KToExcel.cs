namespace Pdfcore.Src.Convert.Pdf
{
    class KToExcel : KPdfPagesWorkBase
    {
        public KToExcel(IDispatcher dispatcher)
            : base(dispatcher)
        {
        } // fun

        // .xls 与 .xlsx 都是 SaveFormat.Excel, 由目标扩展名区分
        protected override void Save(Aspose.Pdf.Document pdfNewDocument, string strTargetPath)
        {
            pdfNewDocument.Save(strTargetPath, Aspose.Pdf.SaveFormat.Excel);
        } // fun
    } // class
} // namespace
