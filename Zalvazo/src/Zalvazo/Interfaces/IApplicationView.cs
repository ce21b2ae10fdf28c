/*
 * Contract for the main application window. Implementers raise click events for the window chrome
 * and menu actions, show the driver and software version strings, a language list and a seed list,
 * and host the profile editor in a WPF WindowsFormsHost. Window size and resizing are read-only
 * here, and IBrand adds setters for them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms.Integration;
using BraveRia.Schema.SD;

namespace Zalvazo.Interfaces
{
    public interface IApplicationView : IShowSeedList
    {
        event EventHandler Close_Clicked;
        event EventHandler Maximize_Clicked;
        event EventHandler Minimize_Clicked;
        event EventHandler ShowTips_Clicked;
        event CustomArgs.DownloadProfilesEventHandler DownloadProfiles_Clicked;
        event CustomArgs.DownloadSoftwareEventHandler DownloadSoftware_Clicked;
        event CustomArgs.ViewManualEventHandler ViewManual_Clicked;
        event CustomArgs.ContactUsEventHandler ContactUs_Clicked;
        event EventHandler ProgrammingVisible_Changed;


        String DriverVersionString{get; set;}
        String SoftwareVersionString { get; set; }
        List<CultureInfo> LanguageList { get; set;}
        WindowsFormsHost ProfileEditor { get; }
        bool WindowResizeable { get; }
        int WindowWidth { get; }
        int WindowHeight { get; }

        /// <summary>
        /// Binds the view to a controller and a profile; Uninitialize takes no arguments.
        /// </summary>
        void Initialize(Controller controller, Profile profile);
        void Uninitialize();
    }
}
