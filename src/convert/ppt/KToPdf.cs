/*
 * Builds a PDF from selected slides of a presentation using Aspose.Slides. After parsing the task
 * input, it clones each requested slide into an empty presentation of the same slide size, in
 * request order. Slides that share a source layout reuse one cloned layout. The presentation is
 * saved as PDF when at least one slide was copied, and progress runs from 0 to 90 across the
 * slides and ends at 100.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using Aspose.Slides.Export;
using Pdfcore.Src.Protocol.Convert;
using Pdfcore.Src.Dispatch;
using Pdfcore.Src.App;

namespace Pdfcore.Src.Convert.PPT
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
            // Unlike PrepareInput in the base class, a failed parse here is reported with the
            // EXCEPTION_INPUT text.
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

            // The source is loaded outside the try below, so an unreadable file throws straight to
            // Process rather than being logged here.
            Aspose.Slides.Presentation inputPPT = new Aspose.Slides.Presentation(input.source_path);
            Aspose.Slides.Presentation outPPT = new Aspose.Slides.Presentation();

            // A new Presentation starts with one blank slide; removing it leaves only the cloned
            // slides in the output.
            outPPT.Slides.RemoveAt(0);

            try
            {
                outPPT.SlideSize.SetSize(inputPPT.SlideSize.Size.Width, inputPPT.SlideSize.Size.Height, Aspose.Slides.SlideSizeScaleType.EnsureFit);

                // Keyed by the source layout's SlideId, so slides sharing a layout reuse one
                // cloned master and layout instead of cloning them again for each slide.
                Dictionary<uint, Aspose.Slides.ILayoutSlide> LayoutSlides = new Dictionary<uint, Aspose.Slides.ILayoutSlide>();

                for (int i = 0; i < input.pages.Count; i++)
                {
                    try
                    {
                        // Requested page numbers are 1-based. An out-of-range number throws inside
                        // this per-slide try, its message goes to strError, and the loop moves on.
                        Aspose.Slides.ISlide slide = inputPPT.Slides[input.pages[i] - 1];

                        Aspose.Slides.ILayoutSlide layout = null;
                        if (!LayoutSlides.ContainsKey(slide.LayoutSlide.SlideId))
                        {
                            var inputMaster = outPPT.Masters.AddClone(slide.LayoutSlide.MasterSlide);

                            layout = outPPT.LayoutSlides.AddClone(slide.LayoutSlide, inputMaster);

                            LayoutSlides.Add(slide.LayoutSlide.SlideId, layout);
                        }
                        else
                        {
                            layout = LayoutSlides[slide.LayoutSlide.SlideId];
                        }

                        // Inserting at i keeps the output order equal to the request order.
                        outPPT.Slides.InsertClone(i, slide, layout);

                        // One successful slide is enough for the whole task to count as success.
                        b = true;
                    }
                    catch (Exception e)
                    {
                        strError = e.Message;
                    }

                    // Integer division gives the progress values; with 3 pages the loop reports
                    // 30, 60 and 90.
                    UpdateProgress((i + 1) * 90 / input.pages.Count);

                    CheckAbort();

                    // A collection is forced on the first slide and on every 20th one after it (i
                    // = 0, 20, 40 and so on), plus once more after the loop.
                    if (i % 20 == 0)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }

                } // for i

                GC.Collect();
                GC.WaitForPendingFinalizers();

                if (b)
                {
                    outPPT.Save(input.target_path, SaveFormat.Pdf);
                }

                UpdateProgress(100);
            }
            catch (Exception ex)
            {
                b = false;
                strError = ex.Message;
                UpdateProgress(100);
                Pdfcore.Src.Log.KLog.WriteLog("Convert pptx to pdf failed, dst_path:" + input.target_path + "  err:" + ex.Message);
            }

            return b;
        } // fun
    } // class
} // namespace
