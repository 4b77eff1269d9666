/*
 * Builds display text for graph nodes and their outputs. BuildNodeDescription stacks the label,
 * title, item name and component message as lines. BuildGridSummary and BuildFloatSummary start
 * with a newline, then describe either a grid's kind, size and value range or a single float.
 */
using System.Text;
using Graph;
using GridNative;

namespace TerrainNodes
{
	public static class DescriptionBuilder
	{
		public static string BuildNodeDescription( GraphNode node )
		{
			var disabled = !node.IsEnabled ? NodeStrings.Disabled : "";
			// The disabled marker follows the label when there is one; otherwise it is added after
			// the item name below.
			var result = node.Label.Length > 0 ? node.Label + disabled + "\n" : "";
			result += node.Title.Length > 0 ? node.Title + "\n" : "";
			result += _ItemName( node );
			result += ( node.Label.Length != 0 ? "" : disabled ?? "" );
			if ( node.Component != null )
			{
				var entry = (ComponentEntryModel) node.Entry;
				result += ( entry.Message.Length > 0 ? "\n" + entry.Message : "" );
			}

			return result;
		}
		public static string BuildGridSummary( GridHandle grid )
		{
			var sb = new StringBuilder();
			sb.AppendFormat( "\n" );
			var width = GridOperations.GetGridWidth( grid );
			var height = GridOperations.GetGridHeight( grid );
			var isTerrain = GridKinds.IsTerrain( grid );
			var isMask = GridKinds.IsMask( grid );
			var isColor = GridKinds.IsColorMap( grid );
			GridKinds.IsVectorMap( grid );
			if ( isTerrain || isMask )
			{
				var cellSize = GridOperations.GetGridCellSize( grid );
				// An invalid grid gets 0 for min and max, and its range line is skipped.
				var min = GridOperations.IsGridValid( grid ) ? GridOperations.GetGridMinValue( grid ) : 0f;
				var max = GridOperations.IsGridValid( grid ) ? GridOperations.GetGridMaxValue( grid ) : 0f;
				var terrainOrMask = isTerrain ? NodeStrings.Terrain : NodeStrings.Mask;
				var minMaxTerrainOrMask = isTerrain ? NodeStrings.Heights : NodeStrings.Values;
				// Terrain ranges print with two decimals and mask ranges with three, so a mask max
				// of 0.5 shows as 0.500.
				var decimalPlaces = isTerrain ? "00" : "000";
				sb.AppendFormat( "{0}: {1} x {2} x {3:0.00} {4}\n", terrainOrMask, width, height, cellSize, NodeStrings.Meters );
				if ( GridOperations.IsGridValid( grid ) )
				{
					sb.AppendFormat( "{0}: {1}={2:0." + decimalPlaces + "} - {3}={4:0." + decimalPlaces + "}", minMaxTerrainOrMask, NodeStrings.Min, min, NodeStrings.Max, max );
				}
			}
			else if ( isColor )
			{
				sb.AppendFormat( "{0}: {1} x {2}\n", NodeStrings.ColorMap, width, height );
			}
			else
			{
				// Any grid that is not terrain, mask or color map is reported as a vector map.
				sb.AppendFormat( "{0}: {1} x {2}\n", NodeStrings.VectorMap, width, height );
			}
			return sb.ToString();
		}
		public static string BuildFloatSummary( float value )
		{
			var sb = new StringBuilder();
			sb.AppendFormat( "\n" );
			sb.AppendFormat( "{0}: {1}\n", NodeStrings.Float, value );
			return sb.ToString();
		}
		static string _ItemName( GraphNode node )
		{
			// The name falls back in order from the node's database item, to the entry's database
			// item, to the entry's item name. Each fallback is used only when the name so far is
			// empty.
			var itemName = node.DatabaseItem != null ? node.DatabaseItem.Name : "";
			itemName = ( itemName.Length != 0 ) || ( node.Entry.DatabaseItem == null )
				? itemName
				: node.Entry.DatabaseItem.Name;
			itemName = itemName.Length == 0 ? node.Entry.ItemName : itemName;
			return itemName;
		}
	}
}
