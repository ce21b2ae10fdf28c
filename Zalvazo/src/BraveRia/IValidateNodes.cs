namespace BraveRia
{
  /// <summary>
  /// Represents an object that can validate nodes while a profile is parsed.
  /// </summary>
  public interface IValidateNodes
  {
    /// <summary>
    /// Notifier to indicate that validation is starting.
    /// </summary>
    void Starting();

    /// <summary>
    /// Moves the validation to a child element.
    /// </summary>
    /// <param name="pp">The parse parameters.</param>
    /// <returns>The indicator of success.</returns>
    bool MoveToChild(ParseParams pp);

    /// <summary>
    /// Validates the opening of an element.
    /// </summary>
    /// <param name="pp">The parse parameters.</param>
    /// <returns>The indicator of success.</returns>
    bool StartElement(ParseParams pp);

    /// <summary>
    /// Validates the closing of an element.
    /// </summary>
    /// <param name="pp">The parse parameters.</param>
    /// <returns>The indicator of success.</returns>
    bool EndElement(ParseParams pp);

    /// <summary>
    /// Returns the validation to the parent element.
    /// </summary>
    void ReturnToParent();

    /// <summary>
    /// Notifier to indicate that validation is finishing.
    /// </summary>
    void Finishing();
  }
}
