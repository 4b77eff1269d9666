/*
 * Numbers every node model and groups the kinds into fixed numeric ranges: each group opens with a
 * marker value, such as 2000 for terrain generation, and its models follow at the marker plus one,
 * two and so on. Most models carry a ConnectorName string, which often differs from the member
 * name. Components own a separate block from 1000000 to 1999999, far above the fixed ids, and
 * component entries and exits follow the order of ConnectorKind. Because each range is fixed, a
 * model's group follows from its number alone.
 */
using GraphAssembly;
using TerrainNodes;

namespace NodeAssembly.Data.Nodes
{
	public enum NodeModelId
	{
		#region Input
		/// <summary>
		/// Marker for the input group, which runs 1001 to 1009; like every marker here, it carries
		/// no ConnectorName of its own.
		/// </summary>
		InputCategoryFirstValue = 1000,
		[ConnectorName("import_terrain")]
		ImportTerrain = 1001,
		[ConnectorName("import_mask")]
		ImportMask = 1002,
		[ConnectorName("import_terrain_from_several_files")]
		ImportMultiFilesTerrain = 1003,
		[ConnectorName("import_mask_from_several_files")]
		ImportMultiFilesMask = 1004,
		[ConnectorName("import_terrains_from_rgba_file")]
		ImportTerrains = 1005,
		[ConnectorName("import_masks_from_rgba_file")]
		ImportMasks = 1006,
		[ConnectorName("import_terrains_from_several_rgba_files")]
		ImportMultiFilesTerrains = 1007,
		[ConnectorName("import_masks_from_several_rgba_files")]
		ImportMultiFilesMasks = 1008,
		[ConnectorName("import_terrain_from_mesh")]
		ImportMeshTerrain = 1009,
		#endregion

		#region Terrain generation
		/// <summary>
		/// Terrain generators run 2001 to 2011 and mask generators start at 2500, so both kinds
		/// share the 2000s without overlapping.
		/// </summary>
		TerrainGenerationCategoryFirstValue = 2000,
		[ConnectorName("perlin_noise")]
		PerlinNoiseGenerator = 2001,
		[ConnectorName("mandelbrot")]
		MandelbrotGenerator = 2002,
		/// <summary>
		/// ConnectorName is not derived from the member name: InclinedPlaneGenerator is stored as
		/// 'slope', and TranslatedCurveGenerator below as 'profile_curve_terrain'.
		/// </summary>
		[ConnectorName("slope")]
		InclinedPlaneGenerator = 2003,
		[ConnectorName("cone")]
		ConeGenerator = 2004,
		[ConnectorName("circular_symmetry_terrain")]
		CircularSymmetryGenerator = 2005,
		[ConnectorName("half_sphere")]
		HalfSphereGenerator = 2006,
		[ConnectorName("profile_curve_terrain")]
		TranslatedCurveGenerator = 2007,
		[ConnectorName("ridged_noise")]
		RidgedNoiseGenerator = 2008,
		[ConnectorName("billowy_noise")]
		BillowyNoiseGenerator = 2009,
		[ConnectorName("cellular_noise")]
		CellularNoiseGenerator = 2010,
		[ConnectorName("constant_elevation")]
		ConstantElevationGenerator = 2011,
		#endregion

		#region Mask generation
		/// <summary>
		/// Mask generators run 2501 to 2509.
		/// </summary>
		MaskGenerationCategoryFirstValue = 2500,
		[ConnectorName("mask_from_heights")]
		MaskFromTerrainHeight = 2501,
		[ConnectorName("mask_from_slopes")]
		MaskFromTerrainSlope = 2502,
		[ConnectorName("disk")]
		DiskGenerator = 2503,
		[ConnectorName("circular_symmetry_mask")]
		CircularSymmetryMaskGenerator = 2504,
		[ConnectorName("profile_curve_mask")]
		TranslatedCurveMaskGenerator = 2505,
		[ConnectorName("painted_mask")]
		PaintedMask = 2506,
		[ConnectorName("mask_from_angles")]
		MaskFromTerrainAngle = 2507,
		/// <summary>
		/// Another mismatch between names: MaskBySelection is stored as 'mask_from_higher_terrain'.
		/// </summary>
		[ConnectorName("mask_from_higher_terrain")]
		MaskBySelection = 2508,
		[ConnectorName("mask_from_curvature")]
		MaskFromTerrainCurvature = 2509,
		#endregion

