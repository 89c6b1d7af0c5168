/*
 * These tests run the converter on a three-page PDF, then check both the written file and the log.
 */
namespace Svtcore.Tests
{
    // PDF to Word, PowerPoint, Excel and text
    public class FromPdfTests
    {
        /// <summary>
        /// Each case asks for pages 3 then 1. It expects the output's leading bytes to match the
        /// given signature, and its text to hold page three's words before page one's.
        /// </summary>
        [Theory]
        [InlineData("pdf_to_doc", ".doc", "D0-CF-11-E0")]
        [InlineData("pdf_to_docx", ".docx", "50-4B-03-04")]
        [InlineData("pdf_to_pptx", ".pptx", "50-4B-03-04")]
        [InlineData("pdf_to_xlsx", ".xlsx", "50-4B-03-04")]
        [InlineData("pdf_to_txt", ".txt", "EF-BB-BF")]
        public void ChosenPagesInOrder(string strCmd, string strExt, string strMagic)
        {
            string strTarget = Svtcore.Output("out" + strExt);
            string strLog = Svtcore.Test(new { cmd = strCmd, source_path = Svtcore.Input("three.pdf"), target_path = strTarget, pages = new[] { 3, 1 } });
            Svtcore.AssertSucceeded(strLog);
            Assert.StartsWith(strMagic, BitConverter.ToString(File.ReadAllBytes(strTarget)));
            string strText = strExt == ".txt" ? File.ReadAllText(strTarget) : Svtcore.TextOf(strTarget);
            Svtcore.AssertPages(strText, "Page three charlie", "Page one alpha");
        } // fun

        [Fact]
        public void PagePastTheEndFails()
        {
            // Page 9 lies past the end of three.pdf, so the task must be logged as failed.
            string strLog = Svtcore.Test(new { cmd = "pdf_to_txt", source_path = Svtcore.Input("three.pdf"), target_path = Svtcore.Output("out.txt"), pages = new[] { 9 } });
            Svtcore.AssertFailed(strLog);
        } // fun
    } // class
} // namespace
