using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Pr0fileEditorForms
{
    /// <summary>
    /// Strongly-typed access to the editor's strings (Localize.resx). The images have no source
    /// here and are blank placeholders of menu-icon size.
    /// </summary>
    public class Localize
    {
        private static ResourceManager s_resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                {
                    s_resourceManager = new ResourceManager("Pr0fileEditorForms.Localize", typeof(Localize).Assembly);
                }
                return s_resourceManager;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string ActionBlockEditor_ToolTip { get { return ResourceManager.GetString("ActionBlockEditor_ToolTip", Culture); } }
        public static string Bands { get { return ResourceManager.GetString("Bands", Culture); } }
        public static string BmpView { get { return ResourceManager.GetString("BmpView", Culture); } }
        public static string Button { get { return ResourceManager.GetString("Button", Culture); } }
        public static string ButtonComboClick2SelectButtons { get { return ResourceManager.GetString("ButtonComboClick2SelectButtons", Culture); } }
        public static string Buttons { get { return ResourceManager.GetString("Buttons", Culture); } }
        public static string CalbeliaDefault { get { return ResourceManager.GetString("CalbeliaDefault", Culture); } }
        public static string Cancel { get { return ResourceManager.GetString("Cancel", Culture); } }
        public static string Clear { get { return ResourceManager.GetString("Clear", Culture); } }
        public static string CommandNewAdvanced { get { return ResourceManager.GetString("CommandNewAdvanced", Culture); } }
        public static string CommandNewKeyPresses { get { return ResourceManager.GetString("CommandNewKeyPresses", Culture); } }
        public static string CommandNewMacro { get { return ResourceManager.GetString("CommandNewMacro", Culture); } }
        public static string CommandSupress { get { return ResourceManager.GetString("CommandSupress", Culture); } }
        public static string ContentArtist_ToolTip { get { return ResourceManager.GetString("ContentArtist_ToolTip", Culture); } }
        public static string ControllerDllNotFound { get { return ResourceManager.GetString("ControllerDllNotFound", Culture); } }
        public static string ControllerDllNoViews { get { return ResourceManager.GetString("ControllerDllNoViews", Culture); } }
        public static string ControllerNone { get { return ResourceManager.GetString("ControllerNone", Culture); } }
        public static string DeleteAll { get { return ResourceManager.GetString("DeleteAll", Culture); } }
        public static string DeleteSelected { get { return ResourceManager.GetString("DeleteSelected", Culture); } }
        public static string DeleteUnusedCommands { get { return ResourceManager.GetString("DeleteUnusedCommands", Culture); } }
        public static string DirectionalAxis { get { return ResourceManager.GetString("DirectionalAxis", Culture); } }
        public static string EditBands { get { return ResourceManager.GetString("EditBands", Culture); } }
        public static string Fallback { get { return ResourceManager.GetString("Fallback", Culture); } }
        public static string GridPlusView { get { return ResourceManager.GetString("GridPlusView", Culture); } }
        public static string HID { get { return ResourceManager.GetString("HID", Culture); } }
        public static string Latched { get { return ResourceManager.GetString("Latched", Culture); } }
        public static string MenuClose { get { return ResourceManager.GetString("MenuClose", Culture); } }
        public static string MenuFile { get { return ResourceManager.GetString("MenuFile", Culture); } }
        public static string MenuNew { get { return ResourceManager.GetString("MenuNew", Culture); } }
        public static string MenuOpen { get { return ResourceManager.GetString("MenuOpen", Culture); } }
        public static string MenuSave { get { return ResourceManager.GetString("MenuSave", Culture); } }
        public static string MenuSaveAs { get { return ResourceManager.GetString("MenuSaveAs", Culture); } }
        public static string Mouse { get { return ResourceManager.GetString("Mouse", Culture); } }
        public static string MouseAxisViolationDeletingShiftstate { get { return ResourceManager.GetString("MouseAxisViolationDeletingShiftstate", Culture); } }
        public static string MouseRecord { get { return ResourceManager.GetString("MouseRecord", Culture); } }
        public static string MouseRecordImage_ToolTip { get { return ResourceManager.GetString("MouseRecordImage_ToolTip", Culture); } }
        public static string MouseX { get { return ResourceManager.GetString("MouseX", Culture); } }
        public static string MouseY { get { return ResourceManager.GetString("MouseY", Culture); } }
        public static string No { get { return ResourceManager.GetString("No", Culture); } }
        public static string NoFallback { get { return ResourceManager.GetString("NoFallback", Culture); } }
        public static string NotAProfile { get { return ResourceManager.GetString("NotAProfile", Culture); } }
        public static string NotAProfileCaption { get { return ResourceManager.GetString("NotAProfileCaption", Culture); } }
        public static string OK { get { return ResourceManager.GetString("OK", Culture); } }
        public static string Pov { get { return ResourceManager.GetString("Pov", Culture); } }
        public static string ProfileEditor { get { return ResourceManager.GetString("ProfileEditor", Culture); } }
        public static string ProfileEditorTitle { get { return ResourceManager.GetString("ProfileEditorTitle", Culture); } }
        public static string ProfileFileFilter { get { return ResourceManager.GetString("ProfileFileFilter", Culture); } }
        public static string ProfileNotSaved { get { return ResourceManager.GetString("ProfileNotSaved", Culture); } }
        public static string SaveChangesTo { get { return ResourceManager.GetString("SaveChangesTo", Culture); } }
        public static string Sensitivity { get { return ResourceManager.GetString("Sensitivity", Culture); } }
        public static string ShiftsateClick2AddCommand { get { return ResourceManager.GetString("ShiftsateClick2AddCommand", Culture); } }
        public static string ShiftstateClashesWith { get { return ResourceManager.GetString("ShiftstateClashesWith", Culture); } }
        public static string ShiftstateClick2SelectFallback { get { return ResourceManager.GetString("ShiftstateClick2SelectFallback", Culture); } }
        public static string ShiftstateClick2name { get { return ResourceManager.GetString("ShiftstateClick2name", Culture); } }
        public static string ShiftstateCreate { get { return ResourceManager.GetString("ShiftstateCreate", Culture); } }
        public static string ShiftstateDelete { get { return ResourceManager.GetString("ShiftstateDelete", Culture); } }
        public static string ShiftstateDeleteAsk { get { return ResourceManager.GetString("ShiftstateDeleteAsk", Culture); } }
        public static string ShiftstateUnnamed { get { return ResourceManager.GetString("ShiftstateUnnamed", Culture); } }
        public static string SpaceEvenly { get { return ResourceManager.GetString("SpaceEvenly", Culture); } }
        public static string TimeArtist_ToolTip { get { return ResourceManager.GetString("TimeArtist_ToolTip", Culture); } }
        public static string Unprogrammed { get { return ResourceManager.GetString("Unprogrammed", Culture); } }
        public static string Untitled { get { return ResourceManager.GetString("Untitled", Culture); } }
        public static string Way4 { get { return ResourceManager.GetString("Way4", Culture); } }
        public static string Way8 { get { return ResourceManager.GetString("Way8", Culture); } }
        public static string XInput { get { return ResourceManager.GetString("XInput", Culture); } }
        public static string Yes { get { return ResourceManager.GetString("Yes", Culture); } }

        public static Bitmap KeyCmd { get { return new Bitmap(16, 16); } }
        public static Bitmap MacroCmd { get { return new Bitmap(16, 16); } }
        public static Bitmap AdvCmd { get { return new Bitmap(16, 16); } }
        public static Bitmap DeleteBmp { get { return new Bitmap(16, 16); } }
    }
}