		#region Simulation
		/// <summary>
		/// Simulation models run 3001 to 3005.
		/// </summary>
		SimulationCategoryFirstValue = 3000,
		[ConnectorName("hydraulic_erosion")]
		HydraulicErosion = 3001,
		[ConnectorName("mountain_erosion")]
		MountainErosion = 3002,
		[ConnectorName("sedimental_smoothing")]
		SedimentalSmoothing = 3003,
		[ConnectorName("flow_simulation")]
		FlowSimulation = 3004,
		[ConnectorName("rock_erosion")]
		RockErosion = 3005,
		#endregion

		#region Extraction
		ExtractionCategoryFirstValue = 4000,
		/// <summary>
		/// The two extraction models, 4001 and 4002, form the only group in which no model has a
		/// ConnectorName.
		/// </summary>
		ExtractMaskFromAltitude = 4001,
		ExtractMaskFromSlope = 4002,
		#endregion

		#region Math
		/// <summary>
		/// Math models run 5001 to 5009; the four arithmetic operators at 5004 to 5007 follow the
		/// order of OperatorKind's first four members, so 5004 + kind gives the model, for example
		/// Divide (3) gives 5007.
		/// </summary>
		MathCategoryFirstValue = 5000,
		[ConnectorName("formula")]
		Formula = 5001,
		[ConnectorName("parameter")]
		Parameter = 5002,
		[ConnectorName("constant")]
		Constant = 5003,
		[ConnectorName("plus")]
		PlusOperator = 5004,
		[ConnectorName("minus")]
		MinusOperator = 5005,
		[ConnectorName("multiply")]
		MultiplyOperator = 5006,
		[ConnectorName("divide")]
		DivideOperator = 5007,
		[ConnectorName("grid_size")]
		GridSize = 5008,
		[ConnectorName("file_name")]
		FileName = 5009,
		#endregion

		#region Output
		/// <summary>
		/// Output models run 6001 to 6009; single-file and multi-file exports interleave, so no
		/// sub-range holds only the multi-file ones.
		/// </summary>
		OutputCategoryFirstValue = 6000,
		[ConnectorName("export_terrain")]
		ExportTerrain = 6001,
		[ConnectorName("export_mask")]
		ExportMask = 6002,
		[ConnectorName("export_mesh")]
		ExportMesh = 6003,
		[ConnectorName("export_color_map")]
		ExportColorMap = 6004,
		[ConnectorName("multi_file_export_terrain")]
		MultiFileExportTerrain = 6005,
		[ConnectorName("multi_file_export_mask")]
		MultiFileExportMask = 6006,
		/// <summary>
		/// ExportVectorMap is stored as 'export_normal_map' rather than under its member name.
		/// </summary>
		[ConnectorName("export_normal_map")]
		ExportVectorMap = 6007,
		[ConnectorName("multi_file_export_color_map")]
		MultiFileExportColorMap = 6008,
		[ConnectorName("multi_file_export_normal_map")]
		MultiFileExportVectorMap = 6009,
		#endregion

