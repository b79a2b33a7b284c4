using System.Windows;

namespace AutoProjectApp.DApp;

/// <summary>
/// This interface defines the functions for the adm, info
/// and creation user interface.
/// </summary>
public interface IGTAppUiCreator
{
	/// <summary>
	/// User interface element used for creation.
	/// </summary>
	public UIElement Cui
	{
		get;
	}

	/// <summary>
	/// User interface element used for administration.
	/// </summary>
	public UIElement AdmUi
	{
		get;
	}

	/// <summary>
	/// Returns the user interface for project infos.
	/// </summary>
	/// <param name="model">The given viewmodel.</param>
	public UIElement CreateInfoUi(object model);
}
