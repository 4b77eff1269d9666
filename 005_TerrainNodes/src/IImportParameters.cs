/*
 * Editable settings of a node that imports data from a file, with batch, copy and graph-node
 * support.
 */
using GraphAssembly;
using Graph;

namespace TerrainNodes
{
	public interface IImportParameters : Core.IBatchInfo, Core.ICopyable, IGraphNode
	{
		string FileName
		{
			get;
			set;
		}

		float MinHeight
		{
			get;
			set;
		}

		float HeightSpan
		{
			get;
			set;
		}

		float Weight
		{
			get;
			set;
		}

		bool IsInverted
		{
			get;
			set;
		}

		bool ForceReload
		{
			get;
			set;
		}

		bool HasExtraFlag
		{
			get;
			set;
		}

		/// <summary>
		/// Columns, Rows, BitDepth and HeaderOffset are unsigned, so none can hold a negative
		/// value, whereas Row, RowCount, SubpartCount and LodLevel are signed.
		/// </summary>
		uint Columns
		{
			get;
			set;
		}

		uint Rows
		{
			get;
			set;
		}

		uint BitDepth
		{
			get;
			set;
		}

		uint HeaderOffset
		{
			get;
			set;
		}

		bool IsClampEnabled
		{
			get;
			set;
		}

		int Row
		{
			get;
			set;
		}

		int RowCount
		{
			get;
			set;
		}

		int SubpartCount
		{
			get;
			set;
		}

		int LodLevel
		{
			get;
			set;
		}
	}
}
