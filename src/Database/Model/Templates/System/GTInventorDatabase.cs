/*
 * Manages Inventor projects, their extra per-project environment settings and their library
 * entries, all read through SutDbContext.Db caches. The constructor takes a snapshot of the
 * project list and keeps the env-settings sequence. DeleteProjectById updates both the database
 * and that snapshot. Library entries of three DTO types are keyed by UsageId, UsageType and
 * LibType, and every library save goes through SaveLib. After each write the matching cache is
 * reset so later GetCache calls see the change. Entries may point to an original through
 * OriginalId, and DeleteLib and SaveLibIncludingCopies carry a change to an original over to its
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using App_Inventor.DApp.Inventor.Enums;

using Database.Model.System;
using Database.Model.Templates.System.Dto;

using GARDENOR.Messages;
using GARDENOR.Shared;
using GARDENOR.Shared.DB;
using GARDENOR.Shared.DB.DTO;
using Shared.DB.Enums;
using GARDENOR.Shared.DB.Model;
using GARDENOR.Shared.Messages;
using Shared.Messages.Impl;

using MahApps.Metro.Controls.Dialogs;
using Shared.DB.DTO;
using Shared.DB.Model;
using Shared.Messages;

namespace Database.Model.Templates.System {
  public class GTInventorDatabase : GTAbstractAppDatabase<IGTInvSystemEnvs> {
    /// <summary>
    /// Private copy made by ToList at construction. Projects saved through other paths do not
    /// appear here until a new instance is created.
    /// </summary>
    private readonly List<IGTInvProject>                   _invProjectDto;
    private readonly IEnumerable<GTTblProjectEnvAddDto> _tblProjectenvaddDto;

    public GTInventorDatabase() {
      _invProjectDto       = SutDbContext.Db.GetCache<IGTInvProject>().ToList();
      _tblProjectenvaddDto = SutDbContext.Db.GetCache<GTTblProjectEnvAddDto>();
    }

    /// <summary>
    /// Returns true when the name may be used, matching names exactly. Example: with projects 1:"A"
    /// and 2:"B", editing project 1 to "A" excludes id 1, so the count is 0 and the result is true.
    /// Renaming it to "B" gives false. With isNew set, prjId is ignored. Any exception yields true.
    /// </summary>
    public bool CheckProjectName(string prjName, bool isNew = false, long prjId = 0) {
      try {
        if (isNew) {
          // A new name must not exist yet. When editing, only the project with prjId (the one
          // being edited) may hold the name.
          var cnt = _invProjectDto.Where(x => x.ProjectName == prjName).ToList().Count;
          return cnt == 0;
        }

        return _invProjectDto.Where(x => x.ProjectName == prjName && x.ProjectId != prjId).ToList().Count == 0;
      }
      catch {
        return true;
      }
    }

    /// <summary>
    /// Copies the template's Project-scoped entries to prjId: two protein lib types, four path
    /// types and the content-center entries. SaveLib inserts a row only when the Id left by Copy is
    /// 0.
    /// </summary>
    public void CopyPrjLibEntries(long prjId, long templateId) {
      this.CopyPrjProteinLibs(prjId, templateId, GTInvLibType.Appearance);
      this.CopyPrjProteinLibs(prjId, templateId, GTInvLibType.Physical);

      this.CopyPrjProjectPathLibs(prjId, templateId, GTInvLibType.Library);
      this.CopyPrjProjectPathLibs(prjId, templateId, GTInvLibType.Workgroup);
      this.CopyPrjProjectPathLibs(prjId, templateId, GTInvLibType.Workspace);
      this.CopyPrjProjectPathLibs(prjId, templateId, GTInvLibType.FrequentlyUsedFolder);

      foreach (var l in this.GetLibEntriesAsList<GTTblInvContentCenterLibDto>(templateId, GTUsageType.Project,
                                                                              GTInvLibType.ContentCenter).Select(l => l.Copy(prjId) as GTTblInvContentCenterLibDto)) {
        this.SaveLib<GTTblInvContentCenterLibDto, GTTblInvContentCenterLib>(l);
      }
    }

    public void CopyProjectEnvSettings(long origProjectId, long copyProjectId) {
      // ToList fixes the set of rows before any saves are made, and the cache is reset once after
      // the loop.
      foreach (var gTblSwxProjectEnvAddDto in _tblProjectenvaddDto.Where(x => x.IntProjectId == origProjectId).ToList()) {
        SutDbContext.Db.Save(new GTTblInventorProjectEnvAdd {
                                                              ProjectId   = copyProjectId,
                                                              Param       = gTblSwxProjectEnvAddDto.TxtParam,
                                                              ParamValue  = gTblSwxProjectEnvAddDto.TxtParamValue,
                                                            });
      }
      SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(typeof(GTTblProjectEnvAddDto));
    }

    public override IGTSystemEnvs CreateNewSysEnv() => new GTTblInvSystemEnv().AsInterface();

    public override IGTSystemEnvs CreatesSystemEnvs(IEnumerable<GTTreeViewUnitItemDto> units) {
      // In Admin state the system env with id 1 is returned directly. Otherwise a fresh env is
      // merged with the given units.
      return AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.Admin) ? SutDbContext.Db.GetSystemEnv<IGTInvSystemEnvs>(1) : GetMergedSystemEnvs(new GTTblInvSystemEnv().AsInterface(), units);
    }

    /// <summary>
    /// With no copies, the element is deleted at once. Otherwise the deletion happens only inside
    /// the dialog callback, so the element may still exist when this method returns.
    /// </summary>
    public void DeleteLib<D, E>(D element) where D : class, IGTInvLibDto where E : class, IGTInvLibEntity {
      var copies = SutDbContext.Db.GetCache<D>().Where(x => x.OriginalId == element.Id).ToList();
      if (!copies.Any()) {
        this.DoDelete<D, E>(element);
        return;
      }

      var msg = new GTAskUserMessage("Dialog_Inv_Delete_LibCopy", "Dialog_Inv_Delete_LibCopy_Message", MessageDialogStyle.AffirmativeAndNegative,
                                     ret => {
                                       // Yes deletes every copy. No detaches the copies by
                                       // clearing OriginalId and saves them as standalone entries.
                                       // In both cases the original is deleted afterwards.
                                       if (ret == MessageDialogResult.Affirmative) {
                                         foreach (var d in copies) {
                                           this.DoDelete<D, E>(d);
                                         }
                                       }
                                       else {
                                         foreach (var d in copies) {
                                           d.OriginalId = null;
                                           this.SaveLib<D, E>(d);
                                         }
                                       }

                                       this.DoDelete<D, E>(element);

                                       GTMessenger.Send(new GTInvLibReloadMessage(element.LibType, null));
                                     }, GTAskUserMessage.YesNoDialogSettings);
      GTMessenger.Send(msg);
    }

    /// <summary>
    /// Returns false instead of throwing when the delete or the cache reset fails.
    /// </summary>
    public bool DeletePrjEnvAddSetting(GTTblProjectEnvAddDto itemToDelete) {
      try {
        SutDbContext.Db.Delete(itemToDelete.MapTo<GTTblProjectEnvAddDto, GTTblInventorProjectEnvAdd>());
        SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(itemToDelete.GetType());

        return true;
      }
      catch {
        return false;
      }
    }

    /// <summary>
    /// Removes all Project-scoped entries for id of the three library DTO types, whatever their
    /// LibType. Each cache is reset after its own loop.
    /// </summary>
    public void DeletePrjLibEntries(long id) {
      foreach (var gTblInvProteinLibDto in SutDbContext.Db.GetCache<GTTblInvProteinLibDto>().Where(x => x.UsageId == id && x.UsageType == GTUsageType.Project)) {
        SutDbContext.Db.Delete(gTblInvProteinLibDto.MapTo<GTTblInvProteinLibDto, GTTblInvProteinLib>());
      }
      SutDbContext.Db.ResetCache<GTTblInvProteinLibDto>(typeof(GTTblInvProteinLibDto));

      foreach (var gTblInvProjectPathLibDto in SutDbContext.Db.GetCache<GTTblInvProjectPathLibDto>().Where(x => x.UsageId == id && x.UsageType == GTUsageType.Project)) {
        SutDbContext.Db.Delete(gTblInvProjectPathLibDto.MapTo<GTTblInvProjectPathLibDto, GTTblInvProjectPathLib>());
      }
      SutDbContext.Db.ResetCache<GTTblInvProjectPathLibDto>(typeof(GTTblInvProjectPathLibDto));

      foreach (var gTblInvContentCenterLibDto in SutDbContext.Db.GetCache<GTTblInvContentCenterLibDto>().Where(x => x.UsageId == id && (x.UsageType == GTUsageType.Project))) {
        SutDbContext.Db.Delete(gTblInvContentCenterLibDto.MapTo<GTTblInvContentCenterLibDto, GTTblInvContentCenterLib>());
      }
      SutDbContext.Db.ResetCache<GTTblInvContentCenterLibDto>(typeof(GTTblInvContentCenterLibDto));
    }

    /// <summary>
    /// First throws InvalidOperationException when no project has this id. The order is: database
    /// row, then the in-memory list, then library entries.
    /// </summary>
    public IGTInvProject DeleteProjectById(long id) {
      var element = this._invProjectDto.First(x => x.ProjectId == id);
      SutDbContext.Db.Delete(element);
      this._invProjectDto.Remove(element);
      this.DeletePrjLibEntries(id);
      return element;
    }

    public IEnumerable<D> GetLibEntriesAsList<D>(long id, GTUsageType type, GTInvLibType libType) where D : class, IGTInvLibDto
      => SutDbContext.Db.GetCache<D>().Where(x => (x.UsageId == id) && (x.UsageType == type) && (x.LibType == libType)).ToList();

    /// <summary>
    /// Returns the first non-empty set and does not merge sets. It tries the project's own entries
    /// first, then the sys-env entries of the current units from last to first, then the defaults
    /// with UsageId 1. Example: units with sys-env ids 5, null, 9 become [5, 9], then [9, 5], so 9
    /// is checked before 5.
    /// </summary>
    public IEnumerable<D> GetMergedLibEntries<D>(long prjId, GTInvLibType libType) where D : class, IGTInvLibDto {
      var l = SutDbContext.Db.GetCache<D>().Where(x => x.UsageId == prjId && x.UsageType == GTUsageType.Project && x.LibType == libType).ToList();
      if (l.Any()) {
        return l;
      }

      var units = Globals.CurrentUnits.Select(x => x.Unit.IntSysEnvId ?? 0).Where(x => x != 0).ToList();
      units.Reverse();

      foreach (var id in units){
        l = SutDbContext.Db.GetCache<D>().Where(x => (x.UsageId == id) && (x.UsageType == GTUsageType.SysEnv) && (x.LibType == libType)).ToList();
        if (l.Any()){
          return l;
        }
      }

      //System defaults
      return SutDbContext.Db.GetCache<D>().Where(x => (x.UsageId == 1) && (x.UsageType == GTUsageType.SysEnv) && (x.LibType == libType)).ToList();
    }

    public IEnumerable<GTTblProjectEnvAddDto> GetPrjEnvSettings(long prjId) {
      return _tblProjectenvaddDto.Where(x => x.IntProjectId == prjId);
    }

    /// <summary>
    /// Find returns null when no project matches.
    /// </summary>
    public IGTInvProject GetProjectById(long id) {
      try {
        return _invProjectDto.Find(x => x.ProjectId == id);
      }
      catch (Exception e) {
        Logger.Error(e);
      }

      return null;
    }

    /// <summary>
    /// Returns the internal list itself, so callers that change it change this instance's state.
    /// </summary>
    public List<IGTInvProject> GetProjects() {
      try {
        return _invProjectDto;
      }
      catch (Exception e) {
        Logger.Debug(e);
        throw;
      }
    }

    /// <summary>
    /// Reuses the Id of the existing Workspace path entry for sysEnvId, so the save overwrites it.
    /// If none exists, First throws, the catch leaves dto.Id unchanged and SaveLib inserts when
    /// that Id is 0.
    /// </summary>
    public void OverwriteWorkspace(long sysEnvId, GTTblInvProjectPathLibDto dto) {
      try {
        var swH = SutDbContext.Db.GetCache<GTTblInvProjectPathLibDto>().First(x => (x.PathType == GTInvLibType.Workspace) && (x.UsageId == sysEnvId));
        dto.Id = swH.Id;
      }
      catch {}

      this.SaveLib<GTTblInvProjectPathLibDto, GTTblInvProjectPathLib>(dto);
    }

    /// <summary>
    /// Id 0 means a new entry: an empty E is created through its parameterless constructor and
    /// saved first to obtain an Id. Otherwise the cached DTO with that Id is mapped to E. A null E
    /// returns the element unsaved.
    /// </summary>
    public D SaveLib<D, E>(D element) where D : class, IGTInvLibDto where E : class, IGTInvLibEntity {
      E swH;

      if (element.Id == 0) {
        swH = Activator.CreateInstance(typeof(E)) as E;
        SutDbContext.Db.Save(swH);
        SutDbContext.Db.ResetCache<D>(typeof(D));
      }
      else {
        swH = SutDbContext.Db.GetCache<D>().FirstOrDefault(x => x.Id == element.Id).MapTo<D, E>();
      }

      if (swH == null) {
        return element;
      }

      // Usage fields and OriginalId are assigned explicitly after SetProps.
      swH.SetProps(element);
      swH.UsageId     = element.UsageId;
      swH.UsageType   = element.UsageType;
      swH.OriginalId  = element.OriginalId;

      SutDbContext.Db.Save(swH);
      SutDbContext.Db.ResetCache<D>(typeof(D));
      // Writes the row Id back so the caller's DTO refers to the saved row.
      element.Id = swH.Id;

      return element;
    }

    /// <summary>
    /// Copies are found by OriginalId equal to element.Id. They are refreshed from element and
    /// saved before the element itself. One reload message is sent per distinct UsageId among the
    /// copies.
    /// </summary>
    public D SaveLibIncludingCopies<D, E>(D element) where D : class, IGTInvLibDto where E : class, IGTInvLibEntity {
      var copies = SutDbContext.Db.GetCache<D>().Where(x => x.OriginalId == element.Id).ToList();

      if (copies.Any()){
        foreach (var d in copies) {
          d.ResetChangeableValues(element);
          this.SaveLib<D, E>(d);
        }

        foreach (var usageId in copies.Select(x => x.UsageId).Distinct()) {
          GTMessenger.Send(new GTInvLibReloadMessage(element.LibType, usageId));
        }
      }
      
      this.SaveLib<D, E>(element);

      return element;
    }

    /// <summary>
    /// Returns the saved entity mapped back to a DTO, not the argument.
    /// </summary>
    public GTTblProjectEnvAddDto SavePrjEnvAddSetting(GTTblProjectEnvAddDto itemToSave) {
      var save = SutDbContext.Db.Save(itemToSave.MapTo<GTTblProjectEnvAddDto, GTTblInventorProjectEnvAdd>());
      SutDbContext.Db.ResetCache<GTTblProjectEnvAddDto>(itemToSave.GetType());

      return save.MapTo<GTTblInventorProjectEnvAdd, GTTblProjectEnvAddDto>();
    }

    private void CopyPrjProjectPathLibs(long prjId, long templateId, GTInvLibType pathType) {
      foreach (var l in this.GetLibEntriesAsList<GTTblInvProjectPathLibDto>(templateId, GTUsageType.Project, pathType).Select(l => l.Copy(prjId) as GTTblInvProjectPathLibDto)) {
        this.SaveLib<GTTblInvProjectPathLibDto, GTTblInvProjectPathLib>(l);
      }
    }

    private void CopyPrjProteinLibs(long prjId, long templateId, GTInvLibType proteinLibType) {
      foreach (var l in this.GetLibEntriesAsList<GTTblInvProteinLibDto>(templateId, GTUsageType.Project, proteinLibType).Select(l => l.Copy(prjId) as GTTblInvProteinLibDto)) {
        this.SaveLib<GTTblInvProteinLibDto, GTTblInvProteinLib>(l);
      }
    }

    /// <summary>
    /// The cache is reset by the element's runtime type.
    /// </summary>
    private void DoDelete<D, E>(D element) where D : class, IGTInvLibDto where E : class, IGTInvLibEntity {
      SutDbContext.Db.Delete(element.MapTo<D, E>());
      SutDbContext.Db.ResetCache<D>(element.GetType());
    }
  }
}
