/*
 * Parses and evaluates an arithmetic formula in one left-to-right pass, computing the float result
 * and building an expression tree at the same time. Evaluate first runs the text through an
 * ordered list of token readers, each of which either consumes a prefix of the remaining text or
 * declines. It then dispatches each token to a handler chosen by the token's runtime type.
 * Operators, opening parentheses, function openers and argument separators wait on tokenStack, and
 * each operand is reduced against them at once unless the next token is a tighter-binding binary
 * operator. stepStack holds one expression node per operand on tokenStack, and the last node left
 * becomes EvaluationTree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace TerrainNodes
{
  internal class FormulaEvaluator
  {
    /// <summary>
    /// ReadToken tries these in order for each token and takes the first non-null result, so the
    /// order settles ambiguities.
    /// </summary>
    private readonly List<TokenReader> tokenReaders;
    private const char Space = ' ';
    private const char Tab = '\t';
    private const string ArgumentSeparators = ",;";
    /// <summary>
    /// This class never adds to the operator lists. Names are matched by case-sensitive StartsWith
    /// in list order, so a name that is a prefix of another must come after it, or the longer one
    /// can never be read.
    /// </summary>
    protected readonly List<IntegerHandlerToken> PrefixOperators = new List<IntegerHandlerToken>();
    /// <summary>
    /// Index acts as precedence: a lower Index binds tighter, and an equal Index reduces at once,
    /// which makes operators of one level left-associative.
    /// </summary>
    protected readonly List<IntegerOperationToken> BinaryOperators = new List<IntegerOperationToken>();
    protected readonly List<RangedValidatorToken> Functions = new List<RangedValidatorToken>();
    protected readonly List<RangedProviderToken> BracketFunctions = new List<RangedProviderToken>();
    /// <summary>
    /// Constants are matched case-insensitively in insertion order, so when two share a name the
    /// first one added wins.
    /// </summary>
    private readonly List<NamedFloatToken> constants = new List<NamedFloatToken>();
    /// <summary>
    /// Holds the non-space tokens of the current formula. During reading it gives the look-behind
    /// for the prefix-or-binary decision, and during handling it gives the look-ahead through
    /// TokenAt.
    /// </summary>
    private readonly List<IDescribed> tokens = new List<IDescribed>();
    /// <summary>
    /// Holds pending operators, openers, separators and operands not yet reduced; after a valid
    /// formula exactly one operand remains.
    /// </summary>
    private readonly Stack<IDescribed> tokenStack = new Stack<IDescribed>();
    /// <summary>
    /// Runs parallel to the operands on tokenStack: every operand push also pushes its node, and
    /// every operand pop is matched by a node pop.
    /// </summary>
    private readonly Stack<IEvalContext> stepStack = new Stack<IEvalContext>();
    /// <summary>
    /// Keyed by exact runtime type, so a token of a derived class has no entry and the lookup in
    /// HandleToken throws KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<Type, TokenHandler> tokenHandlers;
    private IEvalContext evaluationTree;

    public IEvalContext EvaluationTree
    {
      get => this.evaluationTree;
      private set => this.evaluationTree = value;
    }

    /// <summary>
    /// Spaces are read first so blanks never reach the other readers. The prefix reader comes
    /// before the binary reader, so a symbol found in both lists reads as prefix wherever both
    /// readers would accept it.
    /// </summary>
    public FormulaEvaluator()
    {
      this.tokenReaders = new List<TokenReader>()
      {
        new TokenReader(this.ReadSpace),
        new TokenReader(this.ReadSeparator),
        new TokenReader(this.ReadParenthesis),
        new TokenReader(this.ReadNumber),
        new TokenReader(this.ReadPrefixOperator),
        new TokenReader(this.ReadBinaryOperator),
        new TokenReader(this.ReadConstant),
        new TokenReader(this.ReadFunction),
        new TokenReader(this.ReadCloseBracket),
        new TokenReader(this.ReadBracketFunction)
      };
      // Tokens that wait for a later partner are simply pushed. Numbers and constants are operands
      // that trigger reduction, and the two closers resolve back to their openers.
      this.tokenHandlers = new Dictionary<Type, TokenHandler>();
      this.tokenHandlers[typeof (IntegerHandlerToken)] = new TokenHandler(this.PushToken);
      this.tokenHandlers[typeof (IntegerOperationToken)] = new TokenHandler(this.PushToken);
      this.tokenHandlers[typeof (OpenParenToken)] = new TokenHandler(this.PushToken);
      this.tokenHandlers[typeof (RangedValidatorToken)] = new TokenHandler(this.PushToken);
      this.tokenHandlers[typeof (RangedProviderToken)] = new TokenHandler(this.PushToken);
      this.tokenHandlers[typeof (LiteralToken)] = new TokenHandler(this.PushToken);
      this.tokenHandlers[typeof (WeightedToken)] = new TokenHandler(this.HandleNumber);
      this.tokenHandlers[typeof (CloseParenToken)] = new TokenHandler(this.HandleCloseParen);
      this.tokenHandlers[typeof (CloseBracketToken)] = new TokenHandler(this.HandleCloseBracket);
      this.tokenHandlers[typeof (NamedFloatToken)] = new TokenHandler(this.HandleConstant);
    }

    public void ClearConstants() => this.constants.Clear();

    public void AddConstant(string name, float value) => this.constants.Add(new NamedFloatToken(name, value));

    /// <summary>
    /// All state is reset first, so EvaluationTree stays null if this call throws. Example, with
    /// '*' having a lower Index than '+': '1+2*3' yields the tokens 1, +, 2, *, 3. The 2 waits
    /// because '*' binds tighter, then 3 reduces 2*3=6, and the recursive push of 6 reduces 1+6=7,
    /// leaving one operand.
    /// </summary>
    public float Evaluate(string formula)
    {
      this.tokens.Clear();
      this.tokenStack.Clear();
      this.stepStack.Clear();
      this.EvaluationTree = null;
      string remaining = formula;
      // Every reader indexes text[0], so this condition keeps them from seeing an empty string; an
      // empty or blank formula yields no tokens.
      while (remaining.Length > 0)
      {
        IDescribed token = this.ReadToken(ref remaining);
        if (!(token is SpaceToken))
          this.tokens.Add(token);
      }
      // Handling starts only after the whole text has been read, because the handlers look one
      // token ahead.
      int count = this.tokens.Count;
      for (int index = 0; index < count; ++index)
        this.HandleToken(index);
      // A single leftover entry that is not an operand, as with '(' alone, passes this check and
      // fails in PopOperand instead.
      if (this.tokenStack.Count != 1) {
        throw this.CreateIncompleteFormulaException();
      }
      IDescribed result = this.PopOperand(null);
      this.EvaluationTree = this.stepStack.Pop();
      return this.GetValue(result);
    }

    /// <summary>
    /// Called only when the stack does not hold exactly one entry. A Stack enumerates from top to
    /// bottom, so index Count - 1 is the entry pushed first. An opener left at the bottom means its
    /// closer never came. Otherwise, as with '1+', which leaves 1 and '+', the second entry from
    /// the bottom names the syntax error; at least two entries exist in that case.
    /// </summary>
    private FormulaException CreateIncompleteFormulaException()
    {
      if (this.tokenStack.Count == 0)
        return new EmptyFormulaException();
      IDescribed bottom = this.tokenStack.ElementAt<IDescribed>(this.tokenStack.Count - 1);
      if (!(bottom is OpenParenToken) && !(bottom is RangedValidatorToken))
      {
        if (bottom is RangedProviderToken)
          return new MissingRightBracketException(bottom.Description);
        IDescribed next = this.tokenStack.ElementAt<IDescribed>(this.tokenStack.Count - 2);
        return new SyntaxErrorException(next.Description);
      }
      return new MissingRightParenthesisException(bottom.Description);
    }

    /// <summary>
    /// When no reader accepts the text, the error quotes the remaining text up to its first space
    /// character; a tab does not end that excerpt.
    /// </summary>
    private IDescribed ReadToken(ref string text)
    {
      using (List<TokenReader>.Enumerator enumerator = this.tokenReaders.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          IDescribed token = enumerator.Current.Invoke(ref text);
          if (token != null)
            return token;
        }
      }
      throw new SyntaxErrorException(text.Split(' ')[0]);
    }

    private void HandleToken(int index)
    {
      IDescribed token = this.tokens[index];
      this.tokenHandlers[token.GetType()].Invoke(index);
    }

    private IDescribed ReadSpace(ref string text)
    {
      if (text[0] != Space && text[0] != Tab)
        return null;
      text = text.Substring(1);
      return new SpaceToken();
    }

    private IDescribed ReadSeparator(ref string text)
    {
      string str = text.Substring(0, 1);
      if (!FormulaEvaluator.ArgumentSeparators.Contains(str))
        return null;
      text = text.Substring(1);
      return new LiteralToken(str);
    }

    private IDescribed ReadNumber(ref string text)
    {
      // Matches digits, an optional decimal separator of the current culture and more digits.
      // Where '.' is the separator, '12', '1.5' and '1.' are numbers but '.5' is not. There is no
      // sign or exponent, so a minus comes from a prefix operator. Regex.Match can find a match
      // further along the text, so StartsWith confirms the match is at the start.
      Match match = Regex.Match(text, "[0-9]+\\" + this.GetDecimalSeparator().ToString() + "?[0-9]*");
      if (!match.Success || !text.StartsWith(match.Value))
        return null;
      float result;
      try
      {
        // Parsing uses the same current culture as the pattern, and an OverflowException becomes
        // NumberTooBigException quoting the matched digits.
        result = float.Parse(match.Value);
      }
      catch (OverflowException)
      {
        throw new NumberTooBigException(match.Value);
      }
      text = text.Substring(match.Value.Length);
      // The description is the parsed value formatted again, not the original digits.
      return new WeightedToken(result, result.ToString());
    }

    /// <summary>
    /// After a number, a constant, ')' or ']', a prefix operator is not allowed, so this reader
    /// declines. At the very start and after any other token, it accepts.
    /// </summary>
    private IDescribed ReadPrefixOperator(ref string text)
    {
      if (this.tokens.Count > 0)
      {
        switch (this.tokens[this.tokens.Count - 1])
        {
          case WeightedToken _:
          case NamedFloatToken _:
          case CloseParenToken _:
          case CloseBracketToken _:
            return null;
        }
      }
      using (List<IntegerHandlerToken>.Enumerator enumerator = this.PrefixOperators.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          IntegerHandlerToken current = enumerator.Current;
          if (text.StartsWith(current.Name))
          {
            text = text.Substring(current.Name.Length);
            return current;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Accepts only right after a number, constant, ')' or ']', or before any token has been read.
    /// In the latter case a leading binary operator is read and later fails in PopOperand for lack
    /// of a left operand.
    /// </summary>
    private IDescribed ReadBinaryOperator(ref string text)
    {
      if (this.tokens.Count > 0)
      {
        switch (this.tokens[this.tokens.Count - 1])
        {
          case WeightedToken _:
          case NamedFloatToken _:
          case CloseParenToken _:
          case CloseBracketToken _:
            break;
          default:
            return null;
        }
      }
      using (List<IntegerOperationToken>.Enumerator enumerator = this.BinaryOperators.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          IntegerOperationToken current = enumerator.Current;
          if (text.StartsWith(current.Name))
          {
            text = text.Substring(current.Name.Length);
            return current;
          }
        }
      }
      return null;
    }

    private IDescribed ReadParenthesis(ref string text)
    {
      if (text[0] == '(')
      {
        text = text.Substring(1);
        return new OpenParenToken();
      }
      if (text[0] != ')')
        return null;
      text = text.Substring(1);
      return new CloseParenToken();
    }

    private IDescribed ReadCloseBracket(ref string text)
    {
      if (text[0] != ']')
        return null;
      text = text.Substring(1);
      return new CloseBracketToken();
    }

    /// <summary>
    /// A match must end at a name boundary, where the next character is not a letter, digit or
    /// underscore. So with a constant 'a', the text 'ab' is not read as 'a' followed by 'b'.
    /// </summary>
    private IDescribed ReadConstant(ref string text)
    {
      using (List<NamedFloatToken>.Enumerator enumerator = this.constants.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          NamedFloatToken current = enumerator.Current;
          if (text.StartsWith(current.Name, StringComparison.OrdinalIgnoreCase))
          {
            int length = current.Name.Length;
            if (text.Length <= length || !char.IsLetterOrDigit(text[length]) && text[length] != '_')
            {
              text = text.Substring(length);
              return current;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// The name, any spaces or tabs, and '(' are consumed as one token, which then serves as the
    /// call's opening parenthesis. A name not followed by '(' is declined. Because constants are
    /// read earlier, a constant sharing a function's name wins on 'name(', since '(' counts as a
    /// name boundary.
    /// </summary>
    private IDescribed ReadFunction(ref string text)
    {
      using (List<RangedValidatorToken>.Enumerator enumerator = this.Functions.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          RangedValidatorToken current = enumerator.Current;
          if (text.StartsWith(current.Name, StringComparison.OrdinalIgnoreCase))
          {
            int index = current.Name.Length;
            while (text.Length > index && (text[index] == Space || text[index] == Tab))
              ++index;
            if (text.Length > index && text[index] == '(')
            {
              text = text.Substring(index + 1);
              return current;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Works like ReadFunction but with '['; the token is later paired with ']' in
    /// HandleCloseBracket.
    /// </summary>
    private IDescribed ReadBracketFunction(ref string text)
    {
      using (List<RangedProviderToken>.Enumerator enumerator = this.BracketFunctions.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          RangedProviderToken current = enumerator.Current;
          if (text.StartsWith(current.Name, StringComparison.OrdinalIgnoreCase))
          {
            int index = current.Name.Length;
            while (text.Length > index && (text[index] == Space || text[index] == Tab))
              ++index;
            if (text.Length > index && text[index] == '[')
            {
              text = text.Substring(index + 1);
              return current;
            }
          }
        }
      }
      return null;
    }

    private void PushToken(int index)
    {
      IDescribed token = this.tokens[index];
      this.tokenStack.Push(token);
    }

    /// <summary>
    /// Numbers become ConstantExpression nodes, while named constants get a SymbolExpression node
    /// instead.
    /// </summary>
    private void HandleNumber(int index)
    {
      WeightedToken number = this.tokens[index] as WeightedToken;
      this.PushOperand(number, index, new ConstantExpression(number));
    }

    private void HandleConstant(int index)
    {
      NamedFloatToken constant = this.tokens[index] as NamedFloatToken;
      this.PushOperand(constant, index, new SymbolExpression(constant));
    }

    /// <summary>
    /// Places a finished operand and its node, reducing against the operator on top unless a
    /// tighter operator follows. Reducing pops the operator and, for a binary one, the left operand
    /// and its node, computes the value, then recurses with the same index. Keeping the index keeps
    /// the look-ahead on the token after the original operand. For '1-2-3', with a single Index for
    /// '-', 2 reduces 1-2=-1 at once, and 3 then gives -1-3=-4.
    /// </summary>
    private void PushOperand(
      IDescribed operand,
      int index,
      IEvalContext step)
    {
      IDescribed top = this.PeekStack();
      // On an empty stack or after an opener or separator, nothing can be applied yet, so the
      // operand waits.
      if (top == null || top is OpenParenToken || top is RangedValidatorToken || top is RangedProviderToken || top is LiteralToken)
      {
        this.tokenStack.Push(operand);
        this.stepStack.Push(step);
        return;
      }
      // An operand directly on another operand means two values with no operator between them, as
      // in '1 2'.
      switch (top)
      {
        case WeightedToken _:
        case NamedFloatToken _:
        case CloseParenToken _:
        case CloseBracketToken _:
          throw new SyntaxErrorException(operand.Description);
      }
      float value = this.GetValue(operand);
      if (top is IntegerHandlerToken prefixOperator)
      {
        // A prefix operator applies to this operand alone unless the next binary operator binds
        // tighter. If '^' has a lower Index than prefix '-', then '-2^2' leaves 2 for '^' and
        // negates 4 afterwards.
        if (this.TokenAt(index + 1) is IntegerOperationToken nextOperator && nextOperator.Index < prefixOperator.Index)
        {
          this.tokenStack.Push(operand);
          this.stepStack.Push(step);
          return;
        }
        this.tokenStack.Pop();
        float prefixResult = prefixOperator.Handler(value);
        // The prefix result takes the operator's description for later error messages.
        this.PushOperand(new WeightedToken(prefixResult, prefixOperator.Description), index, new UnaryExpression(prefixOperator, step));
        return;
      }
      IntegerOperationToken binaryOperator = top as IntegerOperationToken;
      if (this.TokenAt(index + 1) is IntegerOperationToken followingOperator && followingOperator.Index < binaryOperator.Index)
      {
        this.tokenStack.Push(operand);
        this.stepStack.Push(step);
        return;
      }
      this.tokenStack.Pop();
      IDescribed leftOperand = this.PopOperand(binaryOperator);
      IEvalContext leftStep = this.stepStack.Pop();
      float binaryResult = binaryOperator.Operation(this.GetValue(leftOperand), value);
      // The combined value keeps the left operand's description.
      this.PushOperand(new WeightedToken(binaryResult, leftOperand.Description), index, new BinaryExpression(binaryOperator, leftStep, step));
    }

    /// <summary>
    /// Only numbers and named constants reach here; a constant's value is read from its token.
    /// </summary>
    private float GetValue(IDescribed operand)
    {
      WeightedToken number = operand as WeightedToken;
      return number != null ? number.Weight : ((NamedFloatToken) operand).Value;
    }

    /// <summary>
    /// Pops the operand before ')' and the entry beneath it. A bare '(' only groups, so the operand
    /// is pushed again and operators waiting outside the parentheses now apply to it. Otherwise
    /// separators and operands must alternate back to a function opener. Since an operand must
    /// precede ')', 'f()' fails with NumberOrVariableExpected, so every call has at least one
    /// argument.
    /// </summary>
    private void HandleCloseParen(int index)
    {
      IDescribed closing = this.TokenAt(index);
      IDescribed operand = this.PopOperand(closing);
      IDescribed opening = this.PopStack();
      if (opening is OpenParenToken)
      {
        this.PushOperand(operand, index, this.stepStack.Pop());
      }
      else
      {
        List<float> arguments = new List<float>();
        List<IEvalContext> argumentSteps = new List<IEvalContext>();
        argumentSteps.Add(this.stepStack.Pop());
        arguments.Add(this.GetValue(operand));
        // A separator with no function opener beneath it, as in '(1,2)', reaches the
        // OpenParenToken in the default case and raises a syntax error. An empty stack means ')'
        // had no opener.
        for (; !(opening is RangedValidatorToken); opening = this.PopStack())
        {
          switch (opening)
          {
            case null:
              throw new SyntaxErrorException(")");
            case LiteralToken _:
              operand = this.PopOperand(closing);
              // Inserting at the front restores left-to-right argument order, because the stack
              // gives arguments back last first.
              arguments.Insert(0, this.GetValue(operand));
              argumentSteps.Insert(0, this.stepStack.Pop());
              continue;
            default:
              throw new SyntaxErrorException(opening.Description);
          }
        }
        RangedValidatorToken function = opening as RangedValidatorToken;
        // Minimum and Maximum are inclusive bounds on the argument count.
        if (arguments.Count < function.Minimum)
          throw new TooFewArgumentsException(function.Name);
        if (arguments.Count > function.Maximum) {
          throw new TooManyArgumentsException(function.Name);
        }
        // The function body receives both the argument values and their nodes.
        float result = function.Body(arguments, argumentSteps);
        this.PushOperand(new WeightedToken(result, function.Description), index, new FunctionExpression(function, argumentSteps));
      }
    }

    /// <summary>
    /// Follows the same scheme as the function branch of HandleCloseParen but ends at a
    /// bracket-function opener. Its body receives only the values, while the nodes go into the
    /// SampleExpression.
    /// </summary>
    private void HandleCloseBracket(int index)
    {
      IDescribed closing = this.TokenAt(index);
      List<float> arguments = new List<float>();
      List<IEvalContext> argumentSteps = new List<IEvalContext>();
      IDescribed operand = this.PopOperand(closing);
      arguments.Add(this.GetValue(operand));
      argumentSteps.Add(this.stepStack.Pop());
      IDescribed opening = this.PopStack();
      for (; !(opening is RangedProviderToken); opening = this.PopStack())
      {
        switch (opening)
        {
          case null:
            throw new SyntaxErrorException("]");
          case LiteralToken _:
            operand = this.PopOperand(closing);
            arguments.Insert(0, this.GetValue(operand));
            argumentSteps.Insert(0, this.stepStack.Pop());
            continue;
          default:
            throw new SyntaxErrorException(opening.Description);
        }
      }
      RangedProviderToken function = opening as RangedProviderToken;
      if (arguments.Count < function.Minimum)
        throw new TooFewArgumentsException(function.Name);
      if (arguments.Count > function.Maximum) {
        throw new TooManyArgumentsException(function.Name);
      }
      float result = function.Body(arguments);
      this.PushOperand(new WeightedToken(result, function.Description), index, new SampleExpression(function, argumentSteps));
    }

    /// <summary>
    /// Returns null past the last token, which PushOperand treats as no following operator.
    /// </summary>
    private IDescribed TokenAt(int index) => index >= this.tokens.Count ? null : this.tokens[index];

    private IDescribed PeekStack() => this.tokenStack.Count <= 0 ? null : this.tokenStack.Peek();

    /// <summary>
    /// The error text uses the context token's description, else the popped token's, else an empty
    /// string when the stack was empty and there was no context.
    /// </summary>
    private IDescribed PopOperand(IDescribed context)
    {
      IDescribed token = this.PopStack();
      if (!(token is WeightedToken) && !(token is NamedFloatToken))
        throw new NumberOrVariableExpectedException(context?.Description ?? token?.Description ?? "");
      return token;
    }

    private IDescribed PopStack() => this.tokenStack.Count <= 0 ? null : this.tokenStack.Pop();

    /// <summary>
    /// Only the first character of the culture's separator is used in the number pattern.
    /// </summary>
    private char GetDecimalSeparator()
    {
      return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
    }

    private delegate IDescribed TokenReader(ref string value);

    private delegate void TokenHandler(int tokenIndex);
  }
}
