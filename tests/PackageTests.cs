/*
 * Builds packages field by field in the layout PackageReader expects, with optional 12-bit LZW
 * compression and keyed XOR. The tests check that extracting all entries, extracting one entry
 * with or without its folders, and opening an entry stream all give back the original bytes. They
 * also check that entries whose paths lead out of the output folder are refused with an
 * IOException. Each test works in its own temporary folder, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Package;
using Xunit;

namespace CardTestLibrary.Tests
{
    public class PackageTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public PackageTests() { Directory.CreateDirectory(folder); }

        public void Dispose() { Directory.Delete(folder, true); }

        class Entry
        {
            public string Folder, Name;
            public byte[] Original, Stored;
            public bool Compressed;
        }

        /// <summary>
        /// Writes a package in the layout of FileHeader.WriteTo and FileRecord.WriteTo: the header,
        /// the records, then each entry's stored bytes at its Offset.
        /// </summary>
        static void WritePackage(string path, int keyOffset, IList<Entry> entries)
        {
            // The first pass writes to memory only to learn where the records end. The second pass
            // writes the file with real offsets, each entry's offset being the end of the records
            // plus the stored lengths of the entries before it. The first pass's offsets are
            // thrown away.
            for (int pass = 0, offset = 0; pass < 2; pass++)
                using (var writer = new BinaryWriter(pass == 0 ? (Stream)new MemoryStream() : File.Create(path)))
                {
                    // The 32 zero bytes fill a fixed-length field between the title and the
                    // author, and the key offset follows the author.
                    writer.Write("Title"); writer.Write(new byte[32]); writer.Write("Author"); writer.Write(keyOffset);
                    writer.Write("Product"); writer.Write("1.0"); writer.Write("2026-12-14"); writer.Write(entries.Count);
                    int next = offset;
                    foreach (Entry e in entries)
                    {
                        writer.Write(e.Name); writer.Write(e.Folder); writer.Write(next); writer.Write(e.Compressed);
                        // After the original length, the stored length is written twice, filling
                        // two record fields.
                        writer.Write(e.Original.Length); writer.Write(e.Stored.Length); writer.Write(e.Stored.Length);
                        next += e.Stored.Length;
                    }
                    // The stream position after the records is where the first entry's bytes
                    // begin.
                    offset = (int)writer.BaseStream.Position;
                    foreach (Entry e in entries)
                        writer.Write(e.Stored);
                }
        }

        /// <summary>
        /// 12-bit LZW, codes packed from the high bit down, ended by code 4095: what LzwDecoder reads.
        /// </summary>
        static byte[] Compress(byte[] data)
        {
            var output = new List<byte>();
            var table = new Dictionary<int, int>();
            uint buffer = 0;
            // The first byte starts the prefix, so the data must not be empty. Code 256 is the
            // first free code after the single-byte codes.
            int bits = 0, next = 256, prefix = data[0];
            Action<int> put = code =>
            {
                // Pending bits sit at the top of the 32-bit buffer, and each code is shifted to
                // lie just below them. With 4 bits pending, a code is shifted by 16 into bits 27
                // to 16, and each whole byte is then taken from the top.
                buffer |= (uint)code << (20 - bits);
                for (bits += 12; bits >= 8; bits -= 8, buffer <<= 8)
                    output.Add((byte)(buffer >> 24));
            };
            for (int i = 1; i < data.Length; i++)
            {
                // A prefix code is at most 4094, so shifting it by 8 and adding the byte gives
                // each prefix-and-byte pair its own key.
                int code, key = prefix << 8 | data[i];
                if (table.TryGetValue(key, out code))
                    prefix = code;
                else
                {
                    put(prefix);
                    // The table stops growing at 4094, which keeps 4095 free to mark the end.
                    if (next <= 4094)
                        table[key] = next++;
                    prefix = data[i];
                }
            }
            put(prefix);
            put(4095);
            // After an odd number of codes 4 bits are still pending. The padding code pushes them
            // out as a full byte.
            put(0);
            return output.ToArray();
        }

        /// <summary>
        /// XOR is its own inverse: a plain entry read through a keyed header gives the keyed bytes.
        /// </summary>
        byte[] Keyed(byte[] bytes, int keyOffset)
        {
            string path = Path.Combine(folder, "key.pkg");
            // The entry is stored plain, so what the reader returns is those bytes XORed under the
            // key offset.
            WritePackage(path, keyOffset, new[] { new Entry { Folder = "", Name = "k", Original = bytes, Stored = bytes } });
            using (Stream stream = new PackageReader(path).GetEntryStream("k"))
                return new BinaryReader(stream).ReadBytes(bytes.Length);
        }

        List<Entry> Entries(int keyOffset)
        {
            // The text repeats itself so LZW finds sequences to replace. The binary bytes cover
            // the whole byte range because i × 7 wraps.
            byte[] text = Encoding.ASCII.GetBytes("abababababab aaaaaaaaaaaa the cat sat on the mat, the cat sat on the hat");
            byte[] binary = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
            var entries = new List<Entry> {
                new Entry { Folder = "cards", Name = "text.txt", Original = text, Stored = text },
                new Entry { Folder = "cards/images", Name = "bytes.bin", Original = binary, Stored = Compress(binary), Compressed = true },
                new Entry { Folder = "", Name = "packed.txt", Original = text, Stored = Compress(text), Compressed = true } };
            // The key is applied after compression, so the reader must undo the XOR before it
            // decompresses.
            if (keyOffset > 0)
                foreach (Entry e in entries)
                    e.Stored = Keyed(e.Stored, keyOffset);
            return entries;
        }

        static string EntryPath(Entry e) { return e.Folder.Length > 0 ? e.Folder + "/" + e.Name : e.Name; }

        /// <summary>
        /// A key offset of 0 leaves the entries unkeyed, and 45 gives a keyed package.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(45)]
        public void EveryReaderGivesTheStoredBytesBack(int keyOffset)
        {
            List<Entry> entries = Entries(keyOffset);
            string package = Path.Combine(folder, "test.pkg");
            WritePackage(package, keyOffset, entries);
            // Held open for reading only, as on read-only media: every reader must only read it.
            using (new FileStream(package, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var reader = new PackageReader(package);

                string all = Path.Combine(folder, "all");
                var list = new ListBox();
                reader.ExtractAll(all, list);
                // The list receives the entry paths in record order.
                Assert.Equal(entries.Select(EntryPath), list.Items.Cast<string>());
                foreach (Entry e in entries)
                {
                    Assert.Equal(e.Original, File.ReadAllBytes(all + "/" + EntryPath(e)));

                    string relative = reader.ExtractFile(EntryPath(e), folder + "/relative", true);
                    // With folders kept, the returned path includes the entry's folders. It can
                    // contain "//", so that is collapsed before comparing.
                    Assert.Equal(folder + "/relative/" + EntryPath(e), relative.Replace("//", "/"));
                    Assert.Equal(e.Original, File.ReadAllBytes(relative));
                    // Without folders, the file is written straight into the target folder under
                    // its own name.
                    string flat = reader.ExtractFile(EntryPath(e), folder + "/flat", false);
                    Assert.Equal(folder + "/flat/" + e.Name, flat);
                    Assert.Equal(e.Original, File.ReadAllBytes(flat));

                    using (Stream stream = reader.GetEntryStream(EntryPath(e)))
                        Assert.Equal(e.Original, new BinaryReader(stream).ReadBytes(e.Original.Length + 1));
                }
                Assert.Null(reader.GetEntryStream("missing.txt"));
            }
        }

        /// <summary>
        /// One case leaves the folder through the entry name, the other through its folder.
        /// </summary>
        [Theory]
        [InlineData("", "../escaped.txt")]
        [InlineData("../escaped", "file.txt")]
        public void EntryLeadingOutsideTheFolderIsRefused(string entryFolder, string name)
        {
            byte[] bytes = { 1, 2, 3 };
            string package = Path.Combine(folder, "evil.pkg");
            var entry = new Entry { Folder = entryFolder, Name = name, Original = bytes, Stored = bytes };
            WritePackage(package, 0, new[] { entry });
            var reader = new PackageReader(package);
            string output = Path.Combine(folder, "out");

            // Extracting everything, even with no list given, and extracting the single entry both
            // throw, and nothing named "escaped" appears beside the output folder.
            Assert.Throws<IOException>(() => reader.ExtractAll(output, null));
            Assert.Throws<IOException>(() => reader.ExtractFile(EntryPath(entry), output, true));
            Assert.Empty(Directory.GetFileSystemEntries(folder, "escaped*"));
        }
    }
}
