/*
 * Declares the kinds of command-line argument as explicitly numbered values.
 */
#pragma warning disable 1591

namespace Jalmetro.CommandLine
{
    public enum CommandType
    {
        Filespec = 1,
        /// <summary>
        /// Numbering skips 2 and 3, so those integers match no member.
        /// </summary>
        Value = 4,
        RegExpression = 5,
        Flag = 6,
        ExistingFile = 7
    }
}
