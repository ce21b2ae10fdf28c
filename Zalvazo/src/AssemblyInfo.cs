using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("Torvavo Interfaces")]
[assembly: AssemblyDescription("Torvavo Interfaces IP")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Contoso Imaging")]
[assembly: AssemblyProduct("Torvavo Interfaces")]
[assembly: AssemblyCopyright("Copyright © Contoso Imaging 2006-2007")]
[assembly: AssemblyTrademark("TORVAVO, Rapid, Rapid HD, Key Note, Key Scan, Apex, Snake and Snake Head are trademarks of Contoso Imaging.")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("8.0.213.0")]
