/*
 * Maps a FormulaException to a message template by its concrete type, then fills that template
 * with the exception's Text. FormatMessage calls GetMessageTemplate and passes the result to
 * string.Format with Text as the only argument, so a template can refer to the text only as {0}.
 */
namespace TerrainNodes
{
  public sealed class ErrorMessageResolver
  {
        /// <summary>
        /// The exception must not be null, because its Text is read after the lookup. Text is the
        /// single format argument at index 0, so a template naming {1} or higher makes
        /// string.Format throw a FormatException. Exceptions built with an empty text, such as
        /// EmptyFormulaException, fill {0} with an empty string.
        /// </summary>
        public string FormatMessage(FormulaException exception)
        {
            return string.Format(this.GetMessageTemplate(exception), exception.Text);
        }

        /// <summary>
        /// Tests the exception against the known subclasses in a fixed chain of type checks and
        /// returns the template of the first match. Every tested class is sealed, so at most one
        /// check can succeed and the order of the chain does not change the result. A null argument
        /// fails every 'is' test and therefore yields the unknown-error template.
        /// </summary>
        public string GetMessageTemplate(FormulaException exception)
        {
            if (!(exception is SyntaxErrorException))
            {
                if (!(exception is EmptyFormulaException))
                {
                    if (!(exception is MissingRightParenthesisException))
                    {
                        if (!(exception is MissingRightBracketException))
                        {
                            if (!(exception is NumberOrVariableExpectedException))
                            {
                                if (!(exception is NumberTooBigException))
                                {
                                    if (!(exception is TooFewArgumentsException))
                                    {
                                        if (!(exception is TooManyArgumentsException))
                                        {
                                            if (!(exception is OutputNotComputedException))
                                            {
                                                if (!(exception is OutputAlreadyComputedException))
                                                {
                                                    if (!(exception is ComputeShaderCompileException))
                                                    {
                                                        if (!(exception is ColorMapImportException))
                                                        {
                                                            // Any FormulaException subclass not named in the
                                                            // chain above ends here, so a new subclass only gets
                                                            // a specific message once it has its own branch.
                                                            return ErrorMessages.ScriptError_UnknownError;
                                                        }
                                                        else
                                                        {
                                                            // ColorMapImportException and
                                                            // ComputeShaderCompileException are both created
                                                            // with an empty text, so any {0} in their templates
                                                            // is filled with nothing.
                                                            return ErrorMessages.ColorMapImportFileDoesNotExist;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        return ErrorMessages.ScriptError_ComputeShaderDoesNotCompile;
                                                    }
                                                }
                                                else
                                                {
                                                    return ErrorMessages.ScriptError_OutputAlreadyComputed;
                                                }
                                            }
                                            else
                                            {
                                                return ErrorMessages.ScriptError_OutputNotComputed;
                                            }
                                        }
                                        else
                                        {
                                            return ErrorMessages.ScriptError_TooManyArguments;
                                        }
                                    }
                                    else
                                    {
                                        return ErrorMessages.ScriptError_TooFewArguments;
                                    }
                                }
                                else
                                {
                                    return ErrorMessages.ScriptError_NumberIsTooBig;
                                }
                            }
                            else
                            {
                                return ErrorMessages.ScriptError_NumberOrVariableExpected;
                            }
                        }
                        else
                        {
                            return ErrorMessages.ScriptError_MissingRightBracket;
                        }
                    }
                    else
                    {
                        return ErrorMessages.ScriptError_MissingRightParenthesis;
                    }
                }
                else
                {
                    return ErrorMessages.ScriptError_EmptyFormula;
                }
            }
            else
            {
                return ErrorMessages.ScriptError_SyntaxError;
            }
        }
    }
}
