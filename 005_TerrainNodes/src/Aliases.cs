// The names 005 gives to types that stand elsewhere under another name; each points at the one type.
global using FindResult = TerrainInterop.GridCacheHandle;
global using ComputeShaderHandle = TerrainInterop.ComputeShaderHandle;
global using FlowSimulationHandle = TerrainInterop.FlowSimulation;
global using ErosionSimulationHandle = TerrainInterop.HydraulicErosionSimulation;
global using MountainErosionHandle = TerrainInterop.MountainErosionSimulation;
global using RockErosionHandle = TerrainInterop.RockErosionSimulation;
global using SmoothingSimulationHandle = TerrainInterop.SedimentalSmoothingSimulation;
global using IGridSubpart = TerrainInterop.INativeHandle;
global using ComputeShaders = TerrainInterop.GraphicsNative;
global using IntSlotPool = TerrainInterop.ProfilerNative;
global using GeometryKernel = TerrainInterop.TerrainNative;
global using GridPiece = ns1.ValueRange;
global using DisplayNameAttribute = System.ComponentModel.DisplayNameAttribute;
global using DefaultValueAttribute = System.ComponentModel.DefaultValueAttribute;
global using ColorRampEntry = ns1.ClearValue;
global using ComponentKeys = TerrainNodes.CommandStrings;
