// Stands in for Aspose.Pdf (paid, not served here): only the members that svtcore calls. Pages are picked and
// joined with qpdf, read with pdftotext, rendered with pdftoppm and ImageMagick; new pages are laid out by LibreOffice.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

using Stubs;

namespace Aspose.Pdf
{
    public class License : RefusingLicense
    {
    } // class

    public enum SaveFormat
    {
        Pdf = 0,
        Doc = 1,
        DocX = 6,
        Excel = 9,
        Pptx = 14,
    }

    public class Document
    {
        public Document()
        {
            Pages = new PageCollection();
        } // fun

        // as the real one, it keeps reading the file as long as it is in use
        public Document(string filename)
            : this()
        {
            int nCount = Tools.PageCount(filename);
            for (int i = 1; i <= nCount; i++)
            {
                Pages.m_listPage.Add(new Page(filename, i));
            }
        } // fun

        public Document(Stream input)
            : this(Tools.SaveStream(input, ".pdf"))
        {
        } // fun

        public PageCollection Pages { get; }

        public void Save(string outputFileName)
        {
            List<(string, int)> listPages = new List<(string, int)>();
            foreach (Page page in Pages.m_listPage)
            {
                listPages.AddRange(page.PdfPages());
            }
            Tools.Join(listPages, outputFileName);
        } // fun

        public void Save(string outputFileName, SaveFormat format)
        {
            if (format == SaveFormat.Pdf)
            {
                Save(outputFileName);
                return;
            }
            string strPdf = Tools.TempPath(".pdf");
            Save(strPdf);
            if (format == SaveFormat.Pptx)
            {
                Tools.Soffice(strPdf, outputFileName, "pptx", "impress_pdf_import");
            }
            else if (format == SaveFormat.Excel)
            {
                // rows of the laid-out text, split into cells at runs of two or more spaces
                StringBuilder builder = new StringBuilder();
                foreach (string strLine in Tools.Run("pdftotext", "-layout", "-enc", "UTF-8", strPdf, "-").Split('\n', '\f'))
                {
                    IEnumerable<string> cells = System.Text.RegularExpressions.Regex.Split(strLine.Trim(), " {2,}");
                    builder.AppendLine(string.Join(",", cells.Select(s => "\"" + s.Replace("\"", "\"\"") + "\"")));
                }
                string strCsv = Tools.TempPath(".csv");
                File.WriteAllText(strCsv, builder.ToString());
                string strExt = Path.GetExtension(outputFileName).ToLower();
                Tools.Soffice(strCsv, outputFileName, strExt == ".xls" ? "xls" : "xlsx", "CSV:44,34,76");
            }
            else
            {
                // Keeps only the plain text of the pages, unlike Aspose.Pdf, which keeps layout
                // and images.
                string strTxt = Tools.TempPath(".txt");
                File.WriteAllText(strTxt, Tools.Run("pdftotext", "-enc", "UTF-8", strPdf, "-"));
                Tools.Soffice(strTxt, outputFileName, format == SaveFormat.Doc ? "doc" : "docx", "Text (encoded):UTF8");
            }
        } // fun
    } // class

    public class PageCollection
    {
        internal List<Page> m_listPage = new List<Page>();

        public int Count
        {
            get { return m_listPage.Count; }
        }

        // 1-based, as in the real one
        public Page this[int index]
        {
            get
            {
                if (index < 1 || index > m_listPage.Count)
                    throw new IndexOutOfRangeException("Invalid index: " + index + ", the document has " + m_listPage.Count + " pages.");
                return m_listPage[index - 1];
            }
        }

        public Page Add()
        {
            Page page = new Page(null, 0);
            m_listPage.Add(page);
            return page;
        } // fun

        public Page Add(Page entity)
        {
            Page page = new Page(entity.m_strFile, entity.m_nNumber);
            m_listPage.Add(page);
            return page;
        } // fun
    } // class

    public class Page
    {
        internal readonly string m_strFile;
        internal readonly int m_nNumber;

        internal Page(string strFile, int nNumber)
        {
            m_strFile = strFile;
            m_nNumber = nNumber;
            Paragraphs = new Paragraphs();
        } // fun

        public Paragraphs Paragraphs { get; }

        public void Accept(Aspose.Pdf.Text.TextAbsorber visitor)
        {
            string strPage = m_nNumber.ToString();
            visitor.Text = Tools.Run("pdftotext", "-f", strPage, "-l", strPage, "-enc", "UTF-8", m_strFile, "-");
        } // fun

        // the PDF pages that this page stands for: its own, or those its paragraphs are laid out on
        internal IEnumerable<(string, int)> PdfPages()
        {
            // A page added empty gives no PDF page and is left out when saved, unlike Aspose.Pdf,
            // which saves it blank.
            if (m_strFile != null)
                return new[] { (m_strFile, m_nNumber) };
            return Paragraphs.m_listParagraph.SelectMany(paragraph =>
            {
                string strPdf = paragraph.Render();
                return Enumerable.Range(1, Tools.PageCount(strPdf)).Select(n => (strPdf, n));
            }).ToList();
        } // fun
    } // class

