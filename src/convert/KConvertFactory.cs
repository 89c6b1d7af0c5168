/*
 * Maps a conversion command to the worker object that performs it, and hands every worker the same
 * dispatcher. Most commands pick a fixed worker class by their source or target format. The
 * PDF-to-image and image-to-PDF groups instead read an engine setting from an ini file beside the
 * running executable, then choose between the native KPdfNative path and a managed worker.
 * Commands not named in the switch leave the result null.
 */
using System;

using Pdfcore.Src.Protocol;
using Pdfcore.Src.Convert.Pdf;
using Pdfcore.Src.Convert.Word;
using Pdfcore.Src.Convert.Image;
using Pdfcore.Src.Convert.Excel;
using Pdfcore.Src.Convert.PPT;
using Pdfcore.Src.Convert.Txt;
using Pdfcore.Src.Dispatch;
using Pdfcore.Src.Defines;

namespace Pdfcore.Src.Convert
{
    class KConvertFactory
    {
        public static IPdfWork Create(IDispatcher dispatcher, KCommandType cmd)
        {
            // The ini path is built from the directory of the process's main module, not the
            // working directory, so an executable at X:\bin\host.exe reads
            // X:\bin\data\svtcore.ini.
            string strFileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            string strCurPath = System.IO.Path.GetDirectoryName(strFileName);
            string strFullPath = System.IO.Path.Combine(strCurPath, "data\\svtcore.ini");

            // The reader is created before the switch for every command, although only the two
            // image groups read a value from it.
            var iniReader = new DriverSubmit.IniFile(strFullPath);

            IPdfWork work = null;
            switch (cmd)
            {
                // Only the command group reaches the worker, so doc and docx targets both get a
                // KToWord built from the dispatcher alone.
                case KCommandType.pdf_to_doc:
                case KCommandType.pdf_to_docx:
                    work = new KToWord(dispatcher);
                    break;
                case KCommandType.pdf_to_pptx:
                    work = new KToPPT(dispatcher);
                    break;
                case KCommandType.pdf_to_xls:
                case KCommandType.pdf_to_xlsx:
                    work = new KToExcel(dispatcher);
                    break;
                case KCommandType.pdf_to_jpg:
                case KCommandType.pdf_to_png:
                case KCommandType.pdf_to_bmp:
                case KCommandType.pdf_to_tif:
                case KCommandType.pdf_to_gif:
                    {
                        // The engine setting is compared as text. A missing key falls back to "2",
                        // which selects KPdfNative with the PDF-to-image opcode; any other text,
                        // such as "1" or " 2", selects the managed KToImage.
                        var strEngine = iniReader.IniReadValue("svtcore", "pdf_to_image", "2");
                        if (strEngine == "2")
                        {
                            work = new KPdfNative(dispatcher, fpconvert.PDF.CODE_PDF_TO_IMAGE);
                        }
                        else
                        {
                            work = new KToImage(dispatcher);
                        }
                    }
                    break;
                case KCommandType.pdf_to_txt:
                    work = new KToTxt(dispatcher);
                    break;
                case KCommandType.doc_to_pdf:
                case KCommandType.docx_to_pdf:
                    work = new Pdfcore.Src.Convert.Word.KToPdf(dispatcher);
                    break;
                case KCommandType.jpg_to_pdf:
                case KCommandType.png_to_pdf:
                case KCommandType.bmp_to_pdf:
                    {
                        // This follows the same rule as the image-export group, under the
                        // image_to_pdf key: only the exact text "2", which is also the default,
                        // routes to KPdfNative.
                        var strEngine = iniReader.IniReadValue("svtcore", "image_to_pdf", "2");
                        if (strEngine == "2")
                        {
                            work = new KPdfNative(dispatcher, fpconvert.PDF.CODE_IMAGE_TO_PDF);
                        }
                        else
                        {
                            work = new Pdfcore.Src.Convert.Image.KToPdf(dispatcher);
                        }
                    }
                    break;
                case KCommandType.xls_to_pdf:
                case KCommandType.xlsx_to_pdf:
                    work = new Pdfcore.Src.Convert.Excel.KToPdf(dispatcher);
                    break;
                case KCommandType.ppt_to_pdf:
                case KCommandType.pptx_to_pdf:
                    work = new Pdfcore.Src.Convert.PPT.KToPdf(dispatcher);
                    break;
                case KCommandType.txt_to_pdf:
                    work = new Pdfcore.Src.Convert.Txt.KToPdf(dispatcher);
                    break;
            }

            // Null when cmd matched none of the cases above.
            return work;
        } // fun
    } // class
} // namespace
