/*
 * Builds a float-based formula evaluator by filling the operator and function lists it inherits
 * from FormulaEvaluator, all inside the constructor. There is one prefix minus, four arithmetic
 * operators, six comparisons and a set of named math functions. Callers can register more
 * functions or bracket commands afterwards through AddFunction and AddCommand. Comparisons yield 1
 * or 0, and If treats 0 as false and any other value as true.
 */
using System;
using System.Collections.Generic;
using Core;

namespace TerrainNodes
{
	internal sealed class ExpressionFunctions : FormulaEvaluator
	{
		public ExpressionFunctions()
		{
			this.PrefixOperators.AddRange(new IntegerHandlerToken[]
			{
				new IntegerHandlerToken("-", 1, (float x) => -x)
			});
			// The second constructor argument groups the operators: * and / share 2, + and - share
			// 3, and every comparison shares 4. Each comparison returns 1f when it holds and 0f
			// otherwise, so results can be summed or passed to If.
			this.BinaryOperators.AddRange(new IntegerOperationToken[]
			{
				new IntegerOperationToken("+", 3, (float x, float y) => x + y),
				new IntegerOperationToken("-", 3, (float x, float y) => x - y),
				new IntegerOperationToken("*", 2, (float x, float y) => x * y),
				new IntegerOperationToken("/", 2, (float x, float y) => x / y),
				new IntegerOperationToken("<=", 4, (float x, float y) => (x <= y) ? 1f : 0f),
				new IntegerOperationToken(">=", 4, (float x, float y) => (x >= y) ? 1f : 0f),
				new IntegerOperationToken("<>", 4, (float x, float y) => (x != y) ? 1f : 0f),
				new IntegerOperationToken("<", 4, (float x, float y) => (x < y) ? 1f : 0f),
				new IntegerOperationToken(">", 4, (float x, float y) => (x > y) ? 1f : 0f),
				new IntegerOperationToken("=", 4, (float x, float y) => (x == y) ? 1f : 0f)
			});
			// Min, Max and Average are given 2 and 10 as their count arguments. Every other
			// built-in gives a single count followed by -1.
			this.Functions.AddRange(new RangedValidatorToken[]
			{
				new RangedValidatorToken("Min", new FunctionBody(ExpressionFunctions.MinOf), 2, 10),
				new RangedValidatorToken("Max", new FunctionBody(ExpressionFunctions.MaxOf), 2, 10),
				new RangedValidatorToken("Average", new FunctionBody(ExpressionFunctions.AverageOf), 2, 10),
				new RangedValidatorToken("Clamp", (List<float> y, List<IEvalContext> z) => Math.Min(Math.Max(y[0], y[1]), y[2]), 3, -1),
				new RangedValidatorToken("Abs", (List<float> y, List<IEvalContext> z) => Math.Abs(y[0]), 1, -1),
				new RangedValidatorToken("Sign", (List<float> y, List<IEvalContext> z) => (float)Math.Sign(y[0]), 1, -1),
				new RangedValidatorToken("ToDegrees", (List<float> y, List<IEvalContext> z) => AngleConverter.ToDegrees(y[0]), 1, -1),
				new RangedValidatorToken("ToRadians", (List<float> y, List<IEvalContext> z) => AngleConverter.ToRadians(y[0]), 1, -1),
				new RangedValidatorToken("Sqr", (List<float> y, List<IEvalContext> z) => y[0] * y[0], 1, -1),
				new RangedValidatorToken("Sqrt", (List<float> y, List<IEvalContext> z) => (float)Math.Sqrt((double)y[0]), 1, -1),
				new RangedValidatorToken("Sin", (List<float> y, List<IEvalContext> z) => (float)Math.Sin((double)y[0]), 1, -1),
				new RangedValidatorToken("Cos", (List<float> y, List<IEvalContext> z) => (float)Math.Cos((double)y[0]), 1, -1),
				new RangedValidatorToken("Tan", (List<float> y, List<IEvalContext> z) => (float)Math.Tan((double)y[0]), 1, -1),
				new RangedValidatorToken("Asin", (List<float> y, List<IEvalContext> z) => (float)Math.Asin((double)y[0]), 1, -1),
				new RangedValidatorToken("Acos", (List<float> y, List<IEvalContext> z) => (float)Math.Acos((double)y[0]), 1, -1),
				new RangedValidatorToken("Atan", (List<float> y, List<IEvalContext> z) => (float)Math.Atan((double)y[0]), 1, -1),
				new RangedValidatorToken("Atan2", (List<float> y, List<IEvalContext> z) => (float)Math.Atan2((double)y[0], (double)y[1]), 2, -1),
				new RangedValidatorToken("SinD", (List<float> y, List<IEvalContext> z) => (float)Math.Sin((double)AngleConverter.ToRadians(y[0])), 1, -1),
				new RangedValidatorToken("CosD", (List<float> y, List<IEvalContext> z) => (float)Math.Cos((double)AngleConverter.ToRadians(y[0])), 1, -1),
				new RangedValidatorToken("TanD", (List<float> y, List<IEvalContext> z) => (float)Math.Tan((double)AngleConverter.ToRadians(y[0])), 1, -1),
				new RangedValidatorToken("AsinD", (List<float> y, List<IEvalContext> z) => AngleConverter.ToDegrees((float)Math.Asin((double)y[0])), 1, -1),
				new RangedValidatorToken("AcosD", (List<float> y, List<IEvalContext> z) => AngleConverter.ToDegrees((float)Math.Acos((double)y[0])), 1, -1),
				new RangedValidatorToken("AtanD", (List<float> y, List<IEvalContext> z) => AngleConverter.ToDegrees((float)Math.Atan((double)y[0])), 1, -1),
				new RangedValidatorToken("Atan2D", (List<float> y, List<IEvalContext> z) => AngleConverter.ToDegrees((float)Math.Atan2((double)y[0], (double)y[1])), 2, -1),
				new RangedValidatorToken("Log", (List<float> y, List<IEvalContext> z) => (float)Math.Log((double)y[0]), 1, -1),
				new RangedValidatorToken("Log10", (List<float> y, List<IEvalContext> z) => (float)Math.Log10((double)y[0]), 1, -1),
				new RangedValidatorToken("Log2", (List<float> y, List<IEvalContext> z) => (float)(Math.Log((double)y[0]) / Math.Log(2.0)), 1, -1),
				new RangedValidatorToken("Exp", (List<float> y, List<IEvalContext> z) => (float)Math.Exp((double)y[0]), 1, -1),
				new RangedValidatorToken("Pow", (List<float> y, List<IEvalContext> z) => (float)Math.Pow((double)y[0], (double)y[1]), 2, -1),
				new RangedValidatorToken("Round", (List<float> y, List<IEvalContext> z) => (float)Math.Round((double)y[0]), 1, -1),
				new RangedValidatorToken("Trunc", (List<float> y, List<IEvalContext> z) => (float)Math.Truncate((double)y[0]), 1, -1),
				new RangedValidatorToken("Floor", (List<float> y, List<IEvalContext> z) => (float)Math.Floor((double)y[0]), 1, -1),
				new RangedValidatorToken("Ceiling", (List<float> y, List<IEvalContext> z) => (float)Math.Ceiling((double)y[0]), 1, -1),
				new RangedValidatorToken("If", (List<float> y, List<IEvalContext> z) => (y[0] == 0f) ? y[2] : y[1], 3, -1)
			});
		}

