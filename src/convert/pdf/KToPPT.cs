/*
 * Writes the pages gathered by the base class to the target path as a PPTX presentation.
 */
namespace Pdfcore.Src.Convert.Pdf
{
    class KToPPT : KPdfPagesWorkBase
    {
        public KToPPT(IDispatcher dispatcher)
            : base(dispatcher)
        {
        } // fun

        protected override void Save(Aspose.Pdf.Document pdfNewDocument, string strTargetPath)
        {
            pdfNewDocument.Save(strTargetPath, Aspose.Pdf.SaveFormat.Pptx);
        } // fun
    } // class
} // namespace
