using Database.Model.Templates.System;

namespace Database.Model.System;

/// <summary>
/// The aspect prototype that every <see cref="Shared.DB.Model.GTTblSolidWorksProject"/> clones for its values.
/// </summary>
internal static class SwxProjectAspectHolder
{
    internal static readonly GTSwxProjectAspect ProjectAspect = new();
}
