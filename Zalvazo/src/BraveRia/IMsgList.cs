using System.Collections.ObjectModel;

namespace BraveRia
{
  /// <summary>
  /// Interface that represents an object's abilities to record and display message list entries.
  /// </summary>
  public interface IMsgList : IMsgSink
  {
    /// <summary>
    /// Property will return an indicator of whether there are any entries in the list.
    /// </summary>
    bool IsEmpty { get; }

    /// <summary>
    /// Property will return the read only collection of warning messages.
    /// </summary>
    ReadOnlyCollection<MsgListItem> Warnings { get; }

    /// <summary>
    /// Property will return the read only collection of error messages.
    /// </summary>
    ReadOnlyCollection<MsgListItem> Errors { get; }

    /// <summary>
    /// Replaces a messages corresponding node with a new node.
    /// </summary>
    /// <param name="current">The existing node.</param>
    /// <param name="replacement">The node to replace it with.</param>
    void ReplaceNode(Base current, Base replacement);
  }
}
