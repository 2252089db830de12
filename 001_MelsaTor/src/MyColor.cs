using System;

namespace MelsaTor
{
    /// <summary>
    /// A colour with red, green, blue and alpha as doubles from 0 to 1. It converts from
    /// System.Drawing.Color implicitly and back through SystemDrawingColor.
    /// </summary>
    [Serializable]
    public struct MyColor
    {
        public double R, G, B, A;

        public static readonly MyColor Black = new MyColor(0, 0, 0, 1);
        public static readonly MyColor White = new MyColor(1, 1, 1, 1);
        public static readonly MyColor Transparent = new MyColor(1, 1, 1, 0);

        public MyColor(double r, double g, double b, double a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        static int Byte(double v) { return (int)Math.Round(Math.Max(0, Math.Min(1, v)) * 255); }

        public System.Drawing.Color SystemDrawingColor
        {
            get { return System.Drawing.Color.FromArgb(Byte(A), Byte(R), Byte(G), Byte(B)); }
        }

        /// <summary>
        /// The colour as ColorDialog's custom-colour int, 0x00BBGGRR (alpha dropped).
        /// </summary>
        public int BGR { get { return Byte(B) << 16 | Byte(G) << 8 | Byte(R); } }

        public static implicit operator MyColor(System.Drawing.Color c)
        {
            return new MyColor(c.R / 255.0, c.G / 255.0, c.B / 255.0, c.A / 255.0);
        }

        public static bool operator ==(MyColor a, MyColor b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
        public static bool operator !=(MyColor a, MyColor b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is MyColor && this == (MyColor)obj; }
        public override int GetHashCode() { return ((R.GetHashCode() * 397 ^ G.GetHashCode()) * 397 ^ B.GetHashCode()) * 397 ^ A.GetHashCode(); }
    }
}
