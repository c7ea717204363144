/*
 * Runs ProjectPackageManager through saving, replacing, copying and pruning parts of a temporary
 * package file, then reads each part back; also round-trips a two-section record dictionary
 * through the CSV and XML serializers.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using telrara.Data;
using telrara.Project;
using Xunit;

/// <summary>
/// The project package that save writes and open reads, and the data formats inside it.
/// </summary>
public class ProjectPackageTests
{
    /// <summary>
    /// Wraps a string as UTF-8 bytes, the form in which the save methods take part content.
    /// </summary>
    static MemoryStream Text(string s) => new MemoryStream(Encoding.UTF8.GetBytes(s));

    /// <summary>
    /// Copies a part into a fresh stream and decodes it as UTF-8; a part that is absent reads as an
    /// empty string, which the /stale check relies on.
    /// </summary>
    static string Read(ProjectPackageManager manager, string file, string part)
    {
        var stream = new MemoryStream();
        manager.readDataFromPackage(file, part, stream);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    [Fact]
    public void SavedPartsReadBackTheSame()
    {
        // The package path appends .xml to a fresh temp name, while resource is the temp file
        // holding the picture bytes.
        string file = Path.GetTempFileName() + ".xml", resource = Path.GetTempFileName();
        File.WriteAllText(resource, "image");
        var manager = new ProjectPackageManager();
        try
        {
            // The order matters: /objects.xml is written as <old/> and then replaced, /picture
            // comes from a file on disk and is duplicated as /copy, and /stale is added only to be
            // dropped by removeNonUsingParts, which keeps just the listed parts.
            manager.saveToNewPackage(file, "/objects.xml", Text("<old/>"));
            manager.saveToPackageReplaceExisting(file, "/data.csv", Text("Section: s"));
            manager.saveToPackageReplaceExisting(file, "/objects.xml", Text("<objects/>"));
            manager.saveToPackageReplaceExisting(file, new[] { "/picture" }, new[] { resource });
            manager.dublicateParts(file, new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("/picture", "/copy") });
            manager.saveToPackageReplaceExisting(file, "/stale", Text("x"));
            manager.removeNonUsingParts(file, new[] { "/objects.xml", "/data.csv", "/picture", "/copy" });

            Assert.Equal("<objects/>", Read(manager, file, "/objects.xml"));
            Assert.Equal("Section: s", Read(manager, file, "/data.csv"));
            Assert.Equal("image", Read(manager, file, "/picture"));
            Assert.Equal("image", Read(manager, file, "/copy"));
            // A removed part reads back empty instead of throwing.
            Assert.Equal("", Read(manager, file, "/stale"));
        }
        finally
        {
            File.Delete(file);
            File.Delete(resource);
        }
    }

    /// <summary>
    /// Each serializer is one theory case, so CSV and XML must pass the same round trip.
    /// </summary>
    public static IEnumerable<object[]> Serializers =>
        new[] { new object[] { new CSVDataSerializer() }, new object[] { new XMLDataSerializer() } };

    [Theory]
    [MemberData(nameof(Serializers))]
    public void DataSerializerRoundTrips(DataSerializer serializer)
    {
        // Fractional, negative and whole values, plus a record with no Tag set, test that each
        // field survives the format.
        var data = new Dictionary<string, List<IDataRecord>>
        {
            { "a", new List<IDataRecord> { new CDataRecord { SourceID = "w1", Tag = "t", RelativeTime = 0.5, ParameterName = "q", Value = 12.25 } } },
            { "b", new List<IDataRecord> { new CDataRecord { SourceID = "w2", ParameterName = "T", RelativeTime = 3, Value = -4 } } },
        };
        var stream = new MemoryStream();
        serializer.serialize(data, stream);
        // Rewinding lets deserialize read from the start of what serialize wrote.
        stream.Position = 0;
        var read = new Dictionary<string, List<IDataRecord>>();
        serializer.deserialize(read, stream);

        // Key sequences are compared, so deserialize must yield sections a and b in the same
        // order.
        Assert.Equal(data.Keys, read.Keys);
        foreach (var section in data)
        {
            var expected = section.Value[0];
            var actual = Assert.Single(read[section.Key]);
            // Comparing the five fields as arrays checks values rather than identity, since the
            // read records are new objects.
            Assert.Equal(new object[] { expected.SourceID, expected.Tag, expected.RelativeTime, expected.ParameterName, expected.Value },
                         new object[] { actual.SourceID, actual.Tag, actual.RelativeTime, actual.ParameterName, actual.Value });
        }
    }
}
