using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace Zalvazo.WPF_ControlLib.MVVM
{
    /// <summary>
    /// Provides basic support for observing property changes
    /// 
    /// Thank you Prism for the community seed experience.  I tried to combine both ViewModelBase and
    /// BindableBase in to one class but they just ended up dependant on each other with little more
    /// than studying the Prism.Wpf.dll library.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        #region events

        /// <summary>
        /// The standard interface for property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Method to raise the notify event
        /// 
        /// Rewritten from Prism.Wpf.dll
        /// </summary>
        /// <param name="propertyName">name of the property</param>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null reference.
            var handler =  PropertyChanged;
            
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Property setter with callbacks for notifications
        /// 
        /// Rewritten from Prism.Wpf.dll
        /// </summary>
        /// <typeparam name="T">any object that is bindable (not the mess around needed for System.Type)</typeparam>
        /// <param name="propertyName">name of the property as referenced</param>
        /// <param name="property">property reference (whats being modified)</param>
        /// <param name="newValue">new value of the property</param>
        protected virtual void Set<T>(String propertyName, ref T property, T newValue)
        {
            // Equal values raise nothing. The default comparer uses Equals, so reference types
            // without an override are compared by reference.
            if (EqualityComparer<T>.Default.Equals(property, newValue))
                return;

            // The field is assigned before notifying so that handlers read the new value.
            property = newValue;

            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Warns the developer if this object does not have
        /// a public property with the specified name.
        /// </summary>
        [DebuggerStepThrough()]
        [Conditional("DEBUG")]
        private void VerifyName(String propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            Type type = GetType();

            // Calls compile only in DEBUG builds. A null or empty name passes, matching the "all
            // properties changed" convention.
            if (!String.IsNullOrEmpty(propertyName) &&
                type.GetProperty(propertyName) == null)
            {
                throw new ArgumentException("Property not found", propertyName);
            }
        }

    }
}
