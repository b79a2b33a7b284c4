/*
 * Keeps two observable lists of Creo license server records loaded through GTCreoDatabase, one of
 * them led by a blank entry, and tracks the selected record. FetchData reloads both lists ordered
 * by SortPos, then DisplayName, then IntId, and renumbers SortPos from 1 in memory. Creating and
 * deleting go to the database and then reload. Dropping a dragged record reorders the list, saves
 * every position and sends a sort-changed message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;
using CreoApp.Database;
using GARDENOR.Shared.DB.DTO;

namespace GARDENOR.ViewModel;

using PostSharp.Patterns.Model;
using IDropTarget = GongSolutions.Wpf.DragDrop.IDropTarget;
using DragDropEffects = System.Windows.DragDropEffects;

[NotifyPropertyChanged(ExcludeExplicitProperties = true )]
public class GTCreoLicServerViewModel: GTBindableBaseNoValidation, IGTHasFetch, IDropTarget
{

	public GTCreoLicServerViewModel()
	{
		LicServer = new ObservableCollection<GTCreoLicServerDto>();
		LicServerWithEmpty = new ObservableCollection<GTCreoLicServerDto>();
		// Loading starts in the constructor, so the database must be reachable when the view model
		// is built.
		FetchData();
	}

	public GTCreoLicServerDto CurrentLicServer { get; set; }
	
	public ObservableCollection<GTCreoLicServerDto> LicServer { get; set; }
	
	public ObservableCollection<GTCreoLicServerDto> LicServerWithEmpty { get; set; }

	public void DragEnter(IDropInfo dropInfo)
	{
	}

	public void DragOver(IDropInfo dropInfo)
	{
		// Insert adorner and copy effect are offered for any payload; Drop ignores data that is
		// not a license server.
		dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
		dropInfo.Effects = DragDropEffects.Copy;
	}

	public void DragLeave(IDropInfo dropInfo)
	{
	}

	public void Drop(IDropInfo dropInfo)
	{
		var draggedNode = dropInfo.Data as GTCreoLicServerDto;
		if (draggedNode is null) return;
		var newList = LicServer.OrderBy(x=>x.SortPos).ThenBy(x=>x.DisplayName).ThenBy(x=>x.IntId).Cast<object>().Select(o => o as GTCreoLicServerDto).ToList();
		// SortPos is 1-based after FetchData while InsertIndex is 0-based, so the dragged item's
		// slot is its list index; an index past it is shifted down by one to account for its removal.
		var insertIndex = dropInfo.InsertIndex > newList.IndexOf(draggedNode) ? dropInfo.InsertIndex -1 : dropInfo.InsertIndex;
		newList.Remove(draggedNode);
		// For three items, dragging the first (index 0) to InsertIndex 3 gives 2; after removal
		// the count is 2, so Insert(2) places it last.
		if (insertIndex == -1)
			newList.Insert(0, draggedNode);
		else if (insertIndex > newList.Count )
			newList.Add(draggedNode);
		else 
			newList.Insert(insertIndex, draggedNode);

		foreach (var doc in (LicServer.OrderBy(x=>x.SortPos).ThenBy(x=>x.DisplayName).ThenBy(x=>x.IntId).Cast<object>().Select(o => o as GTCreoLicServerDto)))
		{
			// Stored positions are 0-based list indexes, and each record is saved with its own
			// database instance.
			doc.SortPos = newList.IndexOf(doc);
			var db = new GTCreoDatabase();
			db.UpdateCreoLicServer(doc);
		}

		GTMessenger.Send<GTSortChangedMessage>();
	}
	
	public void FetchData()
	{
		LicServer.Clear();
		LicServerWithEmpty.Clear();
		// The blank entry comes first so a picker bound to this list can show no selection.
		LicServerWithEmpty.Add(new GTCreoLicServerDto());
		var counter = 1;
		foreach (var doc in new GTCreoDatabase().GetAllCreoLicServer().OrderBy(x=>x.SortPos).ThenBy(x=>x.DisplayName).ThenBy(x=>x.IntId))
		{
			doc.SortPos = counter;
			LicServer.Add(doc);
			LicServerWithEmpty.Add(doc);
			counter += 1;
		}
		OnPropertyChanged(nameof(LicServer));
		OnPropertyChanged(nameof(LicServerWithEmpty));
	}
	
	public void CreateNew()
	{
		var newEntity = new GTCreoDatabase().CreateCreoLicServer();
		FetchData();
		// Looked up by IntId because the reload replaced every list object.
		CurrentLicServer = LicServer.FirstOrDefault(x => x.IntId == newEntity.IntId);
	}

	public void OnDelete(GTCreoLicServerDto key)
	{
		var db = new GTCreoDatabase();
		db.DeleteCreoLicServer(key);
		FetchData();
		if(!LicServer.Contains(CurrentLicServer))
			SelectFirstMember();
	}
	
	private void SelectFirstMember()
	{
		try
		{
			// An empty list throws here, and the catch assigns a blank record so the selection
			// never stays null.
			CurrentLicServer = LicServer[0];
		}
		catch
		{
			CurrentLicServer = new GTCreoLicServerDto();
		}
	}
}
