using System;

namespace Core
{
	/// <summary>
	/// One section of a DataWriter or DataReader, opened by BeginWrite or BeginRead and closed by
	/// Dispose (003 calls it Scope). Reading throws when the section is not next.
	/// </summary>
	public struct SerializationScope : IDisposable
	{
		private readonly DataWriter writer;

		private readonly DataReader reader;

		private readonly int key;

		private SerializationScope(DataWriter writer, DataReader reader, int key)
		{
			this.writer = writer;
			this.reader = reader;
			this.key = key;
		}

		public SerializationScope(DataWriter writer, int key)
		{
			this = BeginWrite(writer, key);
		}

		public SerializationScope(DataReader reader, int key)
		{
			this = BeginRead(reader, key);
		}

		public static SerializationScope BeginWrite<T>(DataWriter writer, T key) where T : IConvertible
		{
			writer.BeginSection(key);
			return new SerializationScope(writer, null, 0);
		}

		public static SerializationScope BeginRead<T>(DataReader reader, T key) where T : IConvertible
		{
			reader.TryEnterSection(key, ReadFlags.None);
			return new SerializationScope(null, reader, key.ToInt32(null));
		}

		public void Dispose()
		{
			writer?.EndSection();
			reader?.ExitSection(key);
		}
	}
}
