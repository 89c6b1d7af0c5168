/*
 * Holds a single byte constant named as a license XOR key.
 */
namespace Pdfcore.Src.Constant 
{
    class Number
    {
        public const byte LICENSE_XOR_KEY = 78;
    }
}
