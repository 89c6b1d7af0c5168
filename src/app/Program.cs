/*
 * Declares the two task interfaces, IWork taking the parsed command and IPdfWork without it, plus
 * the entry point, which returns KApp.Run's result as the exit code.
 */
using Pdfcore.Src.Dispatch;
using Pdfcore.Src.Log;
using Newtonsoft.Json.Linq;



namespace Pdfcore.Src
{
    interface IWork
    {
        void Process(int nTaskId, Protocol.KCommandType cmd, JObject json);
    }
    

    interface IPdfWork
    {
        void Process(int nTaskId, JObject json);
    }




}

namespace Pdfcore.App
{
    class Program
    {
        static int Main(string[] args)
        {
            return new KApp().Run(args);
        } // fun
    } // class
} // namespace
