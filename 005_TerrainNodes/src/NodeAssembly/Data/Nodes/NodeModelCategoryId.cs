/*
 * Node categories numbered 1 to 16 without gaps, most tagged with a ConnectorName string; no
 * member is 0, so a default-initialized value matches none of them.
 */
using TerrainNodes;

namespace NodeAssembly.Data.Nodes
{
	public enum NodeModelCategoryId
	{
		[ConnectorName("terrain_generation")]
		TerrainGeneration = 1,
		[ConnectorName("mask_generation")]
		MaskGeneration = 2,
		[ConnectorName("terrain_transformation")]
		TerrainTransformation = 3,
		[ConnectorName("mask_transformation")]
		MaskTransformation = 4,
		[ConnectorName("terrain_composition")]
		TerrainComposition = 5,
		[ConnectorName("mask_composition")]
		MaskComposition = 6,
		[ConnectorName("simulation")]
		Simulation = 7,
		[ConnectorName("calculation")]
		Calculation = 8,
		[ConnectorName("input")]
		Input = 9,
		[ConnectorName("output")]
		Output = 10,
		[ConnectorName("color")]
		Color = 11,
		[ConnectorName("component")]
		Component = 12,
		[ConnectorName("component_library")]
		ComponentLibrary = 13,
		/// <summary>
		/// UserDefined is the only member that has no ConnectorName attribute.
		/// </summary>
		UserDefined = 14,
		[ConnectorName("custom_node")]
		CustomNode = 15,
		[ConnectorName("custom_node_library")]
		CustomNodeLibrary = 16
	}
}
