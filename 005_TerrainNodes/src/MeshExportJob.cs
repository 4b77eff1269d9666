/*
 * Exports the input grid as a mesh file in a single native call on the worker thread. The grid
 * stays locked from OnExportStarting until OnExportStopped. ApplyFormatExtension picks .abc, .obj
 * or .fbx from the save version and sets the path's extension through ChangeExtensionIfNeeded.
 * DetectFormat classifies a path against the same three extensions.
 */
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;
using System;
using System.Collections.Generic;
namespace TerrainNodes
{
    public sealed class MeshExportJob : ExportJobWithSource
    {
        private ActivatedNode<MeshExportSettings> settingsNode;

        private const string FbxExtension = ".fbx";

        private const string ObjExtension = ".obj";

        private const string AbcExtension = ".abc";
        public ActivatedNode<MeshExportSettings> SettingsNode
        {
            get
            {
                return this.settingsNode;
            }
            private set
            {
                this.settingsNode = value;
            }
        }
        public override string OutputPath
        {
            get
            {
                return PathUtility.NormalizePath(this.ResolveOutputPath(this.SettingsNode.Instance));
            }
        }
        protected override int TotalUnits
        {
            get
            {
                // A fixed scale: Progress is doneUnits out of 100 plus ProgressOffset.
                return 100;
            }
        }
        public MeshExportJob(ActivatedNode<MeshExportSettings> node, NodeCallback callback) : base(node, callback)
        {
            this.SettingsNode = node;
        }
        public override ExportJobBase.PathStatus DetectFormat(string path)
        {
            return ExportJobBase.ClassifyExtension(path, new List<string>
            {
                FbxExtension,
                ObjExtension,
                AbcExtension
            });
        }
        public string ApplyFormatExtension(string path, MeshExportSettings.SaveVersion version)
        {
            // Version2 maps to .abc, Version1 to .obj, and any other version to .fbx.
            string text = (version == MeshExportSettings.SaveVersion.Version2) ? AbcExtension : ((version == MeshExportSettings.SaveVersion.Version1) ? ObjExtension : FbxExtension);
            return ExportJobBase.ChangeExtensionIfNeeded(path, text, new List<string>
            {
                FbxExtension,
                ObjExtension,
                AbcExtension
            });
        }
        public override void StartExport(Action onFailure)
        {
            Func<bool> predicate = new Func<bool>(this.RunMeshExport);
            this.StartWorker(predicate, onFailure);
        }
        private bool RunMeshExport()
        {
            GridHandle grid = this.InputGrid;
            string path = this.OutputPath;
            bool split = this.SettingsNode.Instance.SplitIntoSeveralMeshes;
            int meshSize = this.SettingsNode.Instance.MeshSize;
            // The numeric Version read here is compared as an int, separately from the SaveVersion
            // value that ApplyFormatExtension receives.
            int step = (this.SettingsNode.Instance.Version == 2) ? 1 : 100;
            int version = this.SettingsNode.Instance.Version;
            // doneUnits and stopRequested go by ref, as in the tile jobs. A false result makes
            // StartWorker run the failure action.
            return GridOperations.ExportMesh(grid, path, split, meshSize, step, version, ref this.doneUnits, ref this.stopRequested, this.exportFlags);
        }
        public override void OnExportStarting()
        {
            base.OnExportStarting();
            // Locks the grid for the length of the export; OnExportStopped is the call that
            // unlocks it, so the two must come in pairs.
            GridOperations.LockGrid(this.InputGrid);
        }
        public override void OnExportStopped()
        {
            base.OnExportStopped();
            GridOperations.UnlockGrid(this.InputGrid);
        }
    }
}
