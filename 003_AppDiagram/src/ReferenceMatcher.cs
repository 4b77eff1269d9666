/*
 * Decides whether a command or a selection belongs to a board by testing the nodes, markers or
 * slots it names against that board. References with several targets are judged by their first
 * target only. Any other command or selection type matches nothing.
 */
using System.Collections.Generic;
using System.Linq;
using ns1;

namespace App.Diagram {
    public static class ReferenceMatcher {
        /// <summary>
        /// Tries the board itself first, then recurses depth-first into each board owned by one of
        /// its regions, skipping regions with a null Owner.
        /// </summary>
        public static bool IsReferencedByGroup(ICommand2 command, Board board) {
            return MatchesReference(command, board) || (from region in board.Regions
                                                        where region.Owner != null
                                                        select (Board)region.Owner.Graph).Any(childBoard => IsReferencedByGroup(command, childBoard));
        }

        public static bool MatchesReference(ICommand2 command, Board board) {
            if (command is GraphObjectReference) {
                return MatchesObjectReference(command as GraphObjectReference, board);
            }
            if (command is ItemSelector) {
                return MatchesItemSelector(command as ItemSelector, board);
            }
            return command is NodeReference && MatchesNodeReference(command as NodeReference, board);
        }

        public static bool BelongsTo(ISelection selection, Board board) => GroupContainsItem(selection, board);

        /// <summary>
        /// Slots and slot pairs are placed by their slot's state (for a pair, its First slot), and
        /// colored shapes by ContainsMarker. World states also count while they are detached.
        /// </summary>
        public static bool GroupContainsItem(ISelection selection, Board board) {
            if (selection is WorldState) {
                return HoldsRegion(board, (WorldState)selection);
            }
            if (selection is ColoredShape) {
                return board.ContainsMarker((ColoredShape)selection);
            }
            if (selection is ShapeCollection) {
                // A collection is judged by its first shape only; an empty one belongs to no board.
                Shape shape = ((ShapeCollection)selection).Items.FirstOrDefault();
                if (shape == null) {
                    return false;
                }
                return shape is WorldState ? HoldsRegion(board, (WorldState)shape) : board.ContainsEntry(shape);
            }
            if (selection is Slot) {
                return board.ContainsRegion(((Slot)selection).State);
            }
            return selection is SlotPair && board.ContainsRegion(((SlotPair)selection).First.State);
        }

        /// <summary>
        /// An empty target sequence makes First() throw InvalidOperationException.
        /// </summary>
        private static bool MatchesObjectReference(GraphObjectReference reference, Board board) {
            if (reference.Target is WorldState) {
                return HoldsRegion(board, reference.Item);
            }
            if (reference.Target is IEnumerable<WorldState>) {
                return HoldsRegion(board, reference.Items.First());
            }
            // Anything other than a state or a state sequence is taken as slot pairs, which are
            // placed by the state of their First slot.
            return reference.Target is SlotPair ? board.ContainsRegion(reference.Link.First.State) : board.ContainsRegion(reference.Links.First().First.State);
        }

        /// <summary>
        /// A node detached from the board (deleted, to come back on undo) is still the board's: its
        /// removal notice and the selection it leaves are the board's.
        /// </summary>
        private static bool HoldsRegion(Board board, WorldState node) {
            return board.ContainsRegion(node) || board.DetachedRegions.Contains(node);
        }

        /// <summary>
        /// A single shape, or else the first of the sequence, is tested with ContainsMarker; an
        /// empty sequence throws from First().
        /// </summary>
        private static bool MatchesItemSelector(ItemSelector selector, Board board) {
            if (selector.Target is ColoredShape) {
                return board.ContainsMarker(selector.Item);
            }
            return board.ContainsMarker(selector.Items.First());
        }

        /// <summary>
        /// Unlike HoldsRegion, this does not consult detached regions.
        /// </summary>
        private static bool MatchesNodeReference(NodeReference reference, Board board) {
            return board.ChildBoards.Contains(reference.Node);
        }
    }
}
