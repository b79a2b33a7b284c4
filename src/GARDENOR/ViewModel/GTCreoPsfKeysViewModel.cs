/*
 * Keeps an editable list of PSF key records loaded from a Creo database, ordered by SortPos, then
 * DisplayName, then IntId. FetchData rebuilds the list and is also rerun after each create and
 * delete. Drag and drop reorders the list, writes each record's new position back to the database
 * and then sends a sort-changed message. The selected record lives in CurrentPsf.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GongSolutions.Wpf.DragDrop;
using GARDENOR.Shared.DB.DTO;
using PostSharp.Patterns.Model;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;
using CreoApp.Database;
using System.Linq;
using IDropTarget = GongSolutions.Wpf.DragDrop.IDropTarget;
using DragDropEffects = System.Windows.DragDropEffects;

namespace GARDENOR.ViewModel
{
	[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTCreoPsfKeysViewModel : GTBindableBaseNoValidation, IGTHasFetch, IDropTarget
    {
        public GTCreoPsfKeysViewModel()
        {
            PsfKeys = new ObservableCollection<GTCreoLicFilesDto>();
            FetchData();
        }

        public GTCreoLicFilesDto CurrentPsf { get; set; }

        public ObservableCollection<GTCreoLicFilesDto> PsfKeys { get; set; }

        public void DragEnter(IDropInfo dropInfo)
        {
        }

        public void DragOver(IDropInfo dropInfo)
        {
            // Shows an insertion marker and a move effect so drops insert between rows.
            dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
			dropInfo.Effects = DragDropEffects.Move;
		}

        public void DragLeave(IDropInfo dropInfo)
        {
        }

        public void Drop(IDropInfo dropInfo)
        {
            if (dropInfo.Data is not GTCreoLicFilesDto data) return;
            var addedVideos = PsfKeys.OrderBy(x => x.SortPos).ThenBy(x => x.DisplayName).ThenBy(x => x.IntId)
                .ToList();
            // Removing the dragged item shifts later positions down by one. An item at index 1
            // dropped at InsertIndex 4 lands at 3. If the item isn't in the list, IndexOf gives
            // -1, so InsertIndex 0 becomes -1.
            var insertIndex = dropInfo.InsertIndex > addedVideos.IndexOf(data) ? dropInfo.InsertIndex - 1 : dropInfo.InsertIndex;

            addedVideos.Remove(data);
            // A computed index of -1 puts the item at the front.
            if (insertIndex == -1) addedVideos.Insert(0, data);
            else if (insertIndex > addedVideos.Count) addedVideos.Add(data);
            else addedVideos.Insert(insertIndex, data);

            foreach (var video in PsfKeys.OrderBy(x => x.SortPos).ThenBy(x => x.DisplayName).ThenBy(x => x.IntId))
            {
                // Stores the zero-based position and saves every record, even unmoved ones.
                video.SortPos = addedVideos.IndexOf(video);
                new GTCreoDatabase().UpdateCreoPsfFile(video);
            }

            GTMessenger.Send<GTSortChangedMessage>();
        }

        public void FetchData()
        {
            PsfKeys.Clear();
            var i = 1;
            foreach (var key in new GTCreoDatabase().GetAllPsfKeys().OrderBy(x => x.SortPos).ThenBy(x => x.DisplayName).ThenBy(x => x.IntId))
            {
                // Renumbers positions from 1 in memory only, not in the database.
                key.SortPos = i;
                PsfKeys.Add(key);
                i++;
            }
            OnPropertyChanged(nameof(PsfKeys));
        }

        public void CreateNew()
        {
            var newEntity = new GTCreoDatabase().CreatePsfKey();
            FetchData();
            // Finds the new record in the reloaded list by IntId.
            CurrentPsf = PsfKeys.FirstOrDefault(x => x.IntId == newEntity.IntId);
        }

        public void OnDelete(GTCreoLicFilesDto key)
        {
            new GTCreoDatabase().DeletePsfKey(key);
            FetchData();
            // If the reload no longer holds the selection, the first record is selected.
            if (!PsfKeys.Contains(CurrentPsf))
                SelectFirstMember();
        }

        private void SelectFirstMember()
        {
            try
            {
                CurrentPsf = PsfKeys[0];
            }
            catch
            {
                // An empty list makes the index throw, so a blank record is selected instead.
                CurrentPsf = new GTCreoLicFilesDto();
            }
        }
    }
}
