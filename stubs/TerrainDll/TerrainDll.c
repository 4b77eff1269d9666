/*
 * Stand-in for TerrainDll.dll, the native terrain engine of the editor, which can't be had.
 * The program's build compiles it into libTerrainDll.so beside TerrainApp.exe (and beside the
 * test assembly), where Mono finds it for [DllImport("TerrainDll.dll")].
 *
 * It exports only the functions that the managed code calls, with the signatures that
 * 001_TerrainInterop declares. Handles are real allocations that remember what they were
 * created with; tasks finish at once and succeed; no terrain is computed, nothing is rendered,
 * and no file content is read or written.
 */
#include <stdlib.h>
#include <string.h>
