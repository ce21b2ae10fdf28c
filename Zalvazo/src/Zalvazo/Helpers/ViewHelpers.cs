using System;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using Zalvazo.Exceptions;
using Zalvazo.Interfaces;

namespace Zalvazo.Helpers
{
    /// <summary>
    /// This class provides helper functionality for Views.
    /// </summary>
    static public class ViewHelpers
    {
        /// <summary>
        /// This function will retieve and initialise an IProfileView via reflection.
        /// </summary>
        /// <param name="dllName">The name of the DLL that holds the view and its resources.</param>
        /// <param name="resources">The resources prefix to use when retrieving resources. (ie "Zalvazo.Mfd")</param>
        /// <param name="newName">An alternative name for the view</param>
        /// <param name="newIcon">The resource name of the new Icon to use - Resources.deviceIcon</param>
        /// <returns></returns>
        static public IProfileView GetInitializedView(string dllName, string resources, string newName, string newIcon)
        {
            return GetInitializedView(dllName, resources, newName, newIcon, null, Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// This function will retieve and initialise an IProfileView via reflection.
        /// </summary>
        /// <param name="dllName">The name of the DLL that holds the view and its resources.</param>
        /// <param name="resources">The resources prefix to use when retrieving resources. (ie "Zalvazo.Mfd")</param>
        /// <param name="newName">An alternative name for the view</param>
        /// <param name="newIcon">The resource name of the new Icon to use - Resources.deviceIcon</param>
        /// <param name="id">The unique id of the viewpane</param>
        /// <returns></returns>
        static public IProfileView GetInitializedView(string dllName, string resources, string newName, string newIcon, string id)
        {
            return GetInitializedView(dllName, resources, newName, newIcon, id, Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// This function will retieve and initialise an IProfileView via reflection.
        /// </summary>
        /// <param name="dllName">The name of the DLL that holds the view and its resources.</param>
        /// <param name="resources">The resources prefix to use when retrieving resources. (ie "Zalvazo.Mfd")</param>
        /// <param name="newName">An alternative name for the view</param>
        /// <param name="newIcon">The resource name of the new Icon to use - Resources.deviceIcon</param>
        /// <param name="id">The unique id of the viewpane</param>
        /// <param name="resourceAssembly">The assembly that the resources reside in</param>
        /// <returns></returns>
        static public IProfileView GetInitializedView(string dllName, string resources, string newName, string newIcon, string id, Assembly resourceAssembly)
        {
            try
            {
                string fileName = Folders.Views + dllName;

                if (!System.IO.File.Exists(fileName))
                {
                    return null;
                }
                Type viewClass = GetViewClass(Assembly.LoadFile(fileName));

                if (viewClass != null)
                {
                    ViewInterface vi = new ViewInterface(resourceAssembly, resources);
                    IDeviceView view = Activator.CreateInstance(viewClass) as IDeviceView;
                    if (view != null)
                    {
                        view.Initialize(vi);
                        if (!string.IsNullOrEmpty(newName))
                        {
                            view.ViewName = newName;
                        }
                        if (newIcon != null)
                        {
                            Stream icon = resourceAssembly.GetManifestResourceStream(newIcon);
                            if (icon != null)
                            {
                                view.ViewIcon = new System.Drawing.Icon(icon);
                            }
                        }
                        if(!string.IsNullOrEmpty(id))
                        {
                            view.SetId(id);
                        }
                        return view;
                    }
                }
            }
            catch (ReflectionTypeLoadException ex)
            {
                PR(ex.Message);
            }
            catch (ViewFailedException vfe)
            {
                PR(vfe.Message);
            }
            return null;
        }

        static public Type GetViewClass(Assembly asm)
        {
            return Reflection.GetInterfaceClass(asm, "IDeviceView");
        }

        static public Type GetDeviceClass(Assembly asm)
        {
            return Reflection.GetInterfaceClass(asm, "IProfileDevice");
        }

        static private void PR(string msg)
        {
        }
    }
}
