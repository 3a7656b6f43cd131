namespace ImageEditor
{
    using System;

    public partial class ImageSaver
    {
        /// <summary>
        /// Copies the window's pixels into img_data at PixelDataOffset through a DIB section made
        /// from the info header stored in img_data. Returns false when a call fails.
        /// </summary>
        private static unsafe bool CopyImageSource(
                IntPtr wnd,
                byte[] img_data,
                BitmapFileHeader fh,
                BitmapInfoHeader info)
        {
            bool copied = false;
            IntPtr wnd_dc = Windows.GetDC(wnd);
            if(wnd_dc == IntPtr.Zero)
                return false;
            IntPtr mem_dc = Windows.CreateCompatibleDC(wnd_dc);

            fixed(byte* data = img_data)
            {
                byte* bits = null;
                // The info header follows the 14-byte file header in the buffer.
                IntPtr dib = mem_dc == IntPtr.Zero ? IntPtr.Zero :
                    Windows.CreateDIBSection(wnd_dc, data + 14,
                            Windows.DIB_RGB_COLORS, &bits, IntPtr.Zero, 0);
                if(dib != IntPtr.Zero)
                {
                    IntPtr old = Windows.SelectObject(mem_dc, dib);
                    if(Windows.BitBlt(mem_dc, 0, 0, info.Width, info.Height,
                                wnd_dc, 0, 0, Windows.SRCCOPY))
                    {
                        // DIB rows are padded to 4 bytes; copy no more than the DIB holds.
                        int stride = (info.Width * info.BitsPerPixel + 31) / 32 * 4;
                        int length = (int)Math.Min(fh.PixelDataSize,
                                (uint)(stride * Math.Abs(info.Height)));
                        Windows.CopyMemory(data + fh.PixelDataOffset, bits, length);
                        copied = true;
                    }
                    Windows.SelectObject(mem_dc, old);
                    Windows.DeleteObject(dib);
                }
            }

            if(mem_dc != IntPtr.Zero)
                Windows.DeleteDC(mem_dc);
            Windows.ReleaseDC(wnd, wnd_dc);
            return copied;
        }
    }
}
