// The names 001 gives to native types that other parts name differently; each points at the one type.
global using SubpartHandle = GridNative.GridSubpart;
global using TerrainTask = GridNative.GridTask;
global using ColorRampHandle = GridNative.ColorRampResult;
global using GridLayer = Core.GridTransform;
global using GpuParameter = ns1.ValueRange;
global using GridHandle = GridNative.GridHandle;
global using CameraHandle = GridNative.GridRequest;
