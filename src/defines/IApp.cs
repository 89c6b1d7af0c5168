/*
 * Lets work objects reach the application's shared license host.
 */
using Pdfcore.Src.License;

namespace Pdfcore.Src.Defines
{
    interface IApp
    {
        KLicenseHost GetLicenseHost();
    }
}
