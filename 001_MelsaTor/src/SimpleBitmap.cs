/*
 * Keeps a fixed-size grid of Colors that callers read and write by x and y through the indexer.
 */
using System.Drawing;

namespace MelsaTor
{
    public class SimpleBitmap
    {
        Color[,] data;
        public Color this[int x, int y]
        {
            get {
                return data[x, y];
            }
            set {
                data[x, y] = value;
            }
        }

        public int Width, Height;

        public SimpleBitmap(int width, int height)
        {
            Height = height;
            Width = width;

            // Later changes to Width or Height don't resize this array.
            data = new Color[Width, Height];
        }
    }
}
