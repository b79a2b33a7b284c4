// Stands in for GTSA.exe, the environment creator of GARDENOR (an outside program, not in the repository).
// Given a root folder, it makes the environment that GARDENOR's own code looks for: <root>\configuration\database\sut.db,
// made by the program's SutEntities.CreateDatabase, and <root>\software\ holding the built GARDENOR output (this
// program's own output folder, which holds GARDENOR as a referenced project), GTSA's own files left out.
using GARDENOR.Shared.DB.Model;

if (args.Length != 1)
{
    Console.Error.WriteLine("Usage: GTSA <root folder>");
    return 1;
}

var root = Path.GetFullPath(args[0]);
var database = Path.Combine(root, "configuration", "database");
var software = Path.Combine(root, "software");
Directory.CreateDirectory(database);
SutEntities.CreateDatabase(Path.Combine(database, "sut.db"));

var output = AppContext.BaseDirectory;
foreach (var file in Directory.GetFiles(output, "*", SearchOption.AllDirectories))
{
    if (Path.GetFileName(file).StartsWith("GTSA.", StringComparison.OrdinalIgnoreCase) || Path.GetFileName(file) == "GTSA")
    {
        continue;
    }

    var target = Path.Combine(software, Path.GetRelativePath(output, file));
    Directory.CreateDirectory(Path.GetDirectoryName(target)!);
    File.Copy(file, target, true);
}

Console.WriteLine($"Environment made in {root}: start {Path.Combine(software, "GARDENOR.exe")}");
return 0;
