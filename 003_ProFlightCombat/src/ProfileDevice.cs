namespace ProFlightCombat
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Zalvazo.Alias;
    using Zalvazo.Helpers;
    using Zalvazo.Interfaces;

    /// <summary>
    /// The controller DLL entry of the ProFlight Combat rudder pedals: the editor finds this class
    /// by its interface and asks it for the views and the application view.
    /// </summary>
    public class ProfileDevice : IProfileDevice
    {
        /// <summary>
        /// The views offered, in order, each with its DLL's name as id (what SetViewById asks for); a view
        /// whose DLL is not in Folders.Views is left out.
        /// </summary>
        private static readonly string[] ViewDlls = { "GridPlusView.dll", "BmpView.dll" };

        /// <summary>
        /// The view resources of each skin sit under this namespace, in the folder Aliases names.
        /// </summary>
        private const string ResourceNamespace = "ProFlightCombat.Resources";
        private static readonly string[] SupportedSkins = { Aliases.ProFlightCombatRudderPedals };

        public ReadOnlyCollection<IProfileView> Views()
        {
            return Views(Aliases.ProFlightCombatRudderPedals);
        }

        public ReadOnlyCollection<IProfileView> Views(string skinId)
        {
            string skin = Aliases.ResolveSkinId(skinId, Aliases.ProFlightCombatRudderPedals, SupportedSkins);
            string resources = Aliases.ResolveResourcePath(ResourceNamespace, skin);
            List<IProfileView> views = new List<IProfileView>();

            foreach (string dll in ViewDlls)
            {
                IProfileView view = ViewHelpers.GetInitializedView(dll, resources, null, null, System.IO.Path.GetFileNameWithoutExtension(dll), typeof(ProfileDevice).Assembly);
                if (view != null)
                {
                    views.Add(view);
                }
            }
            return views.AsReadOnly();
        }

        /// <summary>
        /// CalbeliaBlue is the theme that UserInterface swaps for Calvara by language.
        /// </summary>
        public IApplicationView ApplicationView(string skinId)
        {
            return new UserInterface { Theme = UserInterface.UiTheme.CalbeliaBlue };
        }
    }
}
