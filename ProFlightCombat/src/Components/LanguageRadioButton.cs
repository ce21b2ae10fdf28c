/*
 * Defines a radio button for choosing a language that also carries a flag image and a language
 * text, both stored as WPF dependency properties so they can be bound, styled and set in XAML. The
 * static constructor registers both properties once for the type and redirects the default style
 * key to this class.
 */
namespace ProFlightCombat.Components
{
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;

  /// <summary>
  /// Language selection button
  /// </summary>
  public class LanguageRadioButton : RadioButton
  {
    [Category("Language Selection")]
    public static readonly DependencyProperty FlagImageProperty;

    [Category("Language Selection")]
    public static readonly DependencyProperty LanguageTextProperty;

    static LanguageRadioButton()
    {
      // Registered without metadata, so both properties default to null until set.
      FlagImageProperty =
        DependencyProperty.Register("FlagImage", typeof(ImageSource), typeof(LanguageRadioButton));
      LanguageTextProperty =
        DependencyProperty.Register("LanguageText", typeof(string), typeof(LanguageRadioButton));
      // Makes WPF use the theme style keyed by this type instead of the plain RadioButton style.
      DefaultStyleKeyProperty.OverrideMetadata(
        typeof(LanguageRadioButton), new FrameworkPropertyMetadata(typeof(LanguageRadioButton)));
    }

    public LanguageRadioButton()
    {
    }

    /// <summary>
    /// Gets or sets the Flag image
    /// </summary>
    [Category("Language Selection")]
    public ImageSource FlagImage
    {
      // XAML and bindings reach the value through GetValue and SetValue directly, so logic added
      // to these accessors would not run for them.
      get { return (ImageSource)GetValue(FlagImageProperty); }
      set { SetValue(FlagImageProperty, value); }
    }

    /// <summary>
    /// Gets or sets the Language text associated
    /// </summary>
    [Category("Language Selection")]
    public string LanguageText
    {
      get { return (string)GetValue(LanguageTextProperty); }
      set { SetValue(LanguageTextProperty, value); }
    }
  }
}
