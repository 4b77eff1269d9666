/*
 * Undoable command that gives a mask node a grid of new dimensions and keeps its content. The
 * constructor records the current settings. Execute keeps the old grid handle, applies the new
 * settings, then allocates, sizes, fills from the old grid and locks a new grid before installing
 * it. Undo deletes that new grid and puts back the old settings and handle. _isSuccess records
 * whether the old grid is held only by this command, so that Dispose deletes it only in that
 * state.
 */
using System;
using Core;
using Graph;
using GridNative;

namespace TerrainNodes
{
    /// <summary>
    /// Save the state of a mask before the resize and copy its content into the new dimensions.
    /// </summary>
    internal sealed class ResizeMaskCommand : IDisposable, IDescribedCommand, IAction
    {
        ActivatedNode<MaskReference> _mask;
        bool _isSuccess;
        GridModifierBase _previousSettings;
        GridModifierBase _newSettings;
        GridModifierBase _newSize;
        GridHandle _gridBefore;

        public ResizeMaskCommand(ActivatedNode<MaskReference> _mask, GridModifierBase _newSettings, GridModifierBase _newSize)
        {
            this._mask = _mask;
            this._newSettings = _newSettings;
            this._newSize = _newSize;
            this._previousSettings = new GridModifierBase(_mask.Instance);
            _isSuccess = false;
        }
        public void Dispose()
        {
            if (_isSuccess) { GridOperations.DeleteGrid(_gridBefore); }
        }
        public IAction Rebind(object target)
        {
            // The rebound command starts unexecuted and records the target's own current settings
            // as its undo state.
            return new ResizeMaskCommand((ActivatedNode<MaskReference>)target, _newSettings, _newSize);
        }

        public void Execute()
        {
            // This must be read before the handle is overwritten below, or the old grid could be
            // neither restored nor freed.
            _gridBefore = _mask.Instance.GStruct0_0;
            _mask.Instance.imethod_2(_newSettings);
            GridHandle _grid = GridOperations.CreateMask(_newSize.Column, _newSize.Row);
            GridOperations.SetGridCellSize(_grid, _newSize.Weight);
            // Content is copied from the old grid into the new one before the new grid is locked.
            GridSizeAdjuster.ResizeGrid(_grid, _gridBefore);
            GridOperations.LockGrid(_grid);
            _mask.Instance.GStruct0_0 = _grid;
            ClearCache();
            _isSuccess = true;
        }
        public void Undo()
        {
            // Only the grid created by Execute is deleted; the old grid is still held in
            // _gridBefore.
            GridOperations.DeleteGrid(_mask.Instance.GStruct0_0);
            _mask.Instance.imethod_2(_previousSettings);
            _mask.Instance.GStruct0_0 = _gridBefore;
            ClearCache();
            _isSuccess = false;
        }
        public void Redo()
        {
            // Redo allocates a fresh grid, because Undo deleted the one from the previous Execute.
            Execute();
        }
        public string Description
        {
            get
            {
                return CommandStrings.KeepContentNewSizeMask;
            }
        }
        /// <summary>
        /// Asks the graph to clear the cached results of the node.
        /// </summary>
        void ClearCache()
        {
            ServiceLocator.Resolve<IMessageBus>().imethod_0(new NodeCommand(CommandKind.ClearCache, _mask));
        }
    }
}
