/*
 * Wraps each CustomImageProcessor mode in a single call on an IImageProcessingContext, setting
 * only the properties that mode reads and applying the processor to the current image. Each
 * returns the context, so calls chain with other mutations, and later calls draw over earlier
 * ones, for example circles drawn first sit behind text.
 */
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Engine
{
    /// <summary>
    /// ImageSharp處理器的擴充功能，用於快捷地進行圖像上繪圖操作。
    /// </summary>
    public static class ImageSharpExtension
    {
        /// <summary>
        /// 在影像上創建中文文字，
        /// 通常用於驗證碼的繪製。
        /// </summary>
        /// <param name="processingContext"></param>
        /// <param name="containerWidth"></param>
        /// <param name="containerHeight"></param>
        /// <param name="text"></param>
        /// <param name="color"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        public static IImageProcessingContext DrawingCnText(this IImageProcessingContext processingContext
            , int containerWidth, int containerHeight
            , string text, Rgba32 color, Font font)
        {
            // Color is a non-nullable Rgba32 here, so the CNText path always finds a value; a null
            // or empty text draws nothing, and every character uses the one colour and font
            // family.
            return processingContext.ApplyProcessor(new CustomImageProcessor()
            {
                DrawingType = DrawingType.CNText,
                ContainerWidth = containerWidth,
                ContainerHeight = containerHeight,
                Text = text,
                Color = color,
                Font = font,
            });
        }
        /// <summary>
        /// 在影像上創建英文文字，
        /// 通常用於驗證碼的繪製。
        /// </summary>
        /// <param name="processingContext"></param>
        /// <param name="containerWidth"></param>
        /// <param name="containerHeight"></param>
        /// <param name="text"></param>
        /// <param name="colorHexArr"></param>
        /// <param name="fonts"></param>
        /// <returns></returns>
        public static IImageProcessingContext DrawingEnText(this IImageProcessingContext processingContext
            , int containerWidth, int containerHeight
            , string text, string[] colorHexArr, Font[] fonts)
        {
            // Color stays unset because ENText never reads it; colorHexArr and fonts each need at
            // least one entry, since one of each is picked per character, and every hex string
            // must be accepted by Rgba32.ParseHex.
            return processingContext.ApplyProcessor(new CustomImageProcessor()
            {
                DrawingType = DrawingType.ENText,
                ContainerWidth = containerWidth,
                ContainerHeight = containerHeight,
                Text = text,
                ColorHex = colorHexArr,
                Fonts = fonts,
            });
        }
        /// <summary>
        /// 在影像上創建一個或多個渲染圓或橢圓座標變換的多邊形，
        /// 通常用於繪製干擾線。
        /// </summary>
        /// <param name="processingContext"></param>
        /// <param name="containerWidth"></param>
        /// <param name="containerHeight"></param>
        /// <param name="count"></param>
        /// <param name="miniR"></param>
        /// <param name="maxR"></param>
        /// <param name="color">線條顏色</param>                      
        /// <returns></returns>
        public static IImageProcessingContext DrawingCircles(this IImageProcessingContext processingContext
            , int containerWidth, int containerHeight
            , int count, int miniR, int maxR
            , Rgba32 color
            , bool canOverlap = false)
        {
            // canOverlap defaults to false, so centres are spaced by miniR + maxR unless the
            // caller opts out; miniR must be below maxR because the radius range excludes maxR,
            // and a count of zero or less draws nothing.
            return processingContext.ApplyProcessor(new CustomImageProcessor()
            {
                DrawingType = DrawingType.Circle,
                ContainerWidth = containerWidth,
                ContainerHeight = containerHeight,
                Count = count,
                MiniR = miniR,
                MaxR = maxR,
                Color = color,
                CanOverlap = canOverlap
            });
        }
    }
}
