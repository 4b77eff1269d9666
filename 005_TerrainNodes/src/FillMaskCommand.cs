using System;
using Core;
using Graph;
using GridNative;

namespace TerrainNodes
{
    /// <summary>
    /// Save the state of the mask before the clear and restore it in a cancel operation.
    /// </summary>
    internal sealed class FillMaskCommand : IDisposable, IDescribedCommand, IAction
    {
        //copies
        ActivatedNode<MaskReference> _before;
        GridModifierBase _previousSettings;
        GridModifierBase _newSettings;
        GridModifierBase _newSize;
        float _fillValue;
        /// <summary>
        /// Only assigned in Apply; Dispose deletes it only while the last step was Apply, since
        /// after Revert the node owns this grid again.
        /// </summary>
        GridHandle _gridBefore;
        bool _issuccess;
        //creation event
        public FillMaskCommand(ActivatedNode<MaskReference> _node, GridModifierBase _newSettings, GridModifierBase _newSize, float _fillValue = 0)
        {
            this._before = _node;
            this._newSettings = _newSettings;
            this._newSize = _newSize;
            this._fillValue = _fillValue;
            //copy origin mask
            _previousSettings = new GridModifierBase(_before.Instance);
            _issuccess = false;
        }
        public void Dispose()
        {
            // After Apply the previous grid is no longer referenced by the node, so the command
            // owns it; after Revert the node holds it and it must not be deleted here.
            if (_issuccess) { GridOperations.DeleteGrid(_gridBefore); }
        }
        public IAction Rebind(object target)
        {
            // The copy keeps the settings, size and fill value but snapshots the new target's own
            // bounds in its constructor.
            return new FillMaskCommand((ActivatedNode<MaskReference>)target, _newSettings, _newSize, _fillValue);
        }

        //execution event
        public void Execute()
        {
            //keep origin grid
            _gridBefore = _before.Instance.GStruct0_0;
            //set mask bounds
            _before.Instance.imethod_2(_newSettings);
            //allocate mask
            var _gridAfter = GridOperations.CreateMask(_newSize.Column, _newSize.Row);
            // Cell size comes from the size settings' Weight, not from the bounds settings.
            GridOperations.SetGridCellSize(_gridAfter, _newSize.Weight);
            //fill the mask
            GridOperations.FillMask(_gridAfter, _fillValue);
            //lock mask
            GridOperations.LockGrid(_gridAfter);
            // The new grid is attached only after it is filled and locked, so the node never
            // points at a half-built grid.
            _before.Instance.GStruct0_0 = _gridAfter;
            ClearCache();
            _issuccess = true;
        }
        //canceling event
        public void Undo()
        {
            //canceling action
            GridOperations.DeleteGrid(_before.Instance.GStruct0_0);
            //set mask bounds
            _before.Instance.imethod_2(_previousSettings);
            _before.Instance.GStruct0_0 = _gridBefore;
            ClearCache();
            _issuccess = false;

        }
        //refresh action
        public void Redo()
        {
            // Builds a fresh grid each time, so a new _gridBefore is captured from the current
            // node state.
            Execute();
        }
        //name of command as it appears in the GUI
        public string Description
        {
            get
            {
                return CommandStrings.ClearMask;
            }
        }
        /// <summary>
        /// Asks the graph to clear the cached results of the node.
        /// </summary>
        void ClearCache()
        {
            ServiceLocator.Resolve<IMessageBus>().imethod_0(new NodeCommand(CommandKind.ClearCache, _before));
        }
    }
}
