/*
 * Exposes Win32 memory, device-context and GDI bitmap functions through P/Invoke, with constants
 * for DIB headers and blits. Under the Win32 contract, a memory DC from CreateCompatibleDC selects
 * a DIB section before BitBlt, and each handle is later released with ReleaseDC, DeleteDC or
 * DeleteObject.
 */
using System;
using System.Runtime.InteropServices;

namespace ImageEditor
{
    public class Windows
    {
        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        public static extern int GetLastError();

        /// <summary>
        /// Copies length bytes between raw pointers and tolerates overlapping ranges; callers need
        /// an unsafe context.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern unsafe void CopyMemory(byte* Destination, byte* Source, int length);

        /// <summary>
        /// These are biCompression values: zero stores plain RGB pixels, and three places color
        /// masks after the header.
        /// </summary>
        public const int BitmapNoCompression = 0;
        public const int BitmapBitFieldsCompression = 3;

        [DllImport("user32.dll", EntryPoint = "GetCapture")]
        public static extern IntPtr GetCapture();

        [DllImport("user32.dll", EntryPoint = "GetDC")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hGdiObj);

        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hGdiObj);
        
        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSource, int xSource, int ySource, uint rasterOperation);
        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report failures, and ppvBits receives pixel
        /// memory that the section owns until DeleteObject.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateDIBSection", SetLastError = true)]
        public static extern unsafe IntPtr CreateDIBSection(IntPtr hdc, byte* pbmi, UInt32 iUsage, byte** ppvBits, IntPtr hSection, UInt32 dwOffset);

        /// <summary>
        /// Raster operation for BitBlt that copies source pixels unchanged.
        /// </summary>
        public const int SRCCOPY = 13369376;
        public const int DIB_RGB_COLORS = 0;
    }
}
