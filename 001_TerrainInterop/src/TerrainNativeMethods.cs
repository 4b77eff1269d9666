/*
 * Declares the managed entry points into a native terrain library, which does the actual grid
 * generation, filtering, compositing, erosion, histogram and scripting work, addressed only
 * through opaque handles passed back and forth. Most Create...Task imports return a TerrainTask
 * handle that is then driven through the lifecycle imports at the top of the class: start it, poll
 * for completion or failure, finalize it once finished, and delete it, with cancel available on
 * the way. Erosion and flow work adds a second layer: a Create...Simulation call builds a
 * long-lived simulation handle, Can...ForInput checks whether an input fits it, Create...Task
 * wraps a run of its iterations, Refresh updates it, and Delete releases it. Subpart handles
 * describe which region of a grid a task covers, and several imports derive new subparts from a
 * grid and an existing subpart.
 */
using System;
using System.Runtime.InteropServices;
using ns1;
using TerrainInterop;

namespace GridNative
{
	/// <summary>
	/// The class is static and holds no managed state, so every piece of state lives behind the
	/// native handles it passes. No CallingConvention or CharSet is given on any import, so each
	/// one uses the platform default calling convention and ANSI marshaling for strings, except
	/// where a MarshalAs attribute asks for LPWStr. Parameters bind by position, so each managed
	/// parameter list has to match the native function's order and types exactly.
	/// </summary>
	public static class GridTaskRunner
	{
		/// <summary>
		/// Holds the same library name that every DllImport below spells out as a literal. Changing
		/// this constant alone does not change which library the imports load; each attribute has
		/// to be edited as well.
		/// </summary>
		private const string DllName = "TerrainDll.dll";

		/// <summary>
		/// Gets the global simulation mode.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GetSimulationMode")]
		public static extern TerrainOption GetSimulationMode();

		/// <summary>
		/// Sets the global simulation mode.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "SetSimulationMode")]
		public static extern void SetSimulationMode(TerrainOption mode);

		/// <summary>
		/// Gets the display name of a task.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GetTaskName")]
		[return: MarshalAs(UnmanagedType.LPStr)]
		public static extern string GetTaskName(TerrainTask task);

		/// <summary>
		/// Gets whether a task has failed.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "HasTaskFailed")]
		public static extern bool HasTaskFailed(TerrainTask task);

		/// <summary>
		/// Starts a task.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "StartTask")]
		public static extern void StartTask(TerrainTask task);

		/// <summary>
		/// Gets whether a task has finished.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "IsTaskFinished")]
		public static extern bool IsTaskFinished(TerrainTask task);

		/// <summary>
		/// Finalizes a task once it has finished.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "FinalizeTask")]
		public static extern void FinalizeTask(TerrainTask task);

		/// <summary>
		/// Cancels the task.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CancelTask")]
		public static extern void CancelTask(TerrainTask task);

		/// <summary>
		/// Deletes a task.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "DeleteTask")]
		public static extern void DeleteTask(TerrainTask task);

		/// <summary>
		/// The returned string has no MarshalAs, so the runtime reads it as an ANSI char pointer,
		/// copies it into a managed string, and then frees the native buffer with CoTaskMemFree.
		/// The inputs array reaches the native side as a pointer with no length, so inputCount
		/// carries the length and should equal inputs.Length.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GetTaskInformation")]
		public static extern string GetTaskInformation(SubpartHandle subpart, GridHandle[] inputs, int inputCount, GridHandle output);

		/// <summary>
		/// Only fileName is marshaled as UTF-16 (LPWStr). axis is a plain int and heightScale a
		/// float, so the native side gives them their meaning.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateLoadFromMeshTask")]
		public static extern TerrainTask CreateLoadFromMeshTask(GridHandle output, float cellSize, [MarshalAs(UnmanagedType.LPWStr)] string fileName, int axis, float heightScale);

		/// <summary>
		/// The LPArray of LPWStr makes the marshaler build a temporary native array of UTF-16
		/// string pointers for the call and release it afterwards. fileCount tells the native side
		/// how many entries to read; a count larger than fileNames.Length would let it read past
		/// the array.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateLoadGridTask")]
		public static extern TerrainTask CreateLoadGridTask(GridHandle output, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] fileNames, int fileCount, float minHeight, float maxHeight, bool normalize);

