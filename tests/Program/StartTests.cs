/*
 * Runs the program's real entry points. Main is called by reflection on the harness's UI thread,
 * where the licence refusal must be the only dialog. A second process is started under mono while
 * a SingleApplicationInstanceLock is held, and it must end by itself.
 */
using System.Diagnostics;
using System.Reflection;
using AlvaTix.Views;
using Xunit;

namespace AlvaTix.Tests.Program
{
    public class StartTests
    {
        [Fact]
        public void StartEndsAtTheLicenceRefusal()
        {
            using (var harness = new ProgramHarness())
            {
                // Main is not public; Invoke rethrows its failure as an InvalidOperationException.
                var main = typeof(BaseView).Assembly.GetType("AlvaTix.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                ProgramHarness.Ui(() => ProgramHarness.Invoke(main));

                Assert.Single(harness.Messages);
                Assert.StartsWith("Failed to retrieve license details.", harness.Messages[0]);
            }
        }

        [Fact]
        public void ASecondInstanceFindsTheFirstAndEnds()
        {
            using (var first = new SingleApplicationInstanceLock())
            {
                Assert.False(first.AlreadyExists);
                var start = new ProcessStartInfo("mono", "\"" + typeof(BaseView).Assembly.Location + "\"") { UseShellExecute = false };
                using (var second = Process.Start(start))
                {
                    // Waits at most 30 s, and a process still running after that is killed so it
                    // does not outlive the test.
                    var ended = second.WaitForExit(30000);
                    if (!ended)
                        second.Kill();
                    Assert.True(ended, "the second instance ends at once instead of asking for a licence");
                }
            }
        }
    }
}
