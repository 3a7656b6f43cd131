using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Security.Cryptography;
using Compression;

namespace Package
{
	/// <summary>
	/// Class for managing a FDT file
	/// </summary>
	public class PackageReader
	{
		//must be kept synchronized with encryption seed in Encrypter
		private string encryptionSeed = "mn350iepfs345u-yjpyj0omgmdf-k-9kdfgmer09sdf040kmdf,#%&m35y--[mj35y-wrpnh098bom33535hn46OI^%E@LKo464357gk5fs5788t8wf6348dh3*%$*#SIUO84568fu984574588346686jk732389%^^^&TERY94237tyoo7534535l7t0-ok4r8u2w89iwsg5689rdtj93e9$&U^O&YWighd6875jn3w0805gvuj468677tf0o70op-=eyu35%&*^$EOI&2dd3545767gmtu46dgkth76o133oluoi276jukYJwweGHryjrtr57l4$^&33fp99$^GyTGK&5yfK&gff%Eddhtujfw4FJ6FHfFGh5%J*e=sgl50TUOweeHH#df5sUw57fdsd56uh*?M><KM8uhs9ijwsokmZXCUHU,dr[ryK}IsdshgY%9fsik6l,I(s;hHmghEssdSDF43ss4usSSFsdf3ejcvL{+_WBCMahySDdth6n89.9sasd4pjwps-0i42lxz7ty-j/rt6ifKjf98u34ikolp&I&%#$IK*9sk3jtyy45747342fgr$%&%^*erCNGJ<.TYrtyetww4#$^&$55-035pkgh;lk3343464fjf3bvnfhhgm,m 23535yRYJ$%&%JRSfyjhgdfgj4rt6fghf47858yltfwe457owe2y6[pkw[p2-0ergh557i5tuk(%^$23498886m.,/nmCBN<M>87g4633YTM<m,.<M/ITYU$%&%^GFGHE3";
		private ArrayList records = null;
		private string fileName = null;
		private FileHeader header = null;

		/// <summary>
		/// Default constructor
		/// </summary>
		public PackageReader()
		{
		}
		/// <summary>
		/// Opens and loads a fdt file
		/// </summary>
		/// <param name="path">Name of the FDT file to be opened/loaded</param>
		public PackageReader(string path)
		{
			FileStream stream = null;
			BinaryReader reader = null;

			fileName   = path;
			stream  = new FileStream(path, FileMode.Open, FileAccess.Read);
			reader = new BinaryReader(stream);
			header  = new FileHeader();

			try
			{
				header.ReadFrom(reader);
				int count = header.GetRecordCount();
				records = new ArrayList();

				ReadRecords(reader, records, count);
			}
			finally
			{
				reader.Close();
			}
		}
		private string GetKeySegment(int offset)
		{
			int start = offset % encryptionSeed.Length;
			int length = offset % 28;

			for( ; encryptionSeed.Length < start+length ; start-- );

			return encryptionSeed.Substring(start,length);
		}
		private byte[] XorBytes(byte[] data, byte[] key)
		{
			byte[] result = new byte[data.Length];
			int keyIndex    = 0;

			//An empty key segment leaves the data as it is
			if (key.Length == 0)
				return data;

			for(int index=0; index < data.Length; index++)
			{
				result[index]     = (byte)(data[index] ^ key[keyIndex++]);

				//XOR with multiple encryption string
				if (keyIndex>=key.Length)
					keyIndex = 0;
			}
			return result;
		}

		/// <summary>
		/// Returns a stream holding the data of a stored file
		/// </summary>
		/// <param name="entryPath">Path of the stored file</param>
		/// <returns>Stream over the decrypted and decompressed file data, or null when no entry has that path</returns>
		public Stream GetEntryStream(string entryPath)
		{
			//Find the entry
			FileRecord record = null;
			foreach(FileRecord candidate in records)
			{
				string path = candidate.GetFullPath();
				if (path.Equals(entryPath)) 
				{
					record = candidate;
					break;
				}
			}
			if (record == null)
				return null;

			FileStream  stream  = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			BinaryReader reader = new BinaryReader(stream);

			reader.BaseStream.Seek(record.Offset, SeekOrigin.Begin);
			byte[] data = reader.ReadBytes(record.StoredSize);
			reader.Close();


			//XOR binary data with the encryption string
			if (header.KeyOffset > 0)
			{
				byte[] key   = Encoding.ASCII.GetBytes(GetKeySegment(header.KeyOffset));
				data        = XorBytes(data,key);
			}

			//------------------------------------
			//Decompress binary data (if necessary)
			if (record.IsCompressed==true)
			{
				byte[] padded = new byte[data.Length + 2]; //Add 2 extra zero bytes to end of array

				data.CopyTo(padded, 0);
				data =new byte[record.UncompressedSize];
				LzwDecoder.Decompress(padded, data);
			}
			//-----------------------------------------

			return new MemoryStream(data);
		}
		/// <summary>
		/// Returns an arraylist of FileRecord holding fdt file formation
		/// </summary>
		/// <returns>Directory listing of the stored files in FDT file</returns>
		public ArrayList GetRecords()
		{
			return  records;
		}

