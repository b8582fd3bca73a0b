/*
 * Keeps this assembly's descriptive metadata as compile-time string constants and applies the
 * title and description to the assembly through attributes.
 */
using System.Reflection;

using System.Runtime.CompilerServices;

[assembly: AssemblyTitle(ThisAssembly.AssemblyTitle)]
[assembly: AssemblyDescription(ThisAssembly.AssemblyDescription)]

/// <summary>
/// Attribute arguments must be constant expressions, so these values are const strings that the
/// assembly attributes above can reference directly.
/// </summary>
internal sealed class ThisAssembly
{
    internal const string AssemblyCopyright = "Copyright © fenrolio group. All rights reserved.";
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyCompany = "fenrolio group";
    internal const string AssemblyDescription = "The FENROLIO Utility Library";
    internal const string AssemblyProduct = "fenrolio";
    internal const string AssemblyTitle = "FENROLIO.UtilsIL";
    internal const string AssemblyVersion = "34.0.0.0";
    internal const string AssemblyFileVersion = "34.1.1196.0";
    internal const string AssemblyInformationalVersion = "34.1.0";

    /// <summary>
    /// The private constructor stops instances from being created, since every member is a
    /// constant.
    /// </summary>
    private ThisAssembly()
    {
    }
}