		/// <summary>
		/// Unlike most built-ins, AddCommand passes argumentCount as both count arguments. The body
		/// goes into BracketFunctions rather than Functions.
		/// </summary>
		public void AddCommand(string name, int argumentCount, CommandBody body)
		{
			this.BracketFunctions.Add(new RangedProviderToken(name, body, argumentCount, argumentCount));
		}

		/// <summary>
		/// Uses the same count for both count arguments, as AddCommand does, but adds the token to
		/// Functions.
		/// </summary>
		public void AddFunction(string name, int argumentCount, FunctionBody body)
		{
			this.Functions.Add(new RangedValidatorToken(name, body, argumentCount, argumentCount));
		}

		private static float MinOf(List<float> values, List<IEvalContext> context)
		{
			// Starts at float.MaxValue so the first value always replaces it; Min(3, -1) ends at
			// -1. An empty list would return float.MaxValue unchanged.
			float num = 3.40282347E+38f;
			foreach (float t in values)
			{
				num = Math.Min(num, t);
			}
			return num;
		}

		private static float MaxOf(List<float> values, List<IEvalContext> context)
		{
			// Starts at the most negative float, mirroring MinOf, so any real value replaces it.
			float num = -3.40282347E+38f;
			foreach (float t in values)
			{
				num = Math.Max(num, t);
			}
			return num;
		}

		private static float AverageOf(List<float> values, List<IEvalContext> context)
		{
			float num = 0f;
			foreach (float num2 in values)
			{
				num += num2;
			}
			// Divides the plain sum by the count, so Average(2, 4, 9) gives 15/3 = 5. An empty
			// list would give 0/0, which is NaN for floats.
			return num / (float)values.Count;
		}
	}
}
