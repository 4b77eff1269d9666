using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using ns1;

namespace Core
{
	/// <summary>
	/// The project's tagged binary stream, written side (DataReader reads it back). Values are
	/// little-endian; a string is an Int32 byte count (-1 for null) and its UTF-8 bytes. A section is
	/// an Int32 key, an Int32 body length and the body, so a reader can skip what it does not know.
	/// An object registered on a channel (Register) is written elsewhere as a reference: the Int32
	/// channel (0 for null) and the Int32 order of registration on that channel. The stream must be
	/// seekable, since each section's length is filled in when it closes.
	/// </summary>
	public class DataWriter
	{
		private readonly BinaryWriter writer;

		private readonly Stack<long> openSections = new Stack<long>();

		private readonly Dictionary<object, KeyValuePair<int, int>> references = new Dictionary<object, KeyValuePair<int, int>>(new IdentityComparer());

		private readonly Dictionary<int, int> channelCounts = new Dictionary<int, int>();

		public DataWriter(Stream stream)
		{
			writer = new BinaryWriter(stream);
		}

		public void BeginSection<T>(T key) where T : IConvertible
		{
			writer.Write(key.ToInt32(CultureInfo.InvariantCulture));
			openSections.Push(writer.BaseStream.Position);
			writer.Write(0);
		}

		public void EndSection()
		{
			long lengthPosition = openSections.Pop();
			long end = writer.BaseStream.Position;
			writer.BaseStream.Position = lengthPosition;
			writer.Write((int)(end - lengthPosition - 4));
			writer.BaseStream.Position = end;
		}

		/// <summary>
		/// Gives the object the next number of its channel; the reader registers the same objects in
		/// the same order, so WriteReference and ReadReference agree.
		/// </summary>
		public void Register<T>(object item, T channel) where T : IConvertible
		{
			int key = channel.ToInt32(CultureInfo.InvariantCulture);
			channelCounts.TryGetValue(key, out int count);
			channelCounts[key] = count + 1;
			references[item] = new KeyValuePair<int, int>(key, count);
		}

		public void WriteReference(object item)
		{
			if (item == null)
			{
				writer.Write(0);
				return;
			}
			if (!references.TryGetValue(item, out KeyValuePair<int, int> reference))
			{
				throw new InvalidOperationException("The referenced object was not registered on this writer.");
			}
			writer.Write(reference.Key);
			writer.Write(reference.Value);
		}

		public void WriteBoolean(bool value) => writer.Write(value);

		public void WriteInt32(int value) => writer.Write(value);

		public void WriteUInt32(uint value) => writer.Write(value);

		public void WriteInt64(long value) => writer.Write(value);

		public void WriteSingle(float value) => writer.Write(value);

		public void WriteString(string value)
		{
			if (value == null)
			{
				writer.Write(-1);
				return;
			}
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
			writer.Write(bytes.Length);
			writer.Write(bytes);
		}

		public void WritePoint(Point2 value)
		{
			writer.Write(value.X);
			writer.Write(value.Y);
		}

		public void WriteDateTime(DateTime value) => writer.Write(value.ToBinary());

		public void WriteColor(Color value) => writer.Write(value.ToArgb());

		public void WriteGuid(Guid value) => writer.Write(value.ToByteArray());

		public void WriteBytes(byte[] value) => writer.Write(value);

		private sealed class IdentityComparer : IEqualityComparer<object>
		{
			public new bool Equals(object x, object y) => ReferenceEquals(x, y);

			public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
		}
	}
}
