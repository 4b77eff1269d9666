using System;
using Core;
using Graph;
using GridNative;

namespace TerrainNodes
{
    /// <summary>
    /// Save the state of the mask before the paint.
    /// </summary>
    internal sealed class StencilMaskCommand : IDisposable, IDescribedCommand, IAction
    {
        readonly ActivatedNode<MaskReference> _gMask;
        /// <summary>
        /// Shared with copies made by CreateFor, which pass _reverse false so only the original
        /// command deletes the stencil.
        /// </summary>
        readonly GridHandle _stencil;
        readonly float _rangeMin;
        readonly float _rangeMax;
        //for start execution in the creation
        readonly bool _isExecute;
        readonly bool _reverse;
        /// <param name="_isExecute">for start execution in the creation </param>
        public StencilMaskCommand(ActivatedNode<MaskReference> _node, GridHandle _gStencil, float _rangeMin, float _rangeMax, bool _isExecute = false, bool _reverse = true)
        {
            this._gMask = _node;
            this._stencil = _gStencil;
            this._rangeMin = _rangeMin;
            this._rangeMax = _rangeMax;
            this._isExecute = _isExecute;
            this._reverse = _reverse;

        }
        public void Dispose()
        {
            // _reverse here means this instance owns the stencil; copies never delete it.
            if (_reverse) GridOperations.DeleteGrid(_stencil);
        }
        public IAction Rebind(object target)
        {
            // A copy runs at once through Execute and does not own the stencil.
            bool _isExecute = true;
            bool _reverse = false;
            return new StencilMaskCommand((ActivatedNode<MaskReference>)target, _stencil, _rangeMin, _rangeMax, _isExecute, _reverse);
        }


        public void Execute()
        {
            if (_isExecute)
            {
                Redo();
            }
        }
        /// <summary>
        /// emulate erase
        /// </summary>
        public void Undo()
        {
            // Same stencil call with the minimum negated, which undoes the paint.
            GridTaskRunner.ApplyStencilOnMask(_gMask.Instance.GStruct0_0, _stencil, -_rangeMin, _rangeMax);
            ClearCache();
        }
        /// <summary>
        /// emulate painting
        /// </summary>
        public void Redo()
        {
            GridTaskRunner.ApplyStencilOnMask(_gMask.Instance.GStruct0_0, _stencil, _rangeMin, _rangeMax);
            ClearCache();
        }
        public string Description
        {
            get
            {
                return CommandStrings.PaintMask;
            }
        }
        /// <summary>
        /// Asks the graph to clear the cached results of the node.
        /// </summary>
        void ClearCache()
        {
            ServiceLocator.Resolve<IMessageBus>().imethod_0(new NodeCommand(CommandKind.ClearCache, _gMask));
        }
    }
}
