/*
 * Defines the event identifiers the UI reports and the fixed wire strings Analytics sends for
 * them. Each internal enum has a ToString overload that maps its members to lowercase backend
 * strings and returns an empty string for any value not listed. NamedEvent maps instead to a
 * readable label sent as event data. KnownEvent groups the category, name and status looked up for
 * each event, and ToDeviceName turns a device alias into the group name placed in each message.
 */
using System;

namespace Zalvazo
{
    public static class AnalyticsEvent
    {
        /// <summary>
        /// AppPrintProfile and AppSupport have no entry in LoadKnownEvents, so AddEvent drops
        /// them.
        /// </summary>
        public enum NamedEvent
        {
            // tab changes
            AppHomeTabSelected,
            AppProgrammingTabSelected,
            AppSettingsTabSelected,

            // app events
            AppNewProfile,
            AppOpenProfile,
            AppSaveProfile,
            AppSaveProfileAs,
            AppProfileDevice,
            AppViewChanged,
            AppPrintProfile,
            AppTestProfile,
            AppSupport,
            AppCalbeliaStore,
            AppTwitter,
            AppYouTube,
            AppFacebook,
            AppFacebookNavigation,
            AppLanguageChanged,
            AppRgbLedUpdate,
            AppCalibrateAxes,
            AppUploadCurve,

            // profiler events
            ProfilerLaunchSmartTechnology,
            ProfilerLoadProfile,
        }

        // Class to create known analytics events
        internal sealed class KnownEvent
        {
            /// <summary>
            /// Immutable after construction because the setters are private, so table entries
            /// cannot change once LoadKnownEvents has built them.
            /// </summary>
            public KnownEvent(AnalyticsEvent.Category category, AnalyticsEvent.Name name, AnalyticsEvent.Status status)
            {
                Category = category;
                Name = name;
                Status = status;
            }

            public AnalyticsEvent.Category Category { get; private set; }
            public AnalyticsEvent.Name Name { get; private set; }
            public AnalyticsEvent.Status Status { get; private set; }
        }

        internal static string ToDeviceName( Guid alias)
        {
            string name = String.Empty;

            // Compares the alias's lowercased braced text against a fixed list; an alias not in
            // the list returns an empty string, which AddEvent then sends as the message group.
            switch (alias.ToString("B").ToLower())
            {
                case "{7df6f720-ce98-436d-a73d-b2777d9b3a82}":
                    name = "Rudder Pedals";
                    break;
                case "{c19a7a60-cf1b-4aba-884e-0ce192d4fa73}":
                    name = "Throttle Quadrant";
                    break;
                case "{c7719f41-f667-4514-bbb4-3f38c9e4d05a}":
                    name = "X52";
                    break;
                case "{75bb6cc8-fb40-4be1-bf2b-4b10397a98a8}":
                    name = "X52Pro";
                    break;
                // Two different aliases map to the same name.
                case "{5572b81b-c76b-40fa-8fb6-a3ee6d1a870c}":
                case "{1c5dc848-7201-4f31-b32f-ad723903e03e}":
                    name = "X56";
                    break;
                case "{80937975-9440-4a57-b5ee-33e7aa6fb3b7}":
                    name = "Yoke";
                    break;

            }

            return name;
        }

        // These enums are defined by the analytics backend and are super fussy about our enums/types
        internal enum Category
        {
            App,
            HomeTab,
            SettingsTab,
            ProgrammingTab
        };

        internal enum Name
        {
            /// <summary>
            /// Of these members, the event table uses only ClickOnTab and ClickOnButton.
            /// </summary>
            Exit,
            Open,
            ClickOnTab,
            ClickOnButton
        };

        internal enum Status
        {
            True, // same value and name for now is fine
            False
        };

        /// <summary>
        /// End members are not JSON events: Close and Terminate write their strings raw to the
        /// helper's input.
        /// </summary>
        internal enum End
        {
            Close,
            Terminate,
        }

