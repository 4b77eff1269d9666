/*
 * Declares static P/Invoke bindings into a native terrain library for grids split into pieces,
 * color maps, vector maps, subparts, meshes and library-wide allocation counters. Each method is
 * an extern stub whose entry point name matches the managed method name, so a call passes its
 * arguments straight to the native function with default marshaling. Whatever state the calls
 * share lives on the native side, reached through the handle arguments or, for the argument-less
 * calls, held by the library itself.
 */
using System.Runtime.InteropServices;

namespace TerrainInterop
{
    public static class TerrainNative
    {
        private const string DllName = "TerrainDll.dll";

        /// <summary>
        /// Neither this nor the default variant takes a grid handle, so the piece size they change
        /// is kept by the native library rather than by any grid passed elsewhere.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "SetGridPieceSize")]
        public static extern void SetGridPieceSize(int pieceSize);

        [DllImport("TerrainDll.dll", EntryPoint = "SetDefaultGridPieceSize")]
        public static extern void SetDefaultGridPieceSize();

        /// <summary>
        /// Optional parameter defaults are compiled into each calling site, so the native function
        /// always receives all four arguments. A bool parameter is marshaled by default as a 4-byte
        /// Win32 BOOL, so the native signature must match that width.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "CreateGridContent")]
        public static extern void CreateGridContent(GridHandle grid, float initialValue = 0f, int resolution = 0, bool accurate = false);

        /// <summary>
        /// Pieces are addressed by the integer pair pieceX, pieceY. Each per-piece call below uses
        /// the same pair.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "CreateGridPieceContent")]
        public static extern void CreateGridPieceContent(GridHandle grid, int pieceX, int pieceY, float initialValue = 0f, int resolution = 0, bool accurate = false);

        [DllImport("TerrainDll.dll", EntryPoint = "DeleteGridPieceContent")]
        public static extern void DeleteGridPieceContent(GridHandle grid, int pieceX, int pieceY);

        [DllImport("TerrainDll.dll", EntryPoint = "GetGridPieceCountAlongX")]
        public static extern int GetGridPieceCountAlongX(GridHandle grid);

        [DllImport("TerrainDll.dll", EntryPoint = "GetGridPieceCountAlongY")]
        public static extern int GetGridPieceCountAlongY(GridHandle grid);

        /// <summary>
        /// A bool return is read by default as a 4-byte BOOL, and any nonzero value becomes true.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "IsGridPieceAllocated")]
        public static extern bool IsGridPieceAllocated(GridHandle grid, int pieceX, int pieceY);

        [DllImport("TerrainDll.dll", EntryPoint = "IsGridPieceAccurate")]
        public static extern bool IsGridPieceAccurate(GridHandle grid, int pieceX, int pieceY);

        [DllImport("TerrainDll.dll", EntryPoint = "WillGridPieceBeAccurate")]
        public static extern bool WillGridPieceBeAccurate(GridHandle grid, int pieceX, int pieceY);

        [DllImport("TerrainDll.dll", EntryPoint = "GetGridPieceResolution")]
        public static extern int GetGridPieceResolution(GridHandle grid, int pieceX, int pieceY);

        [DllImport("TerrainDll.dll", EntryPoint = "GetGridPieceFutureResolution")]
        public static extern int GetGridPieceFutureResolution(GridHandle grid, int pieceX, int pieceY);

        /// <summary>
        /// Setter paired by name with GetGridPieceFutureResolution. Neither declaration links them,
        /// so their relation rests on the native code.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "SetGridPieceFutureResolution")]
        public static extern void SetGridPieceFutureResolution(GridHandle grid, int pieceX, int pieceY, int resolution);

        [DllImport("TerrainDll.dll", EntryPoint = "SetGridPieceWillBeAccurate")]
        public static extern void SetGridPieceWillBeAccurate(GridHandle grid, int pieceX, int pieceY, bool accurate);

        [DllImport("TerrainDll.dll", EntryPoint = "GetGridPieceFutureIterationCount")]
        public static extern int GetGridPieceFutureIterationCount(GridHandle grid, int pieceX, int pieceY);

        [DllImport("TerrainDll.dll", EntryPoint = "GetGridPieceMinValue")]
        public static extern float GetGridPieceMinValue(GridHandle grid, int pieceX, int pieceY);

        [DllImport("TerrainDll.dll", EntryPoint = "GetGridPieceMaxValue")]
        public static extern float GetGridPieceMaxValue(GridHandle grid, int pieceX, int pieceY);

        /// <summary>
        /// The string is marshaled by default as a temporary null-terminated ANSI copy that is
        /// released after the call returns. The native side must copy the name if it keeps it.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "SetGridName")]
        public static extern void SetGridName(GridHandle grid, string name);

        /// <summary>
        /// Returns a grid handle built by the native side from the given width, height and
        /// resolution. The color map and mask creators below share this signature.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "CreateTerrainForUnitTest")]
        public static extern GridHandle CreateTerrainForUnitTest(int width, int height, int resolution);

        [DllImport("TerrainDll.dll", EntryPoint = "CreateMaskForUnitTest")]
        public static extern GridHandle CreateMaskForUnitTest(int width, int height, int resolution);

        [DllImport("TerrainDll.dll", EntryPoint = "GetTerrainColorRampMinHeight")]
        public static extern float GetTerrainColorRampMinHeight(ColorRampHandle colorRamp);

