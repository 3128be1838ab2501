// Stand-in for the Microcharts library, which is not available here: only the members the app uses; the line chart really draws with SkiaSharp.
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public class Entry
    {
        public Entry(float value) => Value = value;
        public float Value { get; }
        public string Label { get; set; }
        public string ValueLabel { get; set; }
        public SKColor Color { get; set; } = SKColors.Black;
    }

    public enum LineMode { None, Straight, Spline }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; } = Enumerable.Empty<Entry>();
        /// <summary>Top of the scale; the largest entry when null.</summary>
        public float? MaxValue { get; set; }
        public float LabelTextSize { get; set; } = 16;
        public SKColor BackgroundColor { get; set; } = SKColors.White;

        public void Draw(SKCanvas canvas, int width, int height)
        {
            (canvas ?? throw new ArgumentNullException(nameof(canvas))).Clear(BackgroundColor);
            DrawContent(canvas, width, height);
        }

        public abstract void DrawContent(SKCanvas canvas, int width, int height);
    }

    public class LineChart : Chart
    {
        public byte LineAreaAlpha { get; set; } = 32;
        public LineMode LineMode { get; set; } = LineMode.Spline;
        public float LineSize { get; set; } = 3;
        public float PointSize { get; set; } = 14;

        /// <summary>One column per entry: the ValueLabel above its point, the Label along the bottom, the line between the points.</summary>
        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var entries = Entries?.ToList() ?? new List<Entry>();
            if (entries.Count == 0) return;

            // The margin is fixed at 12 here, whereas Microcharts' Chart has a settable Margin
            // property.
            float margin = 12, text = LabelTextSize;
            float top = margin + text + margin + PointSize / 2, bottom = height - margin - text - margin - PointSize / 2;
            float max = MaxValue ?? entries.Max(e => e.Value), min = Math.Min(0, entries.Min(e => e.Value));
            if (max <= min) max = min + 1;
            float column = (width - 2 * margin) / (float)entries.Count;
            var points = entries.Select((e, i) => new SKPoint(margin + column * (i + 0.5f),
                top + (max - Math.Min(Math.Max(e.Value, min), max)) / (max - min) * Math.Max(bottom - top, 0))).ToArray();

            if (points.Length > 1 && LineMode != LineMode.None)
            {
                using (var line = new SKPath())
                {
                    line.MoveTo(points[0]);
                    for (int i = 1; i < points.Length; i++)
                    {
                        if (LineMode == LineMode.Spline)
                        {
                            float mid = (points[i - 1].X + points[i].X) / 2;
                            line.CubicTo(mid, points[i - 1].Y, mid, points[i].Y, points[i].X, points[i].Y);
                        }
                        else line.LineTo(points[i]);
                    }
                    var colors = entries.Select(e => e.Color).ToArray();
                    SKShader Gradient(SKColor[] c) => SKShader.CreateLinearGradient(new SKPoint(points[0].X, 0), new SKPoint(points[points.Length - 1].X, 0), c, null, SKShaderTileMode.Clamp);
                    if (LineAreaAlpha > 0)
                    {
                        using (var area = new SKPath(line))
                        using (var fill = new SKPaint { Style = SKPaintStyle.Fill, IsAntialias = true })
                        {
                            area.LineTo(points[points.Length - 1].X, bottom);
                            area.LineTo(points[0].X, bottom);
                            area.Close();
                            fill.Shader = Gradient(colors.Select(c => c.WithAlpha(LineAreaAlpha)).ToArray());
                            canvas.DrawPath(area, fill);
                        }
                    }
                    using (var stroke = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = LineSize, IsAntialias = true, StrokeCap = SKStrokeCap.Round })
                    {
                        stroke.Shader = Gradient(colors);
                        canvas.DrawPath(line, stroke);
                    }
                }
            }

            using (var dot = new SKPaint { Style = SKPaintStyle.Fill, IsAntialias = true })
            using (var label = new SKPaint { TextSize = text, TextAlign = SKTextAlign.Center, IsAntialias = true })
            {
                for (int i = 0; i < points.Length; i++)
                {
                    var entry = entries[i];
                    dot.Color = label.Color = entry.Color;
                    if (PointSize > 0) canvas.DrawCircle(points[i], PointSize / 2, dot);
                    if (!string.IsNullOrEmpty(entry.ValueLabel)) canvas.DrawText(entry.ValueLabel, points[i].X, points[i].Y - PointSize / 2 - margin, label);
                    if (!string.IsNullOrEmpty(entry.Label)) canvas.DrawText(entry.Label, points[i].X, height - margin, label);
                }
            }
        }
    }
}
