/*
 * Runs a singleton client that forwards UI usage events as single-line JSON to a helper process
 * over the helper's redirected standard input. The constructor finds the helper beside the entry
 * assembly, prepares its start info, builds the event table and reads the entry assembly's file
 * version. Open reads the alias's opt-in flag from the current user's registry and starts the
 * helper only when the user has opted in. AddEvent then writes messages while that process is
 * alive, and Close or Terminate write an end marker. Alias, opt-in flag and process handle are
 * instance state shared by these calls, so Open must come before AddEvent and SetUserOptIn.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Collections.Generic;

namespace Zalvazo
{
    public sealed class Analytics
    {
        // This is where UI applications should look by default
        private const string RELATIVE_LACLIENT_LOCATION = @"\laclient\laclient.exe";

        // Time we let the analytics process shutdown until we orphan it
        private const int MAX_SHUTDOWN_WAIT_TIME = 5000; // 5s

        // Synchronisation stuffs
        private static object s_syncRoot = new Object();
        /// <summary>
        /// Volatile so that the unlocked null check in Instance sees a fully built instance
        /// published by another thread.
        /// </summary>
        private static volatile Analytics s_instance;

        /// <summary>
        /// Set once from the entry assembly's file version by GetVersionInfo, or "0" each when that
        /// file cannot be found.
        /// </summary>
        private readonly String m_versionMajor;
        private readonly String m_versionMinor;
        private readonly String m_versionBuild;

        private readonly string m_executableLocation;
        /// <summary>
        /// Points to a marker file on the current user's desktop; if it exists at construction, the
        /// helper is started with a --debugout argument that names it.
        /// </summary>
        private readonly string m_debugFileLocation;

        // Runtime
        private Process m_analyticsProcess;
        /// <summary>
        /// Built once in the constructor and reused by each RunProcess call; FileName stays unset
        /// when the helper was not found, so Start then throws and RunProcess returns false.
        /// </summary>
        private ProcessStartInfo m_processStartInfo;
        /// <summary>
        /// Cached opt-in flag, read in Open and changed by SetUserOptIn only after a registry write
        /// succeeds; AddEvent checks this cache, not the registry.
        /// </summary>
        private bool m_optIn;
        /// <summary>
        /// Alias passed to Open; it is Guid.Empty until then, which IsUserOptIn treats as opted
        /// out.
        /// </summary>
        private Guid m_alias;
        private String m_deviceName;

        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that holds one DWORD value per alias, named by the alias
        /// in braced form.
        /// </summary>
        private const string ANALYTICS_OPT_IN_OUT_REG_PATH = @"Software\Calbelia\Zalvazo\LAClient";

        /// <summary>
        /// Gives each reportable event its category, name and status; AddEvent drops events that
        /// are not in this table.
        /// </summary>
        private Dictionary<AnalyticsEvent.NamedEvent, AnalyticsEvent.KnownEvent> m_knownEvents;


        private Analytics()
        {
            m_processStartInfo = new ProcessStartInfo();
            m_processStartInfo.UseShellExecute = false;
            m_processStartInfo.CreateNoWindow = true;
            // Both streams are redirected, which needs UseShellExecute off: events go in through
            // standard input, and IsProcessRunning counts an available StandardInput as part of
            // being alive.
            m_processStartInfo.RedirectStandardInput = true;
            m_processStartInfo.RedirectStandardOutput = true;
            m_processStartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
            m_debugFileLocation = string.Format("{0}\\AnalyticsTesting.txt", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

            // Try to work out the location from the current executable (it should be our UI that created us)
            String currentExeDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location.Replace(Assembly.GetEntryAssembly().ManifestModule.ToString(), string.Empty));
            if (File.Exists(currentExeDirectory + RELATIVE_LACLIENT_LOCATION))
            {
                m_executableLocation = currentExeDirectory + RELATIVE_LACLIENT_LOCATION;
            }

            // When the helper is missing, m_executableLocation is null and File.Exists returns
            // false; the FileNotFoundException thrown below is swallowed here, so construction
            // still completes without a helper.
            try
            {
                // Check if file exists
                if (File.Exists(m_executableLocation))
                {
                    // This will be the process we start
                    m_processStartInfo.FileName = m_executableLocation;
                    
                    // If there are manual intervention towards the analytics system output (metrics)
                    if (File.Exists(m_debugFileLocation))
                    {
                        Trace.TraceInformation("[Analytics] Debug mode set -- printing data to {0}", m_debugFileLocation);
                        // Quotes keep a desktop path that contains spaces as a single argument.
                        m_processStartInfo.Arguments = "--debugout \"" + m_debugFileLocation + "\"";
                    }
                }
                else
                {
                    Trace.TraceError("Cant find the executable!");
                    throw new FileNotFoundException(String.Format("Could not find the analytics executable at {0}", m_executableLocation));
                }
            }
			catch
			{
				// [Note] - Analytics process is not a product requirement  
			}

            // Both run whether or not the helper was found, so the event table and version fields
            // are set either way.
            LoadKnownEvents();
            GetVersionInfo(out m_versionMajor, out m_versionMinor, out m_versionBuild);
        }

        /*
         * Instance property
         * Implements the singleton approach
         */
        public static Analytics Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from each building an
                // instance.
                if (s_instance == null)
                {
                    lock (s_syncRoot)
                    {
                        if (s_instance == null)
                            s_instance = new Analytics();
                    }
                }

                return s_instance;
            }
        }

        /*
         * Application Name opened for analytics
         */
        public string AppName { get; private set; }

        // Read and write registry opt in - used by installer too!
        public static bool IsUserOptIn(Guid alias)
        {
            // Returns true only when the alias's value exists as a DWORD and is nonzero; an empty
            // alias, a missing key or value, another value kind, or any exception gives false.
            bool display = false;
            const bool defaultValue = false;

            if (alias == Guid.Empty)
            {
                return false;
            }

            try
            {
                RegistryKey rkLAClient = OpenKey(ANALYTICS_OPT_IN_OUT_REG_PATH, false);

                if (rkLAClient != null)
                {
                    // The braced "B" format must match the value name that SetUserOptIn writes.
                    string guidKey = alias.ToString("B");

                    // GetValueKind throws when the value is absent, and the catch below turns that
                    // into false.
                    if (rkLAClient.GetValueKind(guidKey) == RegistryValueKind.DWord)
                    {
                        display = (Convert.ToUInt32(rkLAClient.GetValue(guidKey)) != 0);
                    }
                }

            }
            catch (Exception)
            {
            }

            return display;
        }

        public bool IsUserOptIn()
        {
            // Reads the registry on each call with the alias from Open, so the result can differ
            // from m_optIn if the value was changed elsewhere.
            return IsUserOptIn(m_alias);
        }

        public void SetUserOptIn(bool isOptedIn)
        {
            // Compares against the registry rather than the cache, so nothing is written when the
            // stored value already matches.
            if (IsUserOptIn() == isOptedIn)
            {
                return;
            }

            try
            {
                // Opening with write access creates the subkey if it does not exist yet.
                RegistryKey rkLAClient = OpenKey(ANALYTICS_OPT_IN_OUT_REG_PATH, true);
                if (rkLAClient != null)
                {
                    // An int is stored as a DWORD, the only kind IsUserOptIn accepts.
                    rkLAClient.SetValue(m_alias.ToString("B"), isOptedIn == true ? 1 : 0);
                    rkLAClient.Flush();

                    // Only the cache changes here. Opting in does not start the helper until Open
                    // runs again, and opting out leaves a running helper alive while AddEvent
                    // stops sending to it.
                    m_optIn = isOptedIn;
                }
            }
            catch (Exception)
            {
            }
        }

        public void Open(String appName, Guid alias)
        {
            AppName = appName;
            m_optIn = IsUserOptIn(alias);
            m_alias = alias;
            m_deviceName = AnalyticsEvent.ToDeviceName(alias);

            // An opted-out user never starts the helper, so later AddEvent calls return early.
            if (m_optIn == true)
            {
                // A helper that is still alive is reused, so calling Open twice does not start a
                // second process.
                if (!IsProcessRunning())
                {
                    if (!RunProcess())
                    {
                        Trace.TraceError("Falied in running the process LAClient.exe");
                    }
                }
                else
                {
                    Trace.TraceInformation("The process LAClient.exe has already been running");
                }
            }
        }

        public void Close()
        {
            // End current analytics process
            if (IsProcessRunning())
            {
                // Sends the close marker and returns at once without waiting for the helper to
                // exit; unlike Terminate, it does not kill it.
                WriteContentToProcessStream(AnalyticsEvent.ToString(AnalyticsEvent.End.Close));
            }
        }

        public void Terminate()
        {
            if (IsProcessRunning())
            {
                // The stopwatch, not the return value of WaitForExit, decides whether the wait
                // timed out.
                var terminateTimer = new Stopwatch();
                terminateTimer.Start();

                WriteContentToProcessStream(AnalyticsEvent.ToString(AnalyticsEvent.End.Terminate));

                m_analyticsProcess.WaitForExit(MAX_SHUTDOWN_WAIT_TIME);

                terminateTimer.Stop();

                // An elapsed time of 4999 ms or more counts as a timeout. For example, a helper
                // that exits after 1200 ms is logged as 1200 ms, while one still running when the
                // 5000 ms wait ends is killed.
                if (terminateTimer.ElapsedMilliseconds >= MAX_SHUTDOWN_WAIT_TIME - 1)
                {
                    Trace.TraceError("[Analytics] The WaitForExit for laclient reached the maximum threshold time. This is really bad. The process is likely still running and will block uninstaller.");
                    m_analyticsProcess.Kill();
                }
                else
                {
                    Trace.TraceInformation("[Analytics] laclient has closed and closing it took {0} milliseconds.", terminateTimer.ElapsedMilliseconds);
                }
            }
        }

        public void AddEvent(AnalyticsEvent.NamedEvent namedEvent, object eventExtra = null)
        {
            // Events are dropped without notice when the user has opted out or the helper is not
            // alive; nothing is queued for later.
            if (m_optIn == false)
            {
                return;
            }

            if (!IsProcessRunning())
            {
                return;
            }

            try
            {
                // Throws KeyNotFoundException for events not in m_knownEvents, and the catch below
                // drops them.
                AnalyticsEvent.KnownEvent knownEvent = m_knownEvents[namedEvent];
                
                AnalyticsMessages Anlyticsobj = new AnalyticsMessages();                                
                Anlyticsobj.app= AppName;
                Anlyticsobj.major= m_versionMajor;
                Anlyticsobj.minor= m_versionMinor;
                Anlyticsobj.build= m_versionBuild;
                Anlyticsobj.evcat= AnalyticsEvent.ToString(knownEvent.Category);
                Anlyticsobj.evname= AnalyticsEvent.ToString(knownEvent.Name);
                // evdata carries the event's display label, while evcat, evname and evstatus come
                // from the table entry; for example, AppSaveProfile gives programming_tab,
                // click_on_button, Save Profile and true.
                Anlyticsobj.evdata= AnalyticsEvent.ToString(namedEvent);
                Anlyticsobj.evstatus= AnalyticsEvent.ToString(knownEvent.Status);
                // evgroup is the device name taken from Open, which is empty for an alias that is
                // not recognised.
                Anlyticsobj.evgroup= m_deviceName;
                Anlyticsobj.SetExtraData(eventExtra);
                
                

                // Default serializer settings produce unindented JSON, so each event takes one
                // line of the helper's input.
                string stringEvent = JsonConvert.SerializeObject(Anlyticsobj);
                WriteContentToProcessStream(stringEvent);
            }
            catch (Exception)
            {
            }
        }

        private static RegistryKey OpenKey(string key, bool writable)
        {
            // Leading and trailing backslashes are removed so the path is taken relative to
            // HKEY_CURRENT_USER.
            key = key.Trim(new char[] { '\\' });

            var subKey = key;
            if (writable)
            {
                // CreateSubKey opens or creates the key, whereas the read-only OpenSubKey returns
                // null for a missing key.
                return Registry.CurrentUser.CreateSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            else
            {
                return Registry.CurrentUser.OpenSubKey(subKey);
            }
        }

        private void GetVersionInfo(out String major, out String minor, out String build)
        {
            FileVersionInfo versionInfo = null;

            // If the entry assembly's file cannot be found, every part falls back to "0".
            if (File.Exists(Assembly.GetEntryAssembly().Location))
            {
                versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            }

            if (versionInfo == null)
            {
                major = "0";
                minor = "0";
                build = "0";

            }
            else
            {
                Trace.TraceInformation("[Analytics] Got software ver info: {0}", versionInfo);
                string[] parts = versionInfo.FileVersion.Split(new[] { '.' });
                major = parts[0];
                minor = parts[1];
                build = parts[2];
            }

        }


        private bool RunProcess()
        {
            bool bIsRunning = false;
            try
            {
                // A new Process object replaces any previous one, so later checks and writes refer
                // to the latest start.
                m_analyticsProcess = new Process();
                m_analyticsProcess.StartInfo = m_processStartInfo;
                m_analyticsProcess.EnableRaisingEvents = true;

                bIsRunning = m_analyticsProcess.Start();

                if (bIsRunning)
                {
                    // Start can succeed even if the helper exits at once, so this second check
                    // confirms it is still alive and its standard input can be used.
                    bIsRunning = IsProcessRunning();
                }
            }
            catch (Exception)
            {
            }

            return bIsRunning;
        }

        private bool IsProcessRunning()
        {
            bool bIsRunning = false;
            try
            {
                // Alive means a process object exists, has not exited and exposes its redirected
                // standard input. Any exception, such as HasExited on a process that never
                // started, gives false.
                if (m_analyticsProcess != null)
                {
                    if (!m_analyticsProcess.HasExited)
                    {
                        if (m_analyticsProcess.StandardInput != null)
                        {
                            bIsRunning = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return bIsRunning;
        }

        private void WriteContentToProcessStream(string content)
        {
            // Callers check IsProcessRunning first, because m_analyticsProcess is null until
            // RunProcess has run.
            StreamWriter stream = m_analyticsProcess.StandardInput;
            if (stream != null)
            {
                stream.WriteLine(content);
                // Writes an extra line break after every message, so messages and end markers are
                // separated by blank lines in the helper's input.
                stream.WriteLine("\n");
            }
        }

        private void LoadKnownEvents()
        {
            // add files an event under the given category with name ClickOnButton and status True;
            // a later assignment to the same key overwrites an earlier one.
            Func<AnalyticsEvent.Category, AnalyticsEvent.NamedEvent, int> add = (category, namedEvent) =>
            {
                m_knownEvents[namedEvent] = new AnalyticsEvent.KnownEvent(category, AnalyticsEvent.Name.ClickOnButton, AnalyticsEvent.Status.True);
                return 0;
            };
            // addh files an event under category App with name ClickOnTab, and is used for the
            // three tab-selection events.
            Action<AnalyticsEvent.NamedEvent> addh = (namedEvent) =>
            {
                m_knownEvents[namedEvent] = new AnalyticsEvent.KnownEvent(AnalyticsEvent.Category.App, AnalyticsEvent.Name.ClickOnTab, AnalyticsEvent.Status.True);
            };

            // Created before either helper is called, since both write into it.
            m_knownEvents = new Dictionary<AnalyticsEvent.NamedEvent, AnalyticsEvent.KnownEvent>();

            add(AnalyticsEvent.Category.App, AnalyticsEvent.NamedEvent.ProfilerLaunchSmartTechnology);
            add(AnalyticsEvent.Category.App, AnalyticsEvent.NamedEvent.ProfilerLoadProfile);

            addh(AnalyticsEvent.NamedEvent.AppHomeTabSelected);
            addh(AnalyticsEvent.NamedEvent.AppProgrammingTabSelected);
            addh(AnalyticsEvent.NamedEvent.AppSettingsTabSelected);

            /* Home Categories */
            add(AnalyticsEvent.Category.HomeTab, AnalyticsEvent.NamedEvent.AppFacebook);
            add(AnalyticsEvent.Category.HomeTab, AnalyticsEvent.NamedEvent.AppFacebookNavigation);
            add(AnalyticsEvent.Category.HomeTab, AnalyticsEvent.NamedEvent.AppCalbeliaStore);
            add(AnalyticsEvent.Category.HomeTab, AnalyticsEvent.NamedEvent.AppTwitter);
            add(AnalyticsEvent.Category.HomeTab, AnalyticsEvent.NamedEvent.AppYouTube);
            add(AnalyticsEvent.Category.HomeTab, AnalyticsEvent.NamedEvent.AppLanguageChanged);

            /* Programming Categories */
            add(AnalyticsEvent.Category.ProgrammingTab, AnalyticsEvent.NamedEvent.AppViewChanged);
            add(AnalyticsEvent.Category.ProgrammingTab, AnalyticsEvent.NamedEvent.AppNewProfile);
            add(AnalyticsEvent.Category.ProgrammingTab, AnalyticsEvent.NamedEvent.AppOpenProfile);
            add(AnalyticsEvent.Category.ProgrammingTab, AnalyticsEvent.NamedEvent.AppSaveProfile);
            add(AnalyticsEvent.Category.ProgrammingTab, AnalyticsEvent.NamedEvent.AppSaveProfileAs);
            add(AnalyticsEvent.Category.ProgrammingTab, AnalyticsEvent.NamedEvent.AppProfileDevice);
            add(AnalyticsEvent.Category.ProgrammingTab, AnalyticsEvent.NamedEvent.AppTestProfile);

            /* Setting Categories */
            add(AnalyticsEvent.Category.SettingsTab, AnalyticsEvent.NamedEvent.AppRgbLedUpdate);
            add(AnalyticsEvent.Category.SettingsTab, AnalyticsEvent.NamedEvent.AppCalibrateAxes);
            add(AnalyticsEvent.Category.SettingsTab, AnalyticsEvent.NamedEvent.AppUploadCurve);
        }

    }
}
