/*
 * Compiles a line-based assignment script into shader source. Parse resets its per-run state and
 * registers the names a script may use with ExpressionFunctions: fixed built-ins, parameters,
 * inputs and, optionally, Minimum and Maximum. It then reads the script one line at a time. Each
 * non-empty line has the form target = expression; the evaluator checks the expression, and the
 * resulting tree becomes an output store, a reassignment or a new local declaration. After the
 * last line every output must have been stored, and the collected names and statements go to
 * ShaderGenerator.
 */
using System.Collections.Generic;
using System.Linq;
using static System.Environment;
using static System.StringComparison;

namespace TerrainNodes
{
    sealed class NodeScriptParser
    {
        private const int NotFound = -1;

        private readonly List<string> inputNames;

        private readonly List<string> parameterNames;

        /// <summary>
        /// An output's position in this list is the index stored in its ClampedStoreStatement, so
        /// list order matters.
        /// </summary>
        private readonly List<OutputTexture> outputs;

        private readonly List<Statement> statements;

        /// <summary>
        /// Filled while lines are parsed and cleared at the start of each Parse. A local's position
        /// here is the index used by both its declaration and its later assignments.
        /// </summary>
        private readonly List<string> localNames;

        private readonly ParserOptions options;

        /// <summary>
        /// Holds the constants, commands and functions registered by Parse, and after each Evaluate
        /// the tree of the last expression read.
        /// </summary>
        private readonly ExpressionFunctions evaluator = new ExpressionFunctions();

        private const string LineComment = "//";

        private const string HashComment = "#";

        public NodeScriptParser(
        IEnumerable<string> inputs,
        IEnumerable<string> parameters,
        IEnumerable<OutputTexture> outputDefinitions,
        ParserOptions parserOptions)
        {
            // ToList gives the parser its own copies, so later changes the caller makes to the
            // passed sequences do not reach it. ParserOptions is a struct and is copied as well.
            inputNames = inputs.ToList();
            parameterNames = parameters.ToList();
            outputs = outputDefinitions.ToList();
            statements = new List<Statement>();
            localNames = new List<string>();
            options = parserOptions;
        }

        public string Parse(string script)
        {
            // State is reset before any names are registered, so one parser can parse several
            // scripts in turn.
            statements.Clear();
            localNames.Clear();
            evaluator.ClearConstants();
            AddBuiltInConstants();
            parameterNames.ForEach(AddParameter);
            // With UseDerivedInputs each input is registered as a command; otherwise it is
            // registered as a plain constant, like a parameter.
            if (options.UseDerivedInputs)
                inputNames.ForEach(AddDerivedInput);
            else
                inputNames.ForEach(AddInputConstant);
            AddRangeFunctions();
            // Lines split only on Environment.NewLine, so a script whose line endings differ from
            // the running platform's reads as fewer lines. StringSplitOptions.None keeps empty
            // lines, which keeps lineIndex aligned with the script.
            var lines = script.Split(new[] { NewLine }, System.StringSplitOptions.None);
            var lineIndex = 0;
            foreach (var line in lines)
            {
                ParseLine(line, lineIndex);
                lineIndex++;
            }

            // Throws for the first output, in definition order, that no line stored.
            for (var i = 0; i < outputs.Count; i++)
                if (!IsOutputAssigned(i))
                    throw new OutputNotComputedException(outputs[i].Name, 0, 0);

            var generator = new ShaderGenerator();
            return generator.Generate(inputNames.AsReadOnly(), parameterNames.AsReadOnly(), outputs.AsReadOnly(),
                localNames.AsReadOnly(), statements.AsReadOnly(), options.AllowUnusedInputs);
        }

        private void AddBuiltInConstants()
        {
            // Built-in names available to every script; the evaluator sees each one as 1.
            evaluator.AddConstant("x", 1f);
            evaluator.AddConstant("y", 1f);
            evaluator.AddConstant("Width", 1f);
            evaluator.AddConstant("Height", 1f);
            evaluator.AddConstant("QuadSize", 1f);
        }

        private void AddRangeFunctions()
        {
            if (options.EnableRanges)
            {
                // Both functions take one argument and share EvaluateRangeFunction. They exist
                // only when EnableRanges is set.
                evaluator.AddFunction("Minimum", 1, EvaluateRangeFunction);
                evaluator.AddFunction("Maximum", 1, EvaluateRangeFunction);
            }
        }

