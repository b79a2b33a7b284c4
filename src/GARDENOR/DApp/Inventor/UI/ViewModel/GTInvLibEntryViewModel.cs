/*
 * Observable list of library DTOs for one usage and library type, loaded, saved and deleted
 * through GTInventorDatabase. A blank entry with an empty name is appended after loading for
 * non-Workspace types, and for Workspace only when nothing was loaded. OnSave and OnDelete use
 * First, so an unknown Id throws, whereas Find returns null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App_Inventor.DApp.Inventor.Enums;
using Database.Model.Templates.System;
using Database.Model.Templates.System.Dto;
using Shared.DB.Enums;
using Shared.DB.Model;

namespace GARDENOR.DApp.Inventor.UI.ViewModel;

public class GTInvLibEntryViewModel<D, E> : ObservableCollection<D>, IGTInvLibEntryModel
    where D : class, IGTInvLibDto
    where E : class, IGTInvLibEntity
{
    private readonly object _lock = new();

    /// <summary>
    /// False while LoadAllLibraries fills the list; OnSave during that time returns the entry
    /// without writing it.
    /// </summary>
    private bool _isInit;

    public void OnDelete(long id)
    {
        var dto = this.First(x => x.Id == id);

        new GTInventorDatabase().DeleteLib<D, E>(dto);
        Remove(dto);

        if (Count == 0)
        {
            // Deleting the last entry adds a blank one, so the list is never left empty.
            var emptyDto = (D)Activator.CreateInstance(typeof(D), "", dto.UsageType, dto.UsageId, dto.LibType)!;
            Add(emptyDto);
        }
    }

    public IGTInvLibDto? OnSave(long id, GTUsageType usageType, GTInvLibType libType)
    {
        var dto = this.First(x => x.Id == id);

        if (!_isInit)
        {
            return dto;
        }

        dto = new GTInventorDatabase().SaveLibIncludingCopies<D, E>(dto);

        // Saving a new entry (id 0) appends a fresh blank entry, except for Workspace libraries.
        if (id == 0 && libType != GTInvLibType.Workspace)
        {
            var emptyDto = (D)Activator.CreateInstance(typeof(D), "", usageType, dto.UsageId, libType)!;
            Add(emptyDto);
        }

        return dto;
    }

    public void LoadAllLibraries(long id, GTUsageType usageType, GTInvLibType libType)
    {
        _isInit = false;
        FillList(new GTInventorDatabase().GetLibEntriesAsList<D>(id, usageType, libType));

        if (libType != GTInvLibType.Workspace || Count == 0)
        {
            var emptyDto = (D)Activator.CreateInstance(typeof(D), "", usageType, id, libType)!;
            Add(emptyDto);
        }

        _isInit = true;
    }

    public IGTInvLibDto? Find(string id)
    {
        lock (_lock)
        {
            try
            {
                // The catch turns First's no-match exception into a null result.
                return this.First(x => x.Id.ToString() == id);
            }
            catch
            {
                return null;
            }
        }
    }

    private void FillList(IEnumerable<D> entries)
    {
        Clear();

        foreach (var entry in entries)
        {
            Add(entry);
        }
    }
}
