/*
 * Language choice for a list: a display name and key set by the constructor, plus a checked flag,
 * each stored in a plain backing field.
 */
using System.ComponentModel;
using Shared.ViewModel;
using PostSharp.Patterns.Model;

namespace Shared;

[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
public class GTLangItem : GTBindableBaseNoValidation
{
	private string _displayName;

	private bool _isChecked;

	private string _key;

	public GTLangItem(string displayName, string key)
	{
		_displayName = displayName;
		_key = key;
	}

	public string DisplayName {
		get => _displayName;

		set => _displayName = value;
	}

	public bool IsChecked {
		get => _isChecked;

		set => _isChecked = value;
	}

	public string Key {
		get => _key;

		set => _key = value;
	}
}
