using System;
using System.Collections.Generic;
using System.IO;
using telrara.Buses;
using telrara.Data;
using telrara.Executors;
using telrara.Info;
using Xunit;

/// <summary>
/// Queries sent on the bus reach the executor modules that CQueryController finds in the
/// program's output folder, as the start registers it.
/// </summary>
public class QueryRoutingTests
{
    /// <summary>The tests build into tests/bin/&lt;config&gt;/, the program into bin/&lt;config&gt;/ at the root.</summary>
    internal static string ProgramDir
    {
        get
        {
            string testDir = Path.GetDirectoryName(new Uri(typeof(QueryRoutingTests).Assembly.CodeBase).LocalPath);
            return Path.GetFullPath(Path.Combine(testDir, "..", "..", "..", "bin", Path.GetFileName(testDir)));
        }
    }

    static readonly Lazy<CQueryController> Controller = new Lazy<CQueryController>(() =>
    {
        // Only the framework's executors: FireDistance's own need WPF at initialize, which Mono lacks.
        string moduleDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "telraraModules")).FullName;
        File.Copy(Path.Combine(ProgramDir, "telraraBaseExecutors.dll"), Path.Combine(moduleDir, "telraraBaseExecutors.dll"), true);
        ParameterBus.setParameter("Model", null);
        var controller = new ProgramFolderController(moduleDir);
        controller.initialize();
        return controller;
    });

    /// <summary>
    /// addModuleFolder resolves "exepath" from the entry assembly, which a test run lacks, so
    /// the folder goes straight into the controller's folder list.
    /// </summary>
    class ProgramFolderController : CQueryController
    {
        public ProgramFolderController(string folder) { _moduleFolders.Add(folder); }
    }

    [Fact]
    public void DataRecordsGoThroughTheDataExecutor()
    {
        _ = Controller.Value;
        MessageBus.sendQuery((int)QueryCode.REMOVE_ALL_RECORDS);
        var record = new CDataRecord { SourceID = "window", ParameterName = "q", RelativeTime = 2, Value = 12.5 };
        MessageBus.sendQuery((int)QueryCode.ADD_DATA_RECORD, "DataRecord", record);

        var get = new CQuery((int)QueryCode.GET_ALL_DATA);
        MessageBus.sendQuery(get);
        var data = get.getParameter<Dictionary<string, List<IDataRecord>>>("Data");
        Assert.Same(record, Assert.Single(data["default"]));

        var other = new CDataRecord { SourceID = "wall", Value = 3 };
        var set = new CQuery((int)QueryCode.SET_ALL_DATA, "Data",
            new Dictionary<string, List<IDataRecord>> { { "s", new List<IDataRecord> { other } } });
        MessageBus.sendQuery(set);

        var records = new CQuery((int)QueryCode.GET_RECORDS, "SectionId", "s");
        records.setParameter("SourceId", "wall");
        MessageBus.sendQuery(records);
        Assert.Same(other, Assert.Single(records.getParameter<List<IDataRecord>>("DataRecords")));
    }

    [Fact]
    public void UnclaimedQueryIsDropped()
    {
        _ = Controller.Value;
        var query = new CQuery((int)QueryCode.COMPUTE_CONNECTED);
        Assert.Null(Record.Exception(() => MessageBus.sendQuery(query)));
    }
}
