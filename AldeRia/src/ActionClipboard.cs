/*
 * Copies the device type, usage, page, value and time of a schema Action into a serializable
 * object with read-only properties, so those values can be held and read back later without
 * keeping a reference to the Action.
 */
using System;

using BraveRia.Schema.SD;


namespace AldeRia
{
    [Serializable]
    sealed class ActionClipboard
    {
        /// <summary>
        /// Each value is copied once here, so later changes to the Action do not show up in this
        /// object.
        /// </summary>
        public  ActionClipboard (BraveRia.Schema.SD.Action action)
        {
            m_device = action.DeviceType;
            m_usage  = action.Usage;
            m_page   = action.Page;
            m_value  = action.Value;
            m_time   = action.Time;
        }

        public BraveRia.Schema.SD.Event.EnumDeviceType Device 
        { 
            get { return m_device; } 
        }
        public uint Usage  
        { 
            get { return m_usage;  } 
        }
        public uint Page   
        { 
            get { return m_page;   } 
        }
        public uint Value  
        { 
            get { return m_value;  } 
        }
        public uint Time   
        { 
            get { return m_time;   } 
        }

        BraveRia.Schema.SD.Event.EnumDeviceType m_device;
        uint m_usage;
        uint m_page;
        uint m_value;
        uint m_time;
    }
}
