// Stand-in for the Nevron chart library (an outside product), written from FireDistance's callers
// (HeatFlowChart, NevronPaintCallbackDrawMarkers): lengths, points, sizes and styles used by the
// chart. Only the members those callers use.
using System.Drawing;
using System.Drawing.Imaging;

namespace Nevron.GraphicsCore
{
    public enum NRelativeUnit { ParentPercentage }

    public enum NGraphicsUnit { Point }

    /// <summary>A length in points, or in percent of the parent's size.</summary>
    public struct NLength
    {
        private readonly float _value;
        private readonly bool _relative;

        public NLength(float value, NRelativeUnit unit)
        {
            _value = value;
            _relative = true;
        }

        public NLength(float value, NGraphicsUnit unit)
        {
            _value = value;
            _relative = false;
        }

        internal float ToPixels(float parentPixels, float dpi)
        {
            return _relative ? _value * parentPixels / 100f : _value * dpi / 72f;
        }
    }

    public struct NSizeL
    {
        public NSizeL(NLength width, NLength height)
        {
            Width = width;
            Height = height;
        }

        public NLength Width { get; }
        public NLength Height { get; }
    }

    public struct NPointL
    {
        public NPointL(NLength x, NLength y)
        {
            X = x;
            Y = y;
        }

        public NLength X { get; }
        public NLength Y { get; }
    }

    /// <summary>Size in pixels.</summary>
    public struct NSize
    {
        public NSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }

    /// <summary>Dots per inch.</summary>
    public struct NResolution
    {
        public NResolution(float dpiX, float dpiY)
        {
            DpiX = dpiX;
            DpiY = dpiY;
        }

        public float DpiX { get; }
        public float DpiY { get; }
    }

    public class NPngImageFormat
    {
        internal ImageFormat Format => ImageFormat.Png;
    }

    /// <summary>A point in pixels of the drawn image.</summary>
    public struct NPointF
    {
        public NPointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }

        public PointF ToPointF()
        {
            return new PointF(X, Y);
        }
    }

    /// <summary>A point in data (scale) coordinates.</summary>
    public struct NVector2DD
    {
        public NVector2DD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public struct NRange1DD
    {
        public NRange1DD(double begin, double end)
        {
            Begin = begin;
            End = end;
        }

        public double Begin { get; }
        public double End { get; }
    }

    public class NStrokeStyle
    {
        public Color Color { get; set; } = Color.Black;
        public NLength Width { get; set; } = new NLength(1, NGraphicsUnit.Point);
    }

    public class NFrameStyle
    {
        public bool Visible { get; set; } = true;
    }

    public class NBackgroundStyle
    {
        public NFrameStyle FrameStyle { get; } = new NFrameStyle();
    }

    /// <summary>The drawing surface handed to paint callbacks.</summary>
    public class NGraphics
    {
        internal NGraphics(Graphics deviceGraphics)
        {
            DeviceGraphics = deviceGraphics;
        }

        public Graphics DeviceGraphics { get; }
    }
}
