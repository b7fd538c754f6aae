using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Misarex.Tests
{
    /// <summary>
    /// Gives the test process a fresh data folder before the first database use: MisarexDatabase
    /// opens MisarexDB.db3 under SpecialFolder.Personal, which is $HOME/Documents here.
    /// </summary>
    internal static class TestData
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "misarex-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void Init()
        {
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
        }

        /// <summary>Polls until the condition holds (work the app does on its own threads).</summary>
        public static bool WaitFor(Func<bool> condition, int ms = 5000)
        {
            var until = DateTime.Now.AddMilliseconds(ms);
            while (!condition())
            {
                if (DateTime.Now > until)
                    return false;
                System.Threading.Thread.Sleep(50);
            }
            return true;
        }
    }
}
