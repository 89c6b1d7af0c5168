/*
 * Renders each selected PDF page directly to its own image file beside the target. The new
 * document stays empty, so Save does nothing.
 */
using System.IO;

using Aspose.Pdf.Devices;

namespace Pdfcore.Src.Convert.Pdf
{
    class KToImage : KPdfPagesWorkBase
    {
        /// <summary>
        /// Rendering resolution in dots per inch, used for every image format.
        /// </summary>
        protected const int RESOLUTION = 150;

        public KToImage(IDispatcher dispatcher)
            : base(dispatcher)
        {
        } // fun

        // 第 p 页写到目标旁: <目标名>_<p><扩展名>, 格式由扩展名决定
        protected override void ProcessPage(Aspose.Pdf.Document pdfDocument, int pageIndex, Aspose.Pdf.Document pdfNewDocument, string strTargetPath)
        {
            string strExt = Path.GetExtension(strTargetPath).ToLower();
            string strDir = Path.GetDirectoryName(Path.GetFullPath(strTargetPath));
            // For example, target "out/a.PNG" and page 3 give "<full path of out>/a_3.PNG". The
            // file name keeps the original case, while the format choice uses the lowercased
            // extension.
            string strPath = Path.Combine(strDir, Path.GetFileNameWithoutExtension(strTargetPath) + "_" + pageIndex.ToString() + Path.GetExtension(strTargetPath));

            Resolution resolution = new Resolution(RESOLUTION);
            // The TIFF device takes a page range of the whole document; here the range is just
            // this one page.
            if (strExt == Constant.Text.FILE_EXT_TIF || strExt == Constant.Text.FILE_EXT_TIFF)
            {
                new TiffDevice(resolution).Process(pdfDocument, pageIndex, pageIndex, strPath);
                return;
            }

            // Any extension not matched below falls back to PNG encoding. The file is still
            // written with the target's own extension.
            ImageDevice device = new PngDevice(resolution);
            if (strExt == Constant.Text.FILE_EXT_JPG || strExt == Constant.Text.FILE_EXT_JPEG)
                device = new JpegDevice(resolution);
            else if (strExt == Constant.Text.FILE_EXT_BMP)
                device = new BmpDevice(resolution);
            else if (strExt == Constant.Text.FILE_EXT_GIF)
                device = new GifDevice(resolution);
            device.Process(pdfDocument.Pages[pageIndex], strPath);
        } // fun

        // 每页已写成图片
        protected override void Save(Aspose.Pdf.Document pdfNewDocument, string strTargetPath)
        {
        } // fun
    } // class
} // namespace
