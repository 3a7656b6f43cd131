/*
 * Writes uncompressed BMP images, either captured from a window or converted from a System.Drawing
 * image, into a byte array sized exactly to the file. Each path builds a BitmapInfoHeader and
 * derives a BitmapFileHeader from it to get the padded total size. It then allocates that many
 * bytes and writes both headers through a BinaryWriter over a fixed MemoryStream. The window paths
 * hand the buffer and headers to CopyImageSource for the pixels, while the Image path writes the
 * pixels itself, bottom row first.
 */
namespace ImageEditor
{
    using System.IO;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    public partial class ImageSaver
    {
        /// <summary>
        /// Returns false without creating the file when CopyImageSource fails; exceptions propagate
        /// after the finally block closes whatever streams were opened.
        /// </summary>
        public static bool SaveToFile(
                System.Windows.Forms.Control win,
                string filename,
                short nBitCt,
                int video_width,
                int video_height)
        {
            BinaryWriter ostm = null;
            MemoryStream mem_stm = null;
            FileStream file_stm = null;

            try
            {
                ImageSaver.BitmapInfoHeader info = new 
                    ImageSaver.BitmapInfoHeader(
                            nBitCt, video_width,video_height);
                BitmapFileHeader fh = new BitmapFileHeader(info);

                byte[] img_data = new byte[fh.FileSize];
                // The MemoryStream wraps the fixed array and cannot grow, so all writes must fit
                // in FileSize bytes.
                mem_stm = new MemoryStream(img_data);
                ostm = new BinaryWriter(mem_stm);

                fh.Store(ostm);
                // Passing false leaves out the masks, which keeps the pixel data at the 54-byte
                // offset the file header records.
                info.Store(ostm, false);

                // The window handle is taken by giving win the mouse capture for a moment and
                // asking Windows.GetCapture which window holds it; the previous capture state is
                // restored right after.
                bool old = win.Capture;
                win.Capture = true;
                IntPtr wnd = Windows.GetCapture();

                // restore currnet capture status
                win.Capture = old;

                if(!CopyImageSource(wnd, 
                            img_data, fh, info))
                    return false;

                file_stm = File.Create(filename);
                // Writes the whole buffer, headers included, since the array was sized to
                // FileSize.
                file_stm.Write(img_data, 0, (int)fh.FileSize);
            }
            finally
            {
                // Close everything.
                if(file_stm != null)
                   file_stm.Close();
                if(ostm != null)
                    ostm.Close();
                if(mem_stm != null)
                    mem_stm.Close();
            }

            return true;
        }

        /// <summary>
        /// Follows the same steps as the window SaveToFile overload but returns the complete BMP
        /// bytes, headers included, or null when CopyImageSource fails.
        /// </summary>
        public static byte[] ToByteArray(
                System.Windows.Forms.Control win,
                short nBitCt,
                int video_width,
                int video_height)
        {
            BinaryWriter ostm = null;
            MemoryStream mem_stm = null;
            byte[] img_data;

            try
            {
                ImageSaver.BitmapInfoHeader info = new 
                    ImageSaver.BitmapInfoHeader(
                            nBitCt, video_width,video_height);
                BitmapFileHeader fh = new BitmapFileHeader(info);

                img_data = new byte[fh.FileSize];
                mem_stm = new MemoryStream(img_data);
                ostm = new BinaryWriter(mem_stm);

                fh.Store(ostm);
                info.Store(ostm, false);

                bool old = win.Capture;
                win.Capture = true;
                IntPtr wnd = Windows.GetCapture();

                // restore currnet capture status
                win.Capture = old;

                if(!CopyImageSource(wnd, 
                            img_data, fh, info))
                    return null;
            }
            finally
            {
                if(ostm != null)
                    ostm.Close();
                if(mem_stm != null)
                    mem_stm.Close();
            }

            // The array outlives the closed MemoryStream because it was allocated here and only
            // wrapped by the stream.
            return img_data;
        }

        public static bool SaveToFile(
                System.Drawing.Image image,
                string filename,
                short nBitCt)
        {
            BinaryWriter ostm = null;
            MemoryStream mem_stm = null;
            FileStream file_stm = null;

            try
            {
                ImageSaver.BitmapInfoHeader info = new 
                    ImageSaver.BitmapInfoHeader(
                            nBitCt, image.Width, image.Height);
                BitmapFileHeader fh = new BitmapFileHeader(info);

                byte[] img_data = new byte[fh.FileSize];
                mem_stm = new MemoryStream(img_data);
                ostm = new BinaryWriter(mem_stm);

                fh.Store(ostm);
                info.Store(ostm, false);

                // Throws InvalidCastException if image is not a Bitmap.
                Bitmap bmp = (Bitmap)image;
                // Row padding to a 4-byte multiple, matching line_width in BitmapFileHeader; for
                // example, width 10 at 24 bits is 30 bytes, so 2 zero bytes follow each row.
                int padding = (4 - image.Width * (nBitCt == 16 ? 2 : 3) % 4) % 4;

                // Rows go from the bottom up because a positive Height in the info header means
                // bottom-up storage.
                for(int i=image.Height - 1; i >=0 ; i--)
                {
                    for(int j=0; j<image.Width; j++)
                    {
                        int value = bmp.GetPixel(j, i).ToArgb();

                        uint red = (uint)((value & 0x00FF0000) >> 16);
                        uint green = (uint)((value & 0x0000FF00) >> 8);
                        uint blue = (uint)(value & 0x000000FF);

                        // The loop writes 16 as 5-5-5 words and treats every other count as 3-byte
                        // blue, green, red, so the size computed in the header matches what is
                        // written for 16 and 24.
                        if(nBitCt == 16)
                        {
                            // Each channel keeps its top 5 bits and is packed as red 10-14, green
                            // 5-9, blue 0-4; for example, red 255, green 128, blue 0 becomes 31,
                            // 16, 0 and the word 0x7E00, written little-endian.
                            red >>= 3; green >>= 3; blue >>= 3;

                            ushort dot = (ushort)((red << 10) | (green << 5) | blue);
                            ostm.Write(dot);
                        }
                        else
                        {
                            ostm.Write((byte)blue);
                            ostm.Write((byte)green);
                            ostm.Write((byte)red);
                        }
                    }

                    for(int p = 0; p < padding; p++)
                        ostm.Write((byte)0);
                }

                file_stm = File.Create(filename);
                file_stm.Write(img_data, 0, (int)fh.FileSize);
            }
            finally
            {
                // Close everything.
                if(file_stm != null)
                   file_stm.Close();
                if(ostm != null)
                    ostm.Close();
                if(mem_stm != null)
                    mem_stm.Close();
            }

            return true;
        }

        /// <summary>
        /// Builds the 14-byte file header from an info header, computing the padded pixel size and
        /// the total FileSize that every caller uses to size its buffer.
        /// </summary>
        protected class BitmapFileHeader
        {
            /// <summary>
            /// Written little-endian, this value yields the two-byte BMP signature at the start of
            /// the file.
            /// </summary>
            protected const UInt16 FileTypeSignature = 0x4D42;
            /// <summary>
            /// 14 bytes of file header plus the 40-byte info header, so pixel data starts right
            /// after both.
            /// </summary>
            protected const UInt32 HeaderLength = 14+40;
            
            /// <summary>
            /// Only used to compute FileSize; Store does not write it.
            /// </summary>
            public UInt32 PixelDataSize;

            public UInt16 FileType;
            public UInt32 FileSize;
            public Int16 Reserved1;
            public Int16 Reserved2;
            public UInt32 PixelDataOffset;


            public BitmapFileHeader(BitmapInfoHeader info)
            {
                //
                // Complete the Filehead information.
                //
                FileType = FileTypeSignature;
                PixelDataOffset = HeaderLength;
                Reserved1 = 0;
                Reserved2 = 0;

                //
                // The total size follows the 4-byte alighment requiement.
                //
                uint real_wbytes = (uint)(info.BitsPerPixel >> 3);
                // Bytes per row are rounded up to a multiple of 4; for example, 24 bits, width 10,
                // height 5: 3 bytes per pixel, 30 % 4 = 2, line_width 32, PixelDataSize 160,
                // FileSize 54 + 160 = 214.
                uint unalign_width = (uint)(info.Width * real_wbytes) % 4;		
                uint line_width = real_wbytes * (uint)info.Width
                        + (4 - unalign_width) % 4;

                PixelDataSize = (uint)info.Height * line_width;
                FileSize = PixelDataOffset + PixelDataSize;
            }

            /// <summary>
            /// Writes 2 + 4 + 2 + 2 + 4 = 14 bytes in the field order of the BMP file header.
            /// </summary>
            public void Store(BinaryWriter ostm)
            {
                ostm.Write(FileType);
                ostm.Write(FileSize);
                ostm.Write(Reserved1);
                ostm.Write(Reserved2);
                ostm.Write(PixelDataOffset);
            }
        }

        /// <summary>
        /// Holds the 40-byte info header; apart from width, height and bit count, every field is
        /// fixed at construction.
        /// </summary>
        protected class BitmapInfoHeader 
        {
            private const uint biSize = 40;

            public UInt32 HeaderSize;
            public Int32 Width;
            public Int32 Height;
            public Int16 Planes;

            public Int16 BitsPerPixel;

            public UInt32 Compression;

            public UInt32 ImageSize;

            public Int32 XPixelsPerMeter;
            public Int32 YPixelsPerMeter;

            public UInt32 ColorsUsed;
            public UInt32 ColorsImportant;
            
            public BitmapInfoHeader(short bPerPixel, int w, int h)
            {
                HeaderSize = biSize;
                Width = w;
                Height = h;
                Planes = 1;
                BitsPerPixel = bPerPixel;

                Compression = Windows.BitmapNoCompression;		// By default, no compression
                // For uncompressed pixels the BMP format allows 0 here; resolution and colour
                // counts are left at 0 as well.
                ImageSize = 0;

                XPixelsPerMeter = 0;
                YPixelsPerMeter = 0;

                ColorsUsed = 0;
                ColorsImportant = 0;
            }

            /// <summary>
            /// When with_masks is true and the bitmap is 16-bit, it writes compression 3 and three
            /// 5-5-5 masks. Those 12 extra bytes are not counted in HeaderLength.
            /// </summary>
            public void Store(BinaryWriter ostm, bool with_masks)
            {
                // Without masks this writes exactly 40 bytes, matching HeaderSize.
                ostm.Write(HeaderSize);
                ostm.Write(Width);
                ostm.Write(Height);
                ostm.Write(Planes);
                ostm.Write(BitsPerPixel);

                if(with_masks && BitsPerPixel == 16)
                    ostm.Write((uint)Windows.BitmapBitFieldsCompression);
                else
                    ostm.Write(Compression);

                ostm.Write(ImageSize);
                ostm.Write(XPixelsPerMeter);
                ostm.Write(YPixelsPerMeter);
                ostm.Write(ColorsUsed);
                ostm.Write(ColorsImportant);

                if(with_masks && BitsPerPixel == 16)
                {
                    ostm.Write(0x7C00u);
                    ostm.Write(0x3E0u);
                    ostm.Write(0x1Fu);
                }
            }
        }
    }
}
