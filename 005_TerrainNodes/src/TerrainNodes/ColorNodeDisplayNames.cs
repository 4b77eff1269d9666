using System.Globalization;
using System.Resources;

namespace TerrainNodes
{
	/// <summary>
	/// The names of node types shown in the palette and on the canvas.
	/// </summary>
	internal static class ColorNodeDisplayNames
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("TerrainNodes.ColorNodeDisplayNames", typeof(ColorNodeDisplayNames).Assembly));

		internal static CultureInfo Culture { get; set; }

		internal static string Angle => ResourceManager.GetString("Angle", Culture);

		internal static string ApplyColorMap => ResourceManager.GetString("ApplyColorMap", Culture);

		internal static string ApplyColorRamp => ResourceManager.GetString("ApplyColorRamp", Culture);

		internal static string BillowyNoiseTerrainGenerator => ResourceManager.GetString("BillowyNoiseTerrainGenerator", Culture);

		internal static string CellularNoiseTerrainGenerator => ResourceManager.GetString("CellularNoiseTerrainGenerator", Culture);

		internal static string ChangeMaskSize => ResourceManager.GetString("ChangeMaskSize", Culture);

		internal static string ChangeTerrainSize => ResourceManager.GetString("ChangeTerrainSize", Culture);

		internal static string CircularSymmetryGenerator => ResourceManager.GetString("CircularSymmetryGenerator", Culture);

		internal static string ColorMapAlphaBlendUsingMask => ResourceManager.GetString("ColorMapAlphaBlendUsingMask", Culture);

		internal static string ColorMapFromRGB => ResourceManager.GetString("ColorMapFromRGB", Culture);

		internal static string ComponentAngleParameter => ResourceManager.GetString("ComponentAngleParameter", Culture);

		internal static string ComponentBoolParameter => ResourceManager.GetString("ComponentBoolParameter", Culture);

		internal static string ComponentColorMapInput => ResourceManager.GetString("ComponentColorMapInput", Culture);

		internal static string ComponentColorMapOutput => ResourceManager.GetString("ComponentColorMapOutput", Culture);

		internal static string ComponentColorRampInput => ResourceManager.GetString("ComponentColorRampInput", Culture);

		internal static string ComponentColorRampOutput => ResourceManager.GetString("ComponentColorRampOutput", Culture);

		internal static string ComponentEnumParameter => ResourceManager.GetString("ComponentEnumParameter", Culture);

		internal static string ComponentEnumParameter_DefaultValueName => ResourceManager.GetString("ComponentEnumParameter_DefaultValueName", Culture);

		internal static string ComponentFileNameInput => ResourceManager.GetString("ComponentFileNameInput", Culture);

		internal static string ComponentFileNameOutput => ResourceManager.GetString("ComponentFileNameOutput", Culture);

		internal static string ComponentFileNameParameter => ResourceManager.GetString("ComponentFileNameParameter", Culture);

		internal static string ComponentFloatInput => ResourceManager.GetString("ComponentFloatInput", Culture);

		internal static string ComponentFloatOrMaskInput => ResourceManager.GetString("ComponentFloatOrMaskInput", Culture);

		internal static string ComponentFloatOrMaskOutput => ResourceManager.GetString("ComponentFloatOrMaskOutput", Culture);

		internal static string ComponentFloatOutput => ResourceManager.GetString("ComponentFloatOutput", Culture);

		internal static string ComponentFloatParameter => ResourceManager.GetString("ComponentFloatParameter", Culture);

		internal static string ComponentGenericInput => ResourceManager.GetString("ComponentGenericInput", Culture);

		internal static string ComponentGenericOutput => ResourceManager.GetString("ComponentGenericOutput", Culture);

		internal static string ComponentMaskInput => ResourceManager.GetString("ComponentMaskInput", Culture);

		internal static string ComponentMaskOutput => ResourceManager.GetString("ComponentMaskOutput", Culture);

		internal static string ComponentNormalMapInput => ResourceManager.GetString("ComponentNormalMapInput", Culture);

		internal static string ComponentNormalMapOutput => ResourceManager.GetString("ComponentNormalMapOutput", Culture);

		internal static string ComponentRotationManipulatorParameter => ResourceManager.GetString("ComponentRotationManipulatorParameter", Culture);

		internal static string ComponentScaleXManipulatorParameter => ResourceManager.GetString("ComponentScaleXManipulatorParameter", Culture);

		internal static string ComponentScaleYManipulatorParameter => ResourceManager.GetString("ComponentScaleYManipulatorParameter", Culture);

		internal static string ComponentTerrainInput => ResourceManager.GetString("ComponentTerrainInput", Culture);

		internal static string ComponentTerrainOutput => ResourceManager.GetString("ComponentTerrainOutput", Culture);

		internal static string ComponentTranslationXManipulatorParameter => ResourceManager.GetString("ComponentTranslationXManipulatorParameter", Culture);

		internal static string ComponentTranslationYManipulatorParameter => ResourceManager.GetString("ComponentTranslationYManipulatorParameter", Culture);

		internal static string ConeGenerator => ResourceManager.GetString("ConeGenerator", Culture);

		internal static string Constant => ResourceManager.GetString("Constant", Culture);

		internal static string ConstantColorMap => ResourceManager.GetString("ConstantColorMap", Culture);

		internal static string ConstantElevationGenerator => ResourceManager.GetString("ConstantElevationGenerator", Culture);

		internal static string CreateColorMapFromColorRamp => ResourceManager.GetString("CreateColorMapFromColorRamp", Culture);

		internal static string CreateColorRamp => ResourceManager.GetString("CreateColorRamp", Culture);

		internal static string CreateNormalMapFromTerrain => ResourceManager.GetString("CreateNormalMapFromTerrain", Culture);

		internal static string CropMask => ResourceManager.GetString("CropMask", Culture);

		internal static string CropTerrain => ResourceManager.GetString("CropTerrain", Culture);

		internal static string CustomNode => ResourceManager.GetString("CustomNode", Culture);

		internal static string CustomNodeBoolParameter => ResourceManager.GetString("CustomNodeBoolParameter", Culture);

		internal static string CustomNodeEnumParameter => ResourceManager.GetString("CustomNodeEnumParameter", Culture);

		internal static string CustomNodeFileNameInput => ResourceManager.GetString("CustomNodeFileNameInput", Culture);

		internal static string CustomNodeFileNameOutput => ResourceManager.GetString("CustomNodeFileNameOutput", Culture);

		internal static string CustomNodeFloatOutput => ResourceManager.GetString("CustomNodeFloatOutput", Culture);

		internal static string CustomNodeFloatParameter => ResourceManager.GetString("CustomNodeFloatParameter", Culture);

		internal static string CustomNodeGpuScriptNode => ResourceManager.GetString("CustomNodeGpuScriptNode", Culture);

		internal static string CustomNodeMaskInput => ResourceManager.GetString("CustomNodeMaskInput", Culture);

		internal static string CustomNodeMaskOutput => ResourceManager.GetString("CustomNodeMaskOutput", Culture);

		internal static string CustomNodePythonScriptNode => ResourceManager.GetString("CustomNodePythonScriptNode", Culture);

		internal static string CustomNodeRotationManipulatorParameter => ResourceManager.GetString("CustomNodeRotationManipulatorParameter", Culture);

		internal static string CustomNodeScaleXManipulatorParameter => ResourceManager.GetString("CustomNodeScaleXManipulatorParameter", Culture);

		internal static string CustomNodeScaleYManipulatorParameter => ResourceManager.GetString("CustomNodeScaleYManipulatorParameter", Culture);

		internal static string CustomNodeTerrainInput => ResourceManager.GetString("CustomNodeTerrainInput", Culture);

		internal static string CustomNodeTerrainOutput => ResourceManager.GetString("CustomNodeTerrainOutput", Culture);

		internal static string CustomNodeTranslationXManipulatorParameter => ResourceManager.GetString("CustomNodeTranslationXManipulatorParameter", Culture);

		internal static string CustomNodeTranslationYManipulatorParameter => ResourceManager.GetString("CustomNodeTranslationYManipulatorParameter", Culture);

		internal static string DirectionalWarpMask => ResourceManager.GetString("DirectionalWarpMask", Culture);

		internal static string DirectionalWarpTerrain => ResourceManager.GetString("DirectionalWarpTerrain", Culture);

		internal static string DiskGenerator => ResourceManager.GetString("DiskGenerator", Culture);

		internal static string Divide => ResourceManager.GetString("Divide", Culture);

		internal static string ExportColorMap => ResourceManager.GetString("ExportColorMap", Culture);

		internal static string ExportColorMapToMultipleFiles => ResourceManager.GetString("ExportColorMapToMultipleFiles", Culture);

		internal static string ExportMaskToFile => ResourceManager.GetString("ExportMaskToFile", Culture);

		internal static string ExportMaskToMultipleFiles => ResourceManager.GetString("ExportMaskToMultipleFiles", Culture);

		internal static string ExportMesh => ResourceManager.GetString("ExportMesh", Culture);

		internal static string ExportTerrainToFile => ResourceManager.GetString("ExportTerrainToFile", Culture);

		internal static string ExportTerrainToMultipleFiles => ResourceManager.GetString("ExportTerrainToMultipleFiles", Culture);

		internal static string ExportVectorMap => ResourceManager.GetString("ExportVectorMap", Culture);

		internal static string ExportVectorMapToMultipleFiles => ResourceManager.GetString("ExportVectorMapToMultipleFiles", Culture);

		internal static string ExtractColorMap => ResourceManager.GetString("ExtractColorMap", Culture);

		internal static string FileName => ResourceManager.GetString("FileName", Culture);

		internal static string FlipX => ResourceManager.GetString("FlipX", Culture);

		internal static string FlipY => ResourceManager.GetString("FlipY", Culture);

		internal static string FlowSimulation => ResourceManager.GetString("FlowSimulation", Culture);

		internal static string Formula => ResourceManager.GetString("Formula", Culture);

		internal static string GammaCorrection => ResourceManager.GetString("GammaCorrection", Culture);

		internal static string GridSize => ResourceManager.GetString("GridSize", Culture);

		internal static string HalfSphereGenerator => ResourceManager.GetString("HalfSphereGenerator", Culture);

		internal static string HeightTransformation => ResourceManager.GetString("HeightTransformation", Culture);

		internal static string HydraulicErosion => ResourceManager.GetString("HydraulicErosion", Culture);

		internal static string ImportColorMap => ResourceManager.GetString("ImportColorMap", Culture);

		internal static string ImportMask => ResourceManager.GetString("ImportMask", Culture);

		internal static string ImportMasks => ResourceManager.GetString("ImportMasks", Culture);

		internal static string ImportMeshTerrain => ResourceManager.GetString("ImportMeshTerrain", Culture);

		internal static string ImportMultiFilesMask => ResourceManager.GetString("ImportMultiFilesMask", Culture);

		internal static string ImportMultiFilesMasks => ResourceManager.GetString("ImportMultiFilesMasks", Culture);

		internal static string ImportMultiFilesTerrain => ResourceManager.GetString("ImportMultiFilesTerrain", Culture);

		internal static string ImportMultiFilesTerrains => ResourceManager.GetString("ImportMultiFilesTerrains", Culture);

		internal static string ImportTerrain => ResourceManager.GetString("ImportTerrain", Culture);

		internal static string ImportTerrains => ResourceManager.GetString("ImportTerrains", Culture);

		internal static string InclinedPlaneGenerator => ResourceManager.GetString("InclinedPlaneGenerator", Culture);

		internal static string Input => ResourceManager.GetString("Input", Culture);

		internal static string InputN => ResourceManager.GetString("InputN", Culture);

		internal static string Intensity => ResourceManager.GetString("Intensity", Culture);

		internal static string InvertMask => ResourceManager.GetString("InvertMask", Culture);

		internal static string MandelbrotTerrainGenerator => ResourceManager.GetString("MandelbrotTerrainGenerator", Culture);

		internal static string MaskBySelection => ResourceManager.GetString("MaskBySelection", Culture);

		internal static string MaskFromTerrainAngle => ResourceManager.GetString("MaskFromTerrainAngle", Culture);

		internal static string MaskFromTerrainCurvature => ResourceManager.GetString("MaskFromTerrainCurvature", Culture);

		internal static string MaskFromTerrainHeight => ResourceManager.GetString("MaskFromTerrainHeight", Culture);

		internal static string MaskFromTerrainSlope => ResourceManager.GetString("MaskFromTerrainSlope", Culture);

		internal static string Minus => ResourceManager.GetString("Minus", Culture);

		internal static string MountainErosion => ResourceManager.GetString("MountainErosion", Culture);

		internal static string Multiply => ResourceManager.GetString("Multiply", Culture);

		internal static string Output => ResourceManager.GetString("Output", Culture);

		internal static string OutputN => ResourceManager.GetString("OutputN", Culture);

		internal static string PaintedMask => ResourceManager.GetString("PaintedMask", Culture);

		internal static string Parameter => ResourceManager.GetString("Parameter", Culture);

		internal static string ParameterN => ResourceManager.GetString("ParameterN", Culture);

		internal static string PerlinNoiseTerrainGenerator => ResourceManager.GetString("PerlinNoiseTerrainGenerator", Culture);

		internal static string Plus => ResourceManager.GetString("Plus", Culture);

		internal static string ReduceMask => ResourceManager.GetString("ReduceMask", Culture);

		internal static string RidgedNoiseTerrainGenerator => ResourceManager.GetString("RidgedNoiseTerrainGenerator", Culture);

		internal static string RockErosion => ResourceManager.GetString("RockErosion", Culture);

		internal static string ScaleAndOffsetMask => ResourceManager.GetString("ScaleAndOffsetMask", Culture);

		internal static string ScaleAndOffsetTerrain => ResourceManager.GetString("ScaleAndOffsetTerrain", Culture);

		internal static string SedimentalSmoothing => ResourceManager.GetString("SedimentalSmoothing", Culture);

		internal static string SetMinMaxHeight => ResourceManager.GetString("SetMinMaxHeight", Culture);

		internal static string SetMinMaxValue => ResourceManager.GetString("SetMinMaxValue", Culture);

		internal static string SmoothMask => ResourceManager.GetString("SmoothMask", Culture);

		internal static string SmoothTerrain => ResourceManager.GetString("SmoothTerrain", Culture);

		internal static string SplitColorMapIntoRGB => ResourceManager.GetString("SplitColorMapIntoRGB", Culture);

		internal static string Strength => ResourceManager.GetString("Strength", Culture);

		internal static string TransformMask => ResourceManager.GetString("TransformMask", Culture);

		internal static string TransformTerrain => ResourceManager.GetString("TransformTerrain", Culture);

		internal static string TranslatedCurveGenerator => ResourceManager.GetString("TranslatedCurveGenerator", Culture);

		internal static string TwistMask => ResourceManager.GetString("TwistMask", Culture);

		internal static string TwistTerrain => ResourceManager.GetString("TwistTerrain", Culture);

		internal static string ValueMaskTransformation => ResourceManager.GetString("ValueMaskTransformation", Culture);

		internal static string VectorWarpMask => ResourceManager.GetString("VectorWarpMask", Culture);

		internal static string VectorWarpTerrain => ResourceManager.GetString("VectorWarpTerrain", Culture);

		internal static string WarpMask => ResourceManager.GetString("WarpMask", Culture);

		internal static string WarpTerrain => ResourceManager.GetString("WarpTerrain", Culture);
	}
}
