/*
 * Loads a license file stored beside the executable, decodes it into an in-memory stream, and
 * applies that one stream to the Aspose Words, Pdf, Cells and Slides libraries. Initialize must
 * succeed before any Active method runs, because they all read the stream it creates. Each Active
 * method applies its license at most once per instance, guarded by its own flag, and rewinds the
 * shared stream first because the previous SetLicense call left it at a later position.
 */
using System;
using System.IO;

using Pdfcore.Src.Log;

using Aspose.Pdf;
using Aspose.Words;
using Aspose.Cells;

namespace Pdfcore.Src.License
{
    class KLicenseHost
    {
        protected Stream m_stmLicense = null;

        public KLicenseHost()
        {
        }

        public bool Initialize()
        {
            bool b = false;

            try
            {
                // A missing file returns false without an exception. Read errors are caught and
                // logged, and they also give false.
                b = ReadLicense();
            }
            catch (Exception e)
            {
                b = false;
                KLog.WriteLog("ReadLicense fail, error:" + e.Message);
            } // try(catch)
             
            return b;
        } // fun

        public void ActiveAll()
        {
            ActiveWord();
            ActivePdf();
            ActiveExcel();
            ActiveSlides();
        }

        protected bool m_bActiveWord = false;
        public void ActiveWord()
        {
            if (m_bActiveWord)
                return;
            // The flag is set before SetLicense, so if SetLicense throws, later calls do not
            // retry.
            m_bActiveWord = true;

            Aspose.Words.License license = new Aspose.Words.License();
            m_stmLicense.Seek(0, SeekOrigin.Begin);
            license.SetLicense(m_stmLicense);
        } // fun

        protected bool m_bActivePdf = false;
        public void ActivePdf()
        {
            if (m_bActivePdf)
                return;
            m_bActivePdf = true;

            Aspose.Pdf.License license = new Aspose.Pdf.License();
            m_stmLicense.Seek(0, SeekOrigin.Begin);
            license.SetLicense(m_stmLicense);
        } // fun

        protected bool m_bActiveExcel = false;
        public void ActiveExcel()
        {
            if (m_bActiveExcel)
                return;
            m_bActiveExcel = true;

            Aspose.Cells.License license = new Aspose.Cells.License();
            m_stmLicense.Seek(0, SeekOrigin.Begin);
            license.SetLicense(m_stmLicense);
        } // fun

        protected bool m_bActivePpt = false;

        protected bool m_bActiveCAD = false;

        protected bool m_bActiveSlides = false;
        public void ActiveSlides()
        {
            if (m_bActiveSlides)
                return;
            m_bActiveSlides = true;

            Aspose.Slides.License license = new Aspose.Slides.License();
            m_stmLicense.Seek(0, SeekOrigin.Begin);
            license.SetLicense(m_stmLicense);
        } // fun

        protected bool ReadLicense()
        {
            string strLicensePath = CalcLicensePath();
            if (!System.IO.File.Exists(strLicensePath))
            {
                return false;
            }

            DecodeLicense(strLicensePath);

            return true;
        } // fun

        protected string CalcLicensePath()
        {
            // 当前目录
            string strFileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            string strCurPath = System.IO.Path.GetDirectoryName(strFileName);
            // For example, an executable in X:\bin gives X:\bin\AppCer.config.
            string strFullPath = System.IO.Path.Combine(strCurPath, "AppCer.config");

            return strFullPath;
        } // fun

        protected void DecodeLicense(string strLicensePath)
        {
            byte[] byteCer = System.IO.File.ReadAllBytes(strLicensePath);

            for (int i = 0; i < byteCer.Length; i++)
            {
                // Every byte is XORed with one fixed value before the bytes are used as the
                // license stream.
                byteCer[i] = (byte)(byteCer[i] ^ 78);
            }

            // The stream is read-only over the decoded array and is kept for the host's lifetime,
            // so each Active method can rewind and reread it.
            m_stmLicense = new System.IO.MemoryStream(byteCer, false);
        } // fun

    } // class
} // namespace

// KLicenseHost