        [DllImport("TerrainDll.dll", EntryPoint = "GetTerrainColorRampMaxHeight")]
        public static extern float GetTerrainColorRampMaxHeight(ColorRampHandle colorRamp);

        [DllImport("TerrainDll.dll", EntryPoint = "GetRgbGridValueForUnitTest")]
        public static extern int GetRgbGridValueForUnitTest(GridHandle grid, int x, int y);

        [DllImport("TerrainDll.dll", EntryPoint = "GetRgbGridRefCount")]
        public static extern int GetRgbGridRefCount(GridHandle grid);

        [DllImport("TerrainDll.dll", EntryPoint = "CreateColorMapForUnitTest")]
        public static extern GridHandle CreateColorMapForUnitTest(int width, int height, int resolution);

        /// <summary>
        /// ClearValue is passed by value, so its managed layout must match the native struct field
        /// for field. With flag omitted, false is sent.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "FillColorMap")]
        public static extern void FillColorMap(GridHandle colorMap, ns1.ClearValue value, bool flag = false);

        /// <summary>
        /// Same as FillColorMap but limited to the rectangle given by left, top, width and height.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "FillPartOfColorMap")]
        public static extern void FillPartOfColorMap(GridHandle colorMap, int left, int top, int width, int height, ns1.ClearValue value, bool flag = false);

        [DllImport("TerrainDll.dll", EntryPoint = "UpdateColorMap")]
        public static extern void UpdateColorMap(GridHandle colorMap, ns1.ClearValue value);

        [DllImport("TerrainDll.dll", EntryPoint = "CopyColorMap")]
        public static extern void CopyColorMap(GridHandle source, GridHandle destination);

        [DllImport("TerrainDll.dll", EntryPoint = "SetColorMapIsPieceAvailable")]
        public static extern void SetColorMapIsPieceAvailable(GridHandle colorMap, int pieceX, int pieceY, bool available);

        /// <summary>
        /// Takes only the vector map handle, so it carries no coordinate or value of its own.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "SetVectorMapIsAvailableForUnitTest")]
        public static extern void SetVectorMapIsAvailableForUnitTest(GridHandle vectorMap);

        [DllImport("TerrainDll.dll", EntryPoint = "GetVectorMapValueForUnitTest")]
        public static extern int GetVectorMapValueForUnitTest(GridHandle vectorMap, int x, int y);

        /// <summary>
        /// Defaults give a 1 by 1 subpart with resolution 0 and accurate false. IsSubpartEqualTo
        /// uses the same defaults, so a subpart created with defaults and compared with the same
        /// left and top and no other arguments checks against the same shape.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "CreateSubpartForUnitTest")]
        public static extern SubpartHandle CreateSubpartForUnitTest(GridHandle grid, int left, int top, int width = 1, int height = 1, int resolution = 0, bool accurate = false);

        [DllImport("TerrainDll.dll", EntryPoint = "GetSubpartLeft")]
        public static extern int GetSubpartLeft(SubpartHandle subpart);

        [DllImport("TerrainDll.dll", EntryPoint = "GetSubpartTop")]
        public static extern int GetSubpartTop(SubpartHandle subpart);

        [DllImport("TerrainDll.dll", EntryPoint = "GetSubpartWidth")]
        public static extern int GetSubpartWidth(SubpartHandle subpart);

        [DllImport("TerrainDll.dll", EntryPoint = "GetSubpartHeight")]
        public static extern int GetSubpartHeight(SubpartHandle subpart);

        [DllImport("TerrainDll.dll", EntryPoint = "GetSubpartResolution")]
        public static extern int GetSubpartResolution(SubpartHandle subpart);

        [DllImport("TerrainDll.dll", EntryPoint = "IsSubpartAccurate")]
        public static extern bool IsSubpartAccurate(SubpartHandle subpart);

        /// <summary>
        /// Compares the subpart against the grid, position, size, resolution and accuracy given
        /// here.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "IsSubpartEqualTo")]
        public static extern bool IsSubpartEqualTo(SubpartHandle subpart, GridHandle grid, int left, int top, int width = 1, int height = 1, int resolution = 0, bool accurate = false);

        [DllImport("TerrainDll.dll", EntryPoint = "SetMeshName")]
        public static extern void SetMeshName(MeshHandle mesh, string name);

        /// <summary>
        /// Returns an unsigned 32-bit value, so it cannot exceed 4,294,967,295. Cast it before
        /// mixing it with signed arithmetic.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "GetAllocatedPiecesMemorySize")]
        public static extern uint GetAllocatedPiecesMemorySize();

        [DllImport("TerrainDll.dll", EntryPoint = "GetAllocatedPieceCount")]
        public static extern int GetAllocatedPieceCount();

        /// <summary>
        /// Paired with ResetTotalAllocatedPieceCount, while GetAllocatedPieceCount is a separate
        /// entry point. None of the three takes a handle.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "GetTotalAllocatedPieceCount")]
        public static extern int GetTotalAllocatedPieceCount();

        [DllImport("TerrainDll.dll", EntryPoint = "ResetTotalAllocatedPieceCount")]
        public static extern void ResetTotalAllocatedPieceCount();

        /// <summary>
        /// Takes no arguments, so it acts on a pool held by the native library as a whole rather
        /// than on any one grid or mesh.
        /// </summary>
        [DllImport("TerrainDll.dll", EntryPoint = "ClearGeometryBufferPool")]
        public static extern void ClearGeometryBufferPool();
    }
}
