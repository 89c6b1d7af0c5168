/*
 * Enumerations for the direction of an image merge and the largest allowed image width and height.
 */
using System;


namespace Pdfcore.Src.Convert.Pdf
{
    enum ImageMergeOrientation
    {
        Vertical, // 垂直合并
        Horizontal // 水平合并
    }
    enum ImageLimit
    {
        Width = 5000,
        Height = 20000, // 单张图片最大尺寸
    }
}
