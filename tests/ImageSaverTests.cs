/*
 * Each test gets its own temporary folder and a shown window, and both are removed in Dispose. The
 * tests capture the window to a BMP file and to a byte array and check that the two give the same
 * bytes. A zero-width capture must fail without writing anything. A Bitmap saved at 24 and at 16
 * bits must have the expected size, padded rows and colours.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ImageEditor;
using Xunit;

namespace CardTestLibrary.Tests
{
    public class ImageSaverTests : IDisposable
    {
        // The plain colour of every window in the Win32 stand-in, stubs/win32/win32.c.
        static readonly Color WindowColour = Color.FromArgb(0x30, 0x60, 0xC0);

        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly Form window = new Form();

        public ImageSaverTests()
        {
            Directory.CreateDirectory(folder);
            Ui.Show(window);
        }

        public void Dispose()
        {
            window.Close();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CapturedControlIsSavedAsBmpAndAsBytes()
        {
            string file = Path.Combine(folder, "capture.bmp");
            // The arguments are the bits per pixel, then the width and height of the captured
            // area.
            Assert.True(ImageSaver.SaveToFile(window, file, 24, 5, 3));

            byte[] saved = File.ReadAllBytes(file);
            // The info header follows the 14-byte file header: its width is at offset 18, its
            // height at 22 and its bits per pixel at 28.
            Assert.Equal(5, BitConverter.ToInt32(saved, 18));
            Assert.Equal(3, BitConverter.ToInt32(saved, 22));
            Assert.Equal(24, BitConverter.ToInt16(saved, 28));
            using (var bmp = new Bitmap(file))
                for (int y = 0; y < 3; y++)
                    for (int x = 0; x < 5; x++)
                        Assert.Equal(WindowColour.ToArgb(), bmp.GetPixel(x, y).ToArgb());

            // Capturing to memory must give exactly the bytes that were written to the file.
            Assert.Equal(saved, ImageSaver.ToByteArray(window, 24, 5, 3));
        }

        [Fact]
        public void FailedCaptureWritesNothing()
        {
            string file = Path.Combine(folder, "none.bmp");
            // With a width of 0 the capture fails, so no file is created and the byte version
            // returns null.
            Assert.False(ImageSaver.SaveToFile(window, file, 24, 0, 3));
            Assert.False(File.Exists(file));
            Assert.Null(ImageSaver.ToByteArray(window, 24, 0, 3));
        }

        /// <summary>
        /// Rows are padded to 4 bytes: 3 pixels at 24 bits take 9 bytes, padded to 12, and at 16
        /// bits take 6 bytes, padded to 8. At 16 bits each channel keeps only its high bits, so a
        /// colour read back may be off by up to 7.
        /// </summary>
        [Theory]
        [InlineData(24, 0, 12)]
        [InlineData(16, 7, 8)]
        public void ImageIsSavedBottomUpWithPaddedRows(short bits, int precision, int rowBytes)
        {
            var colours = new[,] { { Color.Red, Color.Lime, Color.Blue }, { Color.White, Color.FromArgb(200, 100, 50), Color.Black } };
            string file = Path.Combine(folder, "image.bmp");
            using (var image = new Bitmap(3, 2))
            {
                for (int y = 0; y < 2; y++)
                    for (int x = 0; x < 3; x++)
                        image.SetPixel(x, y, colours[y, x]);
                Assert.True(ImageSaver.SaveToFile(image, file, bits));
            }
            byte[] saved = File.ReadAllBytes(file);
            // 54 bytes of headers (14 for the file header plus 40 for the info header) come before
            // the pixel rows, so a 24-bit file is 54 + 2 × 12 = 78 bytes.
            Assert.Equal(54 + 2 * rowBytes, saved.Length);
            // The size field at offset 2 must match the real file length.
            Assert.Equal(saved.Length, BitConverter.ToInt32(saved, 2));

            // Bitmap reports rows top-down, so matching every pixel against the grid also checks
            // that the rows were stored bottom-up in the right order.
            using (var bmp = new Bitmap(file))
                for (int y = 0; y < 2; y++)
                    for (int x = 0; x < 3; x++)
                    {
                        Color read = bmp.GetPixel(x, y), written = colours[y, x];
                        Assert.InRange(read.R - written.R, -precision, precision);
                        Assert.InRange(read.G - written.G, -precision, precision);
                        Assert.InRange(read.B - written.B, -precision, precision);
                    }
        }
    }
}
