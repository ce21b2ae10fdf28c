#pragma warning disable 1591

using System.Collections.Generic;

namespace Jalmetro.CommandLine
{
    /// <summary>
    /// The declared entries, in the order they were added.
    /// </summary>
    public sealed class CommandLineEntryCollection : List<CommandLineEntry>
    {
        /// <summary>
        /// The entries that have no value yet.
        /// </summary>
        public List<CommandLineEntry> UnassignedEntries => FindAll(e => !e.HasValue);
    }
}
