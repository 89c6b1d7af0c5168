using Pdfcore.Src.Convert;
using Pdfcore.Src.Defines;
using Pdfcore.Src.Protocol;

namespace Pdfcore.Src.Factory
{
    class KWorkFactory
    {
        // 转换命令 (pdf_to_doc ... txt_to_pdf) 由 KConvertMain 处理, 其余命令未实现
        public static IWork Create(IApp app, IDispatcher dispatcher, KCommandType cmd)
        {
            // Relies on the declaration order of KCommandType: any value declared between the two
            // bounds is routed to KConvertMain.
            if (cmd >= KCommandType.pdf_to_doc && cmd <= KCommandType.txt_to_pdf)
            {
                return new KConvertMain(app, dispatcher);
            }
            return null;
        } // fun
    } // class
} // namespace
