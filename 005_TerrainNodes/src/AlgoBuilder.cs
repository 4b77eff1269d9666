/*
 * Translates a tree of statements and expressions into the source text of an HLSL compute shader
 * that fills output textures one texel per thread. Generate stores its arguments in fields, clears
 * the shared StringBuilder, and then writes five sections in a fixed order: the sampler and
 * transform helpers, the texture declarations, the constant buffer and the kernel body. Statements
 * and expressions are dispatched by their exact runtime type through two dictionaries to writer
 * methods. Those methods call each other recursively and return strings that the kernel writer
 * appends. The remaining classes are immutable holders that make up the tree the generator walks.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Core;

namespace TerrainNodes {
    /// <summary>
    /// Per-call inputs live in fields and the StringBuilder is reused, so one instance can run only
    /// one Generate call at a time.
    /// </summary>
    internal sealed class ShaderGenerator {
        /// <summary>
        /// The kernel header in WriteKernel writes the literal "main" rather than this constant, so
        /// changing the constant alone does not change the generated shader.
        /// </summary>
        public const string kernelName = "main";

        /// <summary>
        /// These public names match the keys of builtInSymbols and the "Minimum"/"Maximum" function
        /// names added in the constructor.
        /// </summary>
        public const string xName = "x";

        public const string yName = "y";

        public const string widthName = "Width";

        public const string heightName = "Height";

        public const string quadSizeName = "QuadSize";

        public const string minimumName = "Minimum";

        public const string maximumName = "Maximum";

        /// <summary>
        /// The internal names below are also written as literals in WriteConstantBuffer,
        /// builtInSymbols and WriteSample, so a rename must update those literals too.
        /// </summary>
        private const string bufferWidthName = "_Internal_BufferWidth";

        private const string absoluteQuadSizeName = "_Internal_AbsoluteQuadSize";

        private const string currentQuadSizeName = "_Internal_CurrentQuadSize";

        private const string leftName = "_Internal_Left";

        private const string topName = "_Internal_Top";

        private const string internalWidthName = "_Internal_Width";

        private const string internalHeightName = "_Internal_Height";

        private const string internalPrefix = "_Internal_";

        /// <summary>
        /// The three suffixes are appended to each input texture name to form its constant-buffer
        /// fields; the writers spell them out as literals.
        /// </summary>
        private const string transformSuffix = "_Transform";

        private const string minimumValueSuffix = "_MinimumValue";

        private const string maximumValueSuffix = "_MaximumValue";

        /// <summary>
        /// These six fields are replaced on every Generate call and are read by all the writer
        /// methods during that call.
        /// </summary>
        private ReadOnlyCollection<string> inputTextures;

        private ReadOnlyCollection<string> parameters;

        private ReadOnlyCollection<OutputTexture> outputTextures;

        private ReadOnlyCollection<string> variables;

        private ReadOnlyCollection<Statement> statements;

        private bool unclampedSampling;

        /// <summary>
        /// Maps an operator token name to its HLSL spelling; WriteUnary throws KeyNotFoundException
        /// for any name other than "-".
        /// </summary>
        private readonly Dictionary<string, string> unaryOperators = new Dictionary<string, string> { { "-", "-" } };

        /// <summary>
        /// Most operators keep their spelling; "=" becomes "==" and "&lt;&gt;" becomes "!=" because
        /// HLSL uses those for comparison.
        /// </summary>
        private readonly Dictionary<string, string> binaryOperators = new Dictionary<string, string>
        {
			{
				"+",
				"+"
			},
			{
				"-",
				"-"
			},
			{
				"*",
				"*"
			},
			{
				"/",
				"/"
			},
			{
				"<",
				"<"
			},
			{
				">",
				">"
			},
			{
				"<=",
				"<="
			},
			{
				">=",
				">="
			},
			{
				"=",
				"=="
			},
			{
				"<>",
				"!="
			}
		};

        /// <summary>
        /// Each entry returns a composite format string whose {n} slots WriteFunction fills with
        /// translated arguments, so Sqr(a) becomes "((a) * (a))". Degree variants multiply by
        /// pi/180 or 180/pi around the radian intrinsic. A format that references more slots than
        /// there are arguments makes string.Format throw FormatException, so Clamp needs three
        /// arguments.
        /// </summary>
        private readonly Dictionary<string, Func<FunctionExpression, string>> functions = new Dictionary<string, Func<FunctionExpression, string>>
        {
            { "Min", new Func<FunctionExpression, string>(ShaderGenerator.MinFormat) },
            { "Max", new Func<FunctionExpression, string>(ShaderGenerator.MaxFormat) },
            { "Average", new Func<FunctionExpression, string>(ShaderGenerator.AverageFormat) },
            { "Clamp", function => "min(max({0}, {1}), {2})" },
            { "Abs", function => "abs({0})" },
            { "Sign", function => "sign({0})" },
            { "Sqr", function => "(({0}) * ({0}))" },
            { "Sqrt", function => "sqrt({0})" },
            { "Sin", function => "sin({0})" },
            { "Cos", function => "cos({0})" },
            { "Tan", function => "tan({0})" },
            { "Asin", function => "asin({0})" },
            { "Acos", function => "acos({0})" },
            { "Atan", function => "atan({0})" },
            { "Atan2", function => "atan2({0}, {1})" },
            { "SinD", function => "sin(({0})*(3.1415927/180))" },
            { "CosD", function => "cos(({0})*(3.1415927/180))" },
            { "TanD", function => "tan(({0})*(3.1415927/180))" },
            { "AsinD", function => "(asin({0})*(180/3.1415927))" },
            { "AcosD", function => "(acos({0})*(180/3.1415927))" },
            { "AtanD", function => "(atan({0})*(180/3.1415927))" },
            { "Atan2D", function => "(atan2({0}, {1})*(180/3.1415927))" },
            { "Log", function => "log({0})" },
            { "Log10", function => "log10({0})" },
            { "Log2", function => "log2({0})" },
            { "Exp", function => "exp({0})" },
            { "Pow", function => "pow({0}, {1})" },
            { "Round", function => "round({0})" },
            { "Trunc", function => "trunc({0})" },
            { "Floor", function => "floor({0})" },
            { "Ceiling", function => "ceil({0})" },
            { "If", function => "({0} ? {1} : {2})" },
            { "ToRadians", function => "(({0})*(3.1415927/180))" },
            { "ToDegrees", function => "(({0})*(180/3.1415927))" }
        };

        /// <summary>
        /// x and y become world coordinates. With _Internal_Left = 100, _Internal_CurrentQuadSize =
        /// 2 and index2.x = 5, x evaluates to 100 + 5*2 = 110.
        /// </summary>
        private readonly Dictionary<string, string> builtInSymbols = new Dictionary<string, string>
        {
			{
				"x",
				"(_Internal_Left + index2.x * _Internal_CurrentQuadSize)"
			},
			{
				"y",
				"(_Internal_Top + index2.y * _Internal_CurrentQuadSize)"
			},
			{
				"Width",
				"_Internal_Width"
			},
			{
				"Height",
				"_Internal_Height"
			},
			{
				"QuadSize",
				"_Internal_AbsoluteQuadSize"
			}
		};

        /// <summary>
        /// Both writer tables are keyed by exact runtime type, so a subclass that is not registered
        /// here throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Type, Func<Statement, string>> statementWriters;

        private readonly Dictionary<Type, Func<IEvalContext, string>> expressionWriters;

        private readonly StringBuilder builder = new StringBuilder();

        /// <summary>
        /// These tables bind instance methods, and field initializers cannot reference this, so
        /// they are built here. Minimum and Maximum are added here for the same reason.
        /// </summary>
        public ShaderGenerator() {
            this.statementWriters = new Dictionary<Type, Func<Statement, string>> { { typeof(ClampedStoreStatement), new Func<Statement, string>(this.WriteClampedStore) }, { typeof(VariableDeclaration), new Func<Statement, string>(this.WriteDeclaration) }, { typeof(AssignmentStatement), new Func<Statement, string>(this.WriteAssignment) } };
            this.expressionWriters = new Dictionary<Type, Func<IEvalContext, string>> { { typeof(ConstantExpression), new Func<IEvalContext, string>(this.WriteConstant) }, { typeof(UnaryExpression), new Func<IEvalContext, string>(this.WriteUnary) }, { typeof(BinaryExpression), new Func<IEvalContext, string>(this.WriteBinary) }, { typeof(SymbolExpression), new Func<IEvalContext, string>(this.WriteSymbol) }, { typeof(FunctionExpression), new Func<IEvalContext, string>(this.WriteFunction) }, { typeof(SampleExpression), new Func<IEvalContext, string>(this.WriteSample) } };
            this.functions.Add("Minimum", new Func<FunctionExpression, string>(this.MinimumValueFormat));
            this.functions.Add("Maximum", new Func<FunctionExpression, string>(this.MaximumValueFormat));
        }

        /// <summary>
        /// The order of the sections matters: matrix23 must be declared before the constant buffer
        /// uses it, and the constant buffer must precede the kernel that reads its fields. When
        /// unclampedSampling is true, WriteSample skips coordinate clamping.
        /// </summary>
        public string Generate(ReadOnlyCollection<string> inputTextures, ReadOnlyCollection<string> parameters, ReadOnlyCollection<OutputTexture> outputTextures, ReadOnlyCollection<string> variables, ReadOnlyCollection<Statement> statements, bool unclampedSampling = false) {
            this.inputTextures = inputTextures;
            this.parameters = parameters;
            this.outputTextures = outputTextures;
            this.variables = variables;
            this.statements = statements;
            this.unclampedSampling = unclampedSampling;
            this.builder.Clear();
            this.WriteHeader();
            this.WriteInputTextures();
            this.WriteOutputTextures();
            this.WriteConstantBuffer();
            this.WriteKernel();
            return this.builder.ToString();
        }

        private void WriteHeader() {
            this.AppendLine("SamplerState BilinearSamplerState;");
            this.AppendLine("struct matrix23 { float2 I, J, T; };");
            this.AppendLine("float2 TransformPoint(matrix23 t, float2 v) { return float2(v.x * t.I.x + v.y * t.J.x + t.T.x, v.x * t.I.y + v.y * t.J.y + t.T.y); }");
        }

        /// <summary>
        /// Input textures take registers t0, t1 and so on in collection order, so host code must
        /// bind them in the same order.
        /// </summary>
        private void WriteInputTextures() {
            int register = 0;
            foreach (string texture in this.inputTextures) {
                this.AppendLine(string.Format("Texture2D<float> {0} : register(t{1});", texture, register));
                register++;
            }
        }

        private void WriteOutputTextures() {
            foreach (OutputTexture output in this.outputTextures) {
                this.AppendLine("RWTexture2D<float> " + output.Name + ";");
            }
        }

        /// <summary>
        /// Layout: seven internal floats first, then one float per parameter in order, then a
        /// transform, a minimum and a maximum for each input texture in order. The host must pack
        /// the buffer in exactly this sequence.
        /// </summary>
        private void WriteConstantBuffer() {
            this.AppendLine("cbuffer ConstantBuffer");
            this.AppendLine("{");
            this.AppendLine("    float _Internal_BufferWidth;");
            this.AppendLine("    float _Internal_AbsoluteQuadSize;");
            this.AppendLine("    float _Internal_CurrentQuadSize;");
            this.AppendLine("    float _Internal_Left;");
            this.AppendLine("    float _Internal_Top;");
            this.AppendLine("    float _Internal_Width;");
            this.AppendLine("    float _Internal_Height;");
            foreach (string parameter in this.parameters) {
                this.AppendLine("    float " + parameter + ";");
            }
            for (int i = 0; i < this.inputTextures.Count; i++) {
                this.AppendLine("    matrix23 " + this.inputTextures[i] + "_Transform;");
                this.AppendLine("    float " + this.inputTextures[i] + "_MinimumValue;");
                this.AppendLine("    float " + this.inputTextures[i] + "_MaximumValue;");
            }
            this.AppendLine("}");
        }

        /// <summary>
        /// Each group has 512 threads, and the flat index is read row-major through the buffer
        /// width. With width 300, group 1 and thread 10 give index 522, so index2 is (222, 1).
        /// Statements are emitted in list order, so a variable's declaration must come before any
        /// assignment or read of it.
        /// </summary>
        private void WriteKernel() {
            this.AppendLine("[numthreads(512, 1, 1)] void main(uint threadIndex : SV_GroupIndex, uint groupIndex: SV_GroupID)");
            this.AppendLine("{");
            this.AppendLine("    uint index  = threadIndex + groupIndex * 512;");
            this.AppendLine("    int2 index2 = int2(index % (uint)_Internal_BufferWidth, index / (uint)_Internal_BufferWidth);");
            foreach (Statement statement in this.statements) {
                string text = this.WriteStatement(statement);
                this.AppendLine("    " + text);
            }
            this.AppendLine("}");
        }

        private string WriteStatement(Statement statement) {
            return this.statementWriters[statement.GetType()](statement);
        }

        /// <summary>
        /// The value goes into a temporary named after the texture, so the expression is evaluated
        /// once. NaN is stored as 0, and any other value is clamped to [minimum, maximum]. The
        /// bounds are printed with the invariant culture so the decimal separator is always '.'.
        /// Each temporary is declared with "float", so storing the same output twice in one kernel
        /// would declare it twice in the same scope.
        /// </summary>
        private string WriteClampedStore(Statement statement) {
            ClampedStoreStatement store = (ClampedStoreStatement)statement;
            string name = this.outputTextures[store.Index].Name;
            string value = this.WriteExpression(store.Expression);
            float minimum = this.GetMinimum(store.Index);
            float maximum = this.GetMaximum(store.Index);
            return string.Concat(new string[] { "float _Temp_", name, " = ", value, "; ", name, "[index2] = isnan(_Temp_", name, ") ? 0.0f : min(max(_Temp_", name, ", ", minimum.ToString(CultureInfo.InvariantCulture), "), ", maximum.ToString(CultureInfo.InvariantCulture), ");" });
        }

        /// <summary>
        /// Index selects a name from the variables list, and the statement declares and initializes
        /// it in one line.
        /// </summary>
        private string WriteDeclaration(Statement statement) {
            VariableDeclaration declaration = (VariableDeclaration)statement;
            string name = this.variables[declaration.Index];
            string value = this.WriteExpression(declaration.Expression);
            return "float " + name + " = " + value + ";";
        }

        /// <summary>
        /// Index selects a name from the variables list; the variable must already have been
        /// declared by an earlier VariableDeclaration.
        /// </summary>
        private string WriteAssignment(Statement statement) {
            AssignmentStatement assignment = (AssignmentStatement)statement;
            string name = this.variables[assignment.Index];
            string value = this.WriteExpression(assignment.Expression);
            return name + " = " + value + ";";
        }

        private string WriteExpression(IEvalContext expression) {
            return this.expressionWriters[expression.GetType()](expression);
        }

        /// <summary>
        /// Prints Weight with "G" and the invariant culture and adds a float cast, so 0.5 becomes
        /// "((float)0.5)".
        /// </summary>
        private string WriteConstant(IEvalContext expression) {
            string value = ((ConstantExpression)expression).Value.Weight.ToString("G", CultureInfo.InvariantCulture);
            return "((float)" + value + ")";
        }

        /// <summary>
        /// The operand is always parenthesized, so "-" applied to "a-b" becomes "-(a-b)".
        /// </summary>
        private string WriteUnary(IEvalContext expression) {
            UnaryExpression unary = (UnaryExpression)expression;
            string op = this.unaryOperators[unary.Operator.Name];
            string operand = this.WriteExpression(unary.Operand);
            return op + "(" + operand + ")";
        }

        /// <summary>
        /// Both sides are parenthesized so the tree's grouping survives HLSL precedence, for
        /// example "(a)-((b)-(c))".
        /// </summary>
        private string WriteBinary(IEvalContext expression) {
            BinaryExpression binary = (BinaryExpression)expression;
            string op = this.binaryOperators[binary.Operator.Name];
            string left = this.WriteExpression(binary.Left);
            string right = this.WriteExpression(binary.Right);
            return string.Concat(new string[] { "(", left, ")", op, "(", right, ")" });
        }

        /// <summary>
        /// Lookup order: built-ins first, then input textures, and otherwise the name is written
        /// as-is for a parameter or variable. A texture or parameter called "x" is therefore
        /// shadowed by the built-in. A bare texture name samples that texture at the current texel
        /// through its transform.
        /// </summary>
        private string WriteSymbol(IEvalContext expression) {
            string name = ((SymbolExpression)expression).Symbol.Name;
            string result;
            if (this.builtInSymbols.TryGetValue(name, out result)) {
                return result;
            }
            if (this.inputTextures.Contains(name)) {
                return name + ".SampleLevel(BilinearSamplerState, TransformPoint(" + name + "_Transform, index2), 0)";
            }
            return name;
        }

        /// <summary>
        /// An unknown function name throws KeyNotFoundException. The arguments are always
        /// translated, even when the format ignores them, as with Minimum and Maximum, whose
        /// formats have no slots.
        /// </summary>
        private string WriteFunction(IEvalContext expression) {
            FunctionExpression function = (FunctionExpression)expression;
            string format = this.functions[function.Function.Name](function);
            string[] arguments = Enumerable.ToArray<string>(Enumerable.Select<IEvalContext, string>(function.Arguments, argument => this.WriteExpression(argument)));
            return string.Format(format, arguments);
        }

        /// <summary>
        /// Coordinates are world-unit offsets that are divided by the current quad size and added
        /// to index2. With a quad size of 2, (4,-6) shifts the read by (2,-3) texels. Unless
        /// unclampedSampling is set, each component is first limited to ±1023 times the absolute
        /// quad size. Only the first two coordinates are used.
        /// </summary>
        private string WriteSample(IEvalContext expression) {
            SampleExpression sample = (SampleExpression)expression;
            string texture = sample.Texture.Name;
            string x = this.WriteExpression(sample.Coordinates[0]);
            string y = this.WriteExpression(sample.Coordinates[1]);
            string coordinates = "float2(" + x + ", " + y + ")";
            string clamped;
            if (this.unclampedSampling) {
                clamped = coordinates;
            }
            else {
                string limit = "1023 * _Internal_AbsoluteQuadSize";
                clamped = "min(max(" + coordinates + ", float2(-" + limit + ", -" + limit + ")), float2(" + limit + ", " + limit + "))";
            }
            string offset = clamped + " / _Internal_CurrentQuadSize";
            return string.Concat(new string[] { texture, ".SampleLevel(BilinearSamplerState, TransformPoint(", texture, "_Transform, index2 + ", offset, "), 0)" });
        }

        /// <summary>
        /// Builds a balanced tree of pairwise min calls for 2 to 10 arguments. Any other count
        /// returns an empty format, which makes WriteFunction return an empty string.
        /// </summary>
        private static string MinFormat(FunctionExpression function) {
            switch (function.Arguments.Count) {
                case 2:
                    return "min(({0}), ({1}))";
                case 3:
                    return "min(min(({0}), ({1})), ({2}))";
                case 4:
                    return "min(min(({0}), ({1})), min(({2}), ({3})))";
                case 5:
                    return "min(min(min(({0}), ({1})), min(({2}), ({3}))), ({4}))";
                case 6:
                    return "min(min(min(({0}), ({1})), min(({2}), ({3}))), min(({4}), ({5})))";
                case 7:
                    return "min(min(min(({0}), ({1})), min(({2}), ({3}))), min(min(({4}), ({5})), ({6})))";
                case 8:
                    return "min(min(min(({0}), ({1})), min(({2}), ({3}))), min(min(({4}), ({5})), min(({6}), ({7}))))";
                case 9:
                    return "min(min(min(min(({0}), ({1})), min(({2}), ({3}))), min(min(({4}), ({5})), min(({6}), ({7})))), ({8}))";
                case 10:
                    return "min(min(min(min(({0}), ({1})), min(({2}), ({3}))), min(min(({4}), ({5})), min(({6}), ({7})))), min(({8}), ({9})))";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Mirrors MinFormat with max, using the same nesting and the same 2-to-10 range.
        /// </summary>
        private static string MaxFormat(FunctionExpression function) {
            switch (function.Arguments.Count) {
                case 2:
                    return "max(({0}), ({1}))";
                case 3:
                    return "max(max(({0}), ({1})), ({2}))";
                case 4:
                    return "max(max(({0}), ({1})), max(({2}), ({3})))";
                case 5:
                    return "max(max(max(({0}), ({1})), max(({2}), ({3}))), ({4}))";
                case 6:
                    return "max(max(max(({0}), ({1})), max(({2}), ({3}))), max(({4}), ({5})))";
                case 7:
                    return "max(max(max(({0}), ({1})), max(({2}), ({3}))), max(max(({4}), ({5})), ({6})))";
                case 8:
                    return "max(max(max(({0}), ({1})), max(({2}), ({3}))), max(max(({4}), ({5})), max(({6}), ({7}))))";
                case 9:
                    return "max(max(max(max(({0}), ({1})), max(({2}), ({3}))), max(max(({4}), ({5})), max(({6}), ({7})))), ({8}))";
                case 10:
                    return "max(max(max(max(({0}), ({1})), max(({2}), ({3}))), max(max(({4}), ({5})), max(({6}), ({7})))), max(({8}), ({9})))";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Sums all the arguments and divides by their count written as a literal, so three
        /// arguments divide by 3.0. Other counts yield an empty format.
        /// </summary>
        private static string AverageFormat(FunctionExpression function) {
            switch (function.Arguments.Count) {
                case 2:
                    return "((({0}) + ({1})) / 2.0)";
                case 3:
                    return "((({0}) + ({1}) + ({2})) / 3.0)";
                case 4:
                    return "((({0}) + ({1}) + ({2}) + ({3})) / 4.0)";
                case 5:
                    return "((({0}) + ({1}) + ({2}) + ({3}) + ({4})) / 5.0)";
                case 6:
                    return "((({0}) + ({1}) + ({2}) + ({3}) + ({4}) + ({5})) / 6.0)";
                case 7:
                    return "((({0}) + ({1}) + ({2}) + ({3}) + ({4}) + ({5}) + ({6})) / 7.0)";
                case 8:
                    return "((({0}) + ({1}) + ({2}) + ({3}) + ({4}) + ({5}) + ({6}) + ({7})) / 8.0)";
                case 9:
                    return "((({0}) + ({1}) + ({2}) + ({3}) + ({4}) + ({5}) + ({6}) + ({7}) + ({8})) / 9.0)";
                case 10:
                    return "((({0}) + ({1}) + ({2}) + ({3}) + ({4}) + ({5}) + ({6}) + ({7}) + ({8}) + ({9})) / 10.0)";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Minimum(tex) expands to the constant-buffer field tex_MinimumValue. The first argument
        /// must be a SymbolExpression, or the cast throws InvalidCastException.
        /// </summary>
        private string MinimumValueFormat(FunctionExpression function) {
            return ((SymbolExpression)function.Arguments[0]).Symbol.Name + "_MinimumValue";
        }

        /// <summary>
        /// Maximum(tex) expands to tex_MaximumValue, with the same cast requirement on the first
        /// argument.
        /// </summary>
        private string MaximumValueFormat(FunctionExpression function) {
            return ((SymbolExpression)function.Arguments[0]).Symbol.Name + "_MaximumValue";
        }

        /// <summary>
        /// The bounds come from IBounds for Unbounded and Minimum kinds. Any other kind yields 0
        /// here and in GetMaximum, so the clamp range becomes [0,0].
        /// </summary>
        private float GetMinimum(int index) {
            switch (this.outputTextures[index].Kind) {
                case BoundsKind.Unbounded:
                    return Bounds.Single_2;
                case BoundsKind.Minimum:
                    return Bounds.Single_4;
                default:
                    return 0f;
            }
        }

        private float GetMaximum(int index) {
            switch (this.outputTextures[index].Kind) {
                case BoundsKind.Unbounded:
                    return Bounds.Single_3;
                case BoundsKind.Minimum:
                    return Bounds.Single_5;
                default:
                    return 0f;
            }
        }

        private void AppendLine(string line) {
            this.builder.AppendLine(line);
        }

        /// <summary>
        /// The service is resolved through ServiceLocator on every get, so each call to GetMinimum
        /// or GetMaximum performs a fresh lookup.
        /// </summary>
        private IBounds Bounds {
            get {
                return ServiceLocator.Resolve<IBounds>();
            }
        }
    }

    /// <summary>
    /// Pairs a texture name with its BoundsKind. The name is declared as an RWTexture2D, and the
    /// kind selects the clamp range in WriteClampedStore.
    /// </summary>
    internal sealed class OutputTexture {
        private readonly BoundsKind kind;

        private readonly string name;

        public OutputTexture(BoundsKind kind, string name) {
            this.kind = kind;
            this.name = name;
        }

        public BoundsKind Kind {
            get {
                return this.kind;
            }
        }

        public string Name {
            get {
                return this.name;
            }
        }
    }

    /// <summary>
    /// Holds the expression common to all statements. The base type itself is not registered in
    /// statementWriters, so only its three subclasses can be written.
    /// </summary>
    internal class Statement {
        private readonly IEvalContext expression;

        public Statement(IEvalContext expression) {
            this.expression = expression;
        }

        public IEvalContext Expression {
            get {
                return this.expression;
            }
        }
    }

    /// <summary>
    /// Index points into the output texture list given to Generate.
    /// </summary>
    internal sealed class ClampedStoreStatement : Statement {
        private readonly int index;

        public ClampedStoreStatement(int index, IEvalContext expression) : base(expression) {
            this.index = index;
        }

        public int Index {
            get {
                return this.index;
            }
        }
    }

    /// <summary>
    /// Index points into the variables list given to Generate.
    /// </summary>
    internal sealed class VariableDeclaration : Statement {
        private readonly int index;

        public VariableDeclaration(int index, IEvalContext expression) : base(expression) {
            this.index = index;
        }

        public int Index {
            get {
                return this.index;
            }
        }
    }

    /// <summary>
    /// Index points into the variables list, and the statement reassigns a variable that is already
    /// declared.
    /// </summary>
    internal sealed class AssignmentStatement : Statement {
        private readonly int index;

        public AssignmentStatement(int index, IEvalContext expression) : base(expression) {
            this.index = index;
        }

        public int Index {
            get {
                return this.index;
            }
        }
    }

    /// <summary>
    /// Only the token's Weight is printed, by WriteConstant.
    /// </summary>
    internal sealed class ConstantExpression : IEvalContext {
        private readonly WeightedToken value;

        public ConstantExpression(WeightedToken value) {
            this.value = value;
        }

        public WeightedToken Value {
            get {
                return this.value;
            }
        }
    }

    /// <summary>
    /// The token's Name is resolved by WriteSymbol and read directly by MinimumValueFormat and
    /// MaximumValueFormat.
    /// </summary>
    internal sealed class SymbolExpression : IEvalContext {
        private readonly NamedFloatToken symbol;

        public SymbolExpression(NamedFloatToken symbol) {
            this.symbol = symbol;
        }

        public NamedFloatToken Symbol {
            get {
                return this.symbol;
            }
        }
    }

    /// <summary>
    /// The operator's Name must be a key of unaryOperators.
    /// </summary>
    internal sealed class UnaryExpression : IEvalContext {
        private readonly IntegerHandlerToken op;

        private readonly IEvalContext operand;

        public UnaryExpression(IntegerHandlerToken op, IEvalContext operand) {
            this.op = op;
            this.operand = operand;
        }

        public IntegerHandlerToken Operator {
            get {
                return this.op;
            }
        }

        public IEvalContext Operand {
            get {
                return this.operand;
            }
        }
    }

    /// <summary>
    /// The operator's Name must be a key of binaryOperators, and both children are written
    /// recursively.
    /// </summary>
    internal sealed class BinaryExpression : IEvalContext {
        private readonly IntegerOperationToken op;

        private readonly IEvalContext left;

        private readonly IEvalContext right;

        public BinaryExpression(IntegerOperationToken op, IEvalContext left, IEvalContext right) {
            this.op = op;
            this.left = left;
            this.right = right;
        }

        public IntegerOperationToken Operator {
            get {
                return this.op;
            }
        }

        public IEvalContext Left {
            get {
                return this.left;
            }
        }

        public IEvalContext Right {
            get {
                return this.right;
            }
        }
    }

    /// <summary>
    /// ToArray copies the argument sequence once at construction. Arguments wraps that array in a
    /// new read-only view on each get without copying it.
    /// </summary>
    internal sealed class FunctionExpression : IEvalContext {
        private readonly RangedValidatorToken function;

        private IEvalContext[] arguments;

        public FunctionExpression(RangedValidatorToken function, IEnumerable<IEvalContext> arguments) {
            this.function = function;
            this.arguments = Enumerable.ToArray<IEvalContext>(arguments);
        }

        public RangedValidatorToken Function {
            get {
                return this.function;
            }
        }

        public ReadOnlyCollection<IEvalContext> Arguments {
            get {
                return Array.AsReadOnly(this.arguments);
            }
        }
    }

    /// <summary>
    /// Stores the coordinates like FunctionExpression does. WriteSample reads elements 0 and 1, so
    /// at least two are required.
    /// </summary>
    internal sealed class SampleExpression : IEvalContext {
        private readonly RangedProviderToken texture;

        private IEvalContext[] coordinates;

        public SampleExpression(RangedProviderToken texture, IEnumerable<IEvalContext> coordinates) {
            this.texture = texture;
            this.coordinates = Enumerable.ToArray<IEvalContext>(coordinates);
        }

        public RangedProviderToken Texture {
            get {
                return this.texture;
            }
        }

        public ReadOnlyCollection<IEvalContext> Coordinates {
            get {
                return Array.AsReadOnly(this.coordinates);
            }
        }
    }
}
