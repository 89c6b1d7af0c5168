/*
 * Extracts the text of the gathered pages and writes it to the target path as one UTF-8 file.
 */
using System.IO;
using System.Text;

namespace Pdfcore.Src.Convert.Pdf
{
    class KToTxt : KPdfPagesWorkBase
    {
        public KToTxt(IDispatcher dispatcher)
            : base(dispatcher)
        {
        } // fun

        // 逐页取文本, 以 UTF-8 写入目标文件
        protected override void Save(Aspose.Pdf.Document pdfNewDocument, string strTargetPath)
        {
            StringBuilder builder = new StringBuilder();
            // Pages are numbered from 1. Each page's text is appended directly, with no separator
            // added between pages.
            for (int i = 1; i <= pdfNewDocument.Pages.Count; i++)
            {
                Aspose.Pdf.Text.TextAbsorber absorber = new Aspose.Pdf.Text.TextAbsorber();
                pdfNewDocument.Pages[i].Accept(absorber);
                builder.Append(absorber.Text);
            }
            File.WriteAllText(strTargetPath, builder.ToString(), Encoding.UTF8);
        } // fun
    } // class
} // namespace