		#region Color
		/// <summary>
		/// Colour models run 8001 to 8010, and no group uses the 7000s.
		/// </summary>
		ColorFirstValue = 8000,
		[ConnectorName("create_color_ramp")]
		CreateColorRamp = 8001,
		[ConnectorName("apply_color_ramp")]
		ApplyColorRamp = 8002,
		[ConnectorName("import_color_map")]
		ImportColorMap = 8003,
		[ConnectorName("apply_color_map")]
		ApplyColorMap = 8004,
		[ConnectorName("extract_color_map")]
		ExtractColorMap = 8005,
		[ConnectorName("convert_color_ramp_to_color_map")]
		ColorMapFromColorRamp = 8006,
		[ConnectorName("alpha_blend_color_map")]
		AlphaBlendColorMapUsingMask = 8007,
		[ConnectorName("color_map_from_rgb")]
		ColorMapFromRGB = 8008,
		[ConnectorName("split_color_map_into_rgb")]
		SplitColorMapIntoRGB = 8009,
		[ConnectorName("constant_color_map")]
		ConstantColorMap = 8010,
		#endregion

		#region Vector
		/// <summary>
		/// The vector group holds the single model 8501, between the colour models and the terrain
		/// operations.
		/// </summary>
		VectorFirstValue = 8500,
		[ConnectorName("compute_normal_map")]
		CreateNormalMapFromTerrain = 8501,
		#endregion

		#region Operations on terrains
		/// <summary>
		/// Terrain operations run 9001 to 9021; the mask operations at 9500 come in a different
		/// order, so adding 500 does not give a terrain operation's mask counterpart: Sum 9001 +
		/// 500 is InvertMask 9501.
		/// </summary>
		OperationOnTerrainsFirstValue = 9000,
		[ConnectorName("sum_terrain")]
		Sum = 9001,
		[ConnectorName("difference_terrain")]
		Difference = 9002,
		[ConnectorName("average_terrain")]
		Average = 9003,
		[ConnectorName("composition_terrain")]
		TerrainComposition = 9004,
		[ConnectorName("min_max_heights")]
		SetMinMaxHeight = 9005,
		[ConnectorName("scale_offset_terrain")]
		ScaleOffsetTerrain = 9006,
		[ConnectorName("apply_curve_terrain")]
		HeightTransformation = 9007,
		[ConnectorName("change_terrain_size")]
		ChangeTerrainSize = 9008,
		[ConnectorName("full_composition_terrain")]
		FullComposition = 9009,
		[ConnectorName("smooth_terrain")]
		SmoothTerrain = 9010,
		[ConnectorName("transform_terrain")]
		TransformTerrain = 9011,
		[ConnectorName("min_terrain")]
		MinTerrain = 9012,
		[ConnectorName("max_terrain")]
		MaxTerrain = 9013,
		[ConnectorName("flip_terrain_x")]
		FlipXTerrain = 9014,
		[ConnectorName("flip_terrain_y")]
		FlipYTerrain = 9015,
		[ConnectorName("crop_terrain")]
		CropTerrain = 9016,
		[ConnectorName("multiply_terrain")]
		Multiply = 9017,
		/// <summary>
		/// TwistTerrain and TwistMask are stored as 'swirl_terrain' and 'swirl_mask'.
		/// </summary>
		[ConnectorName("swirl_terrain")]
		TwistTerrain = 9018,
		[ConnectorName("vector_warp_terrain")]
		VectorWarpTerrain = 9019,
		[ConnectorName("directional_warp_terrain")]
		DirectionalWarpTerrain = 9020,
		[ConnectorName("warp_terrain")]
		WarpTerrain = 9021,
		#endregion

