/*
 * Models an editable Bezier curve as an ordered list of BezierPoint objects, each with a position
 * and two handles stored as offsets from it. PathCurve serializes the point count, then each
 * point's kind, position and both handles, in separate sections. It deep-copies points through
 * Clone and compares curves point by point with BezierPointComparer. UpdateTangents walks the list
 * to fill each point's SegmentLength and the curve's TotalLength, and sets the handles of
 * Automatic points from their neighbours' positions; points of other kinds keep their handles.
 */
namespace TerrainNodes
{
    using Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class PathCurve : IBatchInfo, ICopyable, ICompatibilityCheck
    {
        public PathCurve()
        {
            Points = new List<BezierPoint>();
        }

        /// <summary>
        /// Clears any existing points and leaves a two-point line from (0,0) to (1,1). Both points
        /// are Automatic with zero handles until UpdateTangents runs.
        /// </summary>
        public void ResetToDefault()
        {
            Points.Clear();
            Points.Add(new BezierPoint(new Point2(0f, 0f)));
            Points.Add(new BezierPoint(new Point2(1f, 1f)));
        }

        public void Deserialize(DataReader reader)
        {
            int count;
            using (SerializationScope.BeginRead(reader, ParameterKey.Color2))
            {
                count = reader.ReadInt32();
            }

            // The count is read before the list is cleared and refilled. The sections must come in
            // the same order that Serialize writes them.
            Points.Clear();
            using (SerializationScope.BeginRead(reader, ParameterKey.Color3))
            {
                for (int i = 0; i < count; i++)
                {
                    // Each point is read as kind, position, in handle, then out handle, matching
                    // Serialize. SegmentLength is not stored and stays 0 until UpdateTangents
                    // runs.
                    BezierPoint.PointKind kind = (BezierPoint.PointKind)reader.ReadInt32();
                    Point2 position = reader.ReadPoint();
                    Point2 inHandle = reader.ReadPoint();
                    Point2 outHandle = reader.ReadPoint();
                    Points.Add(new BezierPoint(position, kind, inHandle, outHandle));
                }
            }
        }

        public void Serialize(DataWriter writer)
        {
            using (SerializationScope.BeginWrite(writer, ParameterKey.Color2))
            {
                writer.WriteInt32(Points.Count);
            }

            using (SerializationScope.BeginWrite(writer, ParameterKey.Color3))
            {
                foreach (BezierPoint ndata in Points)
                {
                    writer.WriteInt32((int)ndata.Kind);
                    writer.WritePoint(ndata.Position);
                    writer.WritePoint(ndata.InHandle);
                    writer.WritePoint(ndata.OutHandle);
                }
            }
        }

        public void CopyFrom(ICopyable source)
        {
            // The cast throws if source is not a PathCurve. Points are cloned rather than shared,
            // so editing the copy leaves the source untouched.
            PathCurve ncurveData = (PathCurve)source;
            Points.Clear();
            foreach (BezierPoint item in ncurveData.Points)
            {
                Points.Add((BezierPoint)item.Clone());
            }
        }

        /// <summary>
        /// Requires at least two points, because the first point reads Points[1], so a single-point
        /// list throws. With no points nothing happens and TotalLength ends at 0. Example: points
        /// at X 0, 0.25 and 1 give segments of 0.25 and 0.75 and a TotalLength of 1.
        /// </summary>
        public void UpdateTangents()
        {
            TotalLength = 0f;
            int index = 0;
            foreach (BezierPoint ndata in Points)
            {
                // The first point gets only an outgoing handle and the last only an incoming one;
                // middle points get both.
                bool flag = index == 0;
                bool flag2 = index == Points.Count - 1;
                if (flag)
                {
                    BezierPoint ndata2 = Points[index + 1];
                    // Segment length is the difference in X between neighbouring points,
                    // not the distance between them; for positions at 0.2 and 0.5 it is 0.3.
                    ndata.SegmentLength = ndata2.Position.X - ndata.Position.X;
                    TotalLength += ndata.SegmentLength;
                    Point2 direction = Point2.Subtract(ndata2.Position, ndata.Position);
                    if (ndata.Kind == BezierPoint.PointKind.Automatic)
                    {
                        // Only an Automatic first point has its out handle set, to the normalized
                        // direction toward the next point.
                        ndata.OutHandle = direction.Normalized();
                    }
                }
                else if (flag2)
                {
                    // The last point gets no SegmentLength and adds nothing to TotalLength. If it
                    // is Automatic, its in handle points back toward the previous point.
                    if (ndata.Kind == BezierPoint.PointKind.Automatic)
                    {
                        BezierPoint ndata3 = Points[index - 1];
                        Point2 direction = Point2.Subtract(ndata.Position, ndata3.Position);
                        ndata.InHandle = Point2.Negate(direction.Normalized());
                    }
                }
                else
                {
                    BezierPoint ndata4 = Points[index + 1];
                    if (ndata.Kind == BezierPoint.PointKind.Automatic)
                    {
                        BezierPoint ndata5 = Points[index - 1];
                        // A middle Automatic point takes its direction from its previous to its
                        // next neighbour, not from itself, so its two handles are parallel and
                        // opposite.
                        Point2 direction = Point2.Subtract(ndata4.Position, ndata5.Position);
                        ndata.InHandle = Point2.Negate(direction.Normalized());
                        ndata.OutHandle = direction.Normalized();
                    }
                    // Every middle point gets its segment length whatever its kind, as the X
                    // distance to the next point.
                    ndata.SegmentLength = ndata4.Position.X - ndata.Position.X;
                    TotalLength += ndata.SegmentLength;
                }

                index++;
            }
        }

        public bool IsCompatibleWith(ICompatibilityCheck other)
        {
            return this.MatchesPoints(other);
        }

        public bool MatchesPoints(object obj)
        {
            PathCurve nodeCurveData = obj as PathCurve;
            if (nodeCurveData == null)
            {
                return false;
            }
            // Points are compared by value and in order through BezierPointComparer. SegmentLength
            // is not part of the comparison.
            return Points.SequenceEqual(nodeCurveData.Points, new BezierPointComparer());
        }

        /// <summary>
        /// Uses the list's default equality, which for BezierPoint is reference equality. It finds
        /// this exact instance, so a clone of a listed point returns -1.
        /// </summary>
        public int IndexOfPoint(BezierPoint point)
        {
            return Points.IndexOf(point);
        }

        public List<BezierPoint> Points
        {
            get
            {
                return points;
            }
            private set
            {
                points = value;
            }
        }

        /// <summary>
        /// Set only by UpdateTangents, so it is out of date after points change until that runs
        /// again.
        /// </summary>
        public float TotalLength
        {
            get
            {
                return totalLength;
            }
            private set
            {
                totalLength = value;
            }
        }


        private List<BezierPoint> points;

        private float totalLength;
    }

