using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TerrainNodes
{
	/// <summary>
	/// Checks an image or raw file an import node reads, as the model loader checks a mesh (empty
	/// name, existence, a trial open), and reads its size from the file's header: width, height
	/// and bits per sample of PNG, BMP, TGA and TIFF files, the length of raw files. A file whose
	/// header can't be read gives TextureInfoUnavailable.
	/// </summary>
	public sealed class GridLoader : ModelLoaderBase
	{
		private readonly List<string> formats = new List<string> { "Png", "Bmp", "Tga", "Tiff", "Raw" };

		private readonly Dictionary<string, IEnumerable<string>> extensions = new Dictionary<string, IEnumerable<string>>
		{
			{ "Png", new[] { ".png" } },
			{ "Bmp", new[] { ".bmp" } },
			{ "Tga", new[] { ".tga" } },
			{ "Tiff", new[] { ".tif", ".tiff" } },
			{ "Raw", new[] { ".raw", ".r16", ".r32" } }
		};

		public override IEnumerable<string> SupportedFormats => formats;

		public override Dictionary<string, IEnumerable<string>> ExtensionsByFormat => extensions;

		public int Width { get; private set; }

		public int Height { get; private set; }

		public int Columns => Width;

		public int Rows => Height;

		public int BitsPerSample { get; private set; }

		/// <summary>
		/// Bits per pixel, all channels together.
		/// </summary>
		public int Depth { get; private set; }

		/// <summary>
		/// The cell size the file gives; images give none.
		/// </summary>
		public float? CellSize { get; private set; }

		public ulong FileSize { get; private set; }

		/// <summary>
		/// A raw file is only measured: its layout comes from the node's settings.
		/// </summary>
		public LoadResult Load(string path, Action<Exception> onError, bool raw) => ValidateFileAndReport(path, onError, raw);

		public LoadResult TryLoad(string path, Action<Exception> onError, bool raw) => Load(path, onError, raw);

		protected override LoadResult ValidateContent(string path, bool raw)
		{
			FileSize = (ulong)new FileInfo(path).Length;
			if (raw)
			{
				return LoadResult.Success;
			}
			try
			{
				using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
				{
					return ReadHeader(GetFormatForPath(path), reader) && Width > 0 && Height > 0 ? LoadResult.Success : LoadResult.TextureInfoUnavailable;
				}
			}
			catch (EndOfStreamException)
			{
				return LoadResult.TextureInfoUnavailable;
			}
		}

		private bool ReadHeader(string format, BinaryReader reader)
		{
			switch (format)
			{
				case "Png":
					// The IHDR chunk follows the 8-byte signature: width, height, bit depth, colour type.
					reader.BaseStream.Position = 16;
					Width = ReadInt(reader, true, 4);
					Height = ReadInt(reader, true, 4);
					BitsPerSample = reader.ReadByte();
					Depth = BitsPerSample * new[] { 1, 0, 3, 1, 2, 0, 4 }[Math.Min((int)reader.ReadByte(), 6)];
					return true;
				case "Bmp":
					reader.BaseStream.Position = 18;
					Width = reader.ReadInt32();
					Height = Math.Abs(reader.ReadInt32());
					reader.ReadInt16();
					Depth = reader.ReadInt16();
					BitsPerSample = Math.Min(Depth, 8);
					return true;
				case "Tga":
					reader.BaseStream.Position = 12;
					Width = reader.ReadUInt16();
					Height = reader.ReadUInt16();
					Depth = reader.ReadByte();
					BitsPerSample = Math.Min(Depth, 8);
					return true;
				case "Tiff":
					return ReadTiffHeader(reader);
				default:
					return false;
			}
		}

		/// <summary>
		/// The first image directory's width (256), height (257), bits per sample (258) and
		/// samples per pixel (277) tags.
		/// </summary>
		private bool ReadTiffHeader(BinaryReader reader)
		{
			bool bigEndian = reader.ReadUInt16() == 0x4D4D;
			reader.ReadUInt16();
			reader.BaseStream.Position = ReadInt(reader, bigEndian, 4);
			int count = ReadInt(reader, bigEndian, 2);
			int samples = 1;
			for (int i = 0; i < count; i++)
			{
				int tag = ReadInt(reader, bigEndian, 2);
				int type = ReadInt(reader, bigEndian, 2);
				int values = ReadInt(reader, bigEndian, 4);
				int value = type == 3 ? ReadInt(reader, bigEndian, 2) : ReadInt(reader, bigEndian, 4);
				reader.ReadBytes(type == 3 ? 2 : 0);
				Width = tag == 256 ? value : Width;
				Height = tag == 257 ? value : Height;
				// More than two 16-bit values stand elsewhere; colour images have 8 bits a sample.
				BitsPerSample = tag == 258 ? (values > 2 ? 8 : value) : BitsPerSample;
				samples = tag == 277 ? value : samples;
			}
			Depth = BitsPerSample * samples;
			return true;
		}

		private static int ReadInt(BinaryReader reader, bool bigEndian, int size)
		{
			byte[] bytes = reader.ReadBytes(size);
			if (bytes.Length < size)
			{
				throw new EndOfStreamException();
			}
			return (bigEndian ? bytes : Enumerable.Reverse(bytes)).Aggregate(0, (value, b) => value << 8 | b);
		}
	}
}
