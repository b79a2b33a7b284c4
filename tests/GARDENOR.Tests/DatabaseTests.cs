/*
 * Reads the user import XML, then writes and rereads computer records, through XmlSerializer and
 * the program's record types.
 */
using System.Xml.Serialization;
using GARDENOR.Shared.Import;
using Xunit;

namespace GARDENOR.Tests;

public partial class DatabaseTests
{
    /// <summary>
    /// The second record holds only USERNAME, so every other element must be optional when reading.
    /// </summary>
    private const string UserXml = "<ROOT><RECORD><USERNAME>jdoe</USERNAME><ALIAS>John</ALIAS><EMAIL>jdoe@localhost</EMAIL><ROLES>Admin;Users</ROLES></RECORD>"
        + "<RECORD><USERNAME>mmax</USERNAME></RECORD></ROOT>";

    // The XML of the user and computer import is read and written again by the program's record types.
    [Fact]
    public void UsersAndComputersAreImportedFromXmlAndExportedAgain()
    {
        var users = (List<GTImportUsr>)new XmlSerializer(typeof(List<GTImportUsr>), new XmlRootAttribute("ROOT")).Deserialize(new StringReader(UserXml))!;

        Assert.Equal(new[] { "jdoe", "mmax" }, users.Select(u => u.USERNAME));
        Assert.Equal("Admin;Users", users[0].ROLES);

        var export = new StringWriter();
        new XmlSerializer(typeof(List<GTImportCmp>)).Serialize(export, new List<GTImportCmp> { new() { COMPUTERNAME = "PC1" } });
        var computers = (List<GTImportCmp>)new XmlSerializer(typeof(List<GTImportCmp>)).Deserialize(new StringReader(export.ToString()))!;

        // The export is written without the ROOT XmlRootAttribute that the user reader uses, so
        // the serializer names the list root after the record's element name, ArrayOfRECORD.
        Assert.Contains("<ArrayOfRECORD", export.ToString());
        Assert.Equal("PC1", Assert.Single(computers).COMPUTERNAME);
    }
}
