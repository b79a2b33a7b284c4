/*
 * Checks project names and saves free-style projects through a SUT database context. The context
 * is obtained lazily on first use. Unlike the AutoCAD variant, each name check reads the cache
 * anew, so it sees whatever the cache holds at call time.
 */
using System.Linq;
using GARDENOR.Context;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.Model;
using GARDENOR.ValidationContext;
using Shared.DB.Model;

namespace Database.Model.Templates.System;

public class GTFreestyleDatabase
{
    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = GTContextProvider.LazyLoadContext.SutDbContext;

    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy =
        GTContextProvider.LazyLoadContext.UserDatabaseContext;

    /// <summary>
    /// The Lazy fields resolve each context only on the first read of these properties.
    /// </summary>
    protected GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;

    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    public bool CheckProjectName(string prjName, bool isNew = false, long prjId = 0)
    {
        try
        {
            // New projects need an unused name; when editing, only the project with prjId may
            // already hold it.
            if (isNew)
                return SutDbContext.Db.GetCache<GTFreeStyleProjectDto>().Where(x => x.ProjectName == prjName).ToList()
                    .Count == 0;
            return SutDbContext.Db.GetCache<GTFreeStyleProjectDto>().Where(x => x.ProjectName == prjName && x.ProjectId != prjId).ToList()
                .Count == 0;
        }
        catch
        {
            // Any failure while reading the cache makes the name count as available.
            return true;
        }
    }

    public GTFreeStyleProjectDto SaveProject(GTFreeStyleProjectDto tblProject)
    {
        var entity = SutDbContext.Db.Save(
            GTAbstractDataBase.MapTo<GTFreeStyleProjectDto, GTFreeStyleProjectEntity>(tblProject));
        SutDbContext.Db.ResetCache<GTFreeStyleProjectDto>(tblProject.GetType());
        // The saved entity is mapped back to a DTO for the caller.
        return GTAbstractDataBase.MapTo<GTFreeStyleProjectEntity, GTFreeStyleProjectDto>(entity);
    }
}
