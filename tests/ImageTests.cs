/*
 * Drives svtcore's test mode to render chosen pages of a PDF into numbered image files, and to
 * place a single image on a one-page PDF. Results are checked by output names, leading bytes, and
 * the pdfinfo and pdfimages tools. Every test first calls SetEngine, which overwrites the shared
 * ini file, so an engine choice holds only until the next test writes that file.
 */
namespace Svtcore.Tests
{
    // PDF to images and images to PDF, through the native engine (the default) or Aspose (data/svtcore.ini set to 1);
    // one class, so that its tests, which set that file, run one at a time
    public class ImageTests
    {
        /// <summary>
        /// An empty file leaves the default engine, while the other content sets both the
        /// pdf_to_image and image_to_pdf keys to 1; the file is replaced whole on each call, never
        /// merged.
        /// </summary>
        static void SetEngine(bool bNative)
        {
            string strIni = Path.Combine(Svtcore.Dir, "data", "svtcore.ini");
            // The data folder may not exist on a first run, and WriteAllText would throw without
            // it.
            Directory.CreateDirectory(Path.GetDirectoryName(strIni));
            File.WriteAllText(strIni, bNative ? "" : "[svtcore]\npdf_to_image=1\nimage_to_pdf = 1\n");
        } // fun

        [Theory]
        [InlineData(true, "pdf_to_png", ".png", "89-50-4E-47")]
        [InlineData(false, "pdf_to_png", ".png", "89-50-4E-47")]
        [InlineData(false, "pdf_to_jpg", ".jpg", "FF-D8-FF")]
        [InlineData(false, "pdf_to_bmp", ".bmp", "42-4D")]
        [InlineData(false, "pdf_to_gif", ".gif", "47-49-46-38")]
        [InlineData(false, "pdf_to_tif", ".tif", "49-49-2A-00")]
        public void ImageOfEachChosenPage(bool bNative, string strCmd, string strExt, string strMagic)
        {
            SetEngine(bNative);
            string strTarget = Svtcore.Output("report" + strExt);
            // Two pages are asked for, out of order, and the log is later searched for KPdfNative,
            // which must appear exactly when the native engine was chosen.
            string strLog = Svtcore.Test(new { cmd = strCmd, source_path = Svtcore.Input("three.pdf"), target_path = strTarget, pages = new[] { 2, 1 } });
            Svtcore.AssertSucceeded(strLog);
            Assert.Equal(bNative, strLog.Contains("KPdfNative"));

            // Output makes a fresh temporary folder per call, so this listing holds only this
            // run's images, sorted by name so that report_1 comes before report_2.
            string[] arrImages = Directory.GetFiles(Path.GetDirectoryName(strTarget)).Order().ToArray();
            Assert.Equal(new[] { "report_1" + strExt, "report_2" + strExt }, arrImages.Select(Path.GetFileName));
            // BitConverter.ToString writes bytes as upper-case hex pairs joined by hyphens, the
            // same form as strMagic, so this compares each file's leading bytes with the expected
            // prefix.
            Assert.All(arrImages, s => Assert.StartsWith(strMagic, BitConverter.ToString(File.ReadAllBytes(s))));
            // Different contents show that two pages were rendered, not one page written twice.
            Assert.NotEqual(File.ReadAllBytes(arrImages[0]), File.ReadAllBytes(arrImages[1]));
        } // fun

        [Theory]
        [InlineData(true, "png_to_pdf", "pic.png")]
        [InlineData(false, "jpg_to_pdf", "pic.jpg")]
        public void ImageOnOnePage(bool bNative, string strCmd, string strSource)
        {
            SetEngine(bNative);
            string strTarget = Svtcore.Output("out.pdf");
            Svtcore.AssertSucceeded(Svtcore.Test(new { cmd = strCmd, source_path = Svtcore.Input(strSource), target_path = strTarget }));
            // pdfinfo pads its labels with spaces, so the spacing must match exactly for the page
            // count of 1 to be found.
            Assert.Contains("Pages:           1", Svtcore.Tool("pdfinfo", strTarget).Item2);
            Assert.Contains("image", Svtcore.Tool("pdfimages", "-list", strTarget).Item2);
        } // fun

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PagePastTheEndFails(bool bNative)
        {
            SetEngine(bNative);
            // Page 9 is meant to lie past the end of the input, and both engines must report
            // failure rather than skip it.
            string strLog = Svtcore.Test(new { cmd = "pdf_to_png", source_path = Svtcore.Input("three.pdf"), target_path = Svtcore.Output("report.png"), pages = new[] { 9 } });
            Svtcore.AssertFailed(strLog);
        } // fun
    } // class
} // namespace
