/*
 * Applies stored profiles to HID devices according to which program owns the foreground window.
 * Start launches two background threads that share one ManualResetEvent. One polls the foreground
 * process every 500 ms and, when its process id changes, looks up the executable's full path in
 * the links collection. The other checks the links file's last write time every second and reloads
 * the file on any change. A found link with a non-empty profile goes to ProfileDevice for every
 * registered device; anything else sends each device to RestoreDevice, and Stop signals the event
 * to end both loops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Zalvazo.Devices;
using Zalvazo.File;
using Zalvazo.ProfileLinking;
using Zalvazo.Profiler.Plugins;

namespace Zalvazo.StoredProfiler.Plugins
{
    public abstract class ProfileLinker : IPlugin, Zalvazo.Profiler.IHidDeviceAware
    {
        #region Implentation
        // Properties for the Profile Linker
        private const int ThreadWorkSleepTime = 500;
        private const int ThreadFileLoaderSleepTime = 1000;

        /// <summary>
        /// Devices registered through AddDevice; every loop here walks a ToArray snapshot so that
        /// an add or remove during a pass does not invalidate the enumeration.
        /// </summary>
        private List<HidDevice> m_deviceList = new List<HidDevice>();
        /// <summary>
        /// Starts at 0, so the first poll with no foreground window (pid -1) still counts as a
        /// change; LoadAssociatedProfile returns at once for a null process and -1 is stored.
        /// </summary>
        private int m_lastProcessId;
        /// <summary>
        /// Unsignaled while running, signaled to stop; the same object also serves as the lock in
        /// Start and Stop.
        /// </summary>
        private ManualResetEvent m_runThread = new ManualResetEvent(false);
        private ProfileLinkCollection m_data = new ProfileLinkCollection();

        public ProfileLinker(String linksFileName)
        {
            this.m_data.Filename = linksFileName;
        }

        abstract protected void ProfileDevice(HidDevice device, ProfileLink link);

        abstract protected void RestoreDevice(HidDevice device);
        #endregion Implementation
        
        public bool IsRunning { get; private set; }

        public void AddDevice(HidDevice device)
        {
            m_deviceList.Add(device);
        }

        public void RemoveDevice(HidDevice device)
        {
            foreach (HidDevice hidDevice in this.m_deviceList.ToArray())
            {
                // Matches by LinkName ignoring case, and removes every matching entry rather than
                // only the same object.
                if (String.Compare(device.LinkName, hidDevice.LinkName,
                            true, CultureInfo.InvariantCulture) == 0)
                {
                    this.m_deviceList.Remove(hidDevice);
                }
            }
        }

        public void Start()
        {
            if (this.IsRunning)
            {
                return;
            }

            lock (this.m_runThread)
            {
                // Stop leaves the event signaled; without this Reset both new threads would see
                // WaitOne return true and exit on their first wait.
                this.m_runThread.Reset();
                this.IsRunning = true;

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
            if (!this.IsRunning)
            {
                return;
            }

            lock (this.m_runThread)
            {
                // Both loops exit after their current pass; the threads are not joined, so a pass
                // may still be running when Stop returns.
                this.m_runThread.Set();
                this.IsRunning = false;
            }
        }

        private void MonitorForProcessWithAssociatedProfiles()
        {
            Process p = Zalvazo.Profiler.Plugins.SafeNativeMethods.ProfileLinker.GetProcessOfForegroundWindow();

            int pid = -1;

            if (p != null)
            {
                pid = p.Id;
            }

            // Work is done only when the foreground process changes, so a reloaded links file
            // takes effect only after focus moves to another program.
            if (m_lastProcessId != pid)
            {
                LoadAssociatedProfile(p);
                m_lastProcessId = pid;
            }

            if (p != null)
            {
                p.Dispose();
            }
        }

        private void LoadAssociatedProfile(Process p)
        {
            // With no foreground process, devices keep whatever profile they last had; nothing is
            // restored.
            if (p == null)
            {
                return;
            }
            String filenameWithPath = null;
            try
            {
                if (p.MainModule != null)
                {
                    filenameWithPath = p.MainModule.FileName;
                }
            }
            catch (Exception)
            {
                // This means we couldn't find p.MainModule
                return;
            }
            ProfileLink profile = m_data.FindProgram(filenameWithPath);
            // A link whose profile is empty is handled as if the program had no link, so the
            // devices are restored instead.
            if (profile != null && String.IsNullOrEmpty(profile.Profile))
            {
                // The profile, though it existed, didn't have a profile assigned
                profile = null;
            }

            // If it was null, we didn't find it, set the default
            if (profile == null)
            {
                foreach (HidDevice device in this.m_deviceList.ToArray())
                {
                    lock (device)
                    {
                        RestoreDevice(device);
                    }
                }
                return;
            }

            // Otherwise, the program was found
            // So we profile it with the relevant data
            foreach (HidDevice device in this.m_deviceList.ToArray())
            {
                lock (device)
                {
                    ProfileDevice(device, profile);
                }
            }
        }

        private void Thread_Work()
        {
            Thread.CurrentThread.Name = "ProfileLinker Thread_Work()";
            Thread.CurrentThread.IsBackground = true;

            while (!this.m_runThread.WaitOne(ThreadWorkSleepTime))
            {
                MonitorForProcessWithAssociatedProfiles();
            }
        }

        private void Thread_FileLoader()
        {
            Thread.CurrentThread.Name = "ProfileLinker Thread_FileLoader()";
            Thread.CurrentThread.IsBackground = true;

            DateTime previousTime = DateTime.MinValue;

            while (!this.m_runThread.WaitOne(ThreadFileLoaderSleepTime))
            {
                if (!String.IsNullOrEmpty(this.m_data.Filename))
                {
                    DateTime modificationTime = System.IO.File.GetLastWriteTime(
                            this.m_data.Filename);
                    if (previousTime != modificationTime)
                    {
                        this.m_data.Load(this.m_data.Filename);
                        previousTime = modificationTime;
                    }
                }
            }
        }

        void PR(String message)
        {
        }
    }
}
