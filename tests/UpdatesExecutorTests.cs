using System;
using System.IO;
using System.Reflection;
using Xunit;

/// <summary>
/// The update download that the update check starts once the user agrees: the installer it
/// leaves in the temp folder is what the completion callback then runs.
/// </summary>
public class UpdatesExecutorTests
{
    [Fact]
    public void FailedDownloadLeavesNoInstallerToRun()
    {
        var executors = Assembly.LoadFrom(Path.Combine(QueryRoutingTests.ProgramDir, "telraraBaseExecutors.dll"));
        object executor = Activator.CreateInstance(executors.GetType("telrara.Executors.telraraUpdatesExecutor"));
        string url = new Uri(Path.Combine(Path.GetTempPath(), "missing", "UpdatesTestSetup.exe")).AbsoluteUri;
        string installer = Path.GetTempPath() + "UpdatesTestSetup.exe";
        // An installer left by an earlier download.
        File.WriteAllText(installer, "stale");

        executor.GetType().GetMethod("downloadUpdates", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(executor, new object[] { url });

        Assert.False(File.Exists(installer));
    }
}
