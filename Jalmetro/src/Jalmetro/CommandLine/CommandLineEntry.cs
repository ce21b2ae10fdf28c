#pragma warning disable 1591

using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Jalmetro.CommandLine
{
    /// <summary>
    /// One declared command-line entry: a flag (matched by CompareValue) or a positional value.
    /// Setting Value checks it against the entry's CommandType and throws when it does not fit.
    /// </summary>
    public sealed class CommandLineEntry
    {
        string _Value;

        public CommandLineEntry(CommandType Type, string CompareValue = "")
        {
            CommandType = Type;
            this.CompareValue = CompareValue;
        }

        public CommandType CommandType { get; }

        /// <summary>
        /// The switch text of a flag, or the pattern of a RegExpression entry.
        /// </summary>
        public string CompareValue { get; }

        public bool IsCaseSensitive { get; set; }

        public bool Required { get; set; }

        /// <summary>
        /// A positional entry is only filled once this entry has a value.
        /// </summary>
        public CommandLineEntry MustFollowEntry { get; set; }

        public bool HasValue => _Value != null;

        public string Value
        {
            get { return _Value; }
            set
            {
                if (CommandType == CommandType.ExistingFile && !File.Exists(value))
                    throw new FileNotFoundException("File not found: " + value, value);
                if (CommandType == CommandType.RegExpression && !Regex.IsMatch(value, CompareValue))
                    throw new ArgumentException("'" + value + "' does not match " + CompareValue);
                if (CommandType == CommandType.Filespec)
                    Path.GetFullPath(value);
                _Value = value;
            }
        }
    }
}
