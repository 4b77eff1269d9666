/*
 * Base for model loaders that check a file in a fixed order: empty path, existence, a trial open,
 * then the subclass's ValidateContent hook. ValidateFileAndReport turns each failure result into
 * an exception handed to the caller's callback, using LastError's text for read failures. Format
 * lookup picks the first supported format that has any extension matching the path's, without
 * regard to case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace TerrainNodes
{
    public abstract class ModelLoaderBase
    {
		public enum LoadResult
		{
			Success,
			EmptyPath,
			FileNotFound,
			ReadFailed,
			TextureInfoUnavailable
		}

		private string lastError;

		protected ModelLoaderBase() { }

		public LoadResult ValidateFile(string path, bool strict = false)
		{
			if(string.IsNullOrEmpty(path))
				return LoadResult.EmptyPath;
			if(!File.Exists(path))
				return LoadResult.FileNotFound;
			try
			{
				// Opens the file and closes it at once only to prove it is readable. Any exception
				// becomes ReadFailed, and its message is kept in LastError.
				File.OpenRead(path).Close();
			}
			catch(Exception e)
			{
				LastError = e.Message;
				return LoadResult.ReadFailed;
			}
			return ValidateContent(path, strict);
		}

		public LoadResult ValidateFileAndReport(string path, Action<Exception> reportError, bool strict = false)
		{
			LoadResult result = ValidateFile(path, strict);

			// Success reports nothing; only failure results reach the callback.
			switch(result)
			{
				case LoadResult.EmptyPath:
					reportError(new EmptyPathException());
					break;
				case LoadResult.FileNotFound:
					reportError(new ImportException(path));
					break;
				case LoadResult.ReadFailed:
					reportError(new FileAccessException(path, LastError));
					break;
				case LoadResult.TextureInfoUnavailable:
					reportError(new FileAccessException(path, ErrorMessages.UnableToLoadTextureInfo));
					break;
			}

			return result;
		}

		private bool HasExtensionForFormat(string path, string format)
		{
			return ExtensionsByFormat[format].Where(extension => HasExtension(path, extension)).Count() > 0;
		}

		private bool HasExtension(string path, string extension)
		{
			char[] invalidPathChars = Path.GetInvalidPathChars();

			// A path containing any invalid path character is treated as having no matching
			// extension.
			if(path.Any(i => invalidPathChars.Contains(i)))
				return false;

			return Path.GetExtension(path).Equals(extension, StringComparison.OrdinalIgnoreCase);
		}

		public string GetFormatForPath(string path)
		{
			// Formats are tried in SupportedFormats order, and the first with any matching
			// extension wins. For example, with FbxObjModelLoader, "mesh.FBX" gives "Fbx".
			string format = SupportedFormats.Where(candidate => HasExtensionForFormat(path, candidate)).FirstOrDefault();
			if(format == "")
				return null;
			return format;
		}

		public string LastError
		{
			get { return lastError; }
			private set { lastError = value; }
		}

		public virtual IEnumerable<string> SupportedFormats { get { return supportedFormats; } }
		private readonly IEnumerable<string> supportedFormats;

		public virtual Dictionary<string, IEnumerable<string>> ExtensionsByFormat { get { return extensionsByFormat; } }
		private readonly Dictionary<string, IEnumerable<string>> extensionsByFormat;

		protected virtual LoadResult ValidateContent(string path, bool strict)
		{
			return LoadResult.Success;
		}
	}
}
