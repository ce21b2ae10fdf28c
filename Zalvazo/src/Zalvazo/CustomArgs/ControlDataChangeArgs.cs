using System;

namespace Zalvazo.CustomArgs
{
    /// <summary>
    /// Sent on ControlDataChange: the profile node (control, command, list) whose data changed.
    /// </summary>
    public class ControlDataChangeArgs : EventArgs
    {
        public ControlDataChangeArgs(object data)
        {
            Data = data;
        }

        public object Data { get; private set; }
    }
}
