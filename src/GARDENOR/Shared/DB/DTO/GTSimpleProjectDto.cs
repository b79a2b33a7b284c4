/*
 * Holds a project's summary fields (name, comment, lock state, group settings, type, ids, image)
 * as a bindable object and lets that project's group-restriction flag be switched.
 * SetProjectRestriction first updates the entry held by the project registry, resolved from the
 * default Ioc container. It then reloads the stored project by Id for the matching ProjectType and
 * saves the flag back. The two steps are independent: an unresolved registry skips only the first,
 * and a type with no case skips only the second.
 */
namespace GARDENOR.Shared.DB.DTO;
using global::Database.Model.Templates.System;
using GARDENOR.Core;
using GARDENOR.Shared.DApp.Generic;
using global::Shared.DB.Model;
using global::Shared.ViewModel;
using CommunityToolkit.Mvvm.DependencyInjection;

public class GTSimpleProjectDto : GTBindableBaseNoValidation {

    /// <summary>
    /// Sets every property except IsSelected and Tag, which start at false and null.
    /// </summary>
    public GTSimpleProjectDto(string name, string comment, bool locked, bool groupControl, GTProjectType projectType, long id,
        long groupId, string groupName, string prjImage) {
        Name = name;
        Comment = comment;
        Locked = locked;
        GroupControl = groupControl;
        ProjectType = projectType;
        Id = id;
        GroupId = groupId;
        GroupName = groupName;
        PrjImage = prjImage;
    }

    public string Comment { get; set; }

    /// <value>
    ///   <c>true</c> if [group control]; otherwise, <c>false</c>.
    /// </value>
    public bool GroupControl { get; set; }

    /// <value>
    /// The group identifier.
    /// </value>
    public long GroupId { get; set; }

    public string GroupName { get; set; }

    public long Id { get; set; }
    public bool IsSelected { get; set; }
    public bool Locked { get; set; }
    public string Name { get; set; }
    public string PrjImage { get; set; }

    public GTProjectType ProjectType { get; set; }

    public string Tag { get; set; }

    /// <summary>
    /// Sets the project restriction.
    /// </summary>
    /// <param name="restrict">if set to <c>true</c> [restrict].</param>
    public void SetProjectRestriction(bool restrict) {            
        
        // GetService returns null when no GTProjectRegistry is registered, so the in-memory update
        // is skipped and only the stored project changes.
        var registry = Ioc.Default.GetService<GTProjectRegistry>();
        if (registry != null) {
            var ced = registry.GetById(Id, ProjectType);
            ced.UseGroups = restrict;
        } 

        // Each case loads by Id and writes the same restrict value, but the stored types differ:
        // Creo keeps a bool, and the others keep a GTYesNo where true maps to Yes and false to No.
        switch (ProjectType) {
            case GTProjectType.Creo:
                var pdb = new CreoApp.Database.GTCreoDatabase();
                var pp = pdb.GetProjectById(Id);
                pp.BlnUseGroups = restrict;
                pdb.SaveProject(pp);

                break;
            case GTProjectType.Modeling:
                var db = new App_CED.Database.GTCedDatabase();
                var ir = db.GetProjectById(Id);
                ir.UseGroups = restrict ? global::Shared.Enums.SUT.GTYesNo.Yes : global::Shared.Enums.SUT.GTYesNo.No;
                db.SaveProject(ir);
                break;
            case GTProjectType.SolidWorks:
                // SolidWorks, Inventor and AutoCad load through their own database class but save
                // through SutDbContext.Db.
                var sw = new GTSolidWorksDatabase().GetProjectById(Id);
                sw.UseGroups = restrict ? global::Shared.Enums.SUT.GTYesNo.Yes : global::Shared.Enums.SUT.GTYesNo.No;
                SutDbContext.Db.Save(sw);
                break;
            case GTProjectType.Inventor:
                var iv = new GTInventorDatabase().GetProjectById(Id);
                iv.UseGroups = restrict ? global::Shared.Enums.SUT.GTYesNo.Yes : global::Shared.Enums.SUT.GTYesNo.No;
                SutDbContext.Db.Save(iv);
                break;
            case GTProjectType.AutoCad:
                var ac = new GTAutoCadDatabase().GetProjectById(Id);
                ac.UseGroups = restrict ? global::Shared.Enums.SUT.GTYesNo.Yes : global::Shared.Enums.SUT.GTYesNo.No;
                SutDbContext.Db.Save(ac);
                break;
            case GTProjectType.FreeStyle:
                // FreeStyle does the reverse: it loads through SutDbContext.Db, saves through
                // GTFreestyleDatabase, and names the flag UseProjectGroup.
                var ia = SutDbContext.Db.GetFreeStyleProjectById(Id);
                ia.UseProjectGroup = restrict ? global::Shared.Enums.SUT.GTYesNo.Yes : global::Shared.Enums.SUT.GTYesNo.No;
                new GTFreestyleDatabase().SaveProject(ia);

                break;
            // Other project types get no stored change, although the registry entry above was
            // still updated.
            default:
                break;
        }
    }
}
