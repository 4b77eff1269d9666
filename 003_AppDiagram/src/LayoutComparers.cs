/*
 * Orders connector models by Kind, then by X for Horizontal ones and by Y for the rest; equal
 * coordinates compare as zero, so an unstable sort may leave those models in any order.
 */
using System.Collections.Generic;

namespace App.Diagram
{
    public class LayoutComparers
    {
        public static Comparer<ConnectorModel> CreateComparer() { Comparer<ConnectorModel> comparer = 
                Comparer<ConnectorModel>.Create((x, y) =>
                    (x.Kind < y.Kind) ? -1 : (x.Kind > y.Kind) ? 1 : (x.Kind == ElementKind.Horizontal ?
                            ((x.Position.X < y.Position.X) ? -1 : (x.Position.X > y.Position.X) ? 1 : 0) :
                            ((x.Position.Y < y.Position.Y) ? -1 : (x.Position.Y > y.Position.Y) ? 1 : 0)));
            return comparer;
        }
    }
}
