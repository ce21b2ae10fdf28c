namespace BraveRia.Schema.SD
{
  /// <summary>
  /// Per-axis pointer settings: a sensitivity and unsigned min and max bounds for X and Y, plus a
  /// signed middle handle position.
  /// </summary>
  public interface IMousePointer
  {
    /// <summary>
    /// Gets and sets the middle handle position.
    /// </summary>
    int MiddleHandlePosition { get; set; }

    /// <summary>
    /// Gets and sets the X sensitivity.
    /// </summary>
    uint XSensitivity { get; set; }

    /// <summary>
    /// Gets and sets the X Min.
    /// </summary>
    uint XMin { get; set; }

    /// <summary>
    /// Gets and sets the X Max.
    /// </summary>
    uint XMax { get; set; }

    /// <summary>
    /// Gets and sets the Y Sensitivity.
    /// </summary>
    uint YSensitivity { get; set; }

    /// <summary>
    /// Gets and sets the Y Max.
    /// </summary>
    uint YMax { get; set; }

    /// <summary>
    /// Gets and sets the Y Min.
    /// </summary>
    uint YMin { get; set; }
  }
}
