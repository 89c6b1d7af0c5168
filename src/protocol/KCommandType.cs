/*
 * Lists the commands a task can request. StartWork parses them by name, so each name must match
 * the "cmd" string in the task JSON exactly. The numbers are set explicitly, so the order of the
 * names does not change them.
 */
namespace Pdfcore.Src.Protocol
{
    // 命令码
    enum KCommandType
    {
        none = 0,
        get_page_count = 1,
        get_files_info = 2,
        get_file_info = 3,

        scan_image_pdf = 4,
        pdf_to_doc = 5,
        pdf_to_docx = 6,
        pdf_to_pptx = 7,
        pdf_to_xls = 8,
        pdf_to_xlsx = 9,
        pdf_to_jpg = 10,
        pdf_to_png = 11,
        pdf_to_bmp = 12,
        pdf_to_tif = 13,
        pdf_to_gif = 14,
        pdf_to_txt = 15,
        doc_to_pdf = 16,
        docx_to_pdf = 17,
        xls_to_pdf = 18,
        xlsx_to_pdf = 19,
        jpg_to_pdf = 20,
        png_to_pdf = 21,
        bmp_to_pdf = 22,
        ppt_to_pdf = 23,
        pptx_to_pdf = 24,
        txt_to_pdf = 25,

        /// <summary>
        /// Page editing and other PDF operations follow the query and conversion commands, and
        /// Office page extraction and merging come last.
        /// </summary>
        pdf_pickup_pages = 26,
        pdf_delete_pages = 27,
        pdf_encrypt = 28,
        pdf_decrypt = 29,
        pdf_add_watermark = 30,
        pdf_watermark_preview = 31,
        pdf_compress = 32,
        pdf_merge = 33,
        pdf_split = 34,
        pdf_extract_images = 35,

        ppt_extract_pages = 36,
        ppt_merge = 37,

        word_extract_pages = 38,
        word_merge = 39,

        excel_extract_pages = 40,
    }

}
