using System;
using System.Collections.Generic;
using Microsoft.VisualBasic.CompilerServices;

namespace Jalmetro.CommandLine
{
    /// <summary>
    /// Matches command-line tokens to declared entries by setting each entry's Value, and collects
    /// the tokens it cannot place.
    /// </summary>
    public sealed class TokenAssigner
    {
        CommandLineParser _Parser = null;

        /// <summary>
        /// The parser is used only to record errors when a required positional entry rejects a
        /// value.
        /// </summary>
        public TokenAssigner(CommandLineParser Parser)
        {
            _Parser = Parser;
        }

        /// <summary>
        /// This method will go through the tokens and try to determine for each token what entry it belongs to.
        /// Once an entry is found, it's Value property is set. 
        /// This method exists because the client may have an entry where the CompareValue property 
        /// is something like "Dir" or "File" and in such cases, if a token that is typed as /Dir<ptah> is found,
        /// we'd expect it to set the value of the entry to "Path", but unless we tokenize and go through each token, 
        /// there would be no way for us to know.
        /// </summary>
        public List<string> AssignTokens(List<string> Tokens, CommandLineEntryCollection Entries)
        {
            // Returned to the caller. A switch can add several one-character items here, one for
            // each character no entry claimed.
            List<string> UnhandledTokens = new List<string>();

            int TokenIndex;
            int EntriesIndex;

            // Flag to indicate our progress.
            bool FoundOne = false;

            //Loop through all tokens, try to find an entry for each of them.
            int LastTokenIndex = Tokens.Count - 1;
            for (TokenIndex = 0; TokenIndex <= LastTokenIndex; TokenIndex++)
            {
                //We are only interested in parameters, because that's the only way we
                //can determine if they were for the "entry" we are using in the foreach loop.
                string CurrToken = Tokens[TokenIndex];
                // Tokens starting with "-" or "/" are treated as switches. Every other token is
                // treated as a positional value.
                if (CurrToken.StartsWith("-") || CurrToken.StartsWith("/"))
                {
                    //Found an entry, remove the character.
                    CurrToken = CurrToken.Substring(1);

                    // Reset for each token, so a match on an earlier token cannot stop the
                    // fallback search from running for this one.
                    FoundOne = false;

                    //First, try to find a flag entry that is directly matching this token.
                    foreach (CommandLineEntry ThisEntry in Entries.UnassignedEntries)
                    {
                        // The loop does not break, so every unassigned flag entry whose
                        // CompareValue equals the token gets its Value set.
                        if (ThisEntry.CommandType == CommandType.Flag)
                        {
                            if (ThisEntry.IsCaseSensitive == true)
                            {
                                if (ThisEntry.CompareValue == CurrToken)
                                {
                                    ThisEntry.Value = CurrToken;
                                    FoundOne = true;
                                }
                            }
                            else
                            {
                                // For case-insensitive entries both sides are lower-cased, so
                                // "/Dir" and "/dir" both match the CompareValue "DIR".
                                if (ThisEntry.CompareValue.ToLower().Equals(CurrToken.ToLower()))
                                {
                                    ThisEntry.Value = CurrToken;
                                    FoundOne = true;
                                }
                            }
                        }
                    }

                    //We didn't find an entry matching the token exactly, so
                    //now we take an extended run through the entries and more
                    //timeconsuming work.
                    if (!FoundOne)
                    {
                        // Fallback for switches that match no flag exactly. The token is scanned
                        // character by character, looking for flag entries with no value whose
                        // CompareValue appears inside it.
                        int FirstCharIndex = 0;
                        for (EntriesIndex = FirstCharIndex; EntriesIndex < CurrToken.Length;)
                        {
                            // Reset on each pass. A match moves the position past the entry's
                            // text; otherwise it moves one character.
                            FoundOne = false;

                            int LastEntryIndex = Entries.UnassignedEntries.Count - 1;
                            for (int LoopCounter = 0; LoopCounter <= LastEntryIndex; LoopCounter++)
                            {
                                CommandLineEntry ThisEntry = Entries.UnassignedEntries[LoopCounter];

                                //Since this is the Unassigned entries, we could still have an entry where
                                //the value is unassigned but it has no value to find, then skip it.
                                if (ThisEntry.HasValue == false && ThisEntry.CommandType == CommandType.Flag)
                                {
                                    // This guard keeps the fixed-length Substring below from
                                    // throwing when fewer characters remain than the CompareValue
                                    // needs.
                                    if (CurrToken.Substring(EntriesIndex).Length >= ThisEntry.CompareValue.Length)
                                    {
                                        if (ThisEntry.IsCaseSensitive == true)
                                        {
                                            if (CurrToken.Substring(EntriesIndex, ThisEntry.CompareValue.Length) == ThisEntry.CompareValue)
                                            {
                                                ThisEntry.Value = CurrToken.Substring(EntriesIndex, ThisEntry.CompareValue.Length);
                                                FoundOne = true;
                                                EntriesIndex = checked(EntriesIndex + ThisEntry.CompareValue.Length);
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (CurrToken.Substring(EntriesIndex, ThisEntry.CompareValue.Length).ToLower() == ThisEntry.CompareValue.ToLower())
                                            {
                                                ThisEntry.Value = CurrToken.Substring(EntriesIndex, ThisEntry.CompareValue.Length);
                                                FoundOne = true;
                                                EntriesIndex = checked(EntriesIndex + ThisEntry.CompareValue.Length);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            //A character that no entry claimed is reported and passed.
                            if (!FoundOne)
                            {
                                // Each unclaimed character is reported on its own. For example,
                                // "/xyz" with no matching entry adds "x", "y" and "z".
                                UnhandledTokens.Add(CurrToken.Substring(EntriesIndex, 1));
                                EntriesIndex++;
                            }
                        }
                    }
                }
                else
                {
                    //Find an entry where the index number matches up to our token order.
                    FoundOne = false;

                    // Positional tokens go to the first non-flag entry, in collection order, that
                    // has no value yet and whose MustFollowEntry, if set, already has a value.
                    for (EntriesIndex = 0; EntriesIndex <= checked(Entries.Count - 1); EntriesIndex++)
                    {
                        //Don't check allowable flags because we should have already handled this earlier.
                        if (Entries[EntriesIndex].CommandType != CommandType.Flag)
                        {
                            //An ordinal entry that must follow another waits until that one has a value.
                            if (Entries[EntriesIndex].MustFollowEntry != null && !Entries[EntriesIndex].MustFollowEntry.HasValue)
                                continue;

                            // Setting Value can throw. The error is recorded only for required
                            // entries. For optional entries it is ignored, and the search moves on
                            // to the next entry.
                            try
                            {
                                if (!Entries[EntriesIndex].HasValue)
                                {
                                    //This entry does not have a value yet, and so I say we just find set this to the currtoken. Then
                                    //jump out of the loop and go to the next token.
                                    Entries[EntriesIndex].Value = CurrToken;
                                    FoundOne = true;
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (Entries[EntriesIndex].Required)
                                {
                                    _Parser.Errors.Add(ex.Message);
                                    _Parser.IsValid = false;
                                }
                            }
                        }
                    }

                    // A positional token that no entry accepts is returned whole, not split into
                    // characters.
                    if (!FoundOne)
                        UnhandledTokens.Add(CurrToken);
                }
            }

            return UnhandledTokens;
        }
    }
}
