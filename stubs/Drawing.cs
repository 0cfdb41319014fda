// Stand-in for SixLabors.ImageSharp.Drawing, which the library's drawing code calls. Every served
// release of that package is one not to use here (a fee for larger companies, or an early beta that
// does not fit), so this holds only the members that src/ calls. It does the real work: text is laid
// out by SixLabors.Fonts and its glyph outlines are filled, circles are stroked, each with a small
// 4x4 supersampled rasterizer that blends the colour over the image.
using SixLabors.Fonts;
using SixLabors.ImageSharp.Processing;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace SixLabors.ImageSharp.Drawing
{
    /// <summary>
    /// A circle given by its centre and radius.
    /// </summary>
    public class EllipsePolygon
    {
        public EllipsePolygon(PointF location, float radius)
        {
            Center = location;
            Radius = radius;
        }

        public PointF Center { get; }

        public float Radius { get; }
    }

    public static class ClipPathExtensions
    {
        /// <summary>
        /// Clipping with no holes leaves the shape as it is.
        /// </summary>
        public static EllipsePolygon Clip(this EllipsePolygon shape) => shape;
    }
}

namespace SixLabors.ImageSharp.Drawing.Processing
{
    public static class DrawingExtensions
    {
        /// <summary>
        /// Strokes the circle's outline with a pen of the given width.
        /// </summary>
        public static IImageProcessingContext Draw(this IImageProcessingContext source, Color color, float thickness, EllipsePolygon shape)
        {
            float half = thickness / 2;
            float reach = shape.Radius + half;
            RectangleF bounds = new(shape.Center.X - reach, shape.Center.Y - reach, 2 * reach, 2 * reach);
            Vector2 center = shape.Center;

            return Paint(source, color, bounds, p => Math.Abs(Vector2.Distance(p, center) - shape.Radius) <= half);
        }

        /// <summary>
        /// Fills the glyphs of the text, laid out with the given options, in one colour.
        /// </summary>
        public static IImageProcessingContext DrawText(this IImageProcessingContext source, TextOptions textOptions, string text, Color color)
        {
            OutlineCollector outline = new();
            TextRenderer.RenderTextTo(outline, text, textOptions);

            return Paint(source, color, outline.Bounds(), outline.Contains);
        }

        /// <summary>
        /// Blends the colour over each pixel in bounds by the share of its 16 sample points that
        /// lie inside the shape.
        /// </summary>
        private static IImageProcessingContext Paint(IImageProcessingContext source, Color color, RectangleF bounds, Func<Vector2, bool> inside)
        {
            Vector4 ink = color.ToPixel<PixelFormats.RgbaVector>().ToVector4();
            int top = (int)MathF.Floor(bounds.Top);
            int bottom = (int)MathF.Ceiling(bounds.Bottom);
            int left = (int)MathF.Floor(bounds.Left);
            int right = (int)MathF.Ceiling(bounds.Right);

            return source.ProcessPixelRowsAsVector4((row, point) =>
            {
                int y = point.Y;
                if (y < top || y > bottom)
                    return;

                for (int x = Math.Max(left, point.X); x <= right && x - point.X < row.Length; x++)
                {
                    int hits = 0;
                    for (int i = 0; i < 16; i++)
                    {
                        if (inside(new Vector2(x + (i % 4 + 0.5f) / 4, y + (i / 4 + 0.5f) / 4)))
                            hits++;
                    }

                    if (hits == 0)
                        continue;

                    float alpha = ink.W * hits / 16;
                    Vector4 under = row[x - point.X];
                    float outAlpha = alpha + under.W * (1 - alpha);
                    Vector3 rgb = (new Vector3(ink.X, ink.Y, ink.Z) * alpha + new Vector3(under.X, under.Y, under.Z) * under.W * (1 - alpha)) / outAlpha;
                    row[x - point.X] = new Vector4(rgb, outAlpha);
                }
            });
        }

        /// <summary>
        /// Collects glyph outlines as closed polygons, with curves cut into straight segments.
        /// </summary>
        private sealed class OutlineCollector : IGlyphRenderer
        {
            private const int CurveSteps = 8;
            private readonly List<List<Vector2>> figures = [];
            private List<Vector2> figure = [];

            public void BeginFigure() => figure = [];

            public void MoveTo(Vector2 point)
            {
                figure = [point];
            }

            public void LineTo(Vector2 point) => figure.Add(point);

            public void QuadraticBezierTo(Vector2 secondControlPoint, Vector2 point)
            {
                Vector2 start = figure[^1];
                for (int i = 1; i <= CurveSteps; i++)
                {
                    float t = (float)i / CurveSteps;
                    figure.Add((1 - t) * (1 - t) * start + 2 * (1 - t) * t * secondControlPoint + t * t * point);
                }
            }

            public void CubicBezierTo(Vector2 secondControlPoint, Vector2 thirdControlPoint, Vector2 point)
            {
                Vector2 start = figure[^1];
                for (int i = 1; i <= CurveSteps; i++)
                {
                    float t = (float)i / CurveSteps;
                    float u = 1 - t;
                    figure.Add(u * u * u * start + 3 * u * u * t * secondControlPoint + 3 * u * t * t * thirdControlPoint + t * t * t * point);
                }
            }

            public void EndFigure()
            {
                if (figure.Count > 2)
                    figures.Add(figure);
                figure = [];
            }

            public bool BeginGlyph(in FontRectangle bounds, in GlyphRendererParameters parameters) => true;

            public void EndGlyph() => EndFigure();

            public void BeginText(in FontRectangle bounds) { }

            public void EndText() { }

            public TextDecorations EnabledDecorations() => TextDecorations.None;

            public void SetDecoration(TextDecorations textDecorations, Vector2 start, Vector2 end, float thickness) { }

            public RectangleF Bounds()
            {
                if (figures.Count == 0)
                    return RectangleF.Empty;

                Vector2 min = new(float.MaxValue), max = new(float.MinValue);
                foreach (List<Vector2> points in figures)
                {
                    foreach (Vector2 p in points)
                    {
                        min = Vector2.Min(min, p);
                        max = Vector2.Max(max, p);
                    }
                }
                return RectangleF.FromLTRB(min.X, min.Y, max.X, max.Y);
            }

            /// <summary>
            /// Non-zero winding rule over every closed figure.
            /// </summary>
            public bool Contains(Vector2 p)
            {
                int winding = 0;
                foreach (List<Vector2> points in figures)
                {
                    for (int i = 0; i < points.Count; i++)
                    {
                        Vector2 a = points[i];
                        Vector2 b = points[(i + 1) % points.Count];
                        float side = (b.X - a.X) * (p.Y - a.Y) - (p.X - a.X) * (b.Y - a.Y);
                        if (a.Y <= p.Y && b.Y > p.Y && side > 0)
                            winding++;
                        else if (a.Y > p.Y && b.Y <= p.Y && side < 0)
                            winding--;
                    }
                }
                return winding != 0;
            }
        }
    }
}
