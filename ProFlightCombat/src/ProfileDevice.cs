namespace ProFlightCombat
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using BraveRia.Schema.SD;
    using Zalvazo.Alias;
    using Zalvazo.DeviceSeeds;
    using Zalvazo.File;
    using Zalvazo.Helpers;
    using Zalvazo.Interfaces;

    /// <summary>
    /// The controller DLL entry of the ProFlight Combat rudder pedals: the editor finds this class
    /// by its interface and asks it for the views and the application view, and has it install its seed.
    /// </summary>
    public class ProfileDevice : IProfileDevice, IControllerDllContainsSeed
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

        /// <summary>
        /// The seed, a profile embedded here: the pedals' controller with one shift state, and the
        /// default commands.
        /// </summary>
        public void InstallSeed()
        {
            SDFile seed = new SDFile();
            using (System.IO.Stream stream = typeof(ProfileDevice).Assembly.GetManifestResourceStream(ResourceNamespace + ".Seed.pr0"))
            {
                seed.Open(stream);
            }
            Profile profile = (Profile)seed.Root;
            Seeds.Instance.CurSeed = new Seed(profile, (Controller)profile.FindChildRecursive(Controller.StaticTag), (CommandList)profile.FindChildRecursive(CommandList.StaticTag));
        }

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
