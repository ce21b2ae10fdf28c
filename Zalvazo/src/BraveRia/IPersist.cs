namespace BraveRia
{
  /// <summary>
  /// Represents an object that can persist its state to a stream.
  /// </summary>
  public interface IPersist
  {
    /// <summary>
    /// This method will persist the state of the node.
    /// </summary>
    /// <param name="node">The node to persist.</param>
    /// <param name="stream">The attribute stream.</param>
    /// <param name="msgSink">The message sink.</param>
    void Persist(Base node, IPersistAttributes stream, IMsgSink msgSink);
  }
}
