/*
 * Tracks which OS processes hold a license, keyed by the feature string each license context
 * reports. Add files a process under its feature, hooks its exit to FreeLicense and starts a
 * background timer in FreeLicenseAfterTime. Either path removes processes from the feature's list,
 * checks the feature license in through the starter context's license manager and drops the key
 * once its list is empty. When no key remains, the main license is checked in as well.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Database.Model.Templates.System;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using Shared.DApp.Generic;

namespace GARDENOR.License
{
    class GTLicenseHolder : ConcurrentDictionary<string, List<System.Diagnostics.Process>>
	{
		/// <summary>
		/// Floor, in minutes, for the automatic check-in delay, and the delay used when no larger
		/// setting applies.
		/// </summary>
		private const double MinTimeCheckIn = 120;

		private readonly Lazy<GTStarterContext> _starterContextLazy = GTContextProvider.LazyLoadContext.StarterContext;
		private readonly Lazy<GTValidationContext> _validationContextLazy = GTContextProvider.LazyLoadContext.ValidationContext;

		private GTStarterContext StarterContext => _starterContextLazy.Value;
		private GTValidationContext ValidationContext => _validationContextLazy.Value;

        public bool CheckProcessHoldsLicense(IGTLicenseContext licContext)
        {
            return ContainsKey(licContext.GetFeature());
        }
        internal void Add(IGTLicenseContext licenseContext, string server, System.Diagnostics.Process process)
        {
            // The first process for a feature creates its list; TryAdd keeps any list another
            // thread added first.
            if(!ContainsKey(licenseContext.GetFeature()))
            {
                TryAdd(licenseContext.GetFeature(), new List<System.Diagnostics.Process>());
            }
            // Each call starts its own timer, so the feature is checked in after the delay even
            // while its processes still run.
            FreeLicenseAfterTime(licenseContext, server);

            // A null process is replaced by a new Process object so it can still be stored in the
            // list and carry the exit handler.
            process ??= new System.Diagnostics.Process();

            // Process raises Exited only when EnableRaisingEvents is set.
            process.EnableRaisingEvents = true;
            process.Exited += (sender, _) => FreeLicense(sender, licenseContext, server);
            this[licenseContext.GetFeature()].Add(process);
        }

        private void FreeLicense(object sender, IGTLicenseContext licenseContext, string server)
        {
            System.Diagnostics.Process proc = (System.Diagnostics.Process)sender;
			try
			{
                proc.Dispose();
			}
			catch
			{
			}

			if(!ContainsKey(licenseContext.GetFeature()))
            {
				return;
            }

            // This is checked before removal, so a count of one means the exiting process is the
            // feature's last holder.
            if (this[licenseContext.GetFeature()].Count == 1)
            {
                StarterContext.LicenseManager.CheckInLicense(licenseContext, server);
            }

            this[licenseContext.GetFeature()].Remove(proc);

            if (this[licenseContext.GetFeature()].Count==0)
			{
                TryRemove(licenseContext.GetFeature(), out _);
            }

            if(this.Count == 0)
            {
                StarterContext.LicenseManager.CheckInMainLicense(server);
            }
		}

        private void FreeLicenseAfterTime(IGTLicenseContext licenseContext, string server)
        {
            Task.Run(async () =>
            {
                // Delay in minutes: with the AutoCheckin status and a LicenseAutoCheckin of at
                // least 120, that value is used (300 gives 300); 90, null or no such status gives
                // 120.
                var autoTime = StarterContext.GardeNorStati.Contains(global::Shared.DB.Enums.GTGardenorStatus.AutoCheckin) ?
                    (ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().LicenseAutoCheckin >= MinTimeCheckIn ? 
                        ValidationContext.SystemEnvHandler.GetSysEnv<IGTStandardSystemEnvs>().LicenseAutoCheckin ?? MinTimeCheckIn : MinTimeCheckIn) 
                    : MinTimeCheckIn;

                await Task.Delay(TimeSpan.FromMinutes(autoTime));
                StarterContext.LicenseManager.CheckInLicense(licenseContext, server);
                
                var feature = licenseContext.GetFeature();
                if (!ContainsKey(feature))
                {
                    return;
                }

                // The loop iterates a copy because it removes entries from the live list.
                foreach (var proc in this[licenseContext.GetFeature()].ToList().ToList())
                {
					try
					{
						proc?.Dispose();
					}
					catch
					{
					}
                    this[licenseContext.GetFeature()].Remove(proc);
				}

                if (this[licenseContext.GetFeature()].Count == 0)
                {
                    TryRemove(licenseContext.GetFeature(), out _);
                }

                if(this.Count == 0)
                {
                    StarterContext.LicenseManager.CheckInMainLicense(server); 
                }
            });
        }
    }
}
