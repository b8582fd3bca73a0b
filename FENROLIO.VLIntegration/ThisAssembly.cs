/// <summary>
/// Exposes the assembly's name, version, product, company and build configuration as compile-time
/// string constants, which C# copies into each place that uses them; the private constructor keeps
/// other code from creating instances.
/// </summary>
internal sealed class ThisAssembly
{
    internal const string AssemblyVersion = "0.94.0.0";
    internal const string AssemblyFileVersion = "0.94.50.25589";
    internal const string AssemblyInformationalVersion = "0.94.50+gf563f1b382";
    internal const string AssemblyName = "FENROLIO.VLIntegration";
    internal const string AssemblyProduct = "VL";
    internal const string AssemblyCopyright = "Copyright ©  by fenrolio group. All rights reserved.";
    internal const string AssemblyCompany = "fenrolio group";
    internal const string AssemblyConfiguration = "Release";
    internal const string RootNamespace = "FENROLIO.VLIntegration";

    private ThisAssembly()
    {
    }
}
