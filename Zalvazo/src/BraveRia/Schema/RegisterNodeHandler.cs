namespace BraveRia.Schema
{
  /// <summary>
  /// Registers nodes with a schema.
  /// </summary>
  /// <param name="schema">The schema to register with.</param>
  public delegate void RegisterNodeHandler(QuickerSchema schema);
}
