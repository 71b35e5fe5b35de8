// Replacement for the iTextSharp assembly (namespace iTextSharp.text), which can't be had here:
// an image as a PDF image XObject will hold it, made with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace iTextSharp.text
{
    public class Image
    {
        internal byte[] Data;
        internal bool IsJpeg;
        internal int Width;
        internal int Height;
        internal int BitsPerComponent = 8;
        internal string ColorSpace = "/DeviceRGB";

        /// <summary>Deflate level for raw samples.</summary>
        public int CompressionLevel { get; set; }

        /// <summary>
        /// Saves the image in that format. JPEG data stays as it is; any other format becomes raw
        /// samples: 1-bit gray for a 1-bit image, else 8-bit RGB.
        /// </summary>
        public static Image GetInstance(System.Drawing.Image image, ImageFormat format)
        {
            var result = new Image { Width = image.Width, Height = image.Height, CompressionLevel = 6 };
            if (format.Guid == ImageFormat.Jpeg.Guid)
            {
                using (var ms = new MemoryStream())
                {
                    image.Save(ms, ImageFormat.Jpeg);
                    result.Data = ms.ToArray();
                }
                result.IsJpeg = true;
                int components = JpegComponents(result.Data);
                result.ColorSpace = components == 1 ? "/DeviceGray" : components == 4 ? "/DeviceCMYK" : "/DeviceRGB";
                return result;
            }

            using (var bitmap = new Bitmap(image))
            {
                bool bilevel = image.PixelFormat == PixelFormat.Format1bppIndexed;
                int rowLength = bilevel ? (result.Width + 7) / 8 : result.Width * 3;
                result.Data = new byte[rowLength * result.Height];
                for (int y = 0; y < result.Height; y++)
                {
                    for (int x = 0; x < result.Width; x++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        if (bilevel)
                        {
                            if (c.GetBrightness() > 0.5f)
                                result.Data[y * rowLength + x / 8] |= (byte)(0x80 >> (x % 8));
                        }
                        else
                        {
                            result.Data[y * rowLength + x * 3] = c.R;
                            result.Data[y * rowLength + x * 3 + 1] = c.G;
                            result.Data[y * rowLength + x * 3 + 2] = c.B;
                        }
                    }
                }
                if (bilevel)
                {
                    result.BitsPerComponent = 1;
                    result.ColorSpace = "/DeviceGray";
                }
            }
            return result;
        }

        /// <summary>The colour components named in the JPEG's start-of-frame segment.</summary>
        private static int JpegComponents(byte[] jpeg)
        {
            int i = 2;
            while (i + 9 < jpeg.Length)
            {
                if (jpeg[i] != 0xFF)
                    throw new ArgumentException("Not a JPEG");
                byte marker = jpeg[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    return jpeg[i + 9];
                i += 2 + (jpeg[i + 2] << 8 | jpeg[i + 3]);
            }
            return 3;
        }

        /// <summary>The samples here are already in a device colour space, the simplest there is.</summary>
        public void SimplifyColorspace()
        {
        }
    }
}
