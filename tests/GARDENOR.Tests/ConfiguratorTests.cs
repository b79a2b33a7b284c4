using System.Reflection;
using System.Runtime.CompilerServices;
using Database.Model.Templates.System;
using Database.Model.Templates.System.Dto;
using GARDENOR.Shared.DB.Model;
using Microsoft.Data.Sqlite;
using Shared.DB.Enums;
using Shared.DB.Model;
using GARDENOR.Shared.DApp.Generic;
using Xunit;

namespace GARDENOR.Tests;

// The Configurator's database class names its logger after the WPF App type, so these tests write and read sut.db through
// SutEntities the way GTDataBaseCreate writes the unit and project trees and GTDataBaseRead reads them back.
public class ConfiguratorTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("gardenor-cfg").FullName;

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    private SutEntities OpenSut()
    {
        var file = Path.Combine(_dir, "sut.db");
        if (!File.Exists(file))
            SutEntities.CreateDatabase(file);
        return new SutEntities($"data source={file};Password=<DATABASE_PASSWORD>");
    }

    // A unit dropped under "Standard" (-1), a role under that unit and a project under the role are stored with
    // their ancestor's id and type; read back by ancestor (as GetChildUnits/GetChildItems do) they rebuild the same tree.
    [Fact]
    public void UnitRoleAndProjectTreeIsReadBackByAncestor()
    {
        long unitNode, roleNode;
        using (var db = OpenSut())
        {
            var unit = new GTMultiUnitEntity { AncestorId = -1, UnitId = 7, IsVisible = true };
            db.TblMultiUnitAggregation.Add(unit);
            db.SaveChanges(true);
            unitNode = unit.IntId;
            var role = new GTTblPrjUnitAggregation { AncestorId = unitNode, AncestorType = GTAccessGroupType.Unit, ItemId = 3, ItemType = GTAccessGroupType.Role };
            db.TblPrjUnitAggregation.Add(role);
            db.SaveChanges(true);
            roleNode = role.Id;
            db.TblPrjUnitAggregation.Add(new GTTblPrjUnitAggregation
            {
                AncestorId = roleNode, AncestorType = GTAccessGroupType.Role, ItemId = 11, ItemType = GTAccessGroupType.Project, PrjType = GTProjectType.Creo
            });
            db.SaveChanges(true);
        }

        using (var db = OpenSut())
        {
            Assert.Equal(7, db.TblMultiUnitAggregation.Single(x => x.AncestorId == -1).UnitId);
            var underUnit = db.TblPrjUnitAggregation.Where(x => x.AncestorId == unitNode && x.AncestorType == GTAccessGroupType.Unit).ToList();
            Assert.Equal(GTAccessGroupType.Role, Assert.Single(underUnit).ItemType);
            var underRole = db.TblPrjUnitAggregation.Where(x => x.AncestorId == roleNode && x.AncestorType == GTAccessGroupType.Role).ToList();
            Assert.Equal((11L, GTProjectType.Creo), (Assert.Single(underRole).ItemId, underRole[0].PrjType));
            // Read by the child's own type, as the tree once did, the unit's child is not found.
            Assert.Empty(db.TblPrjUnitAggregation.Where(x => x.AncestorId == unitNode && x.ItemType == GTAccessGroupType.Unit));
        }
    }

    // Saving a Content Center library entry passes its values on to its copies (SaveLibIncludingCopies); a copy whose
    // file differs takes the original's file, attach name and server, not names made up from the file.
    [Fact]
    public void ContentCenterCopyTakesTheOriginalsAttachNameAndServerWithItsFile()
    {
        // Without the constructor (the base's context lookup builds WPF windows).
        var original = (GTTblInvContentCenterLibDto)RuntimeHelpers.GetUninitializedObject(typeof(GTTblInvContentCenterLibDto));
        var copy = (GTTblInvContentCenterLibDto)RuntimeHelpers.GetUninitializedObject(typeof(GTTblInvContentCenterLibDto));
        original.LibFile = @"C:\lib\Parts.ipt";
        original.AttachName = "Norm";
        original.ServerName = "vault01";
        copy.LibFile = @"C:\lib\Old.ipt";

        copy.ResetChangeableValues(original);

        Assert.Equal((@"C:\lib\Parts.ipt", "Norm", "vault01"), (copy.LibFile, copy.AttachName, copy.ServerName));
    }

    // Editing a project, its name may stay its own but may not be renamed to another project's name.
    [Fact]
    public void EditedProjectKeepsItsNameButMayNotTakeAnotherProjectsName()
    {
        // Without the constructor (it reads the project list through the WPF-bound database context).
        var db = (GTAutoCadDatabase)RuntimeHelpers.GetUninitializedObject(typeof(GTAutoCadDatabase));
        var projects = new[] { (1L, "Alpha"), (2L, "Beta") }.Select(p =>
        {
            IGTAcadProject project = new GTTblAutoCadProject();
            (project.ProjectId, project.ProjectName) = p;
            return project;
        }).ToList();
        typeof(GTAutoCadDatabase).GetField("_acadProjects", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(db, projects);

        Assert.True(db.CheckProjectName("Alpha", false, 1));
        Assert.False(db.CheckProjectName("Beta", false, 1));
    }
}
