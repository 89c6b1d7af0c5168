/*
 * Two query kinds, page and password, numbered 0 and 1.
 */
namespace Pdfcore.Src.Protocol.Query
{
    enum QueryType
    {
        page = 0,
        password = 1
    }
}