    /// <summary>
    /// The handles are offsets from Position, not absolute points; GetHandle adds Position back.
    /// </summary>
    public sealed class BezierPoint : ICloneable
    {
        public enum HandleSide
        {
            Incoming,
            Outgoing,
            Anchored
        }

        public enum PointKind
        {
            Automatic,
            Mirrored,
            Free
        }

        private PointKind kind;

        private Point2 position;

        private Point2 inHandle;

        private Point2 outHandle;

        private float segmentLength;

        /// <summary>
        /// Copies kind, position and handles but not SegmentLength, which starts at 0.
        /// </summary>
        public BezierPoint(BezierPoint ndata2)
        {
            Kind = ndata2.Kind;
            Position = ndata2.Position;
            InHandle = ndata2.InHandle;
            OutHandle = ndata2.OutHandle;
        }
        /// <summary>
        /// Starts as Automatic with zero handles, so UpdateTangents will fill in its handles.
        /// </summary>
        public BezierPoint(Point2 position)
        {
            Kind = BezierPoint.PointKind.Automatic;
            Position = position;
            InHandle = new Point2(0f, 0f);
            OutHandle = new Point2(0f, 0f);
        }
        /// <summary>
        /// Mirrored: the given handle becomes the out handle and its negation becomes the in
        /// handle, so the two start out opposite.
        /// </summary>
        public BezierPoint(Point2 position, Point2 handle)
        {
            Kind = BezierPoint.PointKind.Mirrored;
            Position = position;
            InHandle = Point2.Negate(handle);
            OutHandle = handle;
        }

        /// <summary>
        /// Free: both handles are kept as given, and UpdateTangents never changes them.
        /// </summary>
        public BezierPoint(Point2 position, Point2 inHandle, Point2 outHandle)
        {
            Kind = BezierPoint.PointKind.Free;
            Position = position;
            InHandle = inHandle;
            OutHandle = outHandle;
        }

        public BezierPoint(Point2 position, BezierPoint.PointKind kind, Point2 inHandle, Point2 outHandle)
        {
            Kind = kind;
            Position = position;
            InHandle = inHandle;
            OutHandle = outHandle;
        }

        /// <summary>
        /// The clone keeps kind, position and handles, and its SegmentLength resets to 0.
        /// </summary>
        public object Clone()
        {
            return new BezierPoint(Position, Kind, InHandle, OutHandle);
        }
        
        /// <summary>
        /// Return absolute handle positions, that is, Position plus the stored offset.
        /// </summary>
        public Point2 InTangent => GetHandle(BezierPoint.HandleSide.Incoming);

        public Point2 OutTangent => GetHandle(BezierPoint.HandleSide.Outgoing);

        /// <summary>
        /// Any side other than Incoming, Anchored included, returns the outgoing handle.
        /// </summary>
        public Point2 GetHandle(BezierPoint.HandleSide side)
        {
            if (side == BezierPoint.HandleSide.Incoming)
            {
                return Point2.Add(Position, InHandle);
            }
            return Point2.Add(Position, OutHandle);
        }



        public BezierPoint.PointKind Kind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
            }
        }

        public Point2 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        public Point2 InHandle
        {
            get
            {
                return inHandle;
            }
            set
            {
                inHandle = value;
            }
        }

        public Point2 OutHandle
        {
            get
            {
                return outHandle;
            }
            set
            {
                outHandle = value;
            }
        }

        public float SegmentLength
        {
            get
            {
                return segmentLength;
            }
            set
            {
                segmentLength = value;
            }
        }
    }

    public sealed class BezierPointComparer : System.Collections.Generic.IEqualityComparer<BezierPoint>
    {
        /// <summary>
        /// Two points are equal when they are the same reference, or both are non-null with equal
        /// kind, position and both handles.
        /// </summary>
        public bool Equals(BezierPoint x, BezierPoint y)
        {
            if (x == y)
            {
                return true;
            }
            if (x != null && y != null && x.Kind.Equals(y.Kind) && x.Position.Equals(y.Position) && x.InHandle.Equals(y.InHandle))
            {
                return x.OutHandle.Equals(y.OutHandle);
            }
            return false;
        }

        /// <summary>
        /// XORs the kind with the hashes of the three points that Equals compares, so equal points
        /// hash alike.
        /// </summary>
        public int GetHashCode(BezierPoint point)
        {
            BezierPoint.PointKind x = point.Kind;
            int y = point.Position.GetHashCode();
            int z = point.InHandle.GetHashCode();
            int w = point.OutHandle.GetHashCode();
            return (int)x ^ y ^ z ^ w;
        }
    }
}
