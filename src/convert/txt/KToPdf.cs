/*
 * Converts a plain-text file to a PDF with one text fragment using Aspose.Pdf. After the usual
 * input parsing and the copy of a read-only source, it guesses the file's encoding from its bytes
 * and reads the whole file with that encoding. The text goes onto one added page as a single
 * 12-point fragment, and the document is saved only if that step succeeded. The encoding guess
 * prefers UTF-8 when the whole content is valid UTF-8 or starts with the UTF-8 byte order mark.
 * Otherwise it tries two fixed UTF-16 prefixes and then falls back to the system default encoding.
 */
using System;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Pdfcore.Src.Protocol.Convert;
using Pdfcore.Src.Dispatch;
using Pdfcore.Src.App;
using System.IO;

namespace Pdfcore.Src.Convert.Txt
{
    class KToPdf : KConvertWorkBase
    {
        public KToPdf(IDispatcher dispatcher)
            : base(dispatcher)
        {
        } // fun

        protected override bool ProcessImpl(int nTaskId, JObject json, out string strError)
        {
            strError = "";

            // 解析参数
            KInput input = KInput.Parse(json);
            if (input == null)
            {
                strError = Constant.Text.EXCEPTION_INPUT;
                return false;
            } // if
                
            UpdateProgress(0);

            CheckAbort();

            if (!KUtils.IsFileWritable(input.source_path))
            {
                string strPath = KUtils.CopyToTempFolder(input.source_path);
                if (strPath.Length != 0) input.source_path = strPath;
            }
          

            bool b = false;

            Aspose.Pdf.Text.FontRepository.LoadFonts();
            var doc = new Aspose.Pdf.Document();
            var page = doc.Pages.Add();

            try
            {
                // 添加文本
                System.Text.Encoding encoding = GetType(input.source_path);
                TextReader tr = new StreamReader(input.source_path, encoding);
                var strText = tr.ReadToEnd();
                var fragment = new Aspose.Pdf.Text.TextFragment(strText);
                fragment.TextState.Font = Aspose.Pdf.Text.FontRepository.FindFont("Microsoft Yahei", true);
                fragment.TextState.FontSize = 12f;

                page.Paragraphs.Add(fragment);

                // There is no per-page loop, so progress jumps straight from 0 to 90 once the text
                // is placed.
                UpdateProgress(90);

                b = true;
            }
            catch (Exception e)
            {
                strError = e.Message;
            }

            // Save sits outside the try, so a save failure throws to Process instead of being
            // returned in strError.
            if (b)
            {
                doc.Save(input.target_path);
            }

            UpdateProgress(100);

            return b;
        } // fun

        #region 判断文件的编码类型
        /// <summary>
        /// 给定文件的路径，读取文件的二进制数据，判断文件的编码类型
        /// </summary>
        /// <param name="FILE_NAME">文件路径</param>
        /// <returns>文件的编码类型</returns>
        private System.Text.Encoding GetType(string FILE_NAME)
        {
            // Detection opens the file on its own; the StreamReader in ProcessImpl then opens it
            // again from the start.
            System.IO.FileStream fs = new System.IO.FileStream(FILE_NAME, System.IO.FileMode.Open,
                System.IO.FileAccess.Read);
            System.Text.Encoding r = GetType(fs);
            fs.Close();
            return r;
        }

        /// <summary>
        /// 通过给定的文件流，判断文件的编码类型
        /// </summary>
        /// <param name="fs">文件流</param>
        /// <returns>文件的编码类型</returns>
        private System.Text.Encoding GetType(System.IO.FileStream fs)
        {
            byte[] Unicode = new byte[] { 0xFF, 0xFE, 0x41 };
            byte[] UnicodeBIG = new byte[] { 0xFE, 0xFF, 0x00 };
            byte[] UTF8 = new byte[] { 0xEF, 0xBB, 0xBF }; //带BOM
            System.Text.Encoding reVal = System.Text.Encoding.Default;

            System.IO.BinaryReader r = new System.IO.BinaryReader(fs, System.Text.Encoding.Default);
            int i;
            int.TryParse(fs.Length.ToString(), out i);
            byte[] ss = r.ReadBytes(i);
            // The UTF-8 scan runs first and short-circuits the byte checks. An empty file passes
            // the scan and gets UTF-8 without indexing ss, and a pure ASCII file is also reported
            // as UTF-8.
            if (IsUTF8Bytes(ss) || (ss[0] == 0xEF && ss[1] == 0xBB && ss[2] == 0xBF))
            {
                reVal = System.Text.Encoding.UTF8;
            }
            else if (ss[0] == 0xFE && ss[1] == 0xFF && ss[2] == 0x00)
            {
                reVal = System.Text.Encoding.BigEndianUnicode;
            }
            else if (ss[0] == 0xFF && ss[1] == 0xFE && ss[2] == 0x41)
            {
                reVal = System.Text.Encoding.Unicode;
            }
            r.Close();
            return reVal;

        }

        private static bool IsUTF8Bytes(byte[] data)
        {
            int charByteCounter = 1; //计算当前正分析的字符应还有的字节数
            byte curByte; //当前分析的字节.
            for (int i = 0; i < data.Length; i++)
            {
                curByte = data[i];
                // A counter of 1 means a new character starts here. Bytes below 0x80 are
                // single-byte characters and need no further check.
                if (charByteCounter == 1)
                {
                    if (curByte >= 0x80)
                    {
                        //判断当前
                        while (((curByte <<= 1) & 0x80) != 0)
                        {
                            charByteCounter++;
                        }
                        //标记位首位若为非0 则至少以2个1开始 如:110XXXXx
                        //0xC0 1100 0000，if (charByteCounter == 1||charByteCounter > 6)如果一个字符的byte数如果小于2，或者大于6也不对。
                        if (charByteCounter == 1 || charByteCounter > 6)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    //若是UTF-8 此时第一位必须为1
                    if ((curByte & 0xC0) != 0x80)
                    {
                        return false;
                    }
                    charByteCounter--;
                }
            }
            // The data ended in the middle of a multi-byte character, for example E4 B8 with no
            // third byte. The exception propagates to the catch in ProcessImpl, whose error text
            // then becomes this message.
            if (charByteCounter > 1)
            {
                throw new Exception("非预期的byte格式");
            }
            return true;
        }
        #endregion
    } // class

    
} // namespace
