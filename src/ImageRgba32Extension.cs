/*
 * Encodes an ImageSharp image of any pixel type into an in-memory byte array, either as PNG or as
 * GIF.
 */
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using System.IO;

namespace Engine
{
    public static class ImageRgba32Extension
    {
        public static byte[] ToPngArray<TPixel>(this Image<TPixel> img)  where TPixel : unmanaged, IPixel<TPixel>
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // PngFormat.Instance makes Save look up the PNG encoder in the image's
                // configuration.
                img.Save(ms, PngFormat.Instance);
                return ms.ToArray();
            }
        }

        public static byte[] ToGifArray<TPixel>(this Image<TPixel> img) where TPixel : unmanaged, IPixel<TPixel>
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // A new GifEncoder with default settings is passed directly, so no format lookup
                // is needed.
                img.Save(ms, new GifEncoder());
                return ms.ToArray();
            }
        }
    }
}
