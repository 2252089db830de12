using System;
using System.Drawing;

namespace MelsaTor
{
    /// <summary>
    /// Drawing helpers. This part loads textures; the drawing methods live in another file.
    /// </summary>
    public static partial class sGl
    {
        /// <summary>
        /// Loads an image file into a TextureInfo. Returns null and logs an error when the file
        /// cannot be read as an image.
        /// </summary>
        public static TextureInfo LoadTexture(string path)
        {
            Bitmap bitmap;
            try
            {
                // Copying the image releases the file, which Bitmap(path) would keep locked.
                using (var fromFile = new Bitmap(path))
                    bitmap = new Bitmap(fromFile);
            }
            catch (Exception e)
            {
                Logging.RecoverableError("Error trying to load texture " + path + ": " + e.Message);
                return null;
            }
            return new TextureInfo { bitmap = bitmap, width = bitmap.Width, height = bitmap.Height, filename = path };
        }
    }
}
