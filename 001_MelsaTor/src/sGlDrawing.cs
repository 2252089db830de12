using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace MelsaTor
{
    /// <summary>
    /// sGl's drawing: a plain stand-in for the OpenGL renderer, which is not available here. It
    /// draws with System.Drawing into the control that was made current, in the world coordinates
    /// of that control's InputHandler. Widths and radii are pixels.
    /// </summary>
    public static partial class sGl
    {
        public static Control Current;
        public static Graphics Graphics;
        public static InputHandler View;

        /// <summary>
        /// Starts drawing a frame of the view's control into g.
        /// </summary>
        public static void MakeCurrent(InputHandler view, Graphics g)
        {
            Current = view.control;
            View = view;
            Graphics = g;
            g.SmoothingMode = SmoothingMode.AntiAlias;
        }

        public static PointF ToScreen(Vector2 world)
        {
            return View.WorldToScreen(world).DrawingPointF;
        }

        public static void DrawLine(Vector2 a, Color colorA, Vector2 b, Color colorB)
        {
            PointF pa = ToScreen(a), pb = ToScreen(b);
            if (colorA == colorB || pa == pb)
            {
                using (Pen pen = new Pen(colorA))
                    Graphics.DrawLine(pen, pa, pb);
                return;
            }
            using (Brush brush = new LinearGradientBrush(pa, pb, colorA, colorB))
            using (Pen pen = new Pen(brush))
                Graphics.DrawLine(pen, pa, pb);
        }

        public static void DrawCircle(Color color, Vector2 center, double radius)
        {
            PointF c = ToScreen(center);
            using (Brush brush = new SolidBrush(color))
                Graphics.FillEllipse(brush, (float)(c.X - radius), (float)(c.Y - radius), (float)(2 * radius), (float)(2 * radius));
        }

        /// <summary>
        /// Fills the closed contours of p (even-odd, so inner contours are holes) and outlines every
        /// contour. A transparent colour or a width of zero leaves that part out.
        /// </summary>
        public static void DrawPolygon(Polygon p, Color fill, Color line, double lineWidth)
        {
            using (GraphicsPath path = new GraphicsPath(FillMode.Alternate))
            {
                foreach (Contour2 contour in p.contours.Where(c => c.Closed && c.vertices.Count >= 3))
                    path.AddPolygon(contour.vertices.Select(v => ToScreen(v.pos)).ToArray());
                if (fill.A > 0)
                    using (Brush brush = new SolidBrush(fill))
                        Graphics.FillPath(brush, path);
            }
            if (line.A == 0 || lineWidth <= 0)
                return;
            using (Pen pen = new Pen(line, (float)lineWidth))
            {
                pen.LineJoin = LineJoin.Round;
                foreach (Contour2 contour in p.contours.Where(c => c.vertices.Count >= 2))
                {
                    PointF[] points = contour.vertices.Select(v => ToScreen(v.pos)).ToArray();
                    if (contour.Closed)
                        Graphics.DrawPolygon(pen, points);
                    else
                        Graphics.DrawLines(pen, points);
                }
            }
        }

        /// <summary>
        /// Draws the texture's image centred on a world point, at the view's zoom.
        /// </summary>
        public static void DrawTexture(TextureInfo texture, Vector2 center)
        {
            PointF c = ToScreen(center);
            float w = (float)(texture.bitmap.Width * View.Zoom), h = (float)(texture.bitmap.Height * View.Zoom);
            Graphics.DrawImage(texture.bitmap, c.X - w / 2, c.Y - h / 2, w, h);
        }

        /// <summary>
        /// Draws a mesh's triangles in its materials' diffuse colours, projected by matrix (X and Y
        /// of the result are world coordinates) and sorted back to front by the result's Z.
        /// </summary>
        public static void DrawMesh(TriMesh mesh, Matrix4x4 matrix)
        {
            var triangles = mesh.submeshes.SelectMany(s => s.triangles.Select(t => new
            {
                points = t.v.Select(v => matrix * new Vector3(v.p.x, v.p.y, v.p.z)).ToArray(),
                color = s.material == null ? Color.Gray : s.material.diffuse.SystemDrawingColor
            })).OrderBy(t => t.points.Sum(p => p.Z)).ToList();
            foreach (var t in triangles)
                using (Brush brush = new SolidBrush(Color.FromArgb(255, t.color)))
                    Graphics.FillPolygon(brush, t.points.Select(p => ToScreen(p.Vector2)).ToArray());
        }
    }
}
