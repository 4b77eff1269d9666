/*
 * Defines the errors raised for formulas, all derived from one abstract base that stores the
 * offending text and an optional line and column. The subclasses add no behaviour beyond their
 * type, and ErrorMessageResolver chooses the message by that concrete type and inserts Text into
 * it.
 */
using System;

namespace TerrainNodes
{
  public abstract class FormulaException : System.Exception
  {
    private readonly string text;
    private int line;
    private int column;

    /// <summary>
    /// The text is stored only in this class's field and is not passed to System.Exception, so
    /// Message keeps the framework's default. Line and column default to 0 and can be set after
    /// construction, while Text is fixed.
    /// </summary>
    public FormulaException(string text, int line = 0, int column = 0)
    {
      this.text = text;
      this.Line = line;
      this.Column = column;
    }

    public string Text => this.text;

    public int Line
    {
      get => this.line;
      set => this.line = value;
    }

    public int Column
    {
      get => this.column;
      set => this.column = value;
    }
  }

  internal sealed class SyntaxErrorException : FormulaException
  {
    public SyntaxErrorException(string text, int line = 0, int column = 0)
      : base(text, line, column)
    {
    }
  }

  internal sealed class EmptyFormulaException : FormulaException
  {
    /// <summary>
    /// Created with an empty text, since an empty formula has no token to quote.
    /// </summary>
    public EmptyFormulaException()
      : base("")
    {
    }
  }

  internal sealed class MissingRightParenthesisException : FormulaException
  {
    public MissingRightParenthesisException(string text)
      : base(text)
    {
    }
  }

  internal sealed class MissingRightBracketException : FormulaException
  {
    public MissingRightBracketException(string text)
      : base(text)
    {
    }
  }

  internal sealed class NumberOrVariableExpectedException : FormulaException
  {
    public NumberOrVariableExpectedException(string text)
      : base(text)
    {
    }
  }

  internal sealed class NumberTooBigException : FormulaException
  {
    public NumberTooBigException(string text)
      : base(text)
    {
    }
  }

  internal sealed class TooFewArgumentsException : FormulaException
  {
    public TooFewArgumentsException(string text)
      : base(text)
    {
    }

    /// <summary>
    /// Name returns the same string as Text, which the evaluator sets to the function's name.
    /// </summary>
    public string Name => this.Text;
  }

  internal sealed class TooManyArgumentsException : FormulaException
  {
    public TooManyArgumentsException(string text)
      : base(text)
    {
    }

    public string Name => this.Text;
  }

  internal sealed class OutputNotComputedException : FormulaException
  {
    public OutputNotComputedException(string text, int line = 0, int column = 0)
      : base(text, line, column)
    {
    }

    public string Name => this.Text;
  }

  internal sealed class OutputAlreadyComputedException : FormulaException
  {
    public OutputAlreadyComputedException(string text, int line = 0, int column = 0)
      : base(text, line, column)
    {
    }

    public string Name => this.Text;
  }

  internal sealed class ComputeShaderCompileException : FormulaException
  {
    /// <summary>
    /// Created with an empty text, so nothing is quoted in its message.
    /// </summary>
    public ComputeShaderCompileException()
      : base("")
    {
    }
  }

  internal sealed class ColorMapImportException : FormulaException
  {
    public ColorMapImportException()
      : base("")
    {
    }
  }
}
