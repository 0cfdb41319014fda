/*
 * Implements an ImageSharp processor that holds drawing settings as properties and, when applied,
 * hands itself to a pixel-type-specific inner processor that draws onto the target image.
 * DrawingType picks one of three paths: Chinese text, English text or circle outlines. The text
 * paths split the width into equal columns, render each character on its own square scratch image
 * at a random size and rotation, and composite it. The circle path draws Count outlines of random
 * radius, spacing centres through GetCircleCenter unless CanOverlap is set.
 */
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Processing.Processors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Engine
{
    /// <summary>
    /// 驗證碼處理器的類型。
    /// </summary>
    public enum DrawingType
    {
        /// <summary>
        /// 英文版
        /// </summary>
        ENText,
        /// <summary>
        /// 中文版
        /// </summary>
        CNText,
        /// <summary>
        /// 圓形
        /// </summary>
        Circle
    }

    /// <summary>
    /// 自定義的圖像影像處理器，實作 <see cref="IImageProcessor"/> 接口，
    /// 用於進行圖像上繪製文字、圖案等操作。
    /// </summary>
    public class CustomImageProcessor : IImageProcessor
    {
        //公用屬性
        public int ContainerWidth { get; set; }
        /// <summary>
        /// Text paths size columns from the image's own width and height but centre characters
        /// vertically with this value, so a different value shifts them up or down.
        /// </summary>
        public int ContainerHeight { get; set; }
        //文字類型驗證碼
        public string Text { get; set; }
        /// <summary>
        /// ENText parses a randomly chosen entry with Rgba32.ParseHex for each character; it needs
        /// at least one entry, since GetInt32 rejects equal bounds.
        /// </summary>
        public string[] ColorHex { get; set; } = [];
        /// <summary>
        /// Nullable, but CNText and Circle read Color.Value, so it must be set before either of
        /// those paths runs.
        /// </summary>
        public Rgba32? Color { get; set; }
        public Font Font { get; set; }
        /// <summary>
        /// ENText picks one font per character at random, so it needs at least one entry.
        /// </summary>
        public Font[] Fonts { get; set; } = [];
        //圓形類型驗證碼
        public DrawingType DrawingType { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// Radius is drawn from MiniR up to but not including MaxR, so MaxR must exceed MiniR;
        /// without overlap their sum is the minimum centre spacing, e.g. 5 and 15 require 20.
        /// </summary>
        public int MiniR { get; set; }
        public int MaxR { get; set; }
        public bool CanOverlap { get; set; }

        /// <summary>
        /// ImageSharp calls this for the image's pixel type; the inner processor keeps this object
        /// and reads its properties when it executes.
        /// </summary>
        public IImageProcessor<TPixel> CreatePixelSpecificProcessor<TPixel>(Configuration configuration, Image<TPixel> source, Rectangle sourceRectangle) where TPixel : unmanaged, IPixel<TPixel>
        {
            return new CustomImageProcessorInner<TPixel>(this, source, configuration, sourceRectangle);
        }
        private sealed class CustomImageProcessorInner<TPixel>(
            CustomImageProcessor customImageProcessor,
            Image<TPixel> source,
            Configuration configuration,
            Rectangle sourceRectangle) : IImageProcessor<TPixel> where TPixel : unmanaged, IPixel<TPixel>
        {
            private readonly CustomImageProcessor customImageProcessor = customImageProcessor;
            private readonly Image<TPixel> img = source;
            private readonly Configuration configuration = configuration;
            private readonly Rectangle sourceRectangle = sourceRectangle;
            public void Dispose() { }

            public void Execute()
            {
                // 根据类型执行不同的绘制操作
                switch (customImageProcessor.DrawingType)
                {
                    case DrawingType.CNText:
                        // 绘制中文验证码
                        if (!String.IsNullOrEmpty(customImageProcessor.Text))
                        {
                            // Integer division gives each character an equal column, e.g. width
                            // 120 with 4 characters gives 30, and remainder pixels on the right
                            // stay empty.
                            int segmentWidth = img.Width / customImageProcessor.Text.Length;
                            //以短邊長度切成正方形
                            int miniLen = Math.Min(segmentWidth, img.Height);
                            // Font size is random from 60% up to 95% of the square side, upper
                            // bound exclusive: a 30-pixel square gives bounds 18 and 28, so sizes
                            // 18 to 27.
                            int miniFontSize = (int)(miniLen * 0.6);
                            int maxFontSize = (int)(miniLen * 0.95);
                            //顯示文字
                            for (int i = 0; i < customImageProcessor.Text.Length; i++)
                            {
                                using Image<Rgba32> charImage = new(miniLen, miniLen);
                                // 创建字体
                                Font font = new(customImageProcessor.Font, RandomNumberGenerator.GetInt32(miniFontSize, maxFontSize));
                                // Characters start at their column's left edge and are centred
                                // vertically on ContainerHeight, e.g. height 40 and square 30 give
                                // y = 5.
                                Point point = new(i * segmentWidth
                                    , (customImageProcessor.ContainerHeight - charImage.Height) / 2);

                                TextOptions textOptions = new(font)
                                {
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Top
                                };

                                // 在单个字符的图像上绘制文本
                                charImage.Mutate(ctx => ctx.DrawText(textOptions
                                    , customImageProcessor.Text[i].ToString()
                                    , customImageProcessor.Color.Value).Rotate(RandomNumberGenerator.GetInt32(-45, 45)));
                                // The scratch image, already rotated by -45 to 44 degrees, is
                                // composited at full opacity; rotation can enlarge it, so a glyph
                                // may spill into a neighbouring column.
                                img.Mutate(ctx => ctx.DrawImage(charImage, point, 1));
                            }
                        }
                        break;
                    case DrawingType.ENText:
                        // 绘制英文验证码
                        if (!String.IsNullOrEmpty(customImageProcessor.Text))
                        {
                            // 欄位寬度
                            int segmentWidth = img.Width / customImageProcessor.Text.Length;
                            //以短邊長度切成正方形
                            int miniLen = Math.Min(segmentWidth, img.Height);
                            // English glyphs use 90% up to under 122% of the square side and may
                            // exceed the scratch square; a 30-pixel square gives sizes 27 to 35.
                            int miniFontSize = (int)(miniLen * 0.9);
                            int maxFontSize = (int)(miniLen * 1.22);

                            System.Array arrFontStyle = Enum.GetValues(typeof(FontStyle));
                            //顯示文字
                            for (int i = 0; i < customImageProcessor.Text.Length; i++)
                            {
                                using Image<Rgba32> charImage = new(miniLen, miniLen);
                                // 创建字体
                                Font font = new(
                                    customImageProcessor.Fonts[RandomNumberGenerator.GetInt32(0, customImageProcessor.Fonts.Length)]
                                    , RandomNumberGenerator.GetInt32(miniFontSize, maxFontSize)
                                    , (FontStyle)arrFontStyle.GetValue(RandomNumberGenerator.GetInt32(arrFontStyle.Length)));
                                // Shifted 2 pixels right and 14 up from the centred spot; for
                                // column 30, index 1, height 40 and square 30 the point is (32,
                                // -9).
                                Point point = new(i * segmentWidth + 2, (customImageProcessor.ContainerHeight - charImage.Height) / 2 - 14);

                                string colorHex = customImageProcessor.ColorHex[RandomNumberGenerator.GetInt32(0, customImageProcessor.ColorHex.Length)];
                                //创建文字选项
                                TextOptions textOptions = new(font)
                                {
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Top
                                };

                                // 在单个字符的图像上绘制文本
                                charImage.Mutate(ctx => ctx.DrawText(textOptions, customImageProcessor.Text[i].ToString()
                                    , Rgba32.ParseHex(colorHex)).Rotate(RandomNumberGenerator.GetInt32(-45, 45)));
                                img.Mutate(ctx => ctx.DrawImage(charImage, point, 1));
                            }
                        }
                        break;
                    case DrawingType.Circle:
                        // 繪製圓型圖形
                        EllipsePolygon? ep = null;
                        // Holds accepted centres for this Execute call only, so spacing is checked
                        // only among circles drawn together.
                        List<PointF> list = [];

                        if (customImageProcessor.Count > 0)
                        {
                            for (int i = 0; i < customImageProcessor.Count; i++)
                            {
                                // Without overlap, candidates come from GetCircleCenter, which
                                // records each returned centre in list for later comparisons.
                                PointF circleCenter = customImageProcessor.CanOverlap
                                    ? new PointF(RandomNumberGenerator.GetInt32(0, customImageProcessor.ContainerWidth)
                                        , RandomNumberGenerator.GetInt32(0, customImageProcessor.ContainerHeight))
                                    : GetCircleCenter(customImageProcessor.ContainerWidth, customImageProcessor.ContainerHeight
                                        , customImageProcessor.MiniR + customImageProcessor.MaxR
                                        , ref list);
                                // Radius runs from MiniR to MaxR - 1; ep is rebuilt each iteration
                                // and captured by the lambda below.
                                ep = new EllipsePolygon(circleCenter, RandomNumberGenerator.GetInt32(customImageProcessor.MiniR, customImageProcessor.MaxR));

                                // Stroke width is 94 to 144 divided by 100, i.e. 0.94 to 1.44
                                // pixels, drawn as an outline.
                                img.Mutate(ctx => ctx.Draw(customImageProcessor.Color.Value, (float)(RandomNumberGenerator.GetInt32(94, 145) / 100d), ep.Clip()));
                            }
                        }
                        break;
                }
            }
            /// <summary>
            /// 取圓心座標
            /// </summary>
            /// <param name="containerWidth"></param>
            /// <param name="containerHeight"></param>
            /// <param name="lapR"></param>
            /// <param name="list"></param>
            /// <returns></returns>
            private static PointF GetCircleCenter(int containerWidth, int containerHeight, double lapR, ref List<PointF> list)
            {
                // Tries random integer points until one lies at least lapR from every centre
                // already in list, then adds it to list and returns it; with an empty list the
                // first point is accepted.
                PointF circleCenter = new();
                // The post-decrement check passes for 10 down to 1, allowing 11 attempts and
                // leaving loopMax at -1 if all fail.
                int loopMax = 10;
                do
                {
                    circleCenter.X = RandomNumberGenerator.GetInt32(0, containerWidth);
                    circleCenter.Y = RandomNumberGenerator.GetInt32(0, containerHeight);
                    bool isLapR = false;
                    foreach (PointF item in list)
                    {
                        isLapR = false;
                        //計算兩圓心距離是否小於兩圓半徑總合
                        var distance = Math.Sqrt(Math.Pow(item.X - circleCenter.X, 2) + Math.Pow(item.Y - circleCenter.Y, 2));
                        // A distance exactly equal to lapR counts as far enough.
                        if (distance < lapR)
                        {
                            isLapR = true;
                            break;
                        }
                    }

                    if (!isLapR)
                    {
                        list.Add(circleCenter);

                        break;
                    }
                } while (loopMax-- > 0);
                //找不到可接收的座標，則直接加入
                if (loopMax <= 0)
                {
                    // When every attempt collides, the last candidate is recorded and returned
                    // even though it is too close.
                    list.Add(circleCenter);
                }
                return circleCenter;
            }
        }
    }
}
