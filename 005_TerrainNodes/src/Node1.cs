/*
 * Internal delegate types for float handlers, binary operators, functions over values and context
 * items, and commands over values.
 */
using System.Collections.Generic;
using CppInterface;
using GraphAssembly;

namespace TerrainNodes
{
	internal delegate float IntegerHandlerDelegate(float value);
	internal delegate float BinaryOperation(float value0, float value1);
	internal delegate float FunctionBody(List<float> values, List<IEvalContext> treeItems);
	internal delegate float CommandBody(List<float> values);
}
