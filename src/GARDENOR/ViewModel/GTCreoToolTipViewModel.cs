/*
 * Holds one admin-parameter tooltip per Creo setting and fills a tooltip on request.
 * GenerateTooltip finds the tooltip by property name and clears its title and default value. For a
 * global request it builds a fresh system environment record reset to defaults; otherwise it reads
 * GetSystemEnv(1L) from the Creo database.
 */
using System.Data.Common;

using GARDENOR.Shared.ViewModel;

using PostSharp.Patterns.Model;


using PostSharp.Patterns.Threading;
using CommunityToolkit.Mvvm.Input;
using PostSharp.Patterns.Contracts;
using CommunityToolkit.Mvvm.ComponentModel;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using System.Windows;
using NLog;

namespace GARDENOR.ViewModel
{
	[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
	public partial class GTCreoToolTipViewModel : GTAbstractToolTipViewModel
	{
		/// <summary>
		/// Property names must match the propertyName strings passed to GenerateTooltip, because
		/// the lookup is by reflection.
		/// </summary>
		public GTAdminParameterToolTip DefaultBorrowDuration { get; set; }
		public GTAdminParameterToolTip DelConfigProInHome { get; set; }
		public GTAdminParameterToolTip DelConfigProInStart { get; set; }
		public GTAdminParameterToolTip DelConfigProInText { get; set; }
		public GTAdminParameterToolTip DelConfigSupInText { get; set; }
		public GTAdminParameterToolTip DelConfigUiInHome { get; set; }
		public GTAdminParameterToolTip GetLicExtensions { get; set; }
		public GTAdminParameterToolTip GetUsedBy { get; set; }
		public GTAdminParameterToolTip Lang { get; set; }
		public GTAdminParameterToolTip MaxBorrowDuration { get; set; }
		public GTAdminParameterToolTip PlotConfigDir { get; set; }
		public GTAdminParameterToolTip PlotFileDir { get; set; }
		public GTAdminParameterToolTip ProeDir { get; set; }
		public GTAdminParameterToolTip ProeStdKey { get; set; }

		internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
		{
			// Any exception, including a failed database read, is swallowed, so the tooltip may
			// stay cleared.
			try
			{
				// An unknown name, a null value or another type returns without changes. For
				// example, "Lang" resolves to Lang.
				if (GetType().GetProperty(propertyName)?.GetValue(this, null) is not GTAdminParameterToolTip tooltip)
					return;
				tooltip.SetTitle("");
				tooltip.SetDefaultValue(string.Empty, string.Empty);
				if (isGlobal)
				{
					var systemEnvs = Database.Model.System.GTDatabaseExtensions.AsInterface(new global::Shared.DB.Model.GTTblCreoSystemEnv());
					systemEnvs.SetToDefault();
					GenerateGlobal(tooltip, propertyName, projectValue, systemEnvs);
				}
				else
				{
					GenerateGroup(tooltip, propertyName, projectValue, new CreoApp.Database.GTCreoDatabase().GetSystemEnv(1L), false);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Passes this instance to the two-argument overload.
		/// </summary>
		internal override GTAdminParameterToolTip GetToolTip(string propertyName) => GetToolTip(this, propertyName);
	}
}
