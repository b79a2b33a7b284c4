/*
 * Collects one project options entry's parsed config options, counters and child files, and
 * reports its enabled and visible changes back to the owning project. AddEntry sorts each option
 * into defaults and key or value errors, building both summary text and list items, while AddFound
 * tallies special keywords. AddFile subscribes weakly to each child's PropertyChanged so a child's
 * EnabledConfig change re-runs CheckVisibility. The project is held in a weak reference, and
 * CheckIsEnabled and CheckIsVisible act on it only after DoCustomization has set _init and
 * restored any saved name and enabled state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.App;
using GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation;
using GARDENOR.ViewModel;
using Newtonsoft.Json.Linq;
using PostSharp.Patterns.Threading;
using Shared.DApp.Generic;
using Shared.Extensions;
using Shared.ViewModel;

namespace GARDENOR.Shared.DApp.ViewModel
{
	public sealed partial class GTProjectOptionsInfo : GTBindableBaseNoValidation, IDisposable
	{
		public ConcurrentBag<GTToolkitEntryViewModel> ToolkitEntries { get; private set; }

		public void Dispose()
		{
			ReleaseUnmanagedResources();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Every option is stored, and default tracking happens before the validation check, so a
		/// default option is counted even when valid. Example: unknown key 'foo' with nearest 'foe'
		/// adds "Config option 'foo' not known.\n\tDo you mean 'foe'\n\n" to ErrorList and "'foo'
		/// \tDo you mean 'foe'" to ErrorsKey.
		/// </summary>
		public void AddEntry(GTPtcConfigOption option)
		{
			CproEntry.Add(option);

			if (option.IsDefaultOption)
			{
				DefaultValues.Add($"'{option.Key}' '{option.Value}'");
				DefaultCount++;
				DefaultList += $"Config option '{option.Key}' has default value '{option.DefaultOption}'\n";
			}

			if (option.Validation == GTConfigValidationResult.Ok)
				return;

			ErrorCount++;

			if (option.Validation == GTConfigValidationResult.KeyNotFound)
			{
				ErrorList += $"Config option '{option.Key}' not known.\n" + (!option.NearestKey.IsEmpty() ? $"\tDo you mean '{option.NearestKey}'\n\n" : "\n");
				ErrorsKey.Add(!option.NearestKey.IsEmpty() ? $"'{option.Key}' \tDo you mean '{option.NearestKey}'" : $"'{option.Key}'");
			}

			// Results other than Ok, KeyNotFound and ValueNotFound still raise ErrorCount but add
			// no message.
			if (option.Validation != GTConfigValidationResult.ValueNotFound)
				return;

			ErrorList += $"Value '{option.Value}' for config option '{option.Key}' unknown.\n" + (!option.NearestValue.IsEmpty() ? $"\tDo you mean '{option.NearestValue}'\n\n" : "\n");
			ErrorsValue.Add(!option.NearestValue.IsEmpty() ? $"'{option.Value}' unknown for '{option.Key}'\tDo you mean '{option.NearestValue}'" : $"'{option.Value}' unknown for '{option.Key}'.");
		}

		public void AddFile(GTProjectOptionsInfo file)
		{
			WeakEventManager<GTProjectOptionsInfo, System.ComponentModel.PropertyChangedEventArgs>
				.AddHandler(file, nameof(PropertyChanged), FileOnPropertyChanged);
			Files.Add(file);
			// Contains is a substring test, so with FileName "ba.pro", adding "a.pro" leaves the
			// name unchanged instead of appending ";a.pro".
			FileName = FileName.IsEmpty() ? file.FileName : FileName.Contains(file.FileName) ? FileName : $"{FileName};{file.FileName}";
			Description = FileName;
			// Only an invisible entry rechecks here; an already visible one stays visible until a
			// child's EnabledConfig changes.
			if (!IsVisible)
				CheckVisibility();
		}

		public void AddFileContent(string[] content)
		{
			Content = content;
		}

		public void AddFound(string word, string mapkeyAbr)
		{
			// Keywords are matched after trimming and ignoring case; unrecognised words change no
			// counter.
			if (word.Trim().Equals("protkdat", StringComparison.OrdinalIgnoreCase) || word.Trim().Equals("creotkdat", StringComparison.OrdinalIgnoreCase) || word.Trim().Equals("prodevdat", StringComparison.OrdinalIgnoreCase) || word.Trim().Equals("toolkit_registry_file", StringComparison.OrdinalIgnoreCase))
				ToolkitCount++;
			else if (word.Trim().Equals("mapkey", StringComparison.OrdinalIgnoreCase))
			{
				MapKeyCount++;
				MapkeyCollision.Add(mapkeyAbr);
			}
			else if (word.Trim().Equals("def_layer", StringComparison.OrdinalIgnoreCase))
				DefLayer++;
			else if (word.Trim().Equals("search_path", StringComparison.OrdinalIgnoreCase))
				SearchPath++;
			else if (word.Trim().Equals("texture_search_path", StringComparison.OrdinalIgnoreCase))
				SearchPathText++;
		}

		public void AddFound() => ++ToolkitCount;

		public void AddToolkit(string configPro, IEnumerable<char> take, bool isActive)
		{
			// The characters are joined and trimmed before becoming the toolkit name.
			var tk = string.Concat(take).Trim();

			ToolkitEntries.Add(new GTToolkitEntryViewModel(configPro, tk, isActive));
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;

			if (ReferenceEquals(this, obj))
				return true;

			// The runtime type must match exactly before FullName is compared without regard to
			// case.
			return obj.GetType() == GetType() && Equals((GTProjectOptionsInfo)obj);
		}

		/// <summary>
		/// Uses the same case-insensitive comparer as Equals so equal entries hash alike; a null
		/// FullName hashes to 0.
		/// </summary>
		public override int GetHashCode() => FullName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(FullName);

		private void CheckIsEnabled(bool changed, int times = 0)
		{
			try
			{
				// This match is ordinal and case-sensitive, unlike Equals, so a FullName differing
				// only in case leaves a toolkit's Active unchanged.
				foreach (var tk in TkNames.Where(tk => string.Equals(tk.File, FullName)))
					tk.Active = EnabledConfig;

				if (!HasLicenses || !changed)
					return;

				_prj.TryGetTarget(out var prj);
				if (prj == null || !_init)
					return;

				// The CproFeatures map is keyed by this entry: disabling removes it, enabling
				// inserts or overwrites its licence string.
				if (prj is GTCreoProject creoProject)
				{
					if (!EnabledConfig)
						creoProject.App.CproFeatures.Remove(this);
					else if (creoProject.App.CproFeatures.ContainsKey(this))
						creoProject.App.CproFeatures[this] = LicString;
					else
						creoProject.App.CproFeatures.Add(this, LicString);
				}

				prj.ReValidateProject(true);
			}
			catch
			{
				// Retries after 10 ms; the rethrow happens only once times exceeds 100, so up to
				// 102 attempts are made in total.
				System.Threading.Thread.Sleep(10);
				if (times > 100)
					throw;

				CheckIsEnabled(changed, ++times);
			}
		}

		private void CheckIsVisible(bool changed, int times = 0)
		{
			try
			{
				if (!changed)
					return;

				_prj.TryGetTarget(out var prj);
				if (prj == null || !_init)
					return;

				prj.ReValidateSelectables();
				prj.ReassignTemplate?.Invoke();
			}
			catch
			{
				System.Threading.Thread.Sleep(10);
				if (times > 100)
					throw;

				CheckIsVisible(changed, ++times);
			}
		}

		private void CheckVisibility()
		{
			// With no child files, or none enabled, the entry is hidden and EnabledConfig is
			// forced to false.
			IsVisible = Files.Exists(x => x.EnabledConfig);

			if (!IsVisible)
				EnabledConfig = false;
		}

		private bool Equals(GTProjectOptionsInfo other) => string.Equals(FullName, other.FullName, StringComparison.OrdinalIgnoreCase);

		private void FileOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(EnabledConfig))
				CheckVisibility();
		}

		private string GetCustomKey()
		{
			// Example: FullName "C:\A.pro", not selectable, ChooseKey null gives "configc:\a.pro";
			// with ChooseKey "k" it becomes "prjOptc:\a.prok".
			var start = !IsSelectable && ChooseKey == null ? "config" : "prjOpt";
			var key = start + FullName.ToLower();
			if (ChooseKey != null)
				key += ChooseKey;

			return key;
		}

		private void ReleaseUnmanagedResources()
		{
			try
			{
				CproEntry.Clear();
				DefaultValues.Clear();
				ErrorsKey.Clear();
				ErrorsValue.Clear();
				Files.Clear();
				TkNames.Clear();
				// The bag is replaced with a new empty one; any exception during clearing is
				// swallowed.
				ToolkitEntries = new ConcurrentBag<GTToolkitEntryViewModel>();
			}
			catch { /* ignore */ }
		}

		private void SaveCustomization(bool val)
		{
			_prj.TryGetTarget(out var prj);
			if (prj == null) return;

			var udn = ChooseKey ?? DisplayName;
			var key = GetCustomKey();
			var data = new KeyValuePair<string, bool>(udn, val);

			// A customization is stored only while the value differs from _origEnabled; returning
			// to the original deletes it.
			if (val != _origEnabled)
				UserContext.UserCustomization.AddUserCustomization(prj.Id, prj.ProjectType, key, Newtonsoft.Json.JsonConvert.SerializeObject(data));
			else
				UserContext.UserCustomization.RemoveUserCustomization(prj.Id, prj.ProjectType, key);
		}

		/// <summary>
		/// The PostSharp Background attribute runs this method off the calling thread.
		/// </summary>
		[Background]
		private void DoCustomization()
		{
			// _init stays true when no customization exists; it is reset only when the project is
			// gone.
			_init = true;
			var key = GetCustomKey();
			var prj = _prj.TryGetTarget(out var p) ? p : null;

			if (prj == null)
			{
				_init = false;
				return;
			}

			if (UserContext.UserCustomization.GetUserCustomization(prj.Id, prj.ProjectType, key) == null)
				return;

			if (!(Newtonsoft.Json.JsonConvert.DeserializeObject(UserContext.UserCustomization.GetUserCustomization(prj.Id, prj.ProjectType, key).Value)
				is Newtonsoft.Json.Linq.JObject array))
				return;

			// Values are read by position from the serialized KeyValuePair, so index 0 is the
			// display name and index 1 the enabled flag.
			DisplayName = array.Children().Values<string>().ToArray()[0];
			EnabledConfig = Convert.ToBoolean(array.Children().Values<string>().ToArray()[1]);

			// A missing mapping is treated as an empty list.
			var fLayerOrig = prj.PtcConfig.ExistingMappings.ContainsKey("def_layer") ? prj.PtcConfig.ExistingMappings["def_layer"] : new List<string>();
			var spath = prj.PtcConfig.ExistingMappings.ContainsKey("search_path") ? prj.PtcConfig.ExistingMappings["search_path"] : new List<string>();
			var spathText = prj.PtcConfig.ExistingMappings.ContainsKey("texture_search_path") ? prj.PtcConfig.ExistingMappings["texture_search_path"] : new List<string>();

			// DefLayer is set to 1, while the search path counters are incremented on top of
			// counts from AddFound.
			if (fLayerOrig.FirstOrDefault(f => string.Equals(f, FullName, StringComparison.OrdinalIgnoreCase)) != null)
				DefLayer = 1;

			if (spath.FirstOrDefault(f => string.Equals(f, FullName, StringComparison.OrdinalIgnoreCase)) != null)
				++SearchPath;

			if (spathText.FirstOrDefault(f => string.Equals(f, FullName, StringComparison.OrdinalIgnoreCase)) != null)
				++SearchPathText;
		}
	}
}
