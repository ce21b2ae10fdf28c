namespace ValnoVio
{
  /// <summary>
  /// Represents an object that is marked dirty.
  /// </summary>
  public interface IDirty
  {
    /// <summary>
    /// Marks the object as dirty.
    /// </summary>
    void Dirty();
  }
}
