namespace BraveRia
{
  /// <summary>
  /// Interface that represents an object's abilities to record message list messages.
  /// </summary>
  public interface IMsgSink
  {
    /// <summary>
    /// Clears the message data.
    /// </summary>
    void Reset();

    /// <summary>
    /// Appends a warning message to the list.
    /// </summary>
    /// <param name="node">The node to associate with the message.</param>
    /// <param name="msg">The message text.</param>
    void AppendWarning(Base node, string msg);

    /// <summary>
    /// Appends a error message to the list.
    /// </summary>
    /// <param name="node">The node to associate with the message.</param>
    /// <param name="msg">The message text.</param>
    void AppendError(Base node, string msg);
  }
}