		/// <summary>
		/// Extracts all files contained inside a FDT file; 
		/// Output is written to a user indicated destination directory
		/// </summary>
		/// <param name="directory">Directory where extracted files will be written to</param>
		/// <param name="contentsList">Reference to contents listbox.  Null is valid value</param>
		public void ExtractAll(string directory, ListBox contentsList)
		{

			FileStream     stream    = null;
			BinaryReader reader = null;

			//Open stream for reading
			stream   = new FileStream(fileName, FileMode.Open , FileAccess.Read);
			reader = new BinaryReader(stream);

			//Directory where extracted files will reside
			DirectoryInfo directoryInfo = new DirectoryInfo(directory);
			

			//Create directory if not found
			if (directoryInfo.Exists == false)
				directoryInfo.Create();


			try
			{
				foreach(FileRecord record in records)
				{

					//Contents list box
					if(contentsList != null)
						contentsList.Items.Add(record.GetFullPath());

					WriteRecord(reader, directory, record);
				}
			}
			finally
			{
				reader.Close();
			}
		}

		/// <summary>
		/// Writes individual files contained in the FDT file to the user specified directory
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="directory">Directory where extracted files will be written to</param>
		/// <param name="record"></param>
		private void WriteRecord(BinaryReader reader, string directory, 
			FileRecord record)
		{
			EnsureWithin(directory, directory + "/" + record.Folder);
			EnsureWithin(directory, directory + "/" + record.GetFullPath());

			//Directory where extracted files will reside
			DirectoryInfo directoryInfo = new DirectoryInfo(directory + "/" + record.Folder);

			//Create directory if not found
			if (directoryInfo.Exists == false)
				directoryInfo.Create();

			//Files will be written
			FileStream   output   = new FileStream(directory + "/" + record.GetFullPath() , FileMode.Create);
			BinaryWriter writer = new BinaryWriter(output);

			try
			{
				reader.BaseStream.Seek(record.Offset, SeekOrigin.Begin);
			
				byte[] data = reader.ReadBytes(record.IsCompressed ? record.CompressedSize : record.UncompressedSize);

				//XOR binary data with the encryption string
				if (header.KeyOffset > 0)
					data = XorBytes(data, Encoding.ASCII.GetBytes(GetKeySegment(header.KeyOffset)));

				if (record.IsCompressed == true)
				{
					byte[] padded = new byte[data.Length +2]; //Add 2 extra zero bytes to end of array

					//Add two extra zero bytes on to end of array
					data.CopyTo(padded, 0);
					data =new byte[record.UncompressedSize];
					LzwDecoder.Decompress(padded, data);

				}
			
				writer.Write(data);
			}
			finally
			{
				output.Close();
				writer.Close();
			}
		}

		/// <summary>
		/// Same as 'Extract'; extracts a fdt contained file

		/// </summary>
		/// <param name="entryPath">File to search</param>
		/// <param name="directory">Directory to store output</param>
		/// <param name="relative">True if relative, else false</param>
		/// <returns>A file path of the saved file</returns>
		public string ExtractFile(string entryPath, string directory, bool relative)
		{
			//This is used to find file entry in 
			//arraylist
			FileRecord record = null;
			string            outputPath = null;

			//Convert path to standard format
			entryPath = entryPath.Replace("\\", "/");


			//look for entry		
			foreach(FileRecord candidate in records)
			{
				string path = candidate.GetFullPath().Replace("\\", "/");
				if (path.Equals(entryPath)) 
				{
					record = candidate;
					break;
				}
			}


			if (record != null)
			{
				string baseDirectory = directory;

				if (relative == true)
				{
					directory = directory + "/" + record.Folder;
					outputPath = directory + "/" + record.Name;
				}
				else
					outputPath = directory + "/" + record.Name;

				EnsureWithin(baseDirectory, directory);
				EnsureWithin(baseDirectory, outputPath);


				//Directory where extracted files will reside
				DirectoryInfo directoryInfo = new DirectoryInfo(directory);
			

				//Create directory if not found
				if (directoryInfo.Exists == false)
					directoryInfo.Create();

				//Open stream for reading
				FileStream     input    = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				BinaryReader reader = new BinaryReader(input);

				//find the file entry
				reader.BaseStream.Seek(record.Offset, System.IO.SeekOrigin.Begin);
				byte[] data = reader.ReadBytes(record.StoredSize);
				reader.Close();


				//XOR binary data with the encryption string
				if (header.KeyOffset > 0)
				{
					byte[] key   = Encoding.ASCII.GetBytes(GetKeySegment(header.KeyOffset));
					data        = XorBytes(data,key);
				}


				//------------------------------------
				//Decompress binary data (if necessary)
				if (record.IsCompressed==true)
				{
					byte[] padded = new byte[data.Length + 2]; //Add 2 extra zero bytes to end of array

					data.CopyTo(padded, 0);
					data =new byte[record.UncompressedSize];
					LzwDecoder.Decompress(padded, data);
				}
				//-----------------------------------------


				//Files will be written
				FileStream   output   = new FileStream(outputPath , FileMode.Create);
				BinaryWriter writer = new BinaryWriter(output);

				//Write and exit
				writer.Write(data);
				output.Close();
				writer.Close();
			}


			return outputPath;
		}

