/*
 * Reads one Inventor installation from the local-machine registry key chosen by RegVersion and
 * answers path and version queries from the stored Definition. CreateDefinition builds a new
 * definition of the same runtime type as Definition and keeps it only when its executable exists
 * on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Shared.DApp.Generic;
using Shared.Util;

namespace GARDENOR.Core.DApp.Inventor
{
    public class GTInventorStrategy : GTAbstractInventorStrategy
    {
        private readonly string _loc = @"SOFTWARE\Autodesk\Inventor";

        public GTInventorStrategy(string regVersion) : base(regVersion)
        {
        }


        protected override void CreateDefinition(List<IGTAppDefinition> list)
        {
            // Any failure during the lookup, such as a missing registry value, leaves the list
            // unchanged.
            try
            {
                // For example, a RegVersion of "27" opens
                // SOFTWARE\Autodesk\Inventor\RegistryVersion27. A missing key returns early with
                // no entry added.
                RegistryKey invVersionKey = GTRegistryReaderUtil.ReadLocalMachine($@"{_loc}\RegistryVersion{RegVersion}");
                if (invVersionKey == null)
                {
                    return;
                }

                // If either value is absent, GetValue returns null and ToString throws. The catch
                // below absorbs this.
                string installFolder = invVersionKey.GetValue("InventorLocation").ToString();
                string commonFolder = invVersionKey.GetValue("CommonAdskInvFolder").ToString();
                // This needs Definition to be set and its type to have a parameterless
                // constructor. Only the two folder values are assigned here.
                IGTInventorDefinition invDef = (IGTInventorDefinition)Activator.CreateInstance(Definition.GetType());
                invDef.InventorFolder = installFolder;
                invDef.CommonInvFolder = commonFolder;
                if (File.Exists(invDef.GetExecFile()))
                {
                    list.Add(invDef);
                }
            }
            catch { }
        }

        public override long ConvertToComparableVersion(string version)
        {
            // Release must be a plain integer string. For example, "2024" gives 2024, while
            // "2024.1" throws FormatException.
            return int.Parse(version);
        }

        public override long GetComparableVersion()
        {
            return ConvertToComparableVersion(Definition.Release);
        }

        public override string GetExecFile()
        {
            return GTFileUtil.PathCombine(GetExecutionDir(), Definition.Exe);
        }

        public override string GetExecutionDir()
        {
            return Definition.InventorFolder;
        }

        public override string GetInstallDir()
        {
            return Definition.InventorFolder;
        }

        public override string GetRelease()
        {
            return Definition.Release;
        }

        public override string GetVersion()
        {
            return Definition.Release;
        }

        /// <summary>
        /// Only InventorFolder changes, but every path getter reads that folder.
        /// </summary>
        public override void SetByPath(string path)
        {
            SetProperty(Definition, "InventorFolder", path);
        }
    }
}
