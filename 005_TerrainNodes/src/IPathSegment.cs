/*
 * Declares a graph node with X, Y and Z floats, an integer index and a replaceable list of float
 * samples.
 */
using System;
using System.Collections.Generic;

using Core;

namespace TerrainNodes
{
  public interface IPathSegment : IBatchInfo, ICopyable, IGraphNode
  {
    float X { get; set; }

    float Y { get; set; }

    float Z { get; set; }

    int Index { get; set; }

    List<float> Samples { get; set; }
  }
}
