using TerrainNodes;
using Xunit;

namespace TerrainApp.Tests.Formula
{
	public class FormulaTests
	{
		private static ExpressionFunctions Evaluator()
		{
			ExpressionFunctions evaluator = new ExpressionFunctions();
			evaluator.AddConstant("a", 3f);
			evaluator.AddConstant("b", 1f);
			// A sample function as the GPU script adds one for each input: h[x, y].
			evaluator.AddCommand("h", 2, values => values[0] + values[1]);
			return evaluator;
		}

		// "*" and "/" bind tighter than "+" and "-", which bind tighter than comparisons; equal
		// levels go left to right; unary minus binds tightest; comparisons give 1 or 0; then the
		// functions.
		[Theory]
		[InlineData("(2+3)*4", 20f)]
		[InlineData("8-3-2", 3f)]
		[InlineData("8/4/2", 1f)]
		[InlineData("1-2*3+4", -1f)]
		[InlineData("-2*3", -6f)]
		[InlineData("2*-3", -6f)]
		[InlineData("1+2<3", 0f)]
		[InlineData("2 <= 2", 1f)]
		[InlineData("3>=4", 0f)]
		[InlineData("2 = 1+1", 1f)]
		[InlineData("1 <> 1", 0f)]
		[InlineData("A*2\t+ b", 7f)]
		[InlineData("1.5 * 2", 3f)]
		[InlineData("h[a, 2] * 2", 10f)]
		[InlineData("Min(3, 1, 2)", 1f)]
		[InlineData("max(1;5)", 5f)]
		[InlineData("Average(1, 2, 3, 6)", 3f)]
		[InlineData("Clamp(5, 0, 2)", 2f)]
		[InlineData("Abs(-2)", 2f)]
		[InlineData("Sign(-3)", -1f)]
		[InlineData("ToDegrees(ToRadians(90))", 90f)]
		[InlineData("Sqr(3) + Sqrt(9)", 12f)]
		[InlineData("Sin (0) + Cos(0) + Tan(0)", 1f)]
		[InlineData("Asin(1) - Acos(0) + Atan(0) + Atan2(0, 1)", 0f)]
		[InlineData("SinD(90) + CosD(180) + TanD(45)", 1f)]
		[InlineData("AsinD(1) + AcosD(1) + AtanD(1) + Atan2D(1, 1)", 180f)]
		[InlineData("Log(Exp(2)) + Log10(1000) + Log2(8)", 8f)]
		[InlineData("Pow(2, 10)", 1024f)]
		[InlineData("Round(2.4) + Trunc(-2.7) + Floor(-2.5) + Ceiling(2.1)", 0f)]
		[InlineData("If(1, 2, 3)", 2f)]
		[InlineData("If(0, 2, 3)", 3f)]
		public void FormulasComputeTheirValues(string formula, float expected)
		{
			Assert.Equal(expected, Evaluator().Evaluate(formula), 4);
		}

		// Each error reaches the user as the text ErrorMessageResolver makes of it.
		[Theory]
		[InlineData("", "Empty formula")]
		[InlineData("foo + 1", "Syntax error: foo")]
		[InlineData("2 3", "Syntax error: 3")]
		[InlineData("1 +", "Syntax error: +")]
		[InlineData("1+2)", "Syntax error: )")]
		[InlineData("1, 2]", "Syntax error: ]")]
		[InlineData("(1+2", "Missing right parenthesis: (")]
		[InlineData("Min(1, 2", "Missing right parenthesis: Min")]
		[InlineData("h[1, 2", "Missing right bracket: h")]
		[InlineData("*2", "Number or variable expected: *")]
		[InlineData("Abs()", "Number or variable expected: )")]
		[InlineData("Min(1)", "Too few arguments: Min")]
		[InlineData("Average(1,2,3,4,5,6,7,8,9,10,11)", "Too many arguments: Average")]
		[InlineData("Clamp(1, 2)", "Too few arguments: Clamp")]
		[InlineData("Sqrt(1, 2)", "Too many arguments: Sqrt")]
		[InlineData("Pow(2)", "Too few arguments: Pow")]
		[InlineData("If(1, 2)", "Too few arguments: If")]
		[InlineData("h[1]", "Too few arguments: h")]
		[InlineData("9999999999999999999999999999999999999999", "Number is too big: 9999999999999999999999999999999999999999")]
		public void ErrorsGiveTheirMessage(string formula, string expected)
		{
			FormulaException error = Assert.ThrowsAny<FormulaException>(() => Evaluator().Evaluate(formula));
			Assert.Equal(expected, new ErrorMessageResolver().FormatMessage(error));
		}
	}
}
