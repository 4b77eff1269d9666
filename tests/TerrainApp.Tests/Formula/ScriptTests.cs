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
		[InlineData("v = 1|h = (2", false, "Missing right parenthesis: (", 1)]
		[InlineData("h = a = 1", false, "Syntax error: h = a = 1", 0)]
		[InlineData("|2v = 1", false, "Syntax error: 2v", 1)]
		[InlineData("h = v|v = 1", false, "Syntax error: v", 0)]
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

		/// <summary>
		/// The compute shader written for a script: a texture per input and a buffer per output,
		/// the parameters and each input's transform and range in the constant buffer, a thread a
		/// cell, the script's locals, and each output stored within the height range (NaN as 0,
		/// the range the program's grid bounds give).
		/// </summary>
		[Fact]
		public void AScriptBecomesAComputeShader()
		{
			TestApp.Start();
			string[] expected =
			{
				"SamplerState BilinearSamplerState;",
				"struct matrix23 { float2 I, J, T; };",
				"float2 TransformPoint(matrix23 t, float2 v) { return float2(v.x * t.I.x + v.y * t.J.x + t.T.x, v.x * t.I.y + v.y * t.J.y + t.T.y); }",
				"Texture2D<float> Input : register(t0);",
				"RWTexture2D<float> Output;",
				"cbuffer ConstantBuffer",
				"{",
				"    float _Internal_BufferWidth;",
				"    float _Internal_AbsoluteQuadSize;",
				"    float _Internal_CurrentQuadSize;",
				"    float _Internal_Left;",
				"    float _Internal_Top;",
				"    float _Internal_Width;",
				"    float _Internal_Height;",
				"    float Strength;",
				"    matrix23 Input_Transform;",
				"    float Input_MinimumValue;",
				"    float Input_MaximumValue;",
				"}",
				"[numthreads(512, 1, 1)] void main(uint threadIndex : SV_GroupIndex, uint groupIndex: SV_GroupID)",
				"{",
				"    uint index  = threadIndex + groupIndex * 512;",
				"    int2 index2 = int2(index % (uint)_Internal_BufferWidth, index / (uint)_Internal_BufferWidth);",
				"    float d = ((_Internal_Left + index2.x * _Internal_CurrentQuadSize))-((_Internal_Width)/(((float)2)));",
				"    float _Temp_Output = (Input.SampleLevel(BilinearSamplerState, TransformPoint(Input_Transform, index2), 0))+((d)*(Strength)); Output[index2] = isnan(_Temp_Output) ? 0.0f : min(max(_Temp_Output, -10000), 100000);",
				"}",
				""
			};
			NodeScriptParser parser = new NodeScriptParser(new[] { "Input" }, new[] { "Strength" }, new[] { new OutputTexture(BoundsKind.Height, "Output") }, new ParserOptions());
			Assert.Equal(expected, parser.Parse("d = x - Width / 2" + Environment.NewLine + "Output = Input + d * Strength").Split(new[] { Environment.NewLine }, StringSplitOptions.None));
		}
	}
}
