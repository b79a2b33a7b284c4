/*
 * Finds Drafting installs in two HKLM registry locations under the release subkey. Each hit
 * becomes a new definition of the same concrete type, filled with the registry values. A hit is
 * kept only when its executable exists. Version strings are turned into numbers so that installs
 * can be compared.
 */
using Microsoft.Win32;
using NLog;
using Shared;
using Shared.DApp.Generic;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GARDENOR.Core.DApp.CedDrafting
{
	public class GTDraftingStrategy : GTAbstractCoCreateStrategy<GTAbstractDraftingAppDefinition>
	{
		/// <summary>
		/// The plain key and its WOW6432Node view. Both are searched, so one release can add up to
		/// two definitions.
		/// </summary>
		private readonly string[] _loc = new string[]
		{
			@"SOFTWARE\CoCreate\Drafting\", @"SOFTWARE\WOW6432Node\CoCreate\Drafting\"
		};

		public GTDraftingStrategy(string regVersion) : base(regVersion)
		{
		}

		protected override void CreateDefinition(List<IGTAppDefinition> list)
		{
			foreach (var reg in _loc)
			{
				try
				{
					// For example, location SOFTWARE\CoCreate\Drafting\ plus release 17.0 gives
					// the subkey SOFTWARE\CoCreate\Drafting\17.0.
					var key = GTRegistryReaderUtil.ReadLocalMachine(reg + RegVersion);

					if (key == null)
					{
						// Skips a location without the key, so the WOW6432Node key is
						// still read when the first key is missing.
						continue;
					}

					// If Path, Version or Title is missing, ToString on null throws. The empty
					// catch below then skips this location.
					var path = key.GetValue("Path").ToString();
					var softVersion = key.GetValue("Version").ToString();
					var title = key.GetValue("Title").ToString();

					// The new instance has the same concrete type as Definition and is built with
					// its parameterless constructor, so it gets its own strategy bound to itself.
					var draftingDef = (IGTDraftingDefinition)Activator.CreateInstance(Definition.GetType());
					draftingDef.Path = path;
					draftingDef.Title = title;
					draftingDef.SoftwareVersion = softVersion;
					if (File.Exists(draftingDef.GetExecFile()))
					{
						list.Add(draftingDef);
					}
				}
				catch
				{
				}
			}
		}

		public override long ConvertToComparableVersion(string version)
		{
			if (version.Any(char.IsLetter))
			{
				var release = version.Substring(0, 4);
				var extVersion = version.Substring(4).Trim();
				var rel = release.Split('.');
				return int.Parse(rel[0]) * 100000 + int.Parse(rel[1]) * 10000 + (extVersion[0] == 'U' ? 0 : 1000 * extVersion[0]) +
					   int.Parse(extVersion.Substring(1));
			}
			else
			{
				var ver = version.Split('.');
				return int.Parse(ver[0]) * 100000 + int.Parse(ver[1]) * 10000 + int.Parse(ver[2]) * 1000 + int.Parse(ver[3]) * 100;
			}
		}


		public override long GetComparableVersion()
		{
			return ConvertToComparableVersion(Definition.SoftwareVersion);
		}

		public override string GetExecFile()
		{
			return GTFileUtil.PathCombine(GetExecutionDir(), Definition.Exe);
		}

		public override string GetExecutionDir()
		{
			return Definition.Path;
		}

		public override string GetInstallDir()
		{
			return Definition.Path;
		}

		public override string GetRelease()
		{
			// The release is always the first four characters, for example 17.0 from 17.0 U005.
			return Definition.SoftwareVersion.Substring(0, 4);
		}

		public override string GetVersion()
		{
			// For 17.0 U005 this returns U005. A version with no letters is returned whole.
			return Definition.SoftwareVersion.Any(char.IsLetter) ? Definition.SoftwareVersion.Substring(4).Trim() : Definition.SoftwareVersion;
		}
	}
}
