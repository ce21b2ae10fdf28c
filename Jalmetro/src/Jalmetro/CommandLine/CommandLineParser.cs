#pragma warning disable 1591

using System.Collections.Generic;

namespace Jalmetro.CommandLine
{
    /// <summary>
    /// Parses a command line against declared entries: splits a switch that carries its value
    /// (such as "-lLink") into the switch and the value, hands the tokens to TokenAssigner and
    /// reports the tokens nothing claimed and the required entries left without a value.
    /// </summary>
    public sealed class CommandLineParser
    {
        public CommandLineParser(string[] Args)
        {
            this.Args = Args;
        }

        public string[] Args { get; }

        public CommandLineEntryCollection Entries { get; } = new CommandLineEntryCollection();

        public List<string> Errors { get; } = new List<string>();

        public List<string> UnhandledTokens { get; private set; } = new List<string>();

        public bool IsValid { get; set; } = true;

        public bool Parse()
        {
            List<string> Tokens = new List<string>();
            foreach (string Arg in Args)
                Tokens.AddRange(Split(Arg));

            UnhandledTokens = new TokenAssigner(this).AssignTokens(Tokens, Entries);
            foreach (string Token in UnhandledTokens)
            {
                Errors.Add("Unknown argument: " + Token);
                IsValid = false;
            }
            foreach (CommandLineEntry Entry in Entries)
            {
                if (Entry.Required && !Entry.HasValue)
                {
                    Errors.Add("Missing required argument: " + Entry.CompareValue);
                    IsValid = false;
                }
            }
            return IsValid;
        }

        /// <summary>
        /// A switch that starts with a flag whose value entry follows it is split after the flag.
        /// </summary>
        IEnumerable<string> Split(string Arg)
        {
            if (Arg.Length > 1 && (Arg[0] == '-' || Arg[0] == '/'))
            {
                foreach (CommandLineEntry Entry in Entries)
                {
                    if (Entry.MustFollowEntry == null || Entry.MustFollowEntry.CommandType != CommandType.Flag)
                        continue;
                    string Flag = Entry.MustFollowEntry.CompareValue;
                    if (Arg.Length > Flag.Length + 1 && string.Compare(Arg.Substring(1, Flag.Length), Flag, !Entry.MustFollowEntry.IsCaseSensitive) == 0)
                        return new[] { Arg.Substring(0, Flag.Length + 1), Arg.Substring(Flag.Length + 1) };
                }
            }
            return new[] { Arg };
        }
    }
}
