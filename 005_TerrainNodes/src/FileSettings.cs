/*
 * Holds a single file name for a node; as a ParameterBase it has no grid size, and the copy
 * constructor fills it through CopyFrom.
 */
using Core;

namespace TerrainNodes
{
	public sealed class FileSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode
	{
		private string fileName;

		public FileSettings()
		{
			this.FileName = "";
		}

		public FileSettings(FileSettings other)
		{
			this.CopyFrom(other);
		}

		[ConnectorName("file_name")]
		[DisplayName("FileName")]
		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}
	}
}
