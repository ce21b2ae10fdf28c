namespace Jalmetro.Shell
{
    /// <summary>
    /// Base registry keys.
    /// </summary>
    public enum BaseRegistryKeys
    {
        /// <summary>
        /// Gets the base registry key for Classes Root.
        /// </summary>
        ClassesRoot,
        /// <summary>
        /// Gets the base registry key for Local Machine.
        /// </summary>
        LocalMachine,
        /// <summary>
        /// Gets the base registry key for Current User.
        /// </summary>
        CurrentUser
    }
}
