/*
 * Switches every registered device to the profile linked to the program owning the foreground
 * window, and restores the profiles they had before once an unlinked program comes to the front.
 * Start launches two background threads that share m_runThread: one polls the foreground process
 * every 500 ms, the other reloads the links file every second if its last write time changed. Stop
 * sets the event, which ends both polling loops; Pause and Resume simply map to Stop and Start.
 */
namespace Zalvazo.Profiler.Plugins
{
    using Zalvazo.Devices;
    using Zalvazo.Exceptions;
    using Zalvazo.ProfileLinking;
    using Zalvazo.Profiler.Plugins.SafeNativeMethods;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Linq;
    using System.Globalization;

    public sealed class ProfileLinker : IPlugin, ITorontoDeviceAware
    {
        /// <summary>
        /// Maps each device to the profile to restore after auto-switching; Dictionary.Add throws
        /// if the same device is added twice.
        /// </summary>
        private Dictionary<Zalvazo.Devices.TorontoDevice, string> m_deviceDictionary = new Dictionary<TorontoDevice, string>();
        /// <summary>
        /// Unsignaled while running; signalling it makes WaitOne return true and ends both thread
        /// loops.
        /// </summary>
        private ManualResetEvent m_runThread = new ManualResetEvent(false);
        private Zalvazo.ProfileLinking.ProfileLinkCollection m_data = new Zalvazo.ProfileLinking.ProfileLinkCollection();
        /// <summary>
        /// Non-null while a linked profile is applied; it marks that the saved profiles hold the
        /// pre-switch state.
        /// </summary>
        private ProfileLink m_lastLink;
        private int m_lastProcessId;
        private const int ThreadWorkSleepTime = 500;
        private const int ThreadFileLoaderSleepTime = 1000;

        public ProfileLinker(string linksFileName)
        {
            m_data.Filename = linksFileName;
        }

        public bool IsRunning
        {
            get;
            private set;
        }

        public void AddDevice(Zalvazo.Devices.TorontoDevice device)
        {
            m_deviceDictionary.Add(device, device.Profile);
        }

        public void RemoveDevice(Zalvazo.Devices.TorontoDevice device)
        {
            foreach (TorontoDevice savedDevice in m_deviceDictionary.Keys.ToArray())
            {
                // LinkName is compared case-insensitively and every matching entry is removed.
                if (string.Compare(device.LinkName, savedDevice.LinkName, true, CultureInfo.InvariantCulture) == 0)
                {
                    m_deviceDictionary.Remove(savedDevice);
                }
            }
        }

        public void Start()
        {
            if (IsRunning)
                return;

            lock (m_runThread)
            {
                m_runThread.Reset();
                IsRunning = true;
                new Thread(Thread_Work).Start();
                new Thread(Thread_FileLoader).Start();
            }
        }

        public void Pause()
        {
            Stop();
        }

        public void Resume()
        {
            Start();
        }

        public void Stop()
        {
            if (!IsRunning)
                return;

            lock (m_runThread)
            {
                m_runThread.Set();
                IsRunning = false;
            }
        }

        private void MonitorForProcessWithAssociatedProfiles()
        {
            Process curProc = SafeNativeMethods.ProfileLinker.GetProcessOfForegroundWindow();
            // -1 stands for no foreground process, so losing the foreground also counts as a
            // change.
            int curProcID = -1;
            if (curProc != null)
            {
                curProcID = curProc.Id;
            }
            // Profiles are reconsidered only when the foreground process changes, not on every
            // poll.
            if (m_lastProcessId != curProcID)
            {
                LoadAssociatedProfile(curProc);
                m_lastProcessId = curProcID;
            }

            if (curProc != null)
            {
                curProc.Dispose();
            }
        }

        private void LoadAssociatedProfile(Process p)
        {
            if (p == null)
                return;

            string path = null;
            try
            {
                // Reading MainModule can throw for processes this one cannot inspect; such a
                // process changes nothing.
                if (p.MainModule != null)
                {
                    path = p.MainModule.FileName;
                }
            }
            catch (Exception)
            {
                return;
            }

            ProfileLink link = m_data.FindProgram(path);

            if (link != null)
            {
                // A link with an empty profile is treated as no link, which triggers the restore
                // below.
                if (string.IsNullOrEmpty(link.Profile))
                {
                    link = null;
                }
                else
                {
                    // Profiles are saved only on the first switch: A.pro active, X linked to
                    // B.pro, then Y linked to C.pro, then an unlinked program gives B, C, then
                    // back to A.
                    if (m_lastLink == null)
                    {
                        foreach (TorontoDevice device in m_deviceDictionary.Keys.ToArray())
                        {
                            m_deviceDictionary[device] = device.Profile;
                        }

                        m_lastLink = link;
                    }

                    foreach (TorontoDevice device in m_deviceDictionary.Keys.ToArray())
                    {
                        Profile(device, link.Profile);
                    }
                }
            }

            if (link == null && m_lastLink != null)
            {
                foreach (TorontoDevice device in m_deviceDictionary.Keys.ToArray())
                {
                    string profile = m_deviceDictionary[device];
                    // A device with no saved profile has its profile cleared rather than set.
                    if (string.IsNullOrEmpty(profile))
                    {
                        PR("AutoProfiler: LoadAssociatedProfile: Clearing Profile");
                        device.ClearProfile();
                    }
                    else
                    {
                        Profile(device, profile);
                    }
                    m_deviceDictionary[device] = null;
                }
                m_lastLink = null;
            }
        }

        private void Profile(TorontoDevice device, string filename)
        {
            try
            {
                // Case-insensitive comparison skips reapplying the profile already active.
                if (string.Compare(device.Profile, filename, true, CultureInfo.InvariantCulture) != 0)
                {
                    PR("AutoProfiler: Profile: Profiling - " + filename);
                    device.Profile = filename;
                }
            }
            catch (DeviceException ex)
            {
                PR("AutoProfiler: Profile: " + ex.Message);
            }
        }

        private void Thread_Work()
        {
            Thread.CurrentThread.Name = "ProfileLinker Thread_Work()";
            // Background threads do not keep the process alive if Stop is never called.
            Thread.CurrentThread.IsBackground = true;

            while (!m_runThread.WaitOne(ThreadWorkSleepTime))
            {
                MonitorForProcessWithAssociatedProfiles();
            }
        }

        private void Thread_FileLoader()
        {
            Thread.CurrentThread.Name = "ProfileLinker Thread_FileLoader()";
            Thread.CurrentThread.IsBackground = true;
            // MinValue never equals a real write time, so the first check always loads the file.
            DateTime lastTime = DateTime.MinValue;
            while (!m_runThread.WaitOne(ThreadFileLoaderSleepTime))
            {
                if (!string.IsNullOrEmpty(m_data.Filename))
                {
                    DateTime currentTime = File.GetLastWriteTime(m_data.Filename);
                    if (lastTime != currentTime)
                    {
                        m_data.Load(m_data.Filename);
                        lastTime = currentTime;
                    }
                }
            }
        }

        /// <summary>
        /// Calls are compiled out of non-DEBUG builds, including evaluation of the message
        /// argument.
        /// </summary>
        [Conditional("DEBUG")]
        private void PR(string message)
        {
        }
    }
}
