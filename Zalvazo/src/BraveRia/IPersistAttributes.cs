using System;

namespace BraveRia
{
  /// <summary>
  /// Represents an object that can persist its attributes to.
  /// </summary>
  public interface IPersistAttributes
  {
    #region Properties
    /// <summary>
    /// Gets a value indicating whether object is reading.
    /// </summary>
    bool IsReading { get; }

    /// <summary>
    /// Gets a value indicating whether object is writing.
    /// </summary>
    bool IsWriting { get; }

    /// <summary>
    /// Gets a value indicating whether object is skipping defaults when writing.
    /// </summary>
    bool SkipDefaults { get; }

    /// <summary>
    /// Gets a value indicating whether object is writing defaults.
    /// </summary>
    bool WriteDefaults { get; }

    /// <summary>
    /// Gets and sets a message sink object which will accept message list messages.
    /// </summary>
    IMsgSink MsgSink { get; set; }

    /// <summary>
    /// Gets the current node.
    /// </summary>
    Base CurNode { get; }
    #endregion

    #region Methods
    /// <summary>
    /// Will persist a collection of attributes to stream.
    /// </summary>
    /// <param name="curNode">The node to persist.</param>
    /// <param name="attributes">The attribute collection.</param>
    void Persist(Base curNode, ref IAttributesMap attributes);

    /// <summary>
    /// Will persist a boolean attribute to the stream.
    /// </summary>
    /// <param name="curNode">The attribute's node containing the attribute.</param>
    /// <param name="name">The name of the attribute.</param>
    /// <param name="value">The value of the attribute.</param>
    /// <param name="defaultValue">The default value of the attribute.</param>
    void Persist(Base curNode, string name, ref bool value, bool defaultValue);

    /// <summary>
    /// Will persist a integer attribute to the stream.
    /// </summary>
    /// <param name="curNode">The attribute's node containing the attribute.</param>
    /// <param name="name">The name of the attribute.</param>
    /// <param name="value">The value of the attribute.</param>
    /// <param name="defaultValue">The default value of the attribute.</param>
    void Persist(Base curNode, string name, ref uint value, uint defaultValue);

    /// <summary>
    /// Will persist a integer attribute to the stream in decimal.
    /// </summary>
    /// <param name="curNode">The attribute's node containing the attribute.</param>
    /// <param name="name">The name of the attribute.</param>
    /// <param name="value">The value of the attribute.</param>
    /// <param name="defaultValue">The default value of the attribute.</param>
    void PersistDecimal(Base curNode, string name, ref uint value, uint defaultValue);

    /// <summary>
    /// Will persist a integer attribute to the stream.
    /// </summary>
    /// <param name="curNode">The attribute's node containing the attribute.</param>
    /// <param name="name">The name of the attribute.</param>
    /// <param name="value">The value of the attribute.</param>
    /// <param name="defaultValue">The default value of the attribute.</param>
    void Persist(Base curNode, string name, ref int value, int defaultValue);

    /// <summary>
    /// Will persist a integer attribute that has no default to the stream.
    /// </summary>
    /// <param name="curNode">The attribute's node containing the attribute.</param>
    /// <param name="name">The name of the attribute.</param>
    /// <param name="value">The value of the attribute.</param>
    void Persist(Base curNode, string name, ref int value);

    /// <summary>
    /// Will persist a integer attribute that has no default to the stream.
    /// </summary>
    /// <param name="curNode">The attribute's node containing the attribute.</param>
    /// <param name="name">The name of the attribute.</param>
    /// <param name="value">The value of the attribute.</param>
    void Persist(Base curNode, string name, ref uint value);

    /// <summary>
    /// Will persist a string attribute to the stream.
    /// </summary>
    /// <param name="curNode">The attributes node containing the attribute.</param>
    /// <param name="name">The name of the attribute.</param>
    /// <param name="value">The value of the attribute.</param>
    /// <param name="defaultValue">The default value of the attribute.</param>
    void Persist(Base curNode, string name, ref string value, string defaultValue);

    /// <summary>
    /// Will persist a 'blob' string attribute to the stream.
    /// </summary>
    /// <param name="curNode">The attribute's node containing the attribute.</param>
    /// <param name="name">The name of the attribute.</param>
    /// <param name="value">The value of the attribute.</param>
    void PersistBlob(Base curNode, string name, ref string value);

    /// <summary>
    /// Will persist a guid attribute to the stream.
    /// </summary>
    /// <param name="curNode">The attribute's node containing the attribute.</param>
    /// <param name="name">The name of the attribute.</param>
    /// <param name="value">The value of the attribute.</param>
    /// <param name="defaultValue">The default value of the attribute.</param>
    void Persist(Base curNode, string name, ref Guid value, Guid defaultValue);

    /// <summary>
    /// Will persist an enumerated attribute to the stream.
    /// </summary>
    /// <param name="curNode">The attribute's node containing the attribute.</param>
    /// <param name="name">The name of the attribute.</param>
    /// <param name="validValues">The collection of valid strings for the node.</param>
    /// <param name="value">The value of the attribute.</param>
    /// <param name="defaultValue">The default value of the attribute.</param>
    void Persist(Base curNode, string name, IValidUInt32StringPairs validValues, ref uint value, uint defaultValue);
    #endregion
  }
}
