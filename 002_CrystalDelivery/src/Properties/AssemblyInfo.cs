using System.Reflection;
using System.Runtime.InteropServices;

// The desktop app carries the product version of its service (003's AssemblyInfo); the main
// window's title shows Major.Minor.Build of it.
[assembly: AssemblyTitle("Crystal Delivery")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Software Ltd")]
[assembly: AssemblyProduct("Crystal Delivery")]
[assembly: AssemblyCopyright("Copyright ©  2014")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

[assembly: ComVisible(false)]

[assembly: AssemblyVersion("2.1.7.0")]
[assembly: AssemblyFileVersion("2.1.7.0")]
