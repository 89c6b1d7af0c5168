/*
 * Turns a single image file into a one-page PDF. The task JSON gives the source image and the
 * target path. The image is added as a paragraph on one new page, and the document is saved to the
 * target.
 */
using Newtonsoft.Json.Linq;

using Pdfcore.Src.Protocol.Convert;

namespace Pdfcore.Src.Convert.Image
{
    // 一张图片转为一页 PDF
    class KToPdf : KConvertWorkBase
    {
        public KToPdf(IDispatcher dispatcher)
            : base(dispatcher)
        {
        } // fun

        protected override bool ProcessImpl(int nTaskId, JObject json, out string strError)
        {
            strError = "";

            // A null input ends the task with the input error text, and no file is written.
            KInput input = PrepareInput(json);
            if (input == null)
            {
                strError = Constant.Text.EXCEPTION_INPUT;
                return false;
            } // if

            Aspose.Pdf.Document doc = new Aspose.Pdf.Document();
            Aspose.Pdf.Page page = doc.Pages.Add();
            Aspose.Pdf.Image image = new Aspose.Pdf.Image();
            image.File = input.source_path;
            page.Paragraphs.Add(image);

            // There is no progress between the start and 90; the save is the only remaining step
            // before 100.
            UpdateProgress(90);

            CheckAbort();

            doc.Save(input.target_path);

            UpdateProgress(100);

            return true;
        } // fun
    } // class
} // namespace
