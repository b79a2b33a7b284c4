/*
 * Reads the Creo View install path from one fixed HKLM key. It returns a single definition when
 * the key is present and an empty list otherwise.
 */
using GARDENOR.Shared.DApp.Generic;
using Microsoft.Win32;
using Shared.DApp.Generic;
using Shared.Util;
using System.Collections.Generic;

namespace GARDENOR.Core.DApp.CreoView
{
	/// <summary>
	/// Contains the Definition Builder for the Creo View
	/// </summary>
	internal class GTCreoViewDefinitionBuilder : GTAutoProjectDefinitionBuilder
	{
		private const string InstallPath = "InstallationPath";
		private const string Key = @"SOFTWARE\PTC\ProductView Client";

		protected override List<IGTAppDefinition> DoCreate()
		{
			return ReadRegistry();
		}

		private static List<IGTAppDefinition> ReadRegistry()
		{
			var allDass = new List<IGTAppDefinition>();

			try
			{
				var reader = GTRegistryReaderUtil.ReadLocalMachine(Key);

				// A missing key gives an empty list.
				if (reader == null)
				{
					return allDass;
				}

				// A missing InstallationPath value makes ToString throw on null. The empty catch
				// then returns the list still empty.
				var appDef = new GTCreoViewAppDefinition
				{
					InstallPath = reader.GetValue(InstallPath).ToString()
				};
				allDass.Add(appDef);
			}
			catch
			{
			}

			return allDass;
		}
	}
}
