/*
 * A control that hosts caller-supplied content in w_content and shows either w_showDown or
 * w_showUp, chosen by a flag at construction; Clone produces a new instance carrying the same pair
 * of visibilities.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvazo.ActionBlockEditor.ActionArtists
{
    public partial class StrikeKeyArtist : UserControl, IContentArtist
    {
// ------------------------------------------------------------------------------------------------
public StrikeKeyArtist()
{
    InitializeComponent();
}

// ------------------------------------------------------------------------------------------------
public StrikeKeyArtist(bool showPressed)
{
    InitializeComponent();

    // Passing true makes w_showDown visible and false makes w_showUp visible; this code never
    // touches the other element.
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
    // Reads and writes go directly to w_content.Content, so the artist stores no content of its
    // own.
    get { return w_content.Content; }
    set { w_content.Content = value; }
}

// ------------------------------------------------------------------------------------------------
public IContentArtist
Clone()
{
    // This copies both Visibility values as they are at the time of the call onto the new
    // instance's elements, which already exist after InitializeComponent; the clone's content
    // stays unset.
    return new StrikeKeyArtist { w_showDown = { Visibility = w_showDown.Visibility },
                                 w_showUp   = { Visibility = w_showUp.Visibility } };
}
#endregion // IContentArtist
    } // class StrikeKeyArtist
} // namespace Zalvazo.ActionBlockEditor.ActionArtists
