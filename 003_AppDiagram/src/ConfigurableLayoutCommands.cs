/*
 * Extends LayoutCommands with a settable IsMovable flag and fixed answers. There are no targets
 * for any scope, no read-only state (so IsEditable stays true), no single target or multi-select,
 * and zero MaxItems. Each of these answers is virtual, so a subclass can change it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace App.Diagram
{
    public class ConfigurableLayoutCommands : LayoutCommands
    {
        private bool isMovable;

        #region Construction

        public ConfigurableLayoutCommands(NodeFactory nodeFactory)
            : base(nodeFactory)
        {
        }

        public virtual IEnumerable<Link> GetTargets(TargetScope scope)
        {
            return Enumerable.Empty<Link>();
        }
        #endregion

        /// <summary>
        /// Hides rather than overrides LayoutCommands.IsMovable: through a LayoutCommands reference
        /// the selection-based answer is used, through this type the stored flag, which is false
        /// until set.
        /// </summary>
        public bool IsMovable
        {
            get
            {
                return this.isMovable;
            }
            set
            {
                this.isMovable = value;
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override bool IsEditable => !IsReadOnly;

        public virtual bool IsSingleTarget
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsMultiSelect
        {
            get
            {
                return false;
            }
        }

        public virtual int MaxItems
        {
            get
            {
                return 0;
            }
        }

        public enum TargetScope
        {
            Single,
            Multiple,
            SwitchWithWires,
        }
    }
}
