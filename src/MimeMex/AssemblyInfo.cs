using System.Reflection;
using System.Resources;

[assembly: AssemblyVersion("1.1.0.2")]
[assembly: AssemblyFileVersion("1.1.0.0")]
