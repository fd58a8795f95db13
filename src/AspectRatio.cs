/// <summary>
/// Names two screen aspect ratios, with Other standing for any remaining ratio.
/// </summary>
public enum AspectRatio {
  /// <summary>
  /// Being first, this is the zero default value.
  /// </summary>
  _16_9,
  _4_3,
  Other,
};
