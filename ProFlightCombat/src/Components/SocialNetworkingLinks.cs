namespace ProFlightCombat.Components
{
  /// <summary>
  /// The social networking links of the application view.
  /// </summary>
  public static class SocialNetworkingLinks
  {
    /// <summary>
    /// Which link was clicked (SocialNetworkingEventArgs); the view names none yet.
    /// </summary>
    public enum Link
    {
    }
  }
}
