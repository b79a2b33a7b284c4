/*
 * Builds tooltips for the client-tool admin parameters, each held in a property of the same name.
 * GenerateTooltip finds the property by name, clears its title and default value, and then fills
 * it in one of two ways. For the global scope it uses a new server object passed through
 * SetToDefault. For the group scope it uses the stored server with ID 1.
 */
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Model;
using Shared.DB.Model;
using System.Reflection;

namespace GARDENOR.ViewModel
{
	[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
	public class GTStoolsClientToolTipViewModel : GTAbstractToolTipViewModel
	{
		public GTAdminParameterToolTip AuthProvider { get; set; }
		public GTAdminParameterToolTip AuthProviderConfig { get; set; }
		public GTAdminParameterToolTip CalcLicExtensions { get; set; }
		public GTAdminParameterToolTip CreateDesktopLink { get; set; }
		public GTAdminParameterToolTip DeleteFromClient { get; set; }
		public GTAdminParameterToolTip DesktopLinkArguments { get; set; }
		public GTAdminParameterToolTip DesktopLinkDisplayName { get; set; }
		public GTAdminParameterToolTip DesktopLinkExecutionPath { get; set; }
		public GTAdminParameterToolTip DisplayCreoSel { get; set; }
		public GTAdminParameterToolTip DisplayInvalidProjects { get; set; }
		public GTAdminParameterToolTip DisplayLangSel { get; set; }
		public GTAdminParameterToolTip GetLicExtensions { get; set; }
		public GTAdminParameterToolTip GetUsedBy { get; set; }
		public GTAdminParameterToolTip HelpUrl { get; set; }
		public GTAdminParameterToolTip ItemsPerPage { get; set; }
		public GTAdminParameterToolTip LicenseAutoCheckin { get; set; }
		public GTAdminParameterToolTip LogNoProjectPermissions { get; set; }
		public GTAdminParameterToolTip PaaDisableSupport { get; set; }
		public GTAdminParameterToolTip SendErrorResult { get; set; }
		public GTAdminParameterToolTip ShowLics { get; set; }
		public GTAdminParameterToolTip SutDupGroup { get; set; }
		public GTAdminParameterToolTip TimeoutFlexNetServer { get; set; }

		internal override void GenerateTooltip(string propertyName, string projectValue, bool isGlobal)
		{
			try
			{
				// The lookup goes by property name through reflection. For example, "HelpUrl"
				// resolves to the HelpUrl property. An unknown name, or a property that doesn't
				// hold a GTAdminParameterToolTip, yields null, and the call then does nothing.
				var tooltip = this.GetType().GetProperty(propertyName)?.GetValue(this) as GTAdminParameterToolTip;
				if (tooltip != null)
				{
					// Clears the title and default so that nothing from an earlier call is left
					// behind.
					tooltip.SetTitle("");
					tooltip.SetDefaultValue(string.Empty, string.Empty);

					if (isGlobal)
					{
						GenerateGlobal(tooltip, propertyName, projectValue, new GARDENORLicServer().SetToDefault());
					}
					else
					{
						GenerateGroup(propertyName, projectValue, tooltip);
					}
				}
			}
			catch { }
		}

		internal override GTAdminParameterToolTip GetToolTip(string propertyName)
		{
			// Hands this instance to the shared lookup helper, which receives the same property
			// name.
			return GetToolTip(this, propertyName);
		}

		private void GenerateGroup(string propertyName, string projectValue, GTAdminParameterToolTip tooltip)
		{
			// If no server record with ID 1 exists, a new one tagged with SystemEnvId 1 takes its
			// place. The group tooltip is still built in that case.
			var runningServer = SutDbContext.Db.GetGardenorLicServer(1);
			if (runningServer is null)
				runningServer = new GARDENORLicServer() { SystemEnvId = 1 };
			GenerateGroup(tooltip, propertyName, projectValue, runningServer, false); 
		}
	}
}