        /// <summary>
        /// Accepts only a SymbolExpression that names a declared input, and evaluates to 1f for it.
        /// Minimum(k) with k a parameter throws ColorMapImportException, because k is not in
        /// inputNames.
        /// </summary>
        private float EvaluateRangeFunction(List<float> values, List<IEvalContext> arguments)
        {
            if (!(arguments[0] is SymbolExpression symbolExpression) || !inputNames.Contains(symbolExpression.Symbol.Name))
                throw new ColorMapImportException();
            return 1f;
        }

        private void ParseLine(string line, int lineIndex)
        {
            // Cuts at the first // and then at the first #, so "h = a + 1 # note" becomes "h = a +
            // 1". Either marker anywhere ends the line at that point.
            var content = StripComment(StripComment(line, LineComment), HashComment).Trim();
            if (content.Length == 0)
                return;
            // Exactly one '=' is allowed. Empty lines have already returned, so "a = b = c" or a
            // line with no '=' raises SyntaxErrorException with the zero-based line index.
            var parts = content.Split('=');
            if (parts.Length != 2)
                throw new SyntaxErrorException(content, 0, lineIndex);
            var expression = parts[1];
            try
            {
                // The expression is checked before the target is resolved, so a new local is not
                // yet known to its own expression. The numeric result is discarded; only the tree
                // left in EvaluationTree is stored.
                evaluator.Evaluate(expression);
            }
            catch (FormulaException exception)
            {
                exception.Line = 0;
                exception.Column = lineIndex;
                // The caught exception is rethrown after its position fields are filled in.
                throw exception;
            }
            var compiledExpression = evaluator.EvaluationTree;
            var target = parts[0].Trim();
            var outputIndex = FindOutputIndex(target);
            // Outputs are matched before locals, so a local can never take an output's name. Each
            // output may be stored only once; a second store throws
            // OutputAlreadyComputedException.
            if (outputIndex != NotFound)
            {
                if (IsOutputAssigned(outputIndex))
                    throw new OutputAlreadyComputedException(target, 0, lineIndex);
                statements.Add(new ClampedStoreStatement(outputIndex, compiledExpression));
                return;
            }

            var localIndex = FindLocalIndex(target);
            if (localIndex != NotFound)
            {
                // An existing local gets a plain reassignment, and any number of these is allowed.
                statements.Add(new AssignmentStatement(localIndex, compiledExpression));
                return;
            }

            // Any other target declares a new local. It must be a valid identifier, takes the next
            // index, and is registered with the evaluator so later lines can read it.
            if (!IsValidIdentifier(target))
                throw new SyntaxErrorException(target, 0, lineIndex);
            localIndex = localNames.Count;
            localNames.Add(target);
            statements.Add(new VariableDeclaration(localIndex, compiledExpression));
            evaluator.AddConstant(target, 1f);
        }

        private bool IsOutputAssigned(int index)
        {
            // Scans every statement, so the cost grows with script length. Only clamped stores
            // count, matched by output index.
            return statements.OfType<ClampedStoreStatement>().Any<ClampedStoreStatement>(x => x.Index == index);
        }

        private string StripComment(string text, string marker)
        {
            // Returns the text before the marker's first occurrence, or the whole text when the
            // marker is absent.
            var position = text.IndexOf(marker);
            if (position != -1)
                return text.Substring(0, position);
            return text;
        }

        private int FindOutputIndex(string name)
        {
            // Uses an ordinal case-insensitive comparison, so "HEIGHT" finds an output named
            // "Height"; FindLocalIndex matches locals the same way.
            var index = outputs.FindIndex(x => x.Name.Equals(name, OrdinalIgnoreCase));
            if (index == NotFound)
                return NotFound;
            return index;
        }

        private int FindLocalIndex(string name)
        {
            var index = localNames.FindIndex(x => x.Equals(name, OrdinalIgnoreCase));
            if (index == NotFound)
                return NotFound;
            return index;
        }

        private bool IsValidIdentifier(string name)
        {
            if (name.Length == 0)
                return false;
            // The non-ASCII check runs first, so the letter tests below only see ASCII, where
            // letters are A to Z and a to z. The result is that "h2_a" passes while "2h", "_h" and
            // "hé" fail.
            if (name.Any(x => x > '\u007f'))
                return false;
            if (!char.IsLetter(name[0]))
                return false;
            if (name.Any(x => !char.IsLetterOrDigit(x) && x != '_'))
                return false;
            return true;
        }

        private void AddParameter(string name)
        {
            evaluator.AddConstant(name, 1f);
        }

        private void AddDerivedInput(string name)
        {
            // In derived mode an input is added as a command with 2 as its count argument and a
            // body that returns 0f.
            evaluator.AddCommand(name, 2, values => 0f);
        }

        private void AddInputConstant(string name)
        {
            evaluator.AddConstant(name, 1f);
        }
    }
}
