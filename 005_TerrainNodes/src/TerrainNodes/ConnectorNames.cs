using System.Globalization;
using System.Resources;

namespace TerrainNodes
{
	/// <summary>
	/// The names of node connectors.
	/// </summary>
	internal static class ConnectorNames
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("TerrainNodes.ConnectorNames", typeof(ConnectorNames).Assembly));

		internal static CultureInfo Culture { get; set; }

		internal static string AColorRamp => ResourceManager.GetString("AColorRamp", Culture);

		internal static string AngleOfRepose => ResourceManager.GetString("AngleOfRepose", Culture);

		internal static string Clustering => ResourceManager.GetString("Clustering", Culture);

		internal static string CoefficientForInputMask => ResourceManager.GetString("CoefficientForInputMask", Culture);

		internal static string CoefficientForInputTerrain => ResourceManager.GetString("CoefficientForInputTerrain", Culture);

		internal static string ColorMapHeight => ResourceManager.GetString("ColorMapHeight", Culture);

		internal static string ColorMapReadFromFile => ResourceManager.GetString("ColorMapReadFromFile", Culture);

		internal static string ColorMapToApply => ResourceManager.GetString("ColorMapToApply", Culture);

		internal static string ColorMapToBlend => ResourceManager.GetString("ColorMapToBlend", Culture);

		internal static string ColorMapToWrite => ResourceManager.GetString("ColorMapToWrite", Culture);

		internal static string ColorMapWidth => ResourceManager.GetString("ColorMapWidth", Culture);

		internal static string ColorRampToApply => ResourceManager.GetString("ColorRampToApply", Culture);

		internal static string ComponentAngleParameter => ResourceManager.GetString("ComponentAngleParameter", Culture);

		internal static string ComponentBoolParameter => ResourceManager.GetString("ComponentBoolParameter", Culture);

		internal static string ComponentColorMapInput => ResourceManager.GetString("ComponentColorMapInput", Culture);

		internal static string ComponentColorMapOutput => ResourceManager.GetString("ComponentColorMapOutput", Culture);

		internal static string ComponentColorRampInput => ResourceManager.GetString("ComponentColorRampInput", Culture);

		internal static string ComponentColorRampOutput => ResourceManager.GetString("ComponentColorRampOutput", Culture);

		internal static string ComponentEnumParameter => ResourceManager.GetString("ComponentEnumParameter", Culture);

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

		internal static string ComputationType => ResourceManager.GetString("ComputationType", Culture);

		internal static string Constant => ResourceManager.GetString("Constant", Culture);

		internal static string CustomNodeBoolParameter => ResourceManager.GetString("CustomNodeBoolParameter", Culture);

		internal static string CustomNodeEnumParameter => ResourceManager.GetString("CustomNodeEnumParameter", Culture);

		internal static string CustomNodeFileNameInput => ResourceManager.GetString("CustomNodeFileNameInput", Culture);

		internal static string CustomNodeFileNameOutput => ResourceManager.GetString("CustomNodeFileNameOutput", Culture);

		internal static string CustomNodeFloatOutput => ResourceManager.GetString("CustomNodeFloatOutput", Culture);

		internal static string CustomNodeFloatParameter => ResourceManager.GetString("CustomNodeFloatParameter", Culture);

		internal static string CustomNodeMaskInput => ResourceManager.GetString("CustomNodeMaskInput", Culture);

		internal static string CustomNodeMaskOutput => ResourceManager.GetString("CustomNodeMaskOutput", Culture);

		internal static string CustomNodeRotationManipulatorParameter => ResourceManager.GetString("CustomNodeRotationManipulatorParameter", Culture);

		internal static string CustomNodeScaleXManipulatorParameter => ResourceManager.GetString("CustomNodeScaleXManipulatorParameter", Culture);

		internal static string CustomNodeScaleYManipulatorParameter => ResourceManager.GetString("CustomNodeScaleYManipulatorParameter", Culture);

		internal static string CustomNodeTerrainInput => ResourceManager.GetString("CustomNodeTerrainInput", Culture);

		internal static string CustomNodeTerrainOutput => ResourceManager.GetString("CustomNodeTerrainOutput", Culture);

		internal static string CustomNodeTranslationXManipulatorParameter => ResourceManager.GetString("CustomNodeTranslationXManipulatorParameter", Culture);

		internal static string CustomNodeTranslationYManipulatorParameter => ResourceManager.GetString("CustomNodeTranslationYManipulatorParameter", Culture);

		internal static string DefaultHeightForTerrain => ResourceManager.GetString("DefaultHeightForTerrain", Culture);

		internal static string DefaultValueForMask => ResourceManager.GetString("DefaultValueForMask", Culture);

		internal static string DepositionRate => ResourceManager.GetString("DepositionRate", Culture);

		internal static string DetailAttenuation => ResourceManager.GetString("DetailAttenuation", Culture);

		internal static string DetailLevelsCount => ResourceManager.GetString("DetailLevelsCount", Culture);

		internal static string Diffusion => ResourceManager.GetString("Diffusion", Culture);

		internal static string Displacement => ResourceManager.GetString("Displacement", Culture);

		internal static string DisplacementX => ResourceManager.GetString("DisplacementX", Culture);

		internal static string DisplacementY => ResourceManager.GetString("DisplacementY", Culture);

		internal static string DistanceType => ResourceManager.GetString("DistanceType", Culture);

		internal static string ErosionStrength => ResourceManager.GetString("ErosionStrength", Culture);

		internal static string EvaporationRate => ResourceManager.GetString("EvaporationRate", Culture);

		internal static string FileHeight => ResourceManager.GetString("FileHeight", Culture);

		internal static string FileName => ResourceManager.GetString("FileName", Culture);

		internal static string FilePattern => ResourceManager.GetString("FilePattern", Culture);

		internal static string FileWidth => ResourceManager.GetString("FileWidth", Culture);

		internal static string FillingValue => ResourceManager.GetString("FillingValue", Culture);

		internal static string FirstInputColorMap => ResourceManager.GetString("FirstInputColorMap", Culture);

		internal static string FirstInputTerrain => ResourceManager.GetString("FirstInputTerrain", Culture);

		internal static string FirstInputValue => ResourceManager.GetString("FirstInputValue", Culture);

		internal static string FlowMap => ResourceManager.GetString("FlowMap", Culture);

		internal static string GammaValue => ResourceManager.GetString("GammaValue", Culture);

		internal static string HalfAngle => ResourceManager.GetString("HalfAngle", Culture);

		internal static string Height => ResourceManager.GetString("Height", Culture);

		internal static string HeightInMeters => ResourceManager.GetString("HeightInMeters", Culture);

		internal static string HeightInVertices => ResourceManager.GetString("HeightInVertices", Culture);

		internal static string HeightScale => ResourceManager.GetString("HeightScale", Culture);

		internal static string HorizontalAngle => ResourceManager.GetString("HorizontalAngle", Culture);

		internal static string HydraulicErosionPower => ResourceManager.GetString("HydraulicErosionPower", Culture);

		internal static string InclinationAngle => ResourceManager.GetString("InclinationAngle", Culture);

		internal static string InitialSediment => ResourceManager.GetString("InitialSediment", Culture);

		internal static string InputColorMap => ResourceManager.GetString("InputColorMap", Culture);

		internal static string InputGrid => ResourceManager.GetString("InputGrid", Culture);

		internal static string InputMaskToInvert => ResourceManager.GetString("InputMaskToInvert", Culture);

		internal static string InputMaskToModify => ResourceManager.GetString("InputMaskToModify", Culture);

		internal static string InputMaskToReduce => ResourceManager.GetString("InputMaskToReduce", Culture);

		internal static string InputMaskToStartFrom => ResourceManager.GetString("InputMaskToStartFrom", Culture);

		internal static string InputMaskWhoseSizeHasToBeModified => ResourceManager.GetString("InputMaskWhoseSizeHasToBeModified", Culture);

		internal static string InputN => ResourceManager.GetString("InputN", Culture);

		internal static string InputTerrainToModify => ResourceManager.GetString("InputTerrainToModify", Culture);

		internal static string InputTerrainWhoseSizeHasToBeModified => ResourceManager.GetString("InputTerrainWhoseSizeHasToBeModified", Culture);

		internal static string Intensity => ResourceManager.GetString("Intensity", Culture);

		internal static string InternalRadius => ResourceManager.GetString("InternalRadius", Culture);

		internal static string IterationCount => ResourceManager.GetString("IterationCount", Culture);

		internal static string MaskAlphaChannel => ResourceManager.GetString("MaskAlphaChannel", Culture);

		internal static string MaskBlueChannel => ResourceManager.GetString("MaskBlueChannel", Culture);

		internal static string MaskCellSize => ResourceManager.GetString("MaskCellSize", Culture);

		internal static string MaskDefiningBlendCoefficient => ResourceManager.GetString("MaskDefiningBlendCoefficient", Culture);

		internal static string MaskGreenChannel => ResourceManager.GetString("MaskGreenChannel", Culture);

		internal static string MaskHeight => ResourceManager.GetString("MaskHeight", Culture);

		internal static string MaskReadFromFile => ResourceManager.GetString("MaskReadFromFile", Culture);

		internal static string MaskRedChannel => ResourceManager.GetString("MaskRedChannel", Culture);

		internal static string MaskToWrite => ResourceManager.GetString("MaskToWrite", Culture);

		internal static string MaskWidth => ResourceManager.GetString("MaskWidth", Culture);

		internal static string MaxAngle => ResourceManager.GetString("MaxAngle", Culture);

		internal static string MaxCurvature => ResourceManager.GetString("MaxCurvature", Culture);

		internal static string MaxHeight => ResourceManager.GetString("MaxHeight", Culture);

		internal static string MaxIterationsCount => ResourceManager.GetString("MaxIterationsCount", Culture);

		internal static string MaxSlope => ResourceManager.GetString("MaxSlope", Culture);

		internal static string MaxValue => ResourceManager.GetString("MaxValue", Culture);

		internal static string MinAngle => ResourceManager.GetString("MinAngle", Culture);

		internal static string MinCurvature => ResourceManager.GetString("MinCurvature", Culture);

		internal static string MinHeight => ResourceManager.GetString("MinHeight", Culture);

		internal static string MinSlope => ResourceManager.GetString("MinSlope", Culture);

		internal static string MinValue => ResourceManager.GetString("MinValue", Culture);

		internal static string NewCellSize => ResourceManager.GetString("NewCellSize", Culture);

		internal static string NewHeight => ResourceManager.GetString("NewHeight", Culture);

		internal static string NewWidth => ResourceManager.GetString("NewWidth", Culture);

		internal static string NumberOfCycles => ResourceManager.GetString("NumberOfCycles", Culture);

		internal static string Offset => ResourceManager.GetString("Offset", Culture);

		internal static string OneInputMask => ResourceManager.GetString("OneInputMask", Culture);

		internal static string OneInputTerrain => ResourceManager.GetString("OneInputTerrain", Culture);

		internal static string OneOutputMask => ResourceManager.GetString("OneOutputMask", Culture);

		internal static string OneOutputTerrain => ResourceManager.GetString("OneOutputTerrain", Culture);

		internal static string OneParameter => ResourceManager.GetString("OneParameter", Culture);

		internal static string OutputColorMap => ResourceManager.GetString("OutputColorMap", Culture);

		internal static string OutputMask => ResourceManager.GetString("OutputMask", Culture);

		internal static string OutputN => ResourceManager.GetString("OutputN", Culture);

		internal static string OutputTerrain => ResourceManager.GetString("OutputTerrain", Culture);

		internal static string OutputTerrainWithNewSize => ResourceManager.GetString("OutputTerrainWithNewSize", Culture);

		internal static string OutputType => ResourceManager.GetString("OutputType", Culture);

		internal static string Overlapping => ResourceManager.GetString("Overlapping", Culture);

		internal static string Parameter => ResourceManager.GetString("Parameter", Culture);

		internal static string ProjectionDirectionEnum => ResourceManager.GetString("ProjectionDirectionEnum", Culture);

		internal static string QuadSize => ResourceManager.GetString("QuadSize", Culture);

		internal static string Radius => ResourceManager.GetString("Radius", Culture);

		internal static string RainErosionPower => ResourceManager.GetString("RainErosionPower", Culture);

		internal static string RainEvaporationRatio => ResourceManager.GetString("RainEvaporationRatio", Culture);

		internal static string RainFlux => ResourceManager.GetString("RainFlux", Culture);

		internal static string Result => ResourceManager.GetString("Result", Culture);

		internal static string RotationAngle => ResourceManager.GetString("RotationAngle", Culture);

		internal static string Roughness => ResourceManager.GetString("Roughness", Culture);

		internal static string Scale => ResourceManager.GetString("Scale", Culture);

		internal static string ScaleX => ResourceManager.GetString("ScaleX", Culture);

		internal static string ScaleY => ResourceManager.GetString("ScaleY", Culture);

		internal static string SecondInputTerrain => ResourceManager.GetString("SecondInputTerrain", Culture);

		internal static string SecondInputValue => ResourceManager.GetString("SecondInputValue", Culture);

		internal static string SedimentElevation => ResourceManager.GetString("SedimentElevation", Culture);

		internal static string SedimentRemovalMask => ResourceManager.GetString("SedimentRemovalMask", Culture);

		internal static string Seed => ResourceManager.GetString("Seed", Culture);

		internal static string SmoothStrength => ResourceManager.GetString("SmoothStrength", Culture);

		internal static string Smoothness => ResourceManager.GetString("Smoothness", Culture);

		internal static string Strength => ResourceManager.GetString("Strength", Culture);

		internal static string TerrainAlphaChannel => ResourceManager.GetString("TerrainAlphaChannel", Culture);

		internal static string TerrainBlueChannel => ResourceManager.GetString("TerrainBlueChannel", Culture);

		internal static string TerrainCellSize => ResourceManager.GetString("TerrainCellSize", Culture);

		internal static string TerrainContainingColorMapToExtract => ResourceManager.GetString("TerrainContainingColorMapToExtract", Culture);

		internal static string TerrainContainingColorRampToConvert => ResourceManager.GetString("TerrainContainingColorRampToConvert", Culture);

		internal static string TerrainGreenChannel => ResourceManager.GetString("TerrainGreenChannel", Culture);

		internal static string TerrainHeight => ResourceManager.GetString("TerrainHeight", Culture);

		internal static string TerrainReadFromFile => ResourceManager.GetString("TerrainReadFromFile", Culture);

		internal static string TerrainRedChannel => ResourceManager.GetString("TerrainRedChannel", Culture);

		internal static string TerrainToApplyColorMap => ResourceManager.GetString("TerrainToApplyColorMap", Culture);

		internal static string TerrainToApplyColorRamp => ResourceManager.GetString("TerrainToApplyColorRamp", Culture);

		internal static string TerrainToWrite => ResourceManager.GetString("TerrainToWrite", Culture);

		internal static string TerrainWidth => ResourceManager.GetString("TerrainWidth", Culture);

		internal static string TerrainWithColorMap => ResourceManager.GetString("TerrainWithColorMap", Culture);

		internal static string TerrainWithColorRamp => ResourceManager.GetString("TerrainWithColorRamp", Culture);

		internal static string TheErodedTerrain => ResourceManager.GetString("TheErodedTerrain", Culture);

		internal static string TheExtractedColorMap => ResourceManager.GetString("TheExtractedColorMap", Culture);

		internal static string TheGeneratedColorMap => ResourceManager.GetString("TheGeneratedColorMap", Culture);

		internal static string TheGeneratedMask => ResourceManager.GetString("TheGeneratedMask", Culture);

		internal static string TheGeneratedNormalMap => ResourceManager.GetString("TheGeneratedNormalMap", Culture);

		internal static string TheGeneratedTerrain => ResourceManager.GetString("TheGeneratedTerrain", Culture);

		internal static string TheInputTerrain => ResourceManager.GetString("TheInputTerrain", Culture);

		internal static string TheTerrainToErode => ResourceManager.GetString("TheTerrainToErode", Culture);

		internal static string Threshold => ResourceManager.GetString("Threshold", Culture);

		internal static string TranslationX => ResourceManager.GetString("TranslationX", Culture);

		internal static string TranslationY => ResourceManager.GetString("TranslationY", Culture);

		internal static string VectorMapToWrite => ResourceManager.GetString("VectorMapToWrite", Culture);

		internal static string VerticalAngle => ResourceManager.GetString("VerticalAngle", Culture);

		internal static string Viscosity => ResourceManager.GetString("Viscosity", Culture);

		internal static string WaterAccumulation => ResourceManager.GetString("WaterAccumulation", Culture);

		internal static string WaterElevation => ResourceManager.GetString("WaterElevation", Culture);

		internal static string WidthInMeters => ResourceManager.GetString("WidthInMeters", Culture);

		internal static string WidthInVertices => ResourceManager.GetString("WidthInVertices", Culture);

		internal static string Wrinkling => ResourceManager.GetString("Wrinkling", Culture);

		internal static string XMax => ResourceManager.GetString("XMax", Culture);

		internal static string XMin => ResourceManager.GetString("XMin", Culture);

		internal static string YMax => ResourceManager.GetString("YMax", Culture);

		internal static string YMin => ResourceManager.GetString("YMin", Culture);
	}
}
