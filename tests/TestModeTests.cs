/*
 * Checks how svtcore's test mode reports bad input: no arguments, a command with no work behind
 * it, an unknown command name, and a conversion that lacks its target. Each case is matched either
 * by exit code or by exact error text in the printed log.
 */
namespace Svtcore.Tests
{
    public class TestModeTests
    {
        [Fact]
        public void NoArgumentsExitsWithArgsError()
        {
            // With no arguments, svtcore must exit with code 1.
            Assert.Equal(1, Svtcore.Run().Item1);
        } // fun

        [Fact]
        public void CommandWithoutWorkIsNotImplemented()
        {
            string strLog = Svtcore.Test(new { cmd = "pdf_merge", source_path = "a.pdf", target_path = "b.pdf" });
            Assert.Contains("\"error\": \"pdf_merge no impliment.\"", strLog);
        } // fun

        [Fact]
        public void UnknownCommandReportsParseError()
        {
            string strLog = Svtcore.Test(new { cmd = "nonsense" });
            // The error text is the message of the failed parse of the cmd name.
            Assert.Contains("\"error\": \"Requested value 'nonsense' was not found.\"", strLog);
        } // fun

        [Fact]
        public void ConversionWithoutTargetIsIncorrect()
        {
            string strLog = Svtcore.Test(new { cmd = "docx_to_pdf", source_path = Svtcore.Input("three.docx") });
            Assert.Contains("\"result\": 0", strLog);
            // A missing target_path must give result 0 with this error text.
            Assert.Contains("\"error\": \"param is incorrect.\"", strLog);
        } // fun
    } // class
} // namespace
