using System;
using TerrainNodes;
using Xunit;

namespace TerrainApp.Tests.Formula
{
	// The GPU script: one "name = formula" line each, parsed by the formula language and written
	// as HLSL from its expression tree.
	public class ScriptTests
	{
		private static NodeScriptParser Parser(bool derivedInputs, params OutputTexture[] outputs) =>
			new NodeScriptParser(new[] { "a" }, new[] { "k" }, outputs, new ParserOptions { UseDerivedInputs = derivedInputs });

		private static string Script(string lines) => lines.Replace("|", Environment.NewLine);

		[Fact]
		public void LinesBecomeKernelStatementsThatKeepTheFormulasTree()
		{
			string source = Parser(true).Parse(Script("v = 2+3*-x // a comment|# a comment line|V = Min(v, a[1, k])"));
			Assert.Contains("    float v = (((float)2))+((((float)3))*(-((_Internal_Left + index2.x * _Internal_CurrentQuadSize))));", source);
			Assert.Contains("    v = min((v), (a.SampleLevel(BilinearSamplerState, TransformPoint(a_Transform, index2 + min(max(float2(((float)1), k),", source);
		}

		// The line's errors carry the zero-based line number in Column.
		[Theory]
		[InlineData("h = 1 +", false, "Syntax error: +", 0)]
		[InlineData("v = 1|h = (2", false, "Missing right parenthesis: (", 1)]
		[InlineData("h = a = 1", false, "Syntax error: h = a = 1", 0)]
		[InlineData("|2v = 1", false, "Syntax error: 2v", 1)]
		[InlineData("h = v|v = 1", false, "Syntax error: v", 0)]
		[InlineData("h = Minimum(a)", false, "Syntax error: Minimum(a)", 0)]
		[InlineData("h = 1|H = 2", false, "Output already computed: H", 1)]
		[InlineData("v = 1", false, "Output not computed: h", 0)]
		[InlineData("h = a", true, "Syntax error: a", 0)]
		[InlineData("h = a[1]", true, "Too few arguments: a", 0)]
		public void ScriptErrorsGiveTheirMessageAndLine(string lines, bool derivedInputs, string expected, int line)
		{
			FormulaException error = Assert.ThrowsAny<FormulaException>(() => Parser(derivedInputs, new OutputTexture(BoundsKind.Height, "h")).Parse(Script(lines)));
			Assert.Equal(expected, new ErrorMessageResolver().FormatMessage(error));
			Assert.Equal(line, error.Column);
		}
	}
}
