// Stands in for Aspose.Slides (paid, not served here): only the members that svtcore calls. A presentation is laid
// out by LibreOffice, one PDF page per slide; slides are picked and joined as pages with qpdf.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using Stubs;

namespace Aspose.Slides
{
    public class License : RefusingLicense
    {
    } // class

    public enum SlideSizeScaleType
    {
        DoNotScale,
        EnsureFit,
        Maximize,
    }

    public interface IMasterSlide
    {
    } // interface

    public interface ILayoutSlide
    {
        uint SlideId { get; }
        IMasterSlide MasterSlide { get; }
    } // interface

    public interface ISlide
    {
        ILayoutSlide LayoutSlide { get; }
    } // interface

    class MasterSlide : IMasterSlide
    {
    } // class

    class LayoutSlide : ILayoutSlide
    {
        static uint m_nLastId = 0;

        public LayoutSlide(IMasterSlide master)
        {
            SlideId = ++m_nLastId;
            MasterSlide = master;
        } // fun

        public uint SlideId { get; }
        public IMasterSlide MasterSlide { get; }
    } // class

    // a slide is its page in the presentation's PDF, laid out with its layout and master
    class Slide : ISlide
    {
        public string m_strFile;
        public int m_nPage;

        public ILayoutSlide LayoutSlide { get; set; }
    } // class

    public class SlideCollection : List<ISlide>
    {
        public ISlide InsertClone(int index, ISlide sourceSlide, ILayoutSlide destLayout)
        {
            Slide source = (Slide)sourceSlide;
            Slide slide = new Slide { m_strFile = source.m_strFile, m_nPage = source.m_nPage, LayoutSlide = destLayout };
            Insert(index, slide);
            return slide;
        } // fun
    } // class

    public class MasterSlideCollection : List<IMasterSlide>
    {
        public IMasterSlide AddClone(IMasterSlide sourceMaster)
        {
            MasterSlide master = new MasterSlide();
            Add(master);
            return master;
        } // fun
    } // class

    public class GlobalLayoutSlideCollection : List<ILayoutSlide>
    {
        public ILayoutSlide AddClone(ILayoutSlide sourceLayout, IMasterSlide destMaster)
        {
            LayoutSlide layout = new LayoutSlide(destMaster);
            Add(layout);
            return layout;
        } // fun
    } // class

    public class SlideSize
    {
        public SizeF Size { get; private set; }

        public void SetSize(float width, float height, SlideSizeScaleType scaleType)
        {
            Size = new SizeF(width, height);
        } // fun
    } // class

    public class Presentation
    {
        public Presentation()
        {
            // a new presentation holds one blank slide
            Slides.Add(new Slide { LayoutSlide = AddLayout() });
            SlideSize.SetSize(720, 540, SlideSizeScaleType.DoNotScale);
        } // fun

        public Presentation(string file)
        {
            string strPdf = Tools.TempPath(".pdf");
            Tools.Soffice(file, strPdf, "pdf");
            LayoutSlide layout = AddLayout();
            int nCount = Tools.PageCount(strPdf);
            for (int i = 1; i <= nCount; i++)
            {
                Slides.Add(new Slide { m_strFile = strPdf, m_nPage = i, LayoutSlide = layout });
            }
            Match match = Regex.Match(Tools.Run("pdfinfo", strPdf), @"Page size:\s+([\d.]+) x ([\d.]+)");
            SlideSize.SetSize(float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture), SlideSizeScaleType.DoNotScale);
        } // fun

        // a layout of its own, on a master of its own
        LayoutSlide AddLayout()
        {
            MasterSlide master = new MasterSlide();
            LayoutSlide layout = new LayoutSlide(master);
            Masters.Add(master);
            LayoutSlides.Add(layout);
            return layout;
        } // fun

        public SlideCollection Slides { get; } = new SlideCollection();
        public MasterSlideCollection Masters { get; } = new MasterSlideCollection();
        public GlobalLayoutSlideCollection LayoutSlides { get; } = new GlobalLayoutSlideCollection();
        public SlideSize SlideSize { get; } = new SlideSize();

        public void Save(string fname, Aspose.Slides.Export.SaveFormat format)
        {
            // a blank slide has no page to print
            Tools.Join(Slides.Cast<Slide>().Where(slide => slide.m_strFile != null).Select(slide => (slide.m_strFile, slide.m_nPage)), fname);
        } // fun
    } // class
} // namespace

namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Pdf = 1,
    }
} // namespace
