using System.ComponentModel;
using System.Windows;

namespace Zalvazo.WPF_ControlLib.MVVM
{
    /// <summary>
    /// Provides basic support for ViewModels
    /// 
    /// rewritten from Prism.Wpf
    /// </summary>
    public abstract class ViewModelBase : BindableBase
    {
        #region static properties

        /// <summary>
        /// Use this this to design view models in blend designer mode.  You can store testable variables in your viewmodel
        /// and configure the behavior here.
        /// </summary>
        public static bool IsInDesignMode
        {
            // Reads the metadata default that a designer overrides for FrameworkElement, which is
            // false at normal run time. It is static, so it answers for the process rather than
            // for one element.
            get
            {
                //Determine if designer by ...
                //  Get the property that answers the "is in design mode" question
                var isInDesignModeStatic = DesignerProperties.IsInDesignModeProperty;
                //  Get the dependency property descriptor for this die.  Designers tend to "fake" values here rather then use the
                //  default value.
                var dpd = DependencyPropertyDescriptor.FromProperty(isInDesignModeStatic, typeof (FrameworkElement));
                //  The value in design mode is the cached dependency metadata default value which is basically 
                //  an "answer" that designers have set by default
                //  so return default value
                return (bool)dpd.Metadata.DefaultValue;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Much thanks to the community experience of Prism.wpf as the view model base was reused
        /// from that of the Prism.WPF.dll.
        /// 
        /// Protected constructor for the class
        /// </summary>
        protected ViewModelBase()
        {
            
        }

        #endregion
    }
}
