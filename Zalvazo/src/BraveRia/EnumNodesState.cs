namespace BraveRia
{
  /// <summary>
  /// Handles a node during an enumeration of nodes.
  /// </summary>
  /// <param name="node">The node being visited.</param>
  /// <returns>How the enumeration should proceed.</returns>
  public delegate EnumNodesState EnumNodesProc(Base node);

  /// <summary>
  /// Indicates how an enumeration of nodes should proceed.
  /// </summary>
  public enum EnumNodesState
  {
    /// <summary>
    /// Explicit values. The callback returns one of these for each visited node to steer the walk.
    /// </summary>
    Continue = 0,
    SkipNode = 1,
    QuitEarly = 2,
  }
}
