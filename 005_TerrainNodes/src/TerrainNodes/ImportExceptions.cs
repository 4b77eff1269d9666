using System;

namespace TerrainNodes
{
	/// <summary>
	/// A file an import node can't read: its name is in Path. The other import failures derive
	/// from it and tell what is wrong in their own words.
	/// </summary>
	public class ImportException : Exception
	{
		public ImportException()
		{
		}

		public ImportException(string path)
		{
			Path = path;
		}

		public string Path { get; set; }

		public override string Message => string.Format("The file {0} does not exist or can't be read.", Path);
	}

	/// <summary>
	/// An import node was given no file name.
	/// </summary>
	public sealed class EmptyPathException : ImportException
	{
		public override string Message => "No file name is given.";
	}

	/// <summary>
	/// A file that exists but can't be opened, with the reason.
	/// </summary>
	public sealed class FileAccessException : ImportException
	{
		private readonly string reason;

		public FileAccessException(string path, string reason) : base(path)
		{
			this.reason = reason;
		}

		public override string Message => string.Format("The file {0} can't be read. {1}", Path, reason).Trim();
	}

	/// <summary>
	/// A file whose extension is none of the types the node reads.
	/// </summary>
	public sealed class UnsupportedFileTypeException : ImportException
	{
		public UnsupportedFileTypeException(string path) : base(path)
		{
		}

		public override string Message => string.Format("The type of the file {0} is not supported.", Path);
	}

	/// <summary>
	/// A tiled import whose file name holds no $x and $y placeholders, so no tile grid is found.
	/// </summary>
	public sealed class MissingGridException : ImportException
	{
		public override string Message => "The file name is no tile pattern: it needs an x and a y placeholder ($x and $y).";
	}

	/// <summary>
	/// An imported grid (Columns x Rows) or colour map (Width x Height) outside the sizes the
	/// bounds allow.
	/// </summary>
	public sealed class BoundsException : ImportException
	{
		public string FileName { get => Path; set => Path = value; }

		public int Columns { get; set; }

		public int Rows { get; set; }

		public int Width { get => Columns; set => Columns = value; }

		public int Height { get => Rows; set => Rows = value; }

		public bool IsTooSmall { get; set; }

		public bool IsTooLarge { get; set; }

		public override string Message => string.Format("The size of {0} ({1} x {2}) is too {3}.", Path, Columns, Rows, IsTooSmall ? "small" : "large");
	}

	/// <summary>
	/// A tile of a tiled import whose width differs from its column's.
	/// </summary>
	public sealed class WidthMismatchException : ImportException
	{
		public int Width { get; set; }

		public int ExpectedWidth { get; set; }

		public override string Message => string.Format("The tile {0} is {1} wide instead of {2}.", Path, Width, ExpectedWidth);
	}

	/// <summary>
	/// A tile of a tiled import whose height differs from its row's.
	/// </summary>
	public sealed class HeightMismatchException : ImportException
	{
		public int Height { get; set; }

		public int ExpectedHeight { get; set; }

		public override string Message => string.Format("The tile {0} is {1} high instead of {2}.", Path, Height, ExpectedHeight);
	}
}
