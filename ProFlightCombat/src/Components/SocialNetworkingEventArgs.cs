namespace ProFlightCombat.Components
{
  using System;

  /// <summary>
  /// The social networking event arguments
  /// </summary>
  public sealed class SocialNetworkingEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SocialNetworkingEventArgs"/> class.
    /// </summary>
    /// <param name="link">
    /// The link.
    /// </param>
    public SocialNetworkingEventArgs(SocialNetworkingLinks.Link link)
    {
      // The link is set only here; the private setter keeps it fixed for every handler that
      // receives these arguments.
      this.Link = link;
    }

    /// <summary>
    /// Gets the link.
    /// </summary>
    public SocialNetworkingLinks.Link Link { get; private set; }
  }
}
