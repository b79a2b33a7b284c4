using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using Shared.DB.DTO;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Threading;

namespace Shared;

/**
 * The enumerator of the ObservableCollection can be very slow due to some event handling code.
 * You can reduce the time that is spent enumerating by not using foreach but for instead.
 * Also you should avoid using Count because that is slow too.
 */
public class GTUnitObservableCollection : System.Collections.ObjectModel.ObservableCollection<GTTreeViewUnitItemDto>
{
	/// <summary>
	/// The list is cleared first, so the result holds only the given units; null entries are
	/// skipped.
	/// </summary>
	public void AddOrReplace(IEnumerable<GTTreeViewUnitItemDto> units)
	{
		Clear();

		foreach (var u in units.Where(u => u != null))
		{
			AddOrReplace(u);
		}
	}

	public void AddOrReplace(GTTreeViewUnitItemDto u)
	{
		try
		{
			Replace(u);
		}
		catch
		{
			try
			{
				GTDispatcherHelper.CheckBeginInvokeOnUI(() => { GTMessenger.Send(new GTPersonalSettingsChanged(u)); });
			}
			catch
			{
				// ignored
			}
		}
	}

	public void ClearUnits()
	{
		Clear();
		GTMessenger.Send<GTHideUnitSelectionMsg>();
	}

	private void RemoveFrom(int level)
	{
		while (Count > level) RemoveAt(level);
	}

	private void Replace(GTTreeViewUnitItemDto u)
	{
		if (u?.Unit == null)
		{
			Clear();
			return;
		}

		// Keeps the list a breadcrumb: a unit at level n removes everything from index n onward
		// before it is inserted at index n.
		if (Count + 1 > u.Unit.Level)
		{
			RemoveFrom(u.Unit.Level);
		}

		try
		{
			InsertItem(u.Unit.Level, u);
		}
		catch
		{
			// Falls back to index 0 when the level is past the end of the list.
			InsertItem(0, u);
		}
	}
}