		/// <summary>
		/// Takes the same file list and range arguments as CreateLoadGridTask, but writes into four
		/// output grids from a single task.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateLoadMultiGridTask")]
		public static extern TerrainTask CreateLoadMultiGridTask(GridHandle output, GridHandle secondOutput, GridHandle thirdOutput, GridHandle fourthOutput, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] fileNames, int fileCount, float minHeight, float maxHeight, bool normalize);

		/// <summary>
		/// Adds an explicit layout to the CreateLoadGridTask arguments: width, height and
		/// headerSize are unsigned, and bytesPerPixel is a single byte, so values above 255 cannot
		/// be expressed here.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateLoadRawGridTask")]
		public static extern TerrainTask CreateLoadRawGridTask(GridHandle output, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] fileNames, int fileCount, float minHeight, float maxHeight, bool normalize, uint width, uint height, byte bytesPerPixel, uint headerSize);

		/// <summary>
		/// option is an unnamed flag; like every bool in this class without MarshalAs, it crosses
		/// as a 4-byte Win32 BOOL.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateLoadColorMapTask")]
		public static extern TerrainTask CreateLoadColorMapTask(GridHandle output, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] fileNames, int fileCount, bool option);

		/// <summary>
		/// Returns a count, not a task. Its argument list matches the first six parameters of
		/// GetSubpartsCoveredByFile, so a count taken with the same arguments can size the array
		/// passed to that call.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GetSubpartCountCoveredByFile")]
		public static extern int GetSubpartCountCoveredByFile(GridHandle grid, int x, int y, int width, int height, bool includeBorder);

		/// <summary>
		/// With [Out] on an array of handles, the caller allocates subparts and the native side
		/// writes into it. subpartCount states how many slots exist and should equal
		/// subparts.Length.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GetSubpartsCoveredByFile")]
		public static extern void GetSubpartsCoveredByFile(GridHandle grid, int x, int y, int width, int height, bool includeBorder, [Out] SubpartHandle[] subparts, int subpartCount);

		/// <summary>
		/// Here the subpart comes before the value, while CreateConstantElevationTask below puts it
		/// last. Because arguments bind by position, swapping either order would pass the wrong
		/// bits without any compile error.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateConstantGridTask")]
		public static extern TerrainTask CreateConstantGridTask(GridHandle output, SubpartHandle subpart, float value);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateConstantElevationTask")]
		public static extern TerrainTask CreateConstantElevationTask(GridHandle output, float elevation, SubpartHandle subpart);

		/// <summary>
		/// Extends CreateConstantElevationTask with a mask grid plus the layer to read from it,
		/// placed between the elevation and the subpart.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateConstantElevationWithMaskTask")]
		public static extern TerrainTask CreateConstantElevationWithMaskTask(GridHandle output, float elevation, GridHandle elevationMask, GridLayer elevationMaskLayer, SubpartHandle subpart);

		/// <summary>
		/// The Perlin, ridged and billowy imports share this exact signature. curvePoints is pinned
		/// and passed as a pointer, with its length in curvePointCount just before it. seed and
		/// variant are unsigned, unlike the int seeds of the simulation imports.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreatePerlinNoiseTask")]
		public static extern TerrainTask CreatePerlinNoiseTask(GridHandle output, float minHeight, float maxHeight, GridHandle mask, GridLayer maskLayer, float frequency, int octaves, int curvePointCount, float[] curvePoints, float lacunarity, float persistence, float offset, uint seed, uint variant, bool absolute, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateRidgedNoiseTask")]
		public static extern TerrainTask CreateRidgedNoiseTask(GridHandle output, float minHeight, float maxHeight, GridHandle mask, GridLayer maskLayer, float frequency, int octaves, int curvePointCount, float[] curvePoints, float lacunarity, float persistence, float offset, uint seed, uint variant, bool absolute, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateBillowyNoiseTask")]
		public static extern TerrainTask CreateBillowyNoiseTask(GridHandle output, float minHeight, float maxHeight, GridHandle mask, GridLayer maskLayer, float frequency, int octaves, int curvePointCount, float[] curvePoints, float lacunarity, float persistence, float offset, uint seed, uint variant, bool absolute, SubpartHandle subpart);

		/// <summary>
		/// This import diverges from the other noise imports: distanceFunction and cellFunction sit
		/// between lacunarity and persistence, jitter follows persistence, and there is no absolute
		/// flag. A call copied from the Perlin import will not line up.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateCellularNoiseTask")]
		public static extern TerrainTask CreateCellularNoiseTask(GridHandle output, float minHeight, float maxHeight, GridHandle mask, GridLayer maskLayer, float frequency, int octaves, int curvePointCount, float[] curvePoints, float lacunarity, int distanceFunction, int cellFunction, float persistence, float jitter, float offset, uint seed, uint variant, SubpartHandle subpart);

		/// <summary>
		/// Takes no mask or curve, only scalar view settings, an int iteration count and the
		/// subpart, which comes last.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateMandelbrotTask")]
		public static extern TerrainTask CreateMandelbrotTask(GridHandle output, float centerX, float centerY, float zoom, float height, int iterations, SubpartHandle subpart);

		/// <summary>
		/// In this unmasked form the subpart is last, while the masked form below puts it second.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateInclinedPlaneTask")]
		public static extern TerrainTask CreateInclinedPlaneTask(GridHandle output, float slopeX, float slopeY, float offset, SubpartHandle subpart);

		/// <summary>
		/// Each of the three scalars (slopeX, slopeY, offset) is followed by its own mask grid and
		/// layer. The subpart comes second, not last as in CreateInclinedPlaneTask.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateInclinedPlaneWithMaskTask")]
		public static extern TerrainTask CreateInclinedPlaneWithMaskTask(GridHandle output, SubpartHandle subpart, float slopeX, GridHandle slopeXMask, GridLayer slopeXMaskLayer, float slopeY, GridHandle slopeYMask, GridLayer slopeYMaskLayer, float offset, GridHandle offsetMask, GridLayer offsetMaskLayer);

		/// <summary>
		/// Here the curve array comes before its count, the reverse of the noise and
		/// circular-symmetry imports, where curvePointCount precedes curvePoints.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateTranslatedCurveTask")]
		public static extern TerrainTask CreateTranslatedCurveTask(GridHandle output, float[] curvePoints, int curvePointCount, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateConeTask")]
		public static extern TerrainTask CreateConeTask(GridHandle output, float radius, float height, SubpartHandle subpart);

		/// <summary>
		/// Count-then-array order, as in the noise imports; curvePointCount should equal
		/// curvePoints.Length.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateCircularSymmetryTask")]
		public static extern TerrainTask CreateCircularSymmetryTask(GridHandle output, float radius, float height, int curvePointCount, float[] curvePoints, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateHalfSphereTask")]
		public static extern TerrainTask CreateHalfSphereTask(GridHandle output, float radius, float height, SubpartHandle subpart);

		/// <summary>
		/// The radius and height scalars are each paired with a mask grid and layer, and the
		/// subpart comes second.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateHalfSphereWithMaskTask")]
		public static extern TerrainTask CreateHalfSphereWithMaskTask(GridHandle output, SubpartHandle subpart, float radius, GridHandle radiusMask, GridLayer radiusMaskLayer, float height, GridHandle heightMask, GridLayer heightMaskLayer);

		/// <summary>
		/// The four mask-from-terrain imports take output, input, invert, min, max and subpart in
		/// that order; the angle variant inserts a ValueRange after invert.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateMaskFromHeightTask")]
		public static extern TerrainTask CreateMaskFromHeightTask(GridHandle output, GridHandle input, bool invert, float min, float max, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateMaskFromSlopeTask")]
		public static extern TerrainTask CreateMaskFromSlopeTask(GridHandle output, GridHandle input, bool invert, float min, float max, SubpartHandle subpart);

		/// <summary>
		/// ValueRange is passed by value, so its managed field layout is exactly what the native
		/// function receives on the stack.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateMaskFromAngleTask")]
		public static extern TerrainTask CreateMaskFromAngleTask(GridHandle output, GridHandle input, bool invert, ValueRange angleRange, float min, float max, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateMaskFromCurvatureTask")]
		public static extern TerrainTask CreateMaskFromCurvatureTask(GridHandle output, GridHandle input, bool invert, float min, float max, SubpartHandle subpart);

		/// <summary>
		/// ClearValue is passed by value like ValueRange, so its layout must match what the native
		/// function expects.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateConstantColorMapTask")]
		public static extern TerrainTask CreateConstantColorMapTask(GridHandle output, SubpartHandle subpart, ClearValue color);

		/// <summary>
		/// Three input grids share a single inputLayer, and a separate outputLayer names the layer
		/// written in the output.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateColorMapFromRGBTask")]
		public static extern TerrainTask CreateColorMapFromRGBTask(GridHandle output, GridHandle red, GridHandle green, GridHandle blue, GridLayer inputLayer, GridLayer outputLayer, SubpartHandle subpart);

		/// <summary>
		/// The three output grids come first and the single input comes last, the opposite of the
		/// output-first, input-second order used by most imports here.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateSplitColorMapIntoRGBTask")]
		public static extern TerrainTask CreateSplitColorMapIntoRGBTask(GridHandle red, GridHandle green, GridHandle blue, GridHandle input, SubpartHandle subpart);

		/// <summary>
		/// Reads the input terrain grid over the given subpart and writes to output. The flat
		/// variant below takes no input at all.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateNormalMapFromTerrainTask")]
		public static extern TerrainTask CreateNormalMapFromTerrainTask(GridHandle output, GridHandle input, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateFlatNormalMapTask")]
		public static extern TerrainTask CreateFlatNormalMapTask(GridHandle output, SubpartHandle subpart);

		/// <summary>
		/// The order here is min and max, then the count, then the array; the count has to match
		/// curvePoints.Length.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateApplyRampGridTask")]
		public static extern TerrainTask CreateApplyRampGridTask(GridHandle output, GridHandle input, SubpartHandle subpart, float min, float max, int curvePointCount, float[] curvePoints);

		/// <summary>
		/// keepAspect and interpolate are independent flags, each marshaled as a 4-byte BOOL.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateChangeSizeGridTask")]
		public static extern TerrainTask CreateChangeSizeGridTask(GridHandle output, GridHandle input, SubpartHandle subpart, bool keepAspect, bool interpolate);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateSmoothGridTask")]
		public static extern TerrainTask CreateSmoothGridTask(GridHandle output, GridHandle input, SubpartHandle subpart, int radius, float strength);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateApplyScaleAndOffsetGridTask")]
		public static extern TerrainTask CreateApplyScaleAndOffsetGridTask(GridHandle output, GridHandle input, SubpartHandle subpart, float scale, float offset);

		/// <summary>
		/// Each scalar is paired with its own mask grid and layer: scale with scaleMask and
		/// scaleMaskLayer, offset with offsetMask and offsetMaskLayer.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateApplyMaskDrivenScaleAndOffsetGridTask")]
		public static extern TerrainTask CreateApplyMaskDrivenScaleAndOffsetGridTask(GridHandle output, GridHandle input, SubpartHandle subpart, float scale, GridHandle scaleMask, GridLayer scaleMaskLayer, float offset, GridHandle offsetMask, GridLayer offsetMaskLayer);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateTransformGridTask")]
		public static extern TerrainTask CreateTransformGridTask(GridHandle output, GridHandle input, SubpartHandle subpart, GridLayer layer, float defaultValue, float offset);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateTransformColorMapTask")]
		public static extern TerrainTask CreateTransformColorMapTask(GridHandle output, GridHandle input, SubpartHandle subpart, GridLayer layer, ClearValue defaultColor);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateInvertMaskTask")]
		public static extern TerrainTask CreateInvertMaskTask(GridHandle output, GridHandle input, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateReduceMaskTask")]
		public static extern TerrainTask CreateReduceMaskTask(GridHandle output, GridHandle input, SubpartHandle subpart, float amount);

		/// <summary>
		/// firstOption and secondOption are two unnamed flags. Their meaning is defined only by the
		/// native side, and their order must be kept.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeGridTask")]
		public static extern TerrainTask CreateComposeGridTask(GridHandle output, GridHandle baseGrid, GridHandle overlay, SubpartHandle subpart, GridLayer overlayLayer, float scale, float offset, bool firstOption, bool secondOption);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeSameSizeMinTask")]
		public static extern TerrainTask CreateComposeSameSizeMinTask(GridHandle output, GridHandle first, GridHandle second, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeSameSizeMaxTask")]
		public static extern TerrainTask CreateComposeSameSizeMaxTask(GridHandle output, GridHandle first, GridHandle second, SubpartHandle subpart);

		/// <summary>
		/// The non-SameSize min, max, multiply and select-higher imports add a layer for the second
		/// grid. The SameSize forms take none.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeMinTask")]
		public static extern TerrainTask CreateComposeMinTask(GridHandle output, GridHandle first, GridHandle second, SubpartHandle subpart, GridLayer secondLayer);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeMaxTask")]
		public static extern TerrainTask CreateComposeMaxTask(GridHandle output, GridHandle first, GridHandle second, SubpartHandle subpart, GridLayer secondLayer);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeMultiplyTask")]
		public static extern TerrainTask CreateComposeMultiplyTask(GridHandle output, GridHandle first, GridHandle second, SubpartHandle subpart, GridLayer secondLayer, float scale, float offset);

		/// <summary>
		/// Each colour map is paired with a height grid. secondLayer, firstHeightLayer and
		/// secondHeightLayer come after the subpart in that order.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeColorMapMinTask")]
		public static extern TerrainTask CreateComposeColorMapMinTask(GridHandle output, GridHandle first, GridHandle firstHeight, GridHandle second, GridHandle secondHeight, SubpartHandle subpart, GridLayer secondLayer, GridLayer firstHeightLayer, GridLayer secondHeightLayer);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeColorMapMaxTask")]
		public static extern TerrainTask CreateComposeColorMapMaxTask(GridHandle output, GridHandle first, GridHandle firstHeight, GridHandle second, GridHandle secondHeight, SubpartHandle subpart, GridLayer secondLayer, GridLayer firstHeightLayer, GridLayer secondHeightLayer);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeSameSizeSelectHigherTask")]
		public static extern TerrainTask CreateComposeSameSizeSelectHigherTask(GridHandle output, GridHandle first, GridHandle second, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeSelectHigherTask")]
		public static extern TerrainTask CreateComposeSelectHigherTask(GridHandle output, GridHandle first, GridHandle second, SubpartHandle subpart, GridLayer secondLayer);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateCopyGridTask")]
		public static extern TerrainTask CreateCopyGridTask(GridHandle output, GridHandle input, SubpartHandle subpart);

		/// <summary>
		/// Extends CreateComposeGridTask with a mask grid and maskLayer. The two unnamed flags stay
		/// in the same trailing positions.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateComposeGridUsingMaskTask")]
		public static extern TerrainTask CreateComposeGridUsingMaskTask(GridHandle output, GridHandle baseGrid, GridHandle overlay, GridHandle mask, SubpartHandle subpart, GridLayer overlayLayer, GridLayer maskLayer, float scale, float offset, bool firstOption, bool secondOption);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateAlphaBlendUsingMaskTask")]
		public static extern TerrainTask CreateAlphaBlendUsingMaskTask(GridHandle output, GridHandle baseGrid, GridHandle overlay, GridHandle mask, SubpartHandle subpart, GridLayer overlayLayer, GridLayer maskLayer);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateColorMapAlphaBlendTask")]
		public static extern TerrainTask CreateColorMapAlphaBlendTask(GridHandle output, GridHandle baseGrid, GridHandle overlay, SubpartHandle subpart, GridLayer overlayLayer, float opacity, bool firstOption, bool secondOption);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateColorMapAlphaBlendUsingMaskTask")]
		public static extern TerrainTask CreateColorMapAlphaBlendUsingMaskTask(GridHandle output, GridHandle baseGrid, GridHandle overlay, GridHandle mask, SubpartHandle subpart, GridLayer overlayLayer, GridLayer maskLayer, float opacity, bool firstOption, bool secondOption);

		/// <summary>
		/// Returns a SubpartHandle rather than a TerrainTask, so no task lifecycle applies to the
		/// result. It only describes a region for later task creation.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateInputGridWithTransformSubpartForErosion")]
		public static extern SubpartHandle CreateInputGridWithTransformSubpartForErosion(GridHandle output, GridHandle input, GridLayer layer, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateInputGridSubpartForErosion")]
		public static extern SubpartHandle CreateInputGridSubpartForErosion(GridHandle input, SubpartHandle subpart);

		/// <summary>
		/// A bool result crosses as a 4-byte BOOL, and any nonzero value becomes true.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CanCreateIterativeSimulationTaskForOptionalInput")]
		public static extern bool CanCreateIterativeSimulationTaskForOptionalInput(GridHandle output, GridHandle input, GridLayer layer, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "IsErosionSubpart")]
		public static extern bool IsErosionSubpart(SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CanCreateFlowSimulationTaskForInput")]
		public static extern bool CanCreateFlowSimulationTaskForInput(GridHandle input, SubpartHandle subpart, FlowSimulation simulation);

		/// <summary>
		/// Returns a simulation handle that stays alive across tasks;
		/// DeleteFlowSimulationSimulation is the matching release, and nothing in this class calls
		/// it automatically. The constant rain and evaporation values are each paired with a mask
		/// grid and layer.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateFlowSimulationSimulation")]
		public static extern FlowSimulation CreateFlowSimulationSimulation(GridHandle input, GridHandle output, GridHandle flowOutput, GridHandle sedimentOutput, float rain, GridHandle rainMask, GridLayer rainMaskLayer, float evaporation, GridHandle evaporationMask, GridLayer evaporationMaskLayer, float strength, int iterationCount, float timeStep, float scale, int width, int height, int seed);

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteFlowSimulationSimulation")]
		public static extern void DeleteFlowSimulationSimulation(FlowSimulation simulation);

		[DllImport("TerrainDll.dll", EntryPoint = "RefreshFlowSimulationSimulation")]
		public static extern void RefreshFlowSimulationSimulation(FlowSimulation simulation);

		/// <summary>
		/// Wraps a run of the simulation's iterations, given as a start and a count, into one task,
		/// so one simulation handle can feed several tasks.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateFlowSimulationTask")]
		public static extern TerrainTask CreateFlowSimulationTask(FlowSimulation simulation, SubpartHandle subpart, int firstIteration, int iterationCount);

		[DllImport("TerrainDll.dll", EntryPoint = "CanCreateHydraulicErosionTaskForInput")]
		public static extern bool CanCreateHydraulicErosionTaskForInput(GridHandle input, SubpartHandle subpart, HydraulicErosionSimulation simulation);

		/// <summary>
		/// The seven grid handles at the front are the input, the main output and five extra
		/// outputs. Each physical constant after them is followed by its mask grid and layer, and
		/// the unnamed option flag precedes timeStep.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateHydraulicErosionSimulation")]
		public static extern HydraulicErosionSimulation CreateHydraulicErosionSimulation(GridHandle input, GridHandle output, GridHandle waterOutput, GridHandle sedimentOutput, GridHandle flowOutput, GridHandle depositionOutput, GridHandle erosionOutput, float rain, GridHandle rainMask, GridLayer rainMaskLayer, float evaporation, GridHandle evaporationMask, GridLayer evaporationMaskLayer, float capacity, GridHandle capacityMask, GridLayer capacityMaskLayer, float erosion, GridHandle erosionMask, GridLayer erosionMaskLayer, float deposition, GridHandle depositionMask, GridLayer depositionMaskLayer, float hardness, GridHandle hardnessMask, GridLayer hardnessMaskLayer, bool option, float timeStep, float scale, int width, int height, int seed);

		/// <summary>
		/// Mountain erosion has one output grid, and talusAngle is a plain float with no mask,
		/// unlike the rock import.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CanCreateMountainErosionTaskForInput")]
		public static extern bool CanCreateMountainErosionTaskForInput(GridHandle input, SubpartHandle subpart, MountainErosionSimulation simulation);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateMountainErosionSimulation")]
		public static extern MountainErosionSimulation CreateMountainErosionSimulation(GridHandle input, GridHandle output, float erosion, GridHandle erosionMask, GridLayer erosionMaskLayer, float deposition, GridHandle depositionMask, GridLayer depositionMaskLayer, float hardness, GridHandle hardnessMask, GridLayer hardnessMaskLayer, float talusAngle, float timeStep, float scale, int width, int height, int seed);

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteMountainErosionSimulation")]
		public static extern void DeleteMountainErosionSimulation(MountainErosionSimulation simulation);

		[DllImport("TerrainDll.dll", EntryPoint = "RefreshMountainErosionSimulation")]
		public static extern void RefreshMountainErosionSimulation(MountainErosionSimulation simulation);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateMountainErosionTask")]
		public static extern TerrainTask CreateMountainErosionTask(MountainErosionSimulation simulation, SubpartHandle subpart, int firstIteration, int iterationCount);

		[DllImport("TerrainDll.dll", EntryPoint = "CanCreateSedimentalSmoothingTaskForInput")]
		public static extern bool CanCreateSedimentalSmoothingTaskForInput(GridHandle input, SubpartHandle subpart, SedimentalSmoothingSimulation simulation);

		/// <summary>
		/// The only simulation here that takes an int radius, placed just before timeStep.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateSedimentalSmoothingSimulation")]
		public static extern SedimentalSmoothingSimulation CreateSedimentalSmoothingSimulation(GridHandle input, GridHandle output, float strength, GridHandle strengthMask, GridLayer strengthMaskLayer, float deposition, GridHandle depositionMask, GridLayer depositionMaskLayer, int radius, float timeStep, float scale, int width, int height, int seed);

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteSedimentalSmoothingSimulation")]
		public static extern void DeleteSedimentalSmoothingSimulation(SedimentalSmoothingSimulation simulation);

		[DllImport("TerrainDll.dll", EntryPoint = "RefreshSedimentalSmoothingSimulation")]
		public static extern void RefreshSedimentalSmoothingSimulation(SedimentalSmoothingSimulation simulation);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateSedimentalSmoothingTask")]
		public static extern TerrainTask CreateSedimentalSmoothingTask(SedimentalSmoothingSimulation simulation, SubpartHandle subpart, int firstIteration, int iterationCount);

		/// <summary>
		/// The hydraulic delete and refresh imports sit apart from its create import, but pair with
		/// the handle CreateHydraulicErosionSimulation returns in the same way as the other
		/// simulations.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "DeleteHydraulicErosionSimulation")]
		public static extern void DeleteHydraulicErosionSimulation(HydraulicErosionSimulation simulation);

		[DllImport("TerrainDll.dll", EntryPoint = "RefreshHydraulicErosionSimulation")]
		public static extern void RefreshHydraulicErosionSimulation(HydraulicErosionSimulation simulation);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateHydraulicErosionTask")]
		public static extern TerrainTask CreateHydraulicErosionTask(HydraulicErosionSimulation simulation, SubpartHandle subpart, int firstIteration, int iterationCount);

		[DllImport("TerrainDll.dll", EntryPoint = "CanCreateRockErosionTaskForInput")]
		public static extern bool CanCreateRockErosionTaskForInput(GridHandle input, SubpartHandle subpart, RockErosionSimulation simulation);

		/// <summary>
		/// Rock erosion gives talusAngle its own mask and layer and takes no timeStep. Its trailing
		/// arguments are scale, width, height and seed.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateRockErosionSimulation")]
		public static extern RockErosionSimulation CreateRockErosionSimulation(GridHandle input, GridHandle output, GridHandle debrisOutput, GridHandle erosionOutput, float erosion, GridHandle erosionMask, GridLayer erosionMaskLayer, float deposition, GridHandle depositionMask, GridLayer depositionMaskLayer, float hardness, GridHandle hardnessMask, GridLayer hardnessMaskLayer, float talusAngle, GridHandle talusAngleMask, GridLayer talusAngleMaskLayer, float scale, int width, int height, int seed);

		[DllImport("TerrainDll.dll", EntryPoint = "DeleteRockErosionSimulation")]
		public static extern void DeleteRockErosionSimulation(RockErosionSimulation simulation);

		[DllImport("TerrainDll.dll", EntryPoint = "RefreshRockErosionSimulation")]
		public static extern void RefreshRockErosionSimulation(RockErosionSimulation simulation);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateRockErosionTask")]
		public static extern TerrainTask CreateRockErosionTask(RockErosionSimulation simulation, SubpartHandle subpart, int firstIteration, int iterationCount);

		/// <summary>
		/// IsHistogramAvailable and WillHistogramBeAvailable take the same arguments and differ
		/// only in which native check runs.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "IsHistogramAvailable")]
		public static extern bool IsHistogramAvailable(GridHandle grid, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "WillHistogramBeAvailable")]
		public static extern bool WillHistogramBeAvailable(GridHandle grid, SubpartHandle subpart);

		/// <summary>
		/// Takes only a grid and yields a fresh subpart handle.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateSubpartWithNoFutureHistogram")]
		public static extern SubpartHandle CreateSubpartWithNoFutureHistogram(GridHandle grid);

		/// <summary>
		/// binCount, min and max are passed unchanged; this wrapper performs no check that min is
		/// below max or that binCount is positive.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateComputeHistogramTask")]
		public static extern TerrainTask CreateComputeHistogramTask(GridHandle grid, SubpartHandle subpart, int binCount, float min, float max);

		/// <summary>
		/// The four neighborhood imports share one signature (grid, subpart) and differ only in the
		/// native entry point, so the EntryPoint string alone selects the behavior.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateInputGridSubpartWithNeighborhood")]
		public static extern SubpartHandle CreateInputGridSubpartWithNeighborhood(GridHandle grid, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateInputGridSubpartWithUnlimitedNeighborhood")]
		public static extern SubpartHandle CreateInputGridSubpartWithUnlimitedNeighborhood(GridHandle grid, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateCompleteInputGridSubpartWithNeighborhood")]
		public static extern SubpartHandle CreateCompleteInputGridSubpartWithNeighborhood(GridHandle grid, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateCompleteInputGridSubpartWithUnlimitedNeighborhood")]
		public static extern SubpartHandle CreateCompleteInputGridSubpartWithUnlimitedNeighborhood(GridHandle grid, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "HasGridSubpartWithNeighborhoodToBeUpdated")]
		public static extern bool HasGridSubpartWithNeighborhoodToBeUpdated(SubpartHandle subpart);

		/// <summary>
		/// The loader looks up the EntryPoint text, so the managed method name can change freely,
		/// but the EntryPoint string must equal the exported symbol character for character.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CanGridSupbartWithNeighborhoodBeConvertedToAccurate")]
		public static extern bool CanGridSupbartWithNeighborhoodBeConvertedToAccurate(SubpartHandle subpart);

		/// <summary>
		/// Returns a new SubpartHandle, so the caller should carry on with the returned handle.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "UpdateGridSubpartWithNeighborhood")]
		public static extern SubpartHandle UpdateGridSubpartWithNeighborhood(GridHandle grid, SubpartHandle subpart);

		/// <summary>
		/// The two trailing flags follow the layer and the subpart. The Complete variant below
		/// takes the same arguments.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateInputGridSubpartWithTransform")]
		public static extern SubpartHandle CreateInputGridSubpartWithTransform(GridHandle grid, GridLayer layer, SubpartHandle subpart, bool firstOption, bool secondOption);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateCompleteInputGridSubpartWithTransform")]
		public static extern SubpartHandle CreateCompleteInputGridSubpartWithTransform(GridHandle grid, GridLayer layer, SubpartHandle subpart, bool firstOption, bool secondOption);

		[DllImport("TerrainDll.dll", EntryPoint = "CanGridSupbartWithMinMaxBeConvertedToAccurate")]
		public static extern bool CanGridSupbartWithMinMaxBeConvertedToAccurate(GridHandle grid, SubpartHandle subpart);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateInputGridSubpartWithMinMax")]
		public static extern SubpartHandle CreateInputGridSubpartWithMinMax(GridHandle grid, SubpartHandle subpart);

		/// <summary>
		/// Takes the same arguments as CanGridSupbartWithMinMaxBeConvertedToAccurate and returns a
		/// 4-byte BOOL.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CanCreateTaskWithMinMax")]
		public static extern bool CanCreateTaskWithMinMax(GridHandle grid, SubpartHandle subpart);

		/// <summary>
		/// Returns void, so the mask is changed during the call itself rather than through a task.
		/// The two ValueRange arguments are passed by value.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "DrawTraitOnMask")]
		public static extern void DrawTraitOnMask(GridHandle mask, GridHandle brush, int mode, float radius, float strength, ValueRange from, ValueRange to);

		/// <summary>
		/// x and y are floats, so the stencil position need not fall on whole cells.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "ApplyStencilOnMask")]
		public static extern void ApplyStencilOnMask(GridHandle mask, GridHandle stencil, float x, float y);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateColorMapFromColorRampTask")]
		public static extern TerrainTask CreateColorMapFromColorRampTask(GridHandle output, GridHandle input, SubpartHandle subpart, GridLayer ramp);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateCopyRgbGridTask")]
		public static extern TerrainTask CreateCopyRgbGridTask(GridHandle output, GridHandle input, SubpartHandle subpart);

		/// <summary>
		/// userData is an IntPtr handed through untouched. If it points into managed memory, that
		/// memory has to stay pinned for as long as the native side may use the pointer.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateLoadFromCacheTask")]
		public static extern TerrainTask CreateLoadFromCacheTask(GridCacheHandle cache, SubpartHandle subpart, float min, float max, bool firstOption, bool secondOption, int level, IntPtr userData);

		/// <summary>
		/// inputs and parameters carry explicit counts, and values has valueCount; the outputs
		/// array has no count parameter of its own.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateCustomGpuTask")]
		public static extern TerrainTask CreateCustomGpuTask(ComputeShaderHandle shader, GridHandle[] inputs, int inputCount, GridHandle[] outputs, GpuParameter[] parameters, int parameterCount, float[] values, int valueCount, SubpartHandle subpart, float scale, bool firstOption, bool secondOption);

		[DllImport("TerrainDll.dll", EntryPoint = "PythonWorkerThreadStart")]
		public static extern void PythonWorkerThreadStart();

		/// <summary>
		/// script has no MarshalAs, so it is converted to ANSI on the way in. The returned string
		/// is copied and its native buffer freed with CoTaskMemFree, as with the other string
		/// returns.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CompilePythonScript")]
		public static extern string CompilePythonScript(string script);

		/// <summary>
		/// gridCount should equal grids.Length, since the native side sees only a pointer.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CanStartPythonTask")]
		public static extern bool CanStartPythonTask(GridHandle[] grids, int gridCount);

		/// <summary>
		/// Each name array shares its count with the values array next to it: inputCount covers
		/// inputs and inputNames, outputCount covers outputs and outputNames, and floatInputCount
		/// covers floatInputNames and floatInputValues. Only fileInputValues is marshaled as
		/// UTF-16, while every other string array, the name arrays included, uses the default ANSI
		/// conversion.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateCustomPythonTask")]
		public static extern TerrainTask CreateCustomPythonTask(string script, GridHandle[] inputs, string[] inputNames, int inputCount, GridHandle[] outputs, string[] outputNames, int outputCount, string[] floatInputNames, int floatInputCount, float[] floatInputValues, string[] floatOutputNames, int floatOutputCount, string[] fileInputNames, int fileInputCount, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] fileInputValues, string[] fileOutputNames, int fileOutputCount);

		/// <summary>
		/// Returns a plain float read directly from the native side.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GetPythonTaskProgress")]
		public static extern float GetPythonTaskProgress(TerrainTask task);

		[DllImport("TerrainDll.dll", EntryPoint = "IsPythonTaskSuccessful")]
		public static extern bool IsPythonTaskSuccessful(TerrainTask task);

		/// <summary>
		/// Same string-return handling as CompilePythonScript: the native buffer is copied, then
		/// freed with CoTaskMemFree.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GetPythonTaskError")]
		public static extern string GetPythonTaskError(TerrainTask task);

		/// <summary>
		/// The caller allocates values. A float array is blittable, so it is pinned and written in
		/// place, and valueCount must not exceed values.Length.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GetPythonTaskOutputFloatValues")]
		public static extern void GetPythonTaskOutputFloatValues(TerrainTask task, [Out] float[] values, int valueCount);

		/// <summary>
		/// With [Out] on an LPWStr array, the runtime converts the native string pointers the call
		/// writes into managed strings after it returns. fileNameCount sets how many slots the
		/// native side may fill.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "GetPythonTaskOutputFileNameValues")]
		public static extern void GetPythonTaskOutputFileNameValues(TerrainTask task, [Out] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] fileNames, int fileNameCount);

		/// <summary>
		/// Unlike CreateCopyGridTask, this form and the constant-grid form below take no subpart
		/// argument.
		/// </summary>
		[DllImport("TerrainDll.dll", EntryPoint = "CreateCopyGridTaskForPython")]
		public static extern TerrainTask CreateCopyGridTaskForPython(GridHandle output, GridHandle input);

		[DllImport("TerrainDll.dll", EntryPoint = "CreateConstantGridTaskForPython")]
		public static extern TerrainTask CreateConstantGridTaskForPython(GridHandle output, float value);
	}
}
