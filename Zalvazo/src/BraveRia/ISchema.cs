namespace BraveRia
{
  /// <summary>
  /// Represents an object that has an IValidateNodes for validating nodes and a ICreateNodes for
  /// creating nodes.
  /// </summary>
  public interface ISchema
  {
    /// <summary>
    /// Gets an object that can validate nodes.
    /// </summary>
    IValidateNodes Validator { get; }

    /// <summary>
    /// Gets an object that can create nodes.
    /// </summary>
    ICreateNodes Creator { get; }
  }
}
