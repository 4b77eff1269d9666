namespace TerrainNodes
{
	/// <summary>
	/// A node of a parsed formula's expression tree (ConstantExpression, SymbolExpression, UnaryExpression,
	/// BinaryExpression, FunctionExpression, SampleExpression): FormulaEvaluator.EvaluationTree, the
	/// argument trees handed to functions, and what ShaderGenerator turns into HLSL by its type.
	/// </summary>
	internal interface IEvalContext
	{
	}
}
