/*
 * Holds display values for an AutoCAD project and fills them in Calc, which runs through
 * GTDispatcherHelper, reads a weakly held project, and copies its name and folders.
 */
using GARDENOR.Core.DApp.AutoCad;
using GARDENOR.Shared.DApp.Generic.ViewModel;
using PostSharp.Patterns.Model;
using Shared.Extensions;
using Shared.Threading;
using System;

namespace GARDENOR.Shared.DApp.AutoCad.UI
{
	[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
	public class GTAutoCadModel : GTGenericInfoViewModel
	{
		public GTAutoCadModel(GTAutoCadProject project)
		{
			// Held weakly, so this model does not keep the project alive; once the project is
			// gone, Calc returns early.
			Prj = new WeakReference<GTAutoCadProject>(project);
		}

		public string DataDir { get; set; }

		public string InstallDir { get; set; }

		public string Name { get; set; }

		public WeakReference<GTAutoCadProject> Prj { get; }

		public string ProjectDir { get; set; }

		public override int SortPos { get; set; }

		public string WorkingDir { get; set; }

		/// <inheritdoc/>		
		protected override void ChangeSetting(System.String propertyName)
		{
		}

		public void Calc()
		{
			GTDispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
			{
				GTAutoCadProject project;
				this.Prj.TryGetTarget(out project);
				if (project == null)
					return;
				this.Name = project.Prj.ProjectName;
				this.ProjectDir = project.Prj.ProjectDir;
				this.DataDir = project.Prj.DataDir;
				this.WorkingDir = project.Prj.StartupFolder;
				this.InstallDir = project.SysEnv.InstallDir;
				// The project's own install folder replaces the system one only for version Any,
				// and only when it is not empty.
				if (project.Prj.Version == GTAcadVersion.Any && !project.Prj.InstallDir.IsEmpty())
					this.InstallDir = project.Prj.InstallDir;
				// Last fallback, used when both earlier sources left the folder empty.
				if (this.InstallDir.IsEmpty())
					this.InstallDir = project.App.AppDefinition.InstallPath;
			}));
		}

		/// <inheritdoc/>		
		public override void FetchData(long id)
		{
		}
	}
}
