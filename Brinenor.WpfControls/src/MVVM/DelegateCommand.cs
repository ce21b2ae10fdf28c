using System;
using System.Windows.Input;

namespace Zalvazo.WPF_ControlLib.MVVM
{
    /// <summary>
    /// Provides support for import of information from windows
    /// 
    /// This is a generic version of the object and supports passing properties to the execution.  
    /// Use of both generic and non-generic commands together in a class is supported.  Since
    /// there is no "pass-through" to execute, just leave it set to null if you do not
    /// require properties or use the non-generic version.
    /// 
    /// Rewritten example from CodePlex
    /// </summary>
    /// <typeparam name="T">Type of the command parameter</typeparam>
    public class DelegateCommand<T> : ICommand
    {
        #region events

        /// <summary>
        /// Event to bubble up critical information that the command can be executed
        /// </summary>
        public event EventHandler CanExecuteChanged;

        #endregion

        #region local fields

        /// <summary>
        /// Private copy of whether this command can be executed
        /// </summary>
        private readonly Predicate<T> m_canExecute;

        /// <summary>
        /// Private copy of what action to take
        /// </summary>
        private readonly Action<T> m_execute;

        #endregion

        #region constructor

        /// <summary>
        /// creates a command object
        /// 
        /// Rewritten example from CodePlex
        /// </summary>
        /// <param name="execute">Action command to execute</param>
        /// <param name="canExecute">canExecute method to call</param>
        public DelegateCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            if (execute == null)
            {
                // Throws ArgumentException for a null execute. A null canExecute is allowed and
                // means the command is always executable.
                throw new ArgumentException("Execute cannot be null", "execute");
            }
            m_canExecute = canExecute;
            m_execute = execute;
        }

        #endregion

        #region ICommand implementations

        /// <summary>
        /// Determines whether this object can do its intended function
        /// 
        /// Rewritten from CodePlex
        /// </summary>
        /// <param name="parameter">object parameter being passed</param>
        /// <returns>true if can be executed </returns>
        public bool CanExecute(Object parameter = null)
        {
            // A null parameter becomes default(T), for example 0 for int. A value that already
            // is a T is used as is. Anything else goes
            // through Convert.ChangeType, so "5" becomes 5 for int. A value that is neither
            // IConvertible nor already a T throws InvalidCastException.
            return (m_canExecute == null || m_canExecute((parameter == null ? default(T) : parameter is T ? (T)parameter : (T)Convert.ChangeType(parameter, typeof(T)))));
        }

        /// <summary>
        /// executes the command if possible
        /// 
        /// Rewritten from CodePlex
        /// </summary>
        /// <param name="parameter">parameter to pass to the canExecute and execute actions</param>
        public void Execute(Object parameter = null)
        {
            // A call made while CanExecute is false does nothing and reports nothing. The
            // parameter is converted once for the check and again for the action.
            if (CanExecute(parameter))
            {
                m_execute(parameter == null ? default(T) : parameter is T ? (T)parameter : (T)Convert.ChangeType(parameter, typeof(T)));
            }
        }

        /// <summary>
        /// Notifies the command manager that it needs to do a requery
        /// 
        /// From CodePlex
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // CanExecuteChanged is raised only here and is not tied to CommandManager. Callers
            // must invoke this whenever the condition changes.
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }

    /// <summary>
    /// Provides support for import of information from windows
    /// 
    /// This is a non-generic version for simple commands
    /// 
    /// Rewritten example from CodePlex
    /// </summary>
    public class DelegateCommand : ICommand
    {
        #region events

        /// <summary>
        /// Event to bubble up critical information that the command can be executed
        /// </summary>
        public event EventHandler CanExecuteChanged;

        #endregion

        #region local fields

        /// <summary>
        /// Private copy of whether this command can be executed
        /// </summary>
        private readonly Predicate<Object> m_canExecute;

        /// <summary>
        /// Private copy of what action to take
        /// </summary>
        private readonly Action<Object> m_execute;

        #endregion

        #region constructor

        /// <summary>
        /// creates a command object
        /// 
        /// Rewritten example from CodePlex
        /// </summary>
        /// <param name="execute">Action command to execute</param>
        /// <param name="canExecute">canExecute method to call</param>
        public DelegateCommand(Action<Object> execute, Predicate<Object> canExecute = null)
        {
            if (execute == null)
            {
                throw new ArgumentException("Action cannot be null", "execute");
            }
            m_canExecute = canExecute;
            m_execute = execute;
        }

        #endregion

        #region ICommand implementations

        /// <summary>
        /// Determines whether this object can do its intended function
        /// 
        /// Rewritten from CodePlex
        /// </summary>
        /// <param name="parameter">object parameter being passed</param>
        /// <returns>true if can be executed </returns>
        public bool CanExecute(Object parameter = null)
        {
            // The parameter is passed through unchanged to both the predicate and the action.
            return (m_canExecute == null || m_canExecute(parameter));
        }

        /// <summary>
        /// executes the command if possible
        /// 
        /// Rewritten from CodePlex
        /// </summary>
        /// <param name="parameter">parameter to pass to the canExecute and execute actions</param>
        public void Execute(Object parameter = null)
        {
            if (CanExecute(parameter))
            {
                m_execute(parameter);
            }
        }

        /// <summary>
        /// Notifies the command manager that it needs to do a requery
        /// 
        /// From CodePlex
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
