using System.Collections.Generic;

namespace BMP
{
    public class Pixel
    {
        public byte Red { get; set; }

        public byte Green { get; set; }

        public byte Blue { get; set; }

        public Pixel(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public void SetRed(byte red) { Red = red; }

        public void SetGreen(byte green) { Green = green; }

        public void SetBlue(byte blue) { Blue = blue; }
    }

    /// <summary>
    /// The header fields of the current picture and the conversions between its pixel bytes and
    /// rows of pixels. Row 0 of a pixel list is the image's top row.
    /// </summary>
    public class BMP
    {
        public static ushort typeNum;

        public static ushort bitCount;

        public static uint pixelsOffset;

        public static uint width;

        public static uint height;

        public static uint sizeimage;

        public static uint totalPixelsBytesCount;

        /// <summary>
        /// The padding bytes that end every stored row.
        /// </summary>
        public static int additional;

        /// <summary>
        /// The raw bytes hold the bottom row first, each row as blue, green, red per pixel and then
        /// the padding.
        /// </summary>
        public static List<List<Pixel>> BuildPixels(byte[] raw)
        {
            int rowBytes = (int)width * 3 + additional;
            var pixels = new List<List<Pixel>>();
            for (int row = 0; row < height; row++)
            {
                int start = ((int)height - 1 - row) * rowBytes;
                var line = new List<Pixel>();
                for (int col = 0; col < width; col++)
                {
                    line.Add(new Pixel(raw[start + col * 3 + 2], raw[start + col * 3 + 1], raw[start + col * 3]));
                }
                pixels.Add(line);
            }
            return pixels;
        }

        /// <summary>
        /// The inverse of BuildPixels for the current width, height and padding, with zero padding bytes.
        /// </summary>
        public static byte[] SavePixels(List<List<Pixel>> pixels)
        {
            int rowBytes = (int)width * 3 + additional;
            var raw = new byte[rowBytes * height];
            for (int row = 0; row < height; row++)
            {
                int start = ((int)height - 1 - row) * rowBytes;
                for (int col = 0; col < width; col++)
                {
                    raw[start + col * 3] = pixels[row][col].Blue;
                    raw[start + col * 3 + 1] = pixels[row][col].Green;
                    raw[start + col * 3 + 2] = pixels[row][col].Red;
                }
            }
            return raw;
        }

        /// <summary>
        /// Joins four pictures of the current size into one of twice the width and height:
        /// topLeft and topRight over bottomLeft and bottomRight.
        /// </summary>
        public static List<List<Pixel>> ConcatPixels(List<List<Pixel>> topLeft, List<List<Pixel>> topRight, List<List<Pixel>> bottomLeft, List<List<Pixel>> bottomRight)
        {
            var all = new List<List<Pixel>>();
            foreach (var (left, right) in new[] { (topLeft, topRight), (bottomLeft, bottomRight) })
            {
                for (int row = 0; row < height; row++)
                {
                    var line = new List<Pixel>(left[row]);
                    line.AddRange(right[row]);
                    all.Add(line);
                }
            }
            return all;
        }
    }
}
