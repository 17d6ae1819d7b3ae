using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("SpinFire")]
[assembly: AssemblyDescription("Interactive 3D Document Viewing, Inspection & Markup")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Northwind Visuals Inc.")]
[assembly: AssemblyProduct("SpinFireDeliveryTools")]
[assembly: AssemblyCopyright("© 2026 Northwind Visuals Inc.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: NeutralResourcesLanguage("en-AU")]
[assembly: AssemblyVersion("2026.1.1.30181")]
[assembly: AssemblyFileVersion("2026.1.1.30181")]
