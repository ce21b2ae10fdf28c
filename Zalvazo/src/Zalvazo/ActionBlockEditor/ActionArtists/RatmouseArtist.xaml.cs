/*
 * A control that shows one of two visuals, w_showDown or w_showUp, picked by a flag when it is
 * built, and hosts content in w_content that the caller supplies; Clone rebuilds a fresh instance
 * with the same visibility pair.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.ActionBlockEditor.ActionArtists
{
    public partial class RatMouseArtist : UserControl, IContentArtist
    {
// ------------------------------------------------------------------------------------------------
public RatMouseArtist()
{
    InitializeComponent();
}

// ------------------------------------------------------------------------------------------------
public RatMouseArtist(bool showPressed)
{
    InitializeComponent();

    // This code sets only the chosen element to Visible; the other keeps whatever visibility the
    // markup gives it.
    if (showPressed)
        w_showDown.Visibility = Visibility.Visible;
    else
        w_showUp.Visibility = Visibility.Visible;
}

#region IContentArtist

// ------------------------------------------------------------------------------------------------
public object
DisplayContent
{
    // DisplayContent passes straight through to w_content.Content in both directions.
    get { return w_content.Content; }
    set { w_content.Content = value; }
}

// ------------------------------------------------------------------------------------------------
public IContentArtist
Clone()
{
    // The nested initializers set both current visibilities on elements the parameterless
    // constructor has already created; DisplayContent is not copied.
    return new RatMouseArtist { w_showDown = { Visibility = w_showDown.Visibility },
                                w_showUp   = { Visibility = w_showUp.Visibility } };
}
#endregion // IContentArtist
    } // class RatMouseArtist
} // namespace Zalvazo.ActionBlockEditor.ActionArtists