        internal static string ToString(Category c)
        {
            string @event = string.Empty;

            // Any value outside the listed cases, such as an integer cast to Category, returns an
            // empty string.
            switch (c)
            {
                case Category.App: @event = "app"; break;
                case Category.HomeTab: @event = "home_tab"; break;
                case Category.ProgrammingTab: @event = "programming_tab"; break;
                case Category.SettingsTab: @event = "settings_tab"; break;
            }

            return @event;
        }

        internal static string ToString(Name n)
        {
            string @event = string.Empty;

            switch (n)
            {
                case Name.Exit: @event = "exit"; break;
                case Name.Open: @event = "open"; break;
                case Name.ClickOnTab: @event = "click_on_tab"; break;
                case Name.ClickOnButton: @event = "click_on_button"; break;
            }

            return @event;
        }

        internal static string ToString(Status s)
        {
            string status = string.Empty;
            switch (s)
            {
                case Status.True: status = "true"; break;
                case Status.False: status = "false"; break;
            }

            return status;
        }

        internal static string ToString(End e)
        {
            string end = string.Empty;
            switch (e)
            {
                // Close sends .EOF and Terminate sends .OFF; only Terminate then waits for the
                // helper and may kill it.
                case End.Close: end = ".EOF"; break;
                case End.Terminate: end = ".OFF"; break;
            }

            return end;
        }

        internal static string ToString(NamedEvent name)
        {
            string namedEvent = string.Empty;

            // The label, not the member name, is what reaches the helper, so renaming a member
            // leaves messages unchanged while editing a label string changes them.
            switch (name)
            {
                case NamedEvent.ProfilerLaunchSmartTechnology:
                    namedEvent = "Profiler Launch SmartTechnology";
                    break;
                case NamedEvent.AppHomeTabSelected:
                    namedEvent = "Home Tab";
                    break;
                case NamedEvent.AppProgrammingTabSelected:
                    namedEvent = "Programming Tab";
                    break;
                case NamedEvent.AppSettingsTabSelected:
                    namedEvent = "Settings Tab";
                    break;
                case NamedEvent.ProfilerLoadProfile:
                    namedEvent = "Profiler Load Profile";
                    break;
                case NamedEvent.AppViewChanged:
                    namedEvent = "Change View";
                    break;
                case NamedEvent.AppNewProfile:
                    namedEvent = "New Profile"; 
                    break;
                case NamedEvent.AppOpenProfile:
                    namedEvent = "Open Profile"; 
                    break;
                case NamedEvent.AppSaveProfile:
                    namedEvent = "Save Profile";
                    break;
                case NamedEvent.AppSaveProfileAs:
                    namedEvent = "Save Profile As";
                    break;
                case NamedEvent.AppProfileDevice:
                    namedEvent = "Profile Device"; 
                    break;
                case NamedEvent.AppPrintProfile:
                    namedEvent = "Print Profile"; 
                    break;
                case NamedEvent.AppTestProfile:
                    namedEvent = "Test Profile"; 
                    break;
                case NamedEvent.AppSupport:
                    namedEvent = "Support"; 
                    break;
                case NamedEvent.AppCalbeliaStore:
                    namedEvent = "Calbelia Store"; 
                    break;
                case NamedEvent.AppTwitter:
                    namedEvent = "Twitter"; 
                    break;
                case NamedEvent.AppYouTube:
                    namedEvent = "YouTube";
                    break;
                case NamedEvent.AppFacebook:
                    namedEvent = "Facebook";
                    break;
                case NamedEvent.AppFacebookNavigation:
                    namedEvent = "Facebook navigation"; 
                    break;
                case NamedEvent.AppLanguageChanged:
                    namedEvent = "UI Language changed";
                    break;
                case NamedEvent.AppRgbLedUpdate:
                    namedEvent = "RGB Led update"; 
                    break;
                case NamedEvent.AppCalibrateAxes:
                    namedEvent = "Calibrate Axes"; 
                    break;
                case NamedEvent.AppUploadCurve:
                    namedEvent = "Upload response curve"; 
                    break;
            }

            return namedEvent;
        }
    }
}
