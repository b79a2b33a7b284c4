/*
 * Entity classes for configuration tables: project analysis results, LDAP group names with their
 * distinguished names, entries tied to an analysis, last-used units, project start counters and
 * read-message records. Only GTCreoPrjAnalysis and GTTblReadMessage name their table here, and
 * each class keys its rows by a long Id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using GARDENOR.Shared.DApp.Generic;

namespace GARDENOR.Shared.Config.Model;

[Table("TblCreoPrjAnalysis")]
public class GTCreoPrjAnalysis
{
    public int CountMapKeys { get; set; }
    public int CountToolKits { get; set; }
    [Key] public long Id { get; set; }
    public long Length { get; set; }
    [StringLength(255)] public string Path { get; set; }
    [StringLength(255)] public string Time { get; set; }
}

public class GTLdapResponses
{
    public string Dn { get; set; }
    public string GroupName { get; set; }
    [Key] public long Id { get; set; }
}

public class GTProtkDatEntries
{
    /// <summary>
    /// No navigation property is declared, so loading the related analysis means querying by this
    /// id.
    /// </summary>
    public long AnalysisId { get; set; }
    [StringLength(255)] public string Entry { get; set; }
    [Key] public long Id { get; set; }
}

public class GTTblLastUnits
{
    [Key] public long Id { get; set; }
    public long Level { get; set; }
    public string Name { get; set; }
    public long UnitId { get; set; }
}

public class GTTblProjectStarts
{
    public long Count { get; set; }
    [Key] public long Id { get; set; }
    public long LastStartTime { get; set; }
    public long Pid { get; set; }
    /// <summary>
    /// Nullable, unlike the other columns here, so a start need not belong to a project group.
    /// </summary>
    public long? PrjGroupId { get; set; }
    public GTProjectType ProjectType { get; set; }

}

/// <summary>
/// Here the table name keeps the GALBERIX prefix, unlike TblCreoPrjAnalysis and TblProjectCustom.
/// </summary>
[Table("GTTblReadMessage")]
public class GTTblReadMessage
{
    [Key] public long Id { get; set; }
    public string LastChanged { get; set; }
    public long Length { get; set; }
    public string MessagePath { get; set; }
    public string MessengerName { get; set; }
    public string TimeRead { get; set; }
}
