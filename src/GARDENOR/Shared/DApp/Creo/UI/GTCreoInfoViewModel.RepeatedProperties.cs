/*
 * Holds state with no logic: a license context view model, config view models for project, private
 * and search-mode settings, and strings such as name, release and project directory.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text.Json;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.ViewModel;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.Extension;
using GARDENOR.Shared.DApp.Generic.Extension;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using GARDENOR.Shared.DApp.Service;
using GARDENOR.Shared.DApp.ViewModel;
using PostSharp.Patterns.Model;
using System.Security.Cryptography.X509Certificates;

namespace GARDENOR.Shared.DApp.Creo.UI
{
	public partial class GTCreoInfoViewModel : GTGenericInfoViewModel, IDisposable
	{
		public GTLicenseContextViewModel LicenseViewModel { get; set; }

		public string LicServers { get; private set; }

		public string Name { get; set; }

		public string OrigLang
		{
			// Get-only auto-property, so it can be assigned only during construction of the
			// object.
			get;
		}

		public string OrigProeStartKey
		{
			get;
			set;
		}

		public GTGenericConfigViewModel PrivateCproViewModel { get; private set; }

		/// <summary>
		/// The weak reference does not keep the project alive, so callers must use TryGetTarget and
		/// handle the case where it has already been collected.
		/// </summary>
		public WeakReference<GTCreoProject> Prj { get; }

		public GTGenericConfigViewModel PrjSearchModeCproViewModel { get; private set; }

		public GTGenericConfigViewModel PrjSearchModeCsupViewModel { get; private set; }

		public GTGenericConfigViewModel ProjectCproViewModel { get; private set; }

		public GTGenericConfigViewModel ProjectCsupViewModel { get; private set; }

		public string ProjectDir { get; set; }

		public string Release { get; set; }

		public GTGenericConfigViewModel SearchModeCproViewModel { get; private set; }
	}
}
