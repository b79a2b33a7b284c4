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
using GARDENOR.Shared.View;

namespace GARDENOR.ViewModel
{
	[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
	public partial class GTCreoToolTipViewModel : GTAbstractToolTipViewModel
	{
		/// <summary>
		/// Change notification for these auto-properties comes from the NotifyPropertyChanged
		/// aspect on the class, not from code written here. A property added as a plain
		/// auto-property is covered the same way, so views see when its object is replaced.
		/// Assigning a new GTAdminParameterToolTip raises a change for that property, while a
		/// setting that stays null simply has no tooltip object.
		/// </summary>
		public GTAdminParameterToolTip CalcLicExtensions { get; set; }
		public GTAdminParameterToolTip ConfigFileLocation { get; set; }
		public GTAdminParameterToolTip ConfigInHome { get; set; }
		public GTAdminParameterToolTip CopyConfigPro { get; set; }
		public GTAdminParameterToolTip CopyConfigSup { get; set; }
		public GTAdminParameterToolTip CopyConfigUi { get; set; }
		public GTAdminParameterToolTip CopyConfigVal { get; set; }
		public GTAdminParameterToolTip DefaultBorrowDuration { get; set; }
		public GTAdminParameterToolTip DelConfigProInHome { get; set; }
		public GTAdminParameterToolTip DelConfigProInStart { get; set; }
		public GTAdminParameterToolTip DelConfigProInText { get; set; }
		public GTAdminParameterToolTip DelConfigSupInText { get; set; }
		public GTAdminParameterToolTip DelConfigUiInHome { get; set; }
		public GTAdminParameterToolTip DelConfigUiInStart { get; set; }
		public GTAdminParameterToolTip DelConfigUiInText { get; set; }
		public GTAdminParameterToolTip DelConfigVal { get; set; }
		public GTAdminParameterToolTip EnableStopBatches { get; set; }
		public GTAdminParameterToolTip GetLicExtensions { get; set; }
		public GTAdminParameterToolTip GetUsedBy { get; set; }
		public GTAdminParameterToolTip Lang { get; set; }
		public GTAdminParameterToolTip MaxBorrowDuration { get; set; }
		public GTAdminParameterToolTip PlotConfigDir { get; set; }
		public GTAdminParameterToolTip PlotFileDir { get; set; }
		public GTAdminParameterToolTip ProeDir { get; set; }
		public GTAdminParameterToolTip ProeStdKey { get; set; }
		public GTAdminParameterToolTip ProeUserDir { get; set; }
		public GTAdminParameterToolTip PtcWfCache { get; set; }
		public GTAdminParameterToolTip PtcWfRoot { get; set; }
		public GTAdminParameterToolTip ShowLics { get; set; }
		/// <summary>
		/// Sutdata and the other Sut-prefixed names are used as they stand, and bindings refer to
		/// them by these exact names.
		/// </summary>
		public GTAdminParameterToolTip Sutdata { get; set; }
		public GTAdminParameterToolTip SutDupGroup { get; set; }
		public GTAdminParameterToolTip SutOnlyProjectKey { get; set; }
		public GTAdminParameterToolTip SutSyncProeKeys { get; set; }
		public GTAdminParameterToolTip SyncBeforeProjectStart { get; set; }
		public GTAdminParameterToolTip TimeoutFlexNetServer { get; set; }
	}
}
