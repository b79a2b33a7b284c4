using System.Resources.Extensions;
using GARDENOR.Properties;
using Xunit;

namespace GARDENOR.Tests;

public class ResourceTests
{
    // The language-flag converters read these (Bitmap, built on Windows only); the seed database stays a byte[] read through the same manager.
    [Fact]
    public void FlagsAreShippedAndTheSeedIsReadable()
    {
        Assert.NotEmpty(Resources.empty);
        using var reader = new DeserializingResourceReader(typeof(Resources).Assembly.GetManifestResourceStream("GARDENOR.Properties.Resources.resources"));
        var names = new HashSet<string>();
        for (var e = reader.GetEnumerator(); e.MoveNext();)
            names.Add((string)e.Key);
        Assert.Subset(names, "us ch ko fr de it sys es jp ru br cz pl tr tw".Split(' ').ToHashSet());
    }
}
