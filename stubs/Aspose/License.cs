// Stands in for the License classes of Aspose.Words, Aspose.Pdf, Aspose.Cells and Aspose.Slides.
// The licence check stays in force: no licence is accepted here, so SetLicense always refuses.
using System;
using System.IO;

namespace Stubs
{
    public class RefusingLicense
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("The Aspose stand-in accepts no licence.");
        } // fun
    } // class
} // namespace