    public class Paragraphs
    {
        internal List<BaseParagraph> m_listParagraph = new List<BaseParagraph>();

        public void Add(BaseParagraph paragraph)
        {
            m_listParagraph.Add(paragraph);
        } // fun
    } // class

    public abstract class BaseParagraph
    {
        // lays the paragraph out on pages of a new PDF and returns its path
        internal abstract string Render();
    } // class

    public class Image : BaseParagraph
    {
        public string File { get; set; }

        internal override string Render()
        {
            // LibreOffice Draw puts the picture on one page, shrunk to fit
            string strPdf = Tools.TempPath(".pdf");
            Tools.Soffice(File, strPdf, "pdf");
            return strPdf;
        } // fun
    } // class
} // namespace

namespace Aspose.Pdf.Text
{
    public class Font
    {
        internal Font(string strName)
        {
            FontName = strName;
        } // fun

        public string FontName { get; }
    } // class

    public static class FontRepository
    {
        // LibreOffice loads the system's fonts itself
        public static void LoadFonts()
        {
        } // fun

        // a font missing here is substituted by LibreOffice at layout, as fontconfig does
        public static Font FindFont(string fontName, bool ignoreCase)
        {
            // Never throws, unlike Aspose.Pdf, which throws when the font is not found.
            return new Font(fontName);
        } // fun
    } // class

    public class TextFragmentState
    {
        public Font Font { get; set; }
        public float FontSize { get; set; } = 12f;
    } // class

    public class TextFragment : BaseParagraph
    {
        protected readonly string m_strText;

        public TextFragment(string text)
        {
            m_strText = text;
            TextState = new TextFragmentState();
        } // fun

        public TextFragmentState TextState { get; }

        internal override string Render()
        {
            string strStyle = "margin:0;font-size:" + TextState.FontSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt" + (TextState.Font == null ? "" : ";font-family:'" + TextState.Font.FontName + "'");
            StringBuilder builder = new StringBuilder("<html><body>");
            foreach (string strLine in m_strText.Replace("\r\n", "\n").Split('\n'))
            {
                builder.Append("<p style=\"" + strStyle + "\">" + (strLine.Length == 0 ? "&nbsp;" : WebUtility.HtmlEncode(strLine)) + "</p>\n");
            }
            builder.Append("</body></html>");
            string strHtml = Tools.TempPath(".html");
            File.WriteAllText(strHtml, builder.ToString());
            string strPdf = Tools.TempPath(".pdf");
            Tools.Soffice(strHtml, strPdf, "pdf", "HTML (StarWriter)");
            return strPdf;
        } // fun
    } // class

    public class TextAbsorber
    {
        public string Text { get; internal set; } = "";
    } // class
} // namespace

namespace Aspose.Pdf.Devices
{
    public class Resolution
    {
        public Resolution(int value)
        {
            X = value;
        } // fun

        public int X { get; }
    } // class

    public abstract class ImageDevice
    {
        protected ImageDevice(Resolution resolution)
        {
            Resolution = resolution;
        } // fun

        public Resolution Resolution { get; }

        // the image's kind is that of the extension that the device stands for
        protected abstract string Extension { get; }

        public void Process(Page page, string outputFileName)
        {
            string strImage = Tools.TempPath(Extension);
            Tools.Render(page.m_strFile, page.m_nNumber, page.m_nNumber, Resolution.X, strImage);
            File.Move(strImage, outputFileName, true);
        } // fun
    } // class

    public class JpegDevice : ImageDevice
    {
        public JpegDevice(Resolution resolution) : base(resolution) { }
        protected override string Extension { get { return ".jpg"; } }
    } // class

    public class PngDevice : ImageDevice
    {
        public PngDevice(Resolution resolution) : base(resolution) { }
        protected override string Extension { get { return ".png"; } }
    } // class

    public class BmpDevice : ImageDevice
    {
        public BmpDevice(Resolution resolution) : base(resolution) { }
        protected override string Extension { get { return ".bmp"; } }
    } // class

    public class GifDevice : ImageDevice
    {
        public GifDevice(Resolution resolution) : base(resolution) { }
        protected override string Extension { get { return ".gif"; } }
    } // class

    public class TiffDevice
    {
        public TiffDevice(Resolution resolution)
        {
            Resolution = resolution;
        } // fun

        public Resolution Resolution { get; }

        // pages fromPage to toPage, 1-based, into one TIFF
        public void Process(Document document, int fromPage, int toPage, string outputFileName)
        {
            Page page = document.Pages[fromPage];
            string strImage = Tools.TempPath(".tif");
            Tools.Render(page.m_strFile, page.m_nNumber, document.Pages[toPage].m_nNumber, Resolution.X, strImage);
            File.Move(strImage, outputFileName, true);
        } // fun
    } // class
} // namespace