		private static void EnsureWithin(string directory, string path)
		{
			string basePath = Path.GetFullPath(directory + "/");
			string fullPath = Path.GetFullPath(path) + Path.DirectorySeparatorChar;
			if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
				throw new IOException("Entry path lies outside the output directory: " + path);
		}

		/// <summary>
		/// Reads the file records that follow the header
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="list"></param>
		/// <param name="count"></param>
		private void ReadRecords(BinaryReader reader, ArrayList list, int count)
		{
			//Fdt file header should already be read at this point
			for(int index=0; index < count; index++)
			{
				FileRecord record = new FileRecord();
				record.ReadFrom(reader);
				list.Add(record);
			}
		}
	}


	/// <summary>
	/// Represents an Fdt file entry record .. there should be 
	/// no direct access to these objects
	/// </summary>
	class FileRecord
	{
		public string Name;
		public string Folder;
		public int Offset;
		public bool IsCompressed;
		public int CompressedSize;
		public int UncompressedSize;
		public int StoredSize;


		/// <summary>
		/// Records for every file line in an FDT file
		/// </summary>
		/// <param name="name">Name of the file</param>
		/// <param name="folder">File location relative to output directory</param>
		/// <param name="length">Uncompressed data length</param>
		public FileRecord(string name, string folder, 
			long length)
		{
 			Name = name;
			Folder = folder;
			UncompressedSize = (int)length;
		}
		public FileRecord()
		{
		
		}
		public string GetFullPath()
		{
			if(Folder.Length > 0)
				return Folder + "/" + Name;
			else
				return Name;
		}

		public void ReadFrom(BinaryReader reader)
		{
			Name            = reader.ReadString();
			Folder      = reader.ReadString();
			Offset = reader.ReadInt32();
			IsCompressed = reader.ReadBoolean();
			UncompressedSize = reader.ReadInt32();
			StoredSize = reader.ReadInt32();
			CompressedSize = reader.ReadInt32();
		}
		public long WriteTo(BinaryWriter writer)
		{
			writer.Write(Name);
			writer.Write(Folder);
			writer.Write(Offset);
			writer.Write(IsCompressed);
			writer.Write(UncompressedSize);
			writer.Write(StoredSize);
			writer.Write(CompressedSize);
			writer.Flush();

			return writer.Seek(0, System.IO.SeekOrigin.Current);
		}
	}

	/// <summary>
	/// Represents a FDT file header
	/// </summary>
	class FileHeader
	{
		public string Title;
		public byte[] Checksum;
		public byte[] Nonce;
		public string Author;
		public int KeyOffset;
		public string Product;
		public string Version;

		public string CreatedDate;
		public int RecordCount;

		public FileHeader(string title, string author,
			string product, string version, int keyOffset, int recordCount)
		{
			Title = title;
			Author = author;
			KeyOffset = keyOffset;
			Product = product;
			Version = version;

			CreatedDate = System.DateTime.Now.Year.ToString() + "-";
			if (System.DateTime.Now.Month < 10)
				CreatedDate += "0";
			CreatedDate = CreatedDate+System.DateTime.Now.Month.ToString() + "-";
			if (System.DateTime.Now.Day < 10)
				CreatedDate += "0";
			CreatedDate = CreatedDate+System.DateTime.Now.Day.ToString();

			RecordCount = recordCount;

			Nonce = new byte[16];
			Checksum = new byte[16];
		}

		public FileHeader()
		{
		}

		public long WriteTo(BinaryWriter writer)
		{
			writer.BaseStream.Seek(0,System.IO.SeekOrigin.Begin);
			writer.Write(Title);
			writer.Write(Nonce);
			writer.Write(Checksum);
			writer.Write(Author);
			writer.Write(KeyOffset);
			writer.Write(Product);
			writer.Write(Version);
			writer.Write(CreatedDate);
			writer.Write(RecordCount);
			writer.Flush();
			return writer.Seek(0, System.IO.SeekOrigin.Current);
		}

		public int GetRecordCount() { return RecordCount; }

		public void ReadFrom(BinaryReader reader)
		{
			reader.BaseStream.Seek(0,System.IO.SeekOrigin.Begin);
			Title = reader.ReadString();
			Nonce = reader.ReadBytes(16);
			Checksum = reader.ReadBytes(16);
			Author = reader.ReadString();
			KeyOffset    = reader.ReadInt32();
			Product  = reader.ReadString();
			Version     = reader.ReadString();
			CreatedDate     = reader.ReadString();
			RecordCount = reader.ReadInt32();
		}
	}
}