		#region Operations on masks
		/// <summary>
		/// Mask operations run 9501 to 9524, making this the largest of the fixed groups.
		/// </summary>
		OperationOnMasksFirstValue = 9500,
		[ConnectorName("invert_mask")]
		InvertMask = 9501,
		[ConnectorName("reduce_mask")]
		ReduceMask = 9502,
		[ConnectorName("scale_offset_mask")]
		ScaleOffsetMask = 9503,
		[ConnectorName("apply_curve_mask")]
		ValueMaskTransformation = 9504,
		[ConnectorName("smooth_mask")]
		SmoothMask = 9505,
		[ConnectorName("change_mask_size")]
		ChangeMaskSize = 9506,
		[ConnectorName("transform_mask")]
		TransformMask = 9507,
		[ConnectorName("full_composition_mask")]
		FullCompositionMask = 9508,
		[ConnectorName("sum_mask")]
		SumMask = 9509,
		[ConnectorName("difference_mask")]
		DifferenceMask = 9510,
		[ConnectorName("average_mask")]
		AverageMask = 9511,
		[ConnectorName("composition_mask")]
		CompositionMask = 9512,
		[ConnectorName("min_mask")]
		MinMask = 9513,
		[ConnectorName("max_mask")]
		MaxMask = 9514,
		[ConnectorName("min_max_mask")]
		SetMinMaxValue = 9515,
		[ConnectorName("multiply_mask")]
		MultiplyMask = 9516,
		[ConnectorName("flip_mask_x")]
		FlipXMask = 9517,
		[ConnectorName("flip_mask_y")]
		FlipYMask = 9518,
		[ConnectorName("crop_mask")]
		CropMask = 9519,
		[ConnectorName("gamma_correction")]
		GammaCorrection = 9520,
		[ConnectorName("swirl_mask")]
		TwistMask = 9521,
		[ConnectorName("vector_warp_mask")]
		VectorWarpMask = 9522,
		[ConnectorName("directional_warp_mask")]
		DirectionalWarpMask = 9523,
		[ConnectorName("warp_mask")]
		WarpMask = 9524,
		#endregion

		#region Operations on terrains using masks
		/// <summary>
		/// Terrain operations that take a mask run 10001 to 10006.
		/// </summary>
		OperationOnTerrainsUsingMasksFirstValue = 10000,
		[ConnectorName("sum_terrain_using_mask")]
		AddTerrainUsingMask = 10001,
		[ConnectorName("difference_terrain_using_mask")]
		DifferenceTerrainUsingMask = 10002,
		[ConnectorName("average_terrain_using_mask")]
		AverageTerrainUsingMask = 10003,
		[ConnectorName("composition_terrain_using_mask")]
		ComposeTerrainUsingMask = 10004,
		[ConnectorName("full_composition_terrain_using_mask")]
		FullComposeTerrainUsingMask = 10005,
		[ConnectorName("alpha_blend")]
		AlphaBlendTerrainUsingMask = 10006,
		#endregion

		#region Components
		/// <summary>
		/// Component parameters run 20001 to 20010; only the float parameter has a ConnectorName,
		/// 'component_parameter_value'.
		/// </summary>
		ComponentFirstParameter = 20000,
		[ConnectorName("component_parameter_value")]
		ComponentFloatParameter = 20001,
		ComponentAngleParameter = 20002,
		ComponentRotationManipulatorParameter = 20003,
		ComponentFileNameParameter = 20004,
		ComponentEnumParameter = 20005,
		ComponentBoolParameter = 20006,
		ComponentTranslationXManipulatorParameter = 20007,
		ComponentTranslationYManipulatorParameter = 20008,
		ComponentScaleXManipulatorParameter = 20009,
		ComponentScaleYManipulatorParameter = 20010,

