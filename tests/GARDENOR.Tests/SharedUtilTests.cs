/*
 * Tests the shared file helpers and the validation exception, each test working in a temporary
 * folder of its own. Copy, lock and delete checks act on real files in that folder, the
 * safe-folder check is fed real system paths, and the exception test reads only the error object
 * it builds.
 */
using Shared.DApp;
using Shared.Util;
using Xunit;

namespace GARDENOR.Tests;

public class SharedUtilTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets a fresh folder, and
    /// Dispose deletes it recursively with everything in it.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("gardenor-util").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public void CopyMakesTheTargetFolderAndOverwritesAReadOnlyCopy()
    {
        var source = Path.Combine(_dir, "config.pro");
        // The "user" subfolder does not exist yet, so the first Copy has to create it before it
        // can write the file.
        var target = GTFileUtil.PathCombine(_dir, null, "user", "config.pro");
        File.WriteAllText(source, "old");
        GTFileUtil.Copy(source, target);
        // Making the copy read-only means the second Copy, which passes overwrite set to true, has
        // to get past that attribute for the read at the end to see "new".
        File.SetAttributes(target, FileAttributes.ReadOnly);
        File.WriteAllText(source, "new");

        GTFileUtil.Copy(source, target, true);

        Assert.Equal("new", File.ReadAllText(target));
        // A file compared with itself counts as the same, while a path with no file behind it
        // counts as different.
        Assert.False(GTFileUtil.IsDifferent(new FileInfo(source), new FileInfo(source)));
        Assert.True(GTFileUtil.IsDifferent(new FileInfo(source), new FileInfo(target + ".missing")));
    }

    [Fact]
    public void LockedFilesAreSeenAndDeleteNeverThrows()
    {
        var file = Path.Combine(_dir, "sut.db");
        File.WriteAllText(file, "x");
        // FileShare.None stops any other open while the stream lives; once the using block
        // disposes it, the same check must report the file as free.
        using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
            Assert.True(GTFileUtil.IsFileLocked(file));
        }

        Assert.False(GTFileUtil.IsFileLocked(file));
        Assert.True(GTFileUtil.Delete(file, force: true));
        Assert.False(File.Exists(file));
        // The folder in this path does not exist, so the delete fails; with silent set it reports
        // false instead of throwing.
        Assert.False(GTFileUtil.Delete(Path.Combine(_dir, "missing", "x.txt"), silent: true));
    }

    [Fact]
    public void OnlyFoldersBelowTheProfileAndSystemFoldersAreSafeToRemove()
    {
        Assert.True(GTFileUtil.CheckSafeFolder(Path.Combine(_dir, "local")));
        Assert.False(GTFileUtil.CheckSafeFolder(Path.GetPathRoot(_dir)));
        Assert.False(GTFileUtil.CheckSafeFolder(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)));
        Assert.False(GTFileUtil.CheckSafeFolder(" "));
    }

    [Fact]
    public void ValidationErrorsAreErrorsUnlessGivenAnotherSeverity()
    {
        // With no severity argument the error object is an Error, and ToString gives "code:
        // message (Severity)", as in "ERR-3: no licence server (Error)".
        var error = new GTValidationException("ERR-3", "no licence server");
        var warning = new GTValidationException("ERR-7", "old version", GTErrorObject.GTSeverity.Warning);

        Assert.Equal(GTErrorObject.GTSeverity.Error, error.ErrorObject.Severity);
        Assert.Equal("ERR-3: no licence server (Error)", error.ErrorObject.ToString());
        Assert.Equal(GTErrorObject.GTSeverity.Warning, warning.ErrorObject.Severity);
    }
}
