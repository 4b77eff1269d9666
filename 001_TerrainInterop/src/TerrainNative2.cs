/*
 * Declares the managed side of the native TerrainDll.dll library through platform invoke, one
 * static extern method per exported function, grouped by regions for meshes, grids, terrains,
 * masks, subparts, color ramps, cameras, lights, scenes, picking and grid cache files. Native
 * objects cross the boundary only as opaque handle types from TerrainInterop, and a scene ties
 * meshes, terrains, masks, cameras, lights, color maps and vector maps together through its Add,
 * Set and Remove calls. Terrains, masks, color maps and vector maps all share the GridHandle type,
 * so the generic grid calls accept any of them and the IsA queries tell them apart. The class
 * keeps no managed state and frees nothing itself; the caller pairs each creating call with its
 * native release function.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;
using TerrainInterop;

namespace GridNative
{
    /// <summary>
    /// Class making communication with the TerrainDll dynamic library possible.
    /// Usage : add the using TerrainInterop at the beginning of the CS files making a DLL call to TerrainDll.dll
    /// </summary>
    public static class GridOperations
    {
        /// <summary>
        /// Every import below binds to this one name, resolved through the normal library search
        /// path when a function is first called, so a missing or renamed DLL surfaces as
        /// DllNotFoundException at that first call rather than at startup.
        /// </summary>
        private const string InterfaceDllName = "TerrainDll.dll";

        #region Mesh

        /// <summary>
        /// No EntryPoint, CharSet or CallingConvention is given here or below, so each method name
        /// must match the exported symbol exactly (renaming a C# method gives
        /// EntryPointNotFoundException), and the default platform calling convention and ANSI
        /// character set apply.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern MeshHandle CreatePlaneMesh();

        [DllImport(InterfaceDllName)]
        public static extern void DeleteMesh(MeshHandle mesh);

        /// <summary>
        /// The ns1.ValueRange argument is marshaled with whatever field layout that type declares,
        /// so changing its fields changes what this and every other ValueRange-taking call here
        /// sends to the native side.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void SetMeshPosition(MeshHandle mesh, ns1.ValueRange position);

        [DllImport(InterfaceDllName)]
        public static extern void SetMeshRotation(MeshHandle mesh, ns1.ValueRange angles);

        [DllImport(InterfaceDllName)]
        public static extern void SetMeshScale(MeshHandle mesh, float scale);

        /// <summary>
        /// Arguments are matched by position only, so x, y and z must stay in the order the native
        /// export expects; SetMeshScale above takes a single float for all three axes.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void SetMeshScaleXYZ(MeshHandle mesh, float x, float y, float z);

        /// <summary>
        /// The color travels as a signed int whose channel packing is defined natively;
        /// CreateTerrainColorRamp takes its colors as uint instead, so values moved between the two
        /// need an unchecked conversion.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void SetMeshColor(MeshHandle mesh, int color);

        /// <summary>
        /// With the default marshaling of a string return, the runtime copies the returned ANSI
        /// text into a managed string and then frees the native buffer with CoTaskMemFree, so the
        /// native side must allocate the name that way.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern string GetMeshName(MeshHandle mesh);

        #endregion

        #region Grid

        /// <summary>
        /// A bool return is marshaled by default as a 4-byte Win32 BOOL, where any nonzero value
        /// becomes true; the same holds for every bool return and bool parameter in this class.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool IsATerrain(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern bool IsAMask(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern bool IsAColorMap(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern bool IsAVectorMap(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern bool IsGridValid(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern void DeleteGrid(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern int GetGridWidth(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern int GetGridHeight(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern ns1.ValueRange GetGridTopLeftPosition(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern int GetGridState(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern void SetGridState(GridHandle grid, int state);

        [DllImport(InterfaceDllName)]
        public static extern void LockGrid(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern void UnlockGrid(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern void DeleteGridContent(GridHandle grid);

        /// <summary>
        /// The camera handle is passed alongside the grid, so the update depends on the view as
        /// well as on the grid; the bool result reports the native outcome.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool UpdateGridBuffer(GridHandle grid, CameraHandle camera);

        [DllImport(InterfaceDllName)]
        public static extern float GetGridCompletionRate(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern float GetGridFutureCompletionRate(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern float GetGridAverageFutureIterationCount(GridHandle grid);

        /// <summary>
        /// The float array is pinned and passed as a bare pointer, so the native code writes
        /// straight into it; its length is never sent, so the caller must allocate enough elements
        /// for the requested rectangle at the given step.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern float GetGridValues(GridHandle grid, float[] buffer, int subpartX, int subpartY, int subpartWidth, int subpartHeight, int subpartStep);

        /// <summary>
        /// File and path strings are marshaled as UTF-16 because of LPWStr, unlike the ANSI name
        /// strings of cameras and lights; width and height are ref, so C# requires them to be
        /// assigned before the call, and the native side can both read and overwrite them.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool ExportRgbGrid(GridHandle rgbGrid, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.LPWStr)] string visioworldPath, bool exportFirstBand, ref int width, ref int height);

        /// <summary>
        /// Same as ExportRgbGrid, but the four subpart ints are inserted before the file name, so
        /// argument positions differ between the two calls.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool ExportPartOfRgbGrid(GridHandle rgbGrid, int subpartX, int subpartY, int subpartWidth, int subpartHeight, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.LPWStr)] string visioworldPath, bool exportFirstBand, ref int width, ref int height);

        [DllImport(InterfaceDllName)]
        public static extern float GetGridCellSize(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern void SetGridCellSize(GridHandle grid, float cellSize);

        [DllImport(InterfaceDllName)]
        public static extern float GetGridMinValue(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern float GetGridMaxValue(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern ColorRampHandle GetGridColorRamp(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern void SetGridColorRamp(GridHandle grid, ColorRampHandle colorRamp);

        /// <summary>
        /// A color map is itself a GridHandle, so the same handle can also be checked with
        /// IsAColorMap or passed to the generic grid calls.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern GridHandle GetGridColorMap(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern void SetGridColorMap(GridHandle grid, GridHandle colorMap);

        /// <summary>
        /// Only a pointer to the buffer crosses the boundary, so size is the only bound the native
        /// side knows about and must not exceed buffer.Length.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void GetGridHistogram(GridHandle grid, float[] buffer, int size);

        /// <summary>
        /// The long positional list must match the native signature exactly, including the unsigned
        /// nodata value, which is separate from the float nullValueReplacement.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool ExportGrid(GridHandle grid, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.LPWStr)] string visioworldPath, bool ignoreVariable, bool allowLowRes, float nullValueReplacement, float scale, ref int width, ref int height, uint nodata);

        /// <summary>
        /// The part export takes a rectangle but no ignoreVariable flag, so arguments cannot be
        /// copied position by position from an ExportGrid call.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool ExportPartOfGrid(GridHandle grid, int subpartX, int subpartY, int subpartWidth, int subpartHeight, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.LPWStr)] string visioworldPath, bool allowLowRes, float nullValueReplacement, float scale, ref int width, ref int height, uint nodata);

        #endregion

        #region Terrain

        /// <summary>
        /// Returns the shared GridHandle type, so the result is also valid for every call in the
        /// Grid region.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern GridHandle CreateTerrain(int width, int height);

        /// <summary>
        /// The three integers smoothing, subdivisioningIndex and texture are plain ints chosen
        /// natively; width and height are ref and must be initialized before the call.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool ExportMesh(GridHandle terrain, [MarshalAs(UnmanagedType.LPWStr)] string fileName, bool animate, int smoothing, int subdivisioningIndex, int texture, ref int width, ref int height, uint nodata);

        [DllImport(InterfaceDllName)]
        public static extern MeshHandle CreateTerrainBorder(GridHandle terrain, GridHandle colorMap, GridHandle backface, int subpartX, int subpartY, int subpartWidth, bool flipAltitudeSign, float verticalScale);

        /// <summary>
        /// These limits take no handle, so they are global to the library rather than per terrain.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern float GetTerrainMinAllowedValue();

        [DllImport(InterfaceDllName)]
        public static extern float GetTerrainMaxAllowedValue();

        #endregion

        #region Mask

        [DllImport(InterfaceDllName)]
        public static extern GridHandle CreateMask(int width, int height);

        [DllImport(InterfaceDllName)]
        public static extern void FillMask(GridHandle mask, float value);

        /// <summary>
        /// Both mask tests take a subpart handle, so a subpart must be created (for example with
        /// CreateSubpartCoveringEntireGrid) before a region of a mask can be tested.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool AreMaskSubpartValuesEqualToZero(GridHandle mask, SubpartHandle subpart);

        [DllImport(InterfaceDllName)]
        public static extern bool AreMaskSubpartValuesEqualToOne(GridHandle mask, SubpartHandle subpart);

        [DllImport(InterfaceDllName)]
        public static extern bool SaveMask(GridHandle mask, [MarshalAs(UnmanagedType.LPWStr)] string fileName);

        [DllImport(InterfaceDllName)]
        public static extern GridHandle LoadMask([MarshalAs(UnmanagedType.LPWStr)] string fileName);

        /// <summary>
        /// Only a raw pointer and its length come back, so the caller must copy size bytes out, for
        /// example with Marshal.Copy, before using them in managed code.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern IntPtr SaveMaskToMemory(GridHandle mask, out int size);

        /// <summary>
        /// The opposite direction takes a managed byte array, pinned for the call, with its length
        /// passed explicitly; size should not exceed bytes.Length.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern GridHandle LoadMaskFromMemory(byte[] bytes, int size);

        [DllImport(InterfaceDllName)]
        public static extern GridHandle CopyMask(GridHandle mask);

        /// <summary>
        /// The flag is declared as int rather than bool, so callers pass 0 or a nonzero value
        /// directly.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void CompressMask(GridHandle mask, float coeff, int freeMemoryIfNeeded);

        /// <summary>
        /// The buffer length is not sent, so the caller sizes it for newWidth by newHeight before
        /// the call.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void CreatePreviewOfMask(GridHandle mask, float[] buffer, int newWidth, int newHeight);

        [DllImport(InterfaceDllName)]
        public static extern float GetMaskMinAllowedValue();

        [DllImport(InterfaceDllName)]
        public static extern float GetMaskMaxAllowedValue();

        #endregion

        #region Subpart

        /// <summary>
        /// Each of these creating calls returns a new SubpartHandle that the caller later releases
        /// with DeleteSubpart.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern SubpartHandle CreateSubpartCoveringEntireGrid(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern SubpartHandle CreateAccurateSubpartCoveringEntireGrid(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern SubpartHandle CreateCoarseSubpartCoveringEntireGrid(GridHandle grid);

        /// <summary>
        /// Takes an existing subpart rather than a grid, so it derives a new handle from one the
        /// caller already holds, which stays separately owned.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern SubpartHandle CreateAccurateSubpart(SubpartHandle subpart);

        /// <summary>
        /// Unlike CreateSubpartToUpdate, this returns an int and also takes the matching color map.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern int ComputeGridToUpdate(GridHandle grid, GridHandle matchingColorMap, CameraHandle camera);

        [DllImport(InterfaceDllName)]
        public static extern SubpartHandle CreateSubpartToUpdate(GridHandle grid, CameraHandle camera);

        [DllImport(InterfaceDllName)]
        public static extern SubpartHandle CreateAccurateSubpartToUpdateWithGrid(GridHandle grid, GridHandle matchingColorMap);

        [DllImport(InterfaceDllName)]
        public static extern SubpartHandle CreateEmptySubpart();

        /// <summary>
        /// Returns a second handle, so the original and the duplicate each need their own
        /// DeleteSubpart call.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern SubpartHandle DuplicateSubpart(SubpartHandle subpart);

        [DllImport(InterfaceDllName)]
        public static extern void DeleteSubpart(SubpartHandle subpart);

        [DllImport(InterfaceDllName)]
        public static extern bool IsSubpartEmpty(SubpartHandle subpart);

        [DllImport(InterfaceDllName)]
        public static extern bool IsSubpartTiling(SubpartHandle subpart);

        [DllImport(InterfaceDllName)]
        public static extern bool IsSubpartUpToDate(GridHandle grid, SubpartHandle subpart);

        [DllImport(InterfaceDllName)]
        public static extern bool WillSubpartBeUpToDate(GridHandle grid, SubpartHandle subpart);

        /// <summary>
        /// Equality is decided by the native side from the two handles; nothing here compares them
        /// in managed code.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool AreSubpartsEqual(SubpartHandle subpart0, SubpartHandle subpart1);

        #endregion

        #region Color ramp

        /// <summary>
        /// Only pointers to positions and colors cross, so both arrays must hold at least
        /// colorCount elements, because that count is the only bound the native side receives.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern ColorRampHandle CreateTerrainColorRamp(float minAltitude, float maxAltitude, bool isAbsolute, int colorCount, float[] positions, uint[] colors);

        [DllImport(InterfaceDllName)]
        public static extern void DeleteTerrainColorRamp(ColorRampHandle colorRamp);

        [DllImport(InterfaceDllName)]
        public static extern bool IsTerrainColorRampAbsolute(ColorRampHandle colorRamp);

        #endregion

        #region RgbGrid

        /// <summary>
        /// RGB grids are counted with this pair of calls, separate from DeleteGrid, and both take
        /// the shared GridHandle type.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void IncreaseRgbGridRefCount(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern void ReleaseRgbGrid(GridHandle grid);

        /// <summary>
        /// The displayed size is returned as float, unlike the int cell counts of GetGridWidth and
        /// GetGridHeight.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern float GetRgbGridDisplayedWidth(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern float GetRgbGridDisplayedHeight(GridHandle grid);

        #endregion

        #region ColorMap

        [DllImport(InterfaceDllName)]
        public static extern GridHandle CreateColorMap(int width, int height);

        /// <summary>
        /// These flags go out as 4-byte BOOL values and take the grid handle that CreateColorMap
        /// returned.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void SetColorMapIsAvailable(GridHandle grid, bool colorMapIsAvailable);

        [DllImport(InterfaceDllName)]
        public static extern void SetColorMapWillBeAvailable(GridHandle grid, bool colorMapWillBeAvailable);

        #endregion

        #region Vector map

        [DllImport(InterfaceDllName)]
        public static extern GridHandle CreateVectorMap(int width, int height);

        [DllImport(InterfaceDllName)]
        public static extern void InvalidateVectorMap(GridHandle grid);

        /// <summary>
        /// Takes only the grid, with no camera, unlike CreateSubpartToUpdate.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern SubpartHandle CreateVectorMapSubpartToUpdate(GridHandle grid);

        #endregion

        #region Camera

        /// <summary>
        /// The name has no MarshalAs attribute, so it is converted to ANSI under the default
        /// character set; characters outside the current code page do not survive the conversion.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern CameraHandle CreateCamera(string name);

        [DllImport(InterfaceDllName)]
        public static extern void DeleteCamera(CameraHandle camera);

        /// <summary>
        /// Position and sight are passed together so both are set in one native call;
        /// GetCameraUpAxis reads back an axis that this call does not take.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void SetCameraOrientation(CameraHandle camera, ns1.ValueRange position, ns1.ValueRange sight);

        [DllImport(InterfaceDllName)]
        public static extern ns1.ValueRange GetCameraPosition(CameraHandle camera);

        [DllImport(InterfaceDllName)]
        public static extern ns1.ValueRange GetCameraSight(CameraHandle camera);

        [DllImport(InterfaceDllName)]
        public static extern ns1.ValueRange GetCameraUpAxis(CameraHandle camera);

        [DllImport(InterfaceDllName)]
        public static extern float GetCameraVerticalFieldOfViewAngle(CameraHandle camera);

        [DllImport(InterfaceDllName)]
        public static extern void SetCameraPosition(CameraHandle camera, ns1.ValueRange position);

        [DllImport(InterfaceDllName)]
        public static extern void SetCameraVerticalFieldOfViewAngle(CameraHandle camera, float angle);

        #endregion

        #region Light

        /// <summary>
        /// Light names are marshaled as ANSI, like camera names.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern LightHandle CreateDirectionalLight(string name);

        [DllImport(InterfaceDllName)]
        public static extern LightHandle CreateAmbientLight(string name);

        [DllImport(InterfaceDllName)]
        public static extern void DeleteLight(LightHandle light);

        /// <summary>
        /// Colors of lights and scene lines use ns1.ClearValue, a different type from the
        /// ValueRange used for positions and directions.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void SetLightColor(LightHandle light, ns1.ClearValue color);

        [DllImport(InterfaceDllName)]
        public static extern void SetLightDirection(LightHandle light, ns1.ValueRange direction);

        #endregion

        #region Scene

        /// <summary>
        /// A scene is returned as SceneData rather than a Handle-named type, and every call in this
        /// region takes it first.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern SceneData CreateScene();

        [DllImport(InterfaceDllName)]
        public static extern void DeleteScene(SceneData scene);

        /// <summary>
        /// The byte array is pinned and bufferSize gives the only bound, so it must not exceed
        /// buffer.Length.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern SceneData LoadScene(byte[] buffer, int bufferSize);

        [DllImport(InterfaceDllName)]
        public static extern void AddMesh(SceneData scene, MeshHandle mesh);

        [DllImport(InterfaceDllName)]
        public static extern void RemoveMesh(SceneData scene, MeshHandle mesh);

        [DllImport(InterfaceDllName)]
        public static extern void AddHeightfield(SceneData scene, HeightfieldHandle heightfield);

        [DllImport(InterfaceDllName)]
        public static extern void RemoveHeightfield(SceneData scene, HeightfieldHandle heightfield);

        [DllImport(InterfaceDllName)]
        public static extern void AddTerrain(SceneData scene, GridHandle terrain);

        [DllImport(InterfaceDllName)]
        public static extern void RemoveTerrain(SceneData scene, GridHandle terrain);

        [DllImport(InterfaceDllName)]
        public static extern void AddMask(SceneData scene, GridHandle mask);

        [DllImport(InterfaceDllName)]
        public static extern void RemoveMask(SceneData scene, GridHandle mask);

        [DllImport(InterfaceDllName)]
        public static extern void AddCamera(SceneData scene, CameraHandle camera);

        /// <summary>
        /// The camera set as current is the one GetCurrentCamera returns, which callers can use to
        /// find the handle to pass to the camera handling calls.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void SetCurrentCamera(SceneData scene, CameraHandle camera);

        [DllImport(InterfaceDllName)]
        public static extern CameraHandle GetCurrentCamera(SceneData scene);

        [DllImport(InterfaceDllName)]
        public static extern void RemoveCamera(SceneData scene, CameraHandle camera);

        [DllImport(InterfaceDllName)]
        public static extern void AddLight(SceneData scene, LightHandle light);

        [DllImport(InterfaceDllName)]
        public static extern void RemoveLight(SceneData scene, LightHandle light);

        [DllImport(InterfaceDllName)]
        public static extern int GetMeshCount(SceneData scene);

        /// <summary>
        /// Nothing on the managed side checks index against GetMeshCount, so the bounds check, if
        /// any, is native.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern MeshHandle GetMesh(SceneData scene, int index);

        [DllImport(InterfaceDllName)]
        public static extern int GetHeightfieldCount(SceneData scene);

        [DllImport(InterfaceDllName)]
        public static extern int GetCameraCount(SceneData scene);

        [DllImport(InterfaceDllName)]
        public static extern int GetLightCount(SceneData scene);

        [DllImport(InterfaceDllName)]
        public static extern void SetColorMap(SceneData scene, GridHandle colorMap);

        [DllImport(InterfaceDllName)]
        public static extern void RemoveColorMap(SceneData scene);

        [DllImport(InterfaceDllName)]
        public static extern void SetVectorMap(SceneData scene, GridHandle vectorMap);

        [DllImport(InterfaceDllName)]
        public static extern void RemoveVectorMap(SceneData scene);

        [DllImport(InterfaceDllName)]
        public static extern void AddLine(SceneData scene, ns1.ValueRange begin, ns1.ValueRange end, ns1.ClearValue color);

        /// <summary>
        /// Only pointers to the three arrays cross, so count must not exceed the length of the
        /// shortest array.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void AddLines(SceneData scene, ns1.ValueRange[] begins, ns1.ValueRange[] ends, ns1.ClearValue[] colors, int count);

        [DllImport(InterfaceDllName)]
        public static extern void RemoveAllLines(SceneData scene);

        #endregion

        #region Camera handling

        [DllImport(InterfaceDllName)]
        public static extern void ZoomCamera(CameraHandle camera, float amount);

        /// <summary>
        /// The point and invariantFactor shape how the zoom is applied around that point; their
        /// meaning is defined natively.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void ZoomCameraOnPoint(CameraHandle camera, float amount, ns1.ValueRange point, float invariantFactor);

        [DllImport(InterfaceDllName)]
        public static extern void PanCamera(CameraHandle camera, float dx, float dy);

        /// <summary>
        /// Takes a Viewport in addition to the picked point, unlike RotateCameraAroundPoint, which
        /// takes only the point.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void PanCameraAtPoint(CameraHandle camera, float dx, float dy, ns1.ValueRange pickedPoint, Viewport param);

        [DllImport(InterfaceDllName)]
        public static extern void RotateCamera(CameraHandle camera, float phi, float psi);

        [DllImport(InterfaceDllName)]
        public static extern void RotateCameraAroundPoint(CameraHandle camera, float phi, float psi, ns1.ValueRange pickedPoint);

        #endregion

        #region Auto positioning of camera

        /// <summary>
        /// Each auto positioning call takes the camera to move, the grid to frame and the viewport,
        /// and returns nothing.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern void ZoomOnTerrain(CameraHandle camera, GridHandle terrain, Viewport param);

        [DllImport(InterfaceDllName)]
        public static extern void ZoomOnMask(CameraHandle camera, GridHandle mask, Viewport param);

        [DllImport(InterfaceDllName)]
        public static extern void ZoomOnRgbGrid(CameraHandle camera, GridHandle rgbGrid, Viewport param);

        #endregion

        #region Texture

        /// <summary>
        /// Out parameters are written by the native side and copied back after the call, so the
        /// caller does not need to initialize them; the bool result reports success.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool LoadTextureInfo([MarshalAs(UnmanagedType.LPWStr)] string fileName, out int width, out int height, out int nbBits);

        [DllImport(InterfaceDllName)]
        public static extern bool LoadDemInfo([MarshalAs(UnmanagedType.LPWStr)] string fileName, out int width, out int height, out float nodata);

        [DllImport(InterfaceDllName)]
        public static extern bool LoadHfzInfo([MarshalAs(UnmanagedType.LPWStr)] string fileName, out int width, out int height, out float nodata);

        /// <summary>
        /// The size is an unsigned 64-bit value, unlike the int dimensions reported by the other
        /// info loaders.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool LoadRawInfo([MarshalAs(UnmanagedType.LPWStr)] string fileName, out ulong size);

        /// <summary>
        /// Returns a TextureHandle; this class declares no function that deletes one.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern TextureHandle LoadTexture([MarshalAs(UnmanagedType.LPWStr)] string fileName);

        #endregion

        #region Picking functions

        /// <summary>
        /// The out result comes first and the bool return comes back as a BOOL; what result holds
        /// when the call returns false is set by the native side.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool ComputePickedPoint(out ns1.ValueRange result, SceneData scene, Viewport param, ns1.Ray clickPosition);

        [DllImport(InterfaceDllName)]
        public static extern bool ComputePickedPointOnPlane(out ns1.ValueRange result, SceneData scene, Viewport param, ns1.Ray clickPosition, float altitude);

        /// <summary>
        /// The picked mesh comes back as an int, not a MeshHandle, to be used with calls such as
        /// GetMesh that take an index.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool ComputePickedMesh(out int mesh, SceneData scene, Viewport param, ns1.Ray clickPosition);

        /// <summary>
        /// The Out attribute makes the marshaler copy native writes back into the array; capacity
        /// tells the native side how many elements it may write and should not exceed
        /// result.Length.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern int ComputePickedCircle([Out] ns1.ValueRange[] result, int capacity, SceneData scene, Viewport param, ns1.Ray clickPosition, float angle);

        /// <summary>
        /// No capacity is passed here, so the caller must allocate xyz large enough for every piece
        /// the native side can write for this subpart.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern int ComputePickedGridPieces([Out] ns1.ValueRange[] xyz, GridHandle grid, SubpartHandle subpart);

        #endregion

        #region Cache memory

        /// <summary>
        /// The grid handle is returned through an out parameter while the bool carries the outcome.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool SaveMemory(out GridHandle memoryGrid);

        #endregion

        #region Cache file

        /// <summary>
        /// Every cache file call below takes the GridCacheHandle this returns, so a cache must be
        /// created for a grid before any file is opened, created, saved or loaded, and
        /// DeleteGridCache releases it afterwards.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern GridCacheHandle CreateGridCache(GridHandle grid);

        [DllImport(InterfaceDllName)]
        public static extern void DeleteGridCache(GridCacheHandle gridCache);

        [DllImport(InterfaceDllName)]
        public static extern bool OpenGridCacheFile(GridCacheHandle gridCache, [MarshalAs(UnmanagedType.LPWStr)] string fileName);

        [DllImport(InterfaceDllName)]
        public static extern bool CreateGridCacheFile(GridCacheHandle gridCache, [MarshalAs(UnmanagedType.LPWStr)] string fileName);

        [DllImport(InterfaceDllName)]
        public static extern void CloseGridCacheFile(GridCacheHandle gridCache);

        [DllImport(InterfaceDllName)]
        public static extern void DeleteGridCacheFile(GridCacheHandle gridCache);

        [DllImport(InterfaceDllName)]
        public static extern bool SaveGridToCacheFile(GridCacheHandle gridCache);

        /// <summary>
        /// The subparts array is marshaled as a pointer with subpartsCount as its only bound, so
        /// the count must not exceed subparts.Length.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool SaveGridSubpartsToCacheFile(GridCacheHandle gridCache, SubpartHandle[] subparts, int subpartsCount);

        /// <summary>
        /// Each bool goes out as a 4-byte BOOL and meshScrollV as a plain int; all seven arguments
        /// are matched by position.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern bool LoadGridSubpartFromCacheFile(GridCacheHandle gridCache, SubpartHandle subpart, float gridVerticalRes, float gridSubpartsRes, bool useStdPrecalcTables, bool exportSubsampleFillHoles, int meshScrollV);

        /// <summary>
        /// The size is a signed 64-bit long, so files larger than the int range are reported
        /// without overflow.
        /// </summary>
        [DllImport(InterfaceDllName)]
        public static extern long ComputeCacheFileSize(GridCacheHandle gridCache);

        #endregion
    }
}
