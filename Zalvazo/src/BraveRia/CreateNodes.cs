namespace BraveRia
{
  /// <summary>
  /// Creates a node under the given parent, with the same parent argument that ICreateNodes.Create
  /// takes.
  /// </summary>
  public delegate Base CreateHandler(Base parent);

  /// <summary>
  /// Represents an object that can create nodes.
  /// </summary>
  public interface ICreateNodes
  {
    /// <summary>
    /// Determines if this schema supports the specified tag.
    /// </summary>
    /// <param name="tag">Tag to be queried.</param>
    /// <returns>An indicator of whether the tag is supported.</returns>
    bool IsKnown(string tag);

    /// <summary>
    /// Creates a node with the specified tag after determining if this schema supports it
    /// using IsKnown.
    /// </summary>
    /// <param name="tag">Tag to be queried.</param>
    /// <param name="parent">Parent node of the node to be created.</param>
    /// <returns>The item created or null if not supported.</returns>
    Base Create(string tag, Base parent);
  }
}
