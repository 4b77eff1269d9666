/*
 * Undoable command that switches a mask node between a before state and an after state. Execute
 * and Redo apply the after state; Undo applies the before state. _reverse is true while the after
 * state is applied. Dispose then deletes the before grid; otherwise it deletes the after grid.
 * Rebind copies both grids, installs the copied before grid on the target node and returns a
 * painting command for it.
 */
using System;
using Core;
using Graph;
using GridNative;

namespace TerrainNodes
{

    /// <summary>
    /// Save the state of the mask before and after an edit.
    /// </summary>
    internal sealed class SwapMaskCommand : IDisposable, IDescribedCommand, IAction
    {
        readonly ActivatedNode<MaskReference> _node;
        readonly MaskReference _mask0;
        readonly MaskReference _mask1;
        readonly bool _paint;
        /// <summary>
        /// Set to true by Execute and Redo, and to false by Undo.
        /// </summary>
        bool _reverse;
        public SwapMaskCommand(ActivatedNode<MaskReference> _node, MaskReference _maskBefore, MaskReference _maskAfter, bool _paint)
        {
            this._node = _node;
            this._mask0 = new MaskReference(_maskBefore);
            this._mask1 = new MaskReference(_maskAfter);
            this._paint = _paint;
            this._reverse = false;
        }
        public IAction Rebind(object target)
        {
            ActivatedNode<MaskReference> _target = (ActivatedNode<MaskReference>)target;
            // Both copied states take the target's column value instead of the source's.
            int _column = _target.Instance.Column;
            MaskReference _before = new MaskReference(_mask0);
            _before.GStruct0_0 = GridOperations.CopyMask(_mask0.GStruct0_0);
            MaskReference _after = new MaskReference(_mask1);
            _after.GStruct0_0 = GridOperations.CopyMask(_mask1.GStruct0_0);
            _before.Column = _column;
            _after.Column = _column;
            // The target's own grid is deleted, and the copied before grid takes its place.
            GridOperations.DeleteGrid(_target.Instance.GStruct0_0);
            _target.Instance.GStruct0_0 = _before.GStruct0_0;
            return new SwapMaskCommand(_target, _before, _after, true);
        }
        public void Dispose()
        {
            if (_reverse)
            {
                GridOperations.DeleteGrid(_mask0.GStruct0_0);
            }
            else
            {
                GridOperations.DeleteGrid(_mask1.GStruct0_0);
            }
        }
        public void Execute()
        {
            _node.Instance.imethod_2(_mask1);
            // The cache is cleared here only for painting commands; Undo and Redo always clear it.
            if (_paint)
            {
                ClearCache();
            }
            this._reverse = true;
        }
        public void Undo()
        {
            // The node instance is handed to _mask1 before _mask0 is handed to the node. Redo
            // mirrors this order with the two states swapped.
            _mask1.imethod_2(_node.Instance);
            _node.Instance.imethod_2(_mask0);
            ClearCache();
            this._reverse = false;
        }
        public void Redo()
        {
            _mask0.imethod_2(_node.Instance);
            _node.Instance.imethod_2(_mask1);
            ClearCache();
            this._reverse = true;
        }
        public string Description
        {
            get
            {
                return CommandStrings.UpdatePaintedMask;
            }
        }
        /// <summary>
        /// Asks the graph to clear the cached results of the node.
        /// </summary>
        void ClearCache()
        {
            ServiceLocator.Resolve<IMessageBus>().imethod_0(new NodeCommand(CommandKind.ClearCache, _node));
        }
    }
}
