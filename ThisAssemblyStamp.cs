// Stamps the assembly that compiles this file from the constants of its own ThisAssembly.
using System.Reflection;

[assembly: AssemblyVersion(ThisAssembly.AssemblyVersion)]
[assembly: AssemblyFileVersion(ThisAssembly.AssemblyFileVersion)]
[assembly: AssemblyInformationalVersion(ThisAssembly.AssemblyInformationalVersion)]
[assembly: AssemblyProduct(ThisAssembly.AssemblyProduct)]
[assembly: AssemblyCompany(ThisAssembly.AssemblyCompany)]
[assembly: AssemblyCopyright(ThisAssembly.AssemblyCopyright)]
[assembly: AssemblyConfiguration(ThisAssembly.AssemblyConfiguration)]
