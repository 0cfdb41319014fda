/*
 * Checks the captcha engine. The code generator must give four characters from a fixed set. Text
 * and circle drawing must ink a white 120x40 image only in the requested colour, allowing
 * antialiased edges blended toward white. A zero circle count must leave the image blank. PNG and
 * GIF encodings must decode back to the same size, and the result's Base64 property must
 * round-trip its bytes.
 */
using System;
using System.Collections.Generic;
using Engine;
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using Xunit;

namespace Engine.Tests
{
    public class CaptchaTests
    {
        private static readonly Font Sans = SystemFonts.CreateFont("DejaVu Sans", 20);
        private static readonly Font Serif = SystemFonts.CreateFont("DejaVu Serif", 20);

        /// <summary>
        /// Keeps only the pixels that differ from pure white, so the assertions look at nothing but
        /// what the drawing calls painted.
        /// </summary>
        private static List<Rgba32> Ink(Image<Rgba32> image)
        {
            List<Rgba32> ink = [];
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    if (image[x, y] != Color.White.ToPixel<Rgba32>())
                        ink.Add(image[x, y]);
            return ink;
        }

        [Fact]
        public void GenerateCaptchaCode_GivesFourCharactersFromItsSet()
        {
            string code = Captcha.GenerateCaptchaCode();

            Assert.Equal(4, code.Length);
            // The check is membership only, so a repeated character still passes; 0, 1, 5, I, O, Q
            // and S are not in the set.
            Assert.All(code, c => Assert.Contains(c, "2346789ABCDEFGHJKLMNPRTUVWXYZ"));
        }

        [Fact]
        public void DrawingEnText_InksTheImageInTheGivenColour()
        {
            using Image<Rgba32> image = new(120, 40, Color.White);

            image.Mutate(ctx => ctx.DrawingEnText(120, 40, "ABCD", ["#FF0000"], [Sans, Serif]));

            List<Rgba32> ink = Ink(image);
            // Red blended over white keeps R at 255 and raises G and B equally; half coverage
            // gives about (255,128,128). The first assertion needs at least one nearly solid
            // pixel, and the second forbids any other hue.
            Assert.Contains(ink, p => p.R == 255 && p.G < 64);
            Assert.All(ink, p => Assert.True(p.R == 255 && p.G == p.B));
        }

        [Fact]
        public void DrawingCnText_InksTheImageInTheOneColour()
        {
            using Image<Rgba32> image = new(120, 40, Color.White);

            image.Mutate(ctx => ctx.DrawingCnText(120, 40, "AB", new Rgba32(0, 0, 255), Sans));

            List<Rgba32> ink = Ink(image);
            // Blue over white keeps B at 255 and raises R and G together, mirroring the red case
            // above.
            Assert.Contains(ink, p => p.B == 255 && p.R < 64);
            Assert.All(ink, p => Assert.True(p.B == 255 && p.R == p.G));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DrawingCircles_StrokesCirclesInTheColour(bool canOverlap)
        {
            using Image<Rgba32> image = new(120, 40, Color.White);

            // Runs once with overlap allowed and once without; in both cases some pixels must be
            // inked.
            image.Mutate(ctx => ctx.DrawingCircles(120, 40, 4, 5, 15, new Rgba32(0, 128, 0), canOverlap));

            List<Rgba32> ink = Ink(image);
            Assert.NotEmpty(ink);
            // Green (0,128,0) over white adds the same amount of white to R and B, and it can only
            // raise G from 128 toward 255.
            Assert.All(ink, p => Assert.True(p.G >= 128 && p.R == p.B));
        }

        [Fact]
        public void DrawingCircles_CountZeroDrawsNothing()
        {
            using Image<Rgba32> image = new(120, 40, Color.White);

            image.Mutate(ctx => ctx.DrawingCircles(120, 40, 0, 5, 15, new Rgba32(0, 128, 0)));

            Assert.Empty(Ink(image));
        }

        [Fact]
        public void ToPngAndGifArray_DecodeToTheSameSize_AndResultGivesTheirBase64()
        {
            using Image<Rgba32> image = new(120, 40, Color.White);
            image.Mutate(ctx => ctx.DrawingCircles(120, 40, 3, 5, 15, new Rgba32(0, 0, 0)));

            // Both encoders must produce bytes that decode back to 120 by 40.
            foreach (byte[] bytes in new[] { image.ToPngArray(), image.ToGifArray() })
            {
                using Image decoded = Image.Load(bytes);
                Assert.Equal((120, 40), (decoded.Width, decoded.Height));
            }

            CaptchaResult result = new() { CaptchaCode = "AB12", CaptchaByteData = image.ToPngArray() };
            // CaptchBase64Data must be the Base64 text of CaptchaByteData, so decoding it gives
            // the PNG bytes back.
            Assert.Equal(result.CaptchaByteData, Convert.FromBase64String(result.CaptchBase64Data));
        }
    }
}