		/// <summary>
		/// Entries lie strictly between this bound and ComponentLastMandatoryEntry and follow
		/// ConnectorKind order, so entry = 20101 + kind; Float (4) gives 20105, which is
		/// ComponentFloatEntry.
		/// </summary>
		ComponentFirstMandatoryEntry = 20100,
		[ConnectorName("component_terrain_input")]
		ComponentTerrainEntry = 20101,
		[ConnectorName("component_mask_input")]
		ComponentMaskEntry = 20102,
		[ConnectorName("component_color_ramp_input")]
		ComponentColorRampEntry = 20103,
		[ConnectorName("component_color_map_input")]
		ComponentColorMapEntry = 20104,
		[ConnectorName("component_value_input")]
		ComponentFloatEntry = 20105,
		[ConnectorName("component_vector_map_input")]
		ComponentVectorMapEntry = 20106,
		/// <summary>
		/// The Generic and FloatOrMask entries, and their exits at 20307 and 20308, have no
		/// ConnectorName.
		/// </summary>
		ComponentGenericEntry = 20107,
		ComponentFloatOrMaskEntry = 20108,
		[ConnectorName("component_file_name_input")]
		ComponentFileNameEntry = 20109,
		/// <summary>
		/// Bound one past the last entry, which is 20109.
		/// </summary>
		ComponentLastMandatoryEntry = 20110,

		/// <summary>
		/// Each exit is its entry plus 200, so ComponentTerrainEntry 20101 pairs with
		/// ComponentTerrainExit 20301, through to FileName at 20109 and 20309.
		/// </summary>
		ComponentFirstExit = 20300,
		[ConnectorName("component_terrain_output")]
		ComponentTerrainExit = 20301,
		[ConnectorName("component_mask_output")]
		ComponentMaskExit = 20302,
		[ConnectorName("component_color_ramp_output")]
		ComponentColorRampExit = 20303,
		[ConnectorName("component_color_map_output")]
		ComponentColorMapExit = 20304,
		[ConnectorName("component_value_output")]
		ComponentFloatExit = 20305,
		[ConnectorName("component_vector_map_output")]
		ComponentVectorMapExit = 20306,
		ComponentGenericExit = 20307,
		ComponentFloatOrMaskExit = 20308,
		[ConnectorName("component_file_name_output")]
		ComponentFileNameExit = 20309,
		/// <summary>
		/// Bound one past the last exit, which is 20309.
		/// </summary>
		ComponentLastExit = 20310,
		#endregion

		#region Custom node
		/// <summary>
		/// Custom-node values run 30001 to 30018 below CustomNodeLastValue 30019, with entries,
		/// exits and parameters in one mixed sequence.
		/// </summary>
		CustomNodeFirstValue = 30000,
		CustomNode = 30001,
		CustomNodeGpuScriptNode = 30002,
		/// <summary>
		/// In this group, only the terrain and mask entries and exits, 30003 to 30006, carry
		/// ConnectorName strings.
		/// </summary>
		[ConnectorName("custom_node_terrain_input")]
		CustomNodeTerrainEntry = 30003,
		[ConnectorName("custom_node_mask_input")]
		CustomNodeMaskEntry = 30004,
		[ConnectorName("custom_node_terrain_output")]
		CustomNodeTerrainExit = 30005,
		[ConnectorName("custom_node_mask_output")]
		CustomNodeMaskExit = 30006,
		CustomNodeFloatParameter = 30007,
		CustomNodeEnumParameter = 30008,
		CustomNodeBoolParameter = 30009,
		CustomNodeTranslationXManipulatorParameter = 30010,
		CustomNodeTranslationYManipulatorParameter = 30011,
		CustomNodeScaleXManipulatorParameter = 30012,
		CustomNodeScaleYManipulatorParameter = 30013,
		CustomNodeRotationManipulatorParameter = 30014,
		CustomNodePythonScriptNode = 30015,
		/// <summary>
		/// The float exit and the file-name entry and exit come after the parameters, apart from
		/// the other connectors at 30003 to 30006.
		/// </summary>
		CustomNodeFloatExit = 30016,
		CustomNodeFileNameEntry = 30017,
		CustomNodeFileNameExit = 30018,
		CustomNodeLastValue = 30019,
		#endregion

		/// <summary>
		/// Components take 1000000 to 1999999, above every fixed id here (the highest is 30019), so
		/// no listed model falls inside that block.
		/// </summary>
		ComponentFirstValue = 1000000,
		ComponentLastValue = 1999999
	}
}
