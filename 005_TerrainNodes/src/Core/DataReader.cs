using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using ns1;

namespace Core
{
	/// <summary>
	/// Reads what DataWriter wrote, in the same order. Leaving a section moves to its end, so a
	/// section may hold more than this reader takes from it.
	/// </summary>
	public class DataReader
	{
		private readonly BinaryReader reader;

		private readonly Stack<KeyValuePair<int, long>> openSections = new Stack<KeyValuePair<int, long>>();

		private readonly Dictionary<int, List<object>> references = new Dictionary<int, List<object>>();

		public DataReader(Stream stream)
		{
			reader = new BinaryReader(stream);
		}

		private long Position => reader.BaseStream.Position;

		private long SectionEnd => openSections.Count > 0 ? openSections.Peek().Value : reader.BaseStream.Length;

		/// <summary>
		/// Enters the section when the next one has this key. A missing optional section gives
		/// false and leaves the stream where it was; a missing required one throws.
		/// </summary>
		public bool TryEnterSection<T>(T key, ReadFlags flags) where T : IConvertible
		{
			int expected = key.ToInt32(CultureInfo.InvariantCulture);
			int found = Position + 8 <= SectionEnd ? reader.ReadInt32() : int.MinValue;
			if (found == expected)
			{
				int length = reader.ReadInt32();
				openSections.Push(new KeyValuePair<int, long>(expected, Position + length));
				return true;
			}
			if (found != int.MinValue)
			{
				reader.BaseStream.Position -= 4;
			}
			if (flags == ReadFlags.Optional)
			{
				return false;
			}
			throw new InvalidDataException("Section " + expected + " expected" + (found == int.MinValue ? "." : ", found " + found + "."));
		}

		/// <summary>
		/// Leaves the section and any left open inside it, as a read that failed within them does.
		/// </summary>
		public void ExitSection<T>(T key) where T : IConvertible
		{
			int expected = key.ToInt32(CultureInfo.InvariantCulture);
			KeyValuePair<int, long> section = openSections.Pop();
			while (section.Key != expected && openSections.Count > 0)
			{
				section = openSections.Pop();
			}
			if (section.Key != expected)
			{
				throw new InvalidOperationException("Section " + key + " is not the open section " + section.Key + ".");
			}
			reader.BaseStream.Position = section.Value;
		}

		public void Register<T>(object item, T channel) where T : IConvertible
		{
			int key = channel.ToInt32(CultureInfo.InvariantCulture);
			if (!references.TryGetValue(key, out List<object> list))
			{
				references[key] = list = new List<object>();
			}
			list.Add(item);
		}

		public object ReadReference()
		{
			int channel = reader.ReadInt32();
			if (channel == 0)
			{
				return null;
			}
			int index = reader.ReadInt32();
			if (!references.TryGetValue(channel, out List<object> list) || index < 0 || index >= list.Count)
			{
				throw new InvalidDataException("Reference " + index + " on channel " + channel + " was not registered.");
			}
			return list[index];
		}

		public bool ReadBoolean() => reader.ReadBoolean();

		/// <summary>
		/// Gives the default where the open section has no bytes left, as in data written before the
		/// value existed.
		/// </summary>
		public bool ReadBoolean(bool defaultValue) => Position < SectionEnd ? reader.ReadBoolean() : defaultValue;

		public int ReadInt32() => reader.ReadInt32();

		public uint ReadUInt32() => reader.ReadUInt32();

		public long ReadInt64() => reader.ReadInt64();

		public float ReadSingle() => reader.ReadSingle();

		public string ReadString()
		{
			int length = reader.ReadInt32();
			return length < 0 ? null : System.Text.Encoding.UTF8.GetString(ReadBytes(length));
		}

		public Point2 ReadPoint() => new Point2(reader.ReadSingle(), reader.ReadSingle());

		public DateTime ReadDateTime() => DateTime.FromBinary(reader.ReadInt64());

		public Color ReadColor() => Color.FromArgb(reader.ReadInt32());

		public Guid ReadGuid() => new Guid(ReadBytes(16));

		/// <summary>
		/// The bytes, all of them: a stream that ends first throws, as the other reads do.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			byte[] bytes = reader.ReadBytes(count);
			if (bytes.Length < count)
			{
				throw new EndOfStreamException();
			}
			return bytes;
		}

		public bool TryBeginSection<T>(T key, ReadFlags flags) where T : IConvertible => TryEnterSection(key, flags);

		public void EndSection<T>(T key) where T : IConvertible => ExitSection(key);
	}
}
