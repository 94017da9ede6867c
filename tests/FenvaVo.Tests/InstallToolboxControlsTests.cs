using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace FenvaVo.Tests
{
    public class InstallToolboxControlsTests
    {
        static readonly string[] Versions = { "2005", "2008", "2010", "2012", "2013", "2015", "2017", "2019", "2022" };

        /// <summary>
        /// Runs the tool's non-public Main by reflection and returns its console lines, empty ones
        /// dropped; Console.Out is put back even when Main throws.
        /// </summary>
        static string[] RunMain(params string[] args)
        {
            MethodInfo main = Assembly.Load("InstallToolboxControls").GetType("InstallToolboxControls.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // The array is wrapped so Invoke passes it as Main's single string[] parameter.
            try { main.Invoke(null, new object[] { args }); }
            finally { Console.SetOut(old); }
            return output.ToString().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Theory]
        [InlineData("/tmp/ctl", "Installing")]
        [InlineData("u", "Uninstalling")]
        public void EachVersionIsTriedAndStoppedByMissingCom(string argument, string verb)
        {
            string[] lines = RunMain(argument);
            string[] headers = lines.Where(l => l.StartsWith(verb)).ToArray();
            Assert.Equal(Versions.Select(v => verb + " toolbox items for Visual Studio " + v), headers);
            foreach (string header in headers)
            {
                string next = lines[Array.IndexOf(lines, header) + 1];
                Assert.Contains("not supported", next);
            }
        }

        [Fact]
        public void NoArgumentThrowsBeforeRegistering()
        {
            // Invoke wraps what Main throws; with no argument that is an IndexOutOfRangeException.
            var e = Assert.Throws<TargetInvocationException>(() => RunMain());
            Assert.IsType<IndexOutOfRangeException>(e.InnerException);
        }
    }
}
