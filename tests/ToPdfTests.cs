/*
 * Converts Word, Excel, PowerPoint and text files to PDF through svtcore's test mode, then reads
 * the PDF's text back to check which pages or sheets are present and in what order. Failure cases
 * cover a page past the end and a target folder that does not exist.
 */
namespace Svtcore.Tests
{
    // Word, Excel, PowerPoint and text to PDF
    public class ToPdfTests
    {
        [Theory]
        [InlineData("docx_to_pdf", "three.docx")]
        [InlineData("pptx_to_pdf", "three.pptx")]
        public void ChosenPagesInOrder(string strCmd, string strSource)
        {
            string strTarget = Svtcore.Output("out.pdf");
            // Pages are asked for as 3 then 1, and AssertPages then needs page three's text before
            // page one's with page two absent, so the requested order must be kept, not sorted.
            string strLog = Svtcore.Test(new { cmd = strCmd, source_path = Svtcore.Input(strSource), target_path = strTarget, pages = new[] { 3, 1 } });
            Svtcore.AssertSucceeded(strLog);
            Svtcore.AssertPages(Svtcore.TextOf(strTarget), "Page three charlie", "Page one alpha");
        } // fun

        [Fact]
        public void ChosenSheetsInOrderWithProgress()
        {
            string strTarget = Svtcore.Output("out.pdf");
            // Entries 4 and 1 are requested from the workbook, and the text must then show sheet
            // three before sheet one, with sheet two absent.
            string strLog = Svtcore.Test(new { cmd = "xlsx_to_pdf", source_path = Svtcore.Input("book.xlsx"), target_path = strTarget, pages = new[] { 4, 1 } });
            Svtcore.AssertSucceeded(strLog);
            Assert.Contains("\"progress\": 50", strLog);
            string strText = Svtcore.TextOf(strTarget);
            // The >= 0 check stops a missing "sheet three" (IndexOf gives -1) from passing as
            // earlier than sheet one; strText is shown as the failure message.
            Assert.True(strText.IndexOf("sheet three") >= 0 && strText.IndexOf("sheet three") < strText.IndexOf("sheet one"), strText);
            Assert.DoesNotContain("sheet two", strText);
        } // fun

        [Theory]
        [InlineData("docx_to_pdf", "three.docx")]
        [InlineData("xlsx_to_pdf", "book.xlsx")]
        [InlineData("pptx_to_pdf", "three.pptx")]
        public void PagePastTheEndFails(string strCmd, string strSource)
        {
            string strLog = Svtcore.Test(new { cmd = strCmd, source_path = Svtcore.Input(strSource), target_path = Svtcore.Output("out.pdf"), pages = new[] { 9 } });
            Svtcore.AssertFailed(strLog);
        } // fun

        [Fact]
        public void UnwritableTargetFails()
        {
            // Output creates only the temporary folder and not the "missing" subfolder, so the
            // target's directory does not exist.
            string strTarget = Svtcore.Output(Path.Combine("missing", "out.pdf"));
            Svtcore.AssertFailed(Svtcore.Test(new { cmd = "pptx_to_pdf", source_path = Svtcore.Input("three.pptx"), target_path = strTarget, pages = new[] { 1 } }));
        } // fun

        [Fact]
        public void TextWithBom()
        {
            string strTarget = Svtcore.Output("out.pdf");
            Svtcore.AssertSucceeded(Svtcore.Test(new { cmd = "txt_to_pdf", source_path = Svtcore.Input("bom.txt"), target_path = strTarget }));
            // The text must start exactly with "Hello", which shows that the byte order mark was
            // not carried into the output, and the accented character must come through intact.
            Assert.StartsWith("Hello BOM café\nline two", Svtcore.TextOf(strTarget));
        } // fun
    } // class
} // namespace
