/*
 * Writes the gathered pages as a Word file. When the target's extension, lowercased, equals
 * FILE_EXT_WORD, the Doc format is used; any other extension gets DocX.
 */
using System.IO;

namespace Pdfcore.Src.Convert.Pdf
{
    class KToWord : KPdfPagesWorkBase
    {
        public KToWord(IDispatcher dispatcher)
            : base(dispatcher)
        {
        } // fun

        protected override void Save(Aspose.Pdf.Document pdfNewDocument, string strTargetPath)
        {
            string strExt = Path.GetExtension(strTargetPath).ToLower();
            pdfNewDocument.Save(strTargetPath, strExt == Constant.Text.FILE_EXT_WORD ? Aspose.Pdf.SaveFormat.Doc : Aspose.Pdf.SaveFormat.DocX);
        } // fun
    } // class
} // namespace
