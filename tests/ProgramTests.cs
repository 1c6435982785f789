using System;
using System.Reflection;
using Go.Installer.Supervisor.Net40;
using Xunit;

namespace Go.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void ResolverLoadsEachAssemblyEmbeddedInTheExeAndNoOther()
        {
            var resolve = typeof(Program).GetMethod("AssemblyResolve", BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var name in new[] { "log4net", "Newtonsoft.Json", "Go.Installer.Localization", "Go.Installer.Supervisor.Core",
                "Go.Installer.Supervisor.Reporting", "Go.Storage", "Go.Utils", "SystemInformation" })
            {
                var assembly = (Assembly)resolve.Invoke(null, new object[] { null, new ResolveEventArgs(name + ", Version=1.0.0.0") });
                Assert.Equal(name, assembly.GetName().Name);
            }
            Assert.Null(resolve.Invoke(null, new object[] { null, new ResolveEventArgs("Missing, Version=1.0.0.0") }));
        }
    }
}
