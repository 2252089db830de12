using System.Drawing;

namespace MelsaTor
{
    /// <summary>
    /// A loaded image, as sGl.LoadTexture returns it: the bitmap, its size and the file it came
    /// from.
    /// </summary>
    public class TextureInfo
    {
        public Bitmap bitmap;
        public int width, height;
        public string filename;
    }
}
