/*
 * Turns process arguments into key-value entries, applies some gardenor switches to process-wide
 * state such as home, temp and timeout, and rebuilds argument strings. CreateCommandLineArgs fills
 * the dictionary and OriginalArgs, so it must run before the other methods give useful results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Shared.Util;

namespace Shared; 

public class GTCmdArgHandler : Dictionary<string, string>
	{
		private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(GTCmdArgHandler).ToString());

		/// <summary>
		/// Arguments after index 0, kept unparsed for FilteredArgsAsString; null until
		/// CreateCommandLineArgs runs.
		/// </summary>
		public string[] OriginalArgs
		{
			get; private set;
		}
		

		public string CommandArgsToRegString()
		{
			// Uses a 1500 delay and drops the working dir, then collapses double backslashes and
			// doubles every single one, so C:\x and C:\\x both end up as C:\\x.
			var cmdArgString = CommandArgsToString(ignoreWorkingDir: true, delay: 1500).Replace(@"\\", @"\").Replace(@"\", @"\\");

			if (!ContainsKey("gardenor:minimized"))
			{
				cmdArgString += " -gardenor:minimized=\"true\"";
			}

			if (!ContainsKey("gardenor:noProjectAutostart"))
			{
				cmdArgString += " -gardenor:noProjectAutostart=\"true\"";
			}

			return cmdArgString; 
		}

		public string CommandArgsToString(bool ignoreWorkingDir = false, int delay = -1)
		{
			var sb = new StringBuilder();

			// A given delay is written first, and the loop skips any stored restartDelay so it
			// appears once.
			if (delay != -1)
			{
				sb.Append($"-{"gardenor:restartDelay"}=\"{delay}\" ");
			}

			try
			{
				foreach (var (key, value) in this)
				{
					if (key == "gardenor:admin")
					{
						continue;
					}

					if (ignoreWorkingDir && key == "gardenor:workingDir")
					{
						continue;
					}

					if (delay != -1 && key == "gardenor:restartDelay")
					{
						continue;
					}

					// A value ending in one backslash gets a second, since in Windows argument
					// parsing a lone trailing backslash would escape the closing quote: C:\dir\
					// becomes C:\dir\\.
					var strippedValue = value.EndsWith(@"\\") || !value.EndsWith('\\') ? value : value + @"\";
					sb.Append($"-{key}=\"{strippedValue}\" ");
				}
			}
			catch
			{
				// ignored
			}

			return sb.ToString().Trim();
		}

		/// <summary>
		/// Parse and set dictionary entries with the PowerShell parameter format -param.
		/// </summary>
		/// <param name="args"></param>
		public void CreateCommandLineArgs(string[] args)
		{
			// Char 160 is the non-breaking space; index 0 is skipped here and in every step below.
			if (args.Skip(1).Any(x => x.Contains(Convert.ToChar(160))))
			{
				args = SplitArgsNonBreakingSpace(args);
			}

			OriginalArgs = args.Skip(1).ToArray();
			var slashChars = new[] { '/', '-' };
			var eqChar = new[] { '=' };

			for (var c = 1; c < args.Length; c++)
			{
				try
				{
					// Remove PowerShell or Windows command prompt slashes
					var str = args[c].Trim().TrimStart(slashChars);

					// Parameter format -param=value -param="value with spaces"
					if (str.Contains('='))
					{
						// Splits at the first '=' only, so -a=b=c stores a with value b=c; a
						// repeated key overwrites the earlier value.
						var kv = str.Split(eqChar, 2);
						this[kv[0].Trim()] = kv[1].Trim();
						continue;
					}

					// Parameter format "-param value" "-param" "value with spaces"
					var arr = str.Split(' ');

					// One argument with exactly one space, like "-p value", becomes key p; with
					// more spaces it falls through.
					if (arr.Length == 2)
					{
						this[arr[0].Trim()] = arr[1].Trim();
						continue;
					}

					// A bare flag stores its own name as value, e.g. -x gives x=x.
					this[str.Trim()] = str.Trim();
				}
				catch
				{
					Logger.Debug("Unknown format, ignoring command arg {0}", args[c]);
				}
			}

			try
			{
				if (ContainsKey("gardenor:appdata"))
				{
					GTAppUtil.SetAppData(this["gardenor:appdata"]);
				}
			}
			catch (Exception e)
			{
				Logger.Warn("Can not change APPDATA, using standard");
				Logger.Debug(e);
			}


			try
			{
				// Home comes from the home switch, else from HOME when it differs from the profile
				// path ignoring case, else from HOMEDRIVE plus HOMEPATH; failures are only logged.
				if (ContainsKey("gardenor:home"))
				{
					GTAppUtil.SetUserHome(this["gardenor:home"]);
					Directory.CreateDirectory(GTAppUtil.GetUserHome());
				}
				else if (Environment.GetEnvironmentVariables()
					     .Contains("HOME") && !string.Equals(Environment.GetEnvironmentVariable("HOME"), Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), StringComparison.OrdinalIgnoreCase))
				{
					GTAppUtil.SetUserHome(Environment.GetEnvironmentVariable("HOME"));
					Directory.CreateDirectory(GTAppUtil.GetUserHome());
				}
				else
				{
					GTAppUtil.SetUserHome(Environment.GetEnvironmentVariable("HOMEDRIVE") + Environment.GetEnvironmentVariable("HOMEPATH"));
					Directory.CreateDirectory(GTAppUtil.GetUserHome());
				}
			}
			catch (Exception e)
			{
				Logger.Error("Can not set home dir");
				Logger.Debug(e);
				Logger.Warn("Will use standard user home");
			}

			if (ContainsKey("gardenor:networkTimeout"))
			{
				// A missing, unparsable or zero value keeps the current timeout, e.g. "abc" parses
				// to 0.
				int.TryParse(this["gardenor:networkTimeout"], out var result);
				GTFileUtil.Timeout = result == 0 ? GTFileUtil.Timeout : result;
			}

			if (!ContainsKey("gardenor:temp"))
			{
				return;
			}

			try
			{
				// Variables in the path are expanded, e.g. %USERPROFILE%\tmp; TEMP and TMP change
				// for this process only.
				var tempDir = Environment.ExpandEnvironmentVariables(this["gardenor:temp"]);
				Directory.CreateDirectory(tempDir);
				Environment.SetEnvironmentVariable("TEMP", tempDir);
				Environment.SetEnvironmentVariable("TMP", tempDir);
			}
			catch (Exception e)
			{
				Logger.Error("Can not set temp dir {0}", this["gardenor:temp"]);
				Logger.Debug(e);
				Logger.Warn("Will use standard temp dir");
			}
		}

		public string FilteredArgsAsString(string include)
		{
			if (OriginalArgs == null || OriginalArgs.Length == 0)
			{
				return string.Empty;
			}
			
			var filteredArgs = OriginalArgs.Where(x =>
				{
					// Drops every gardenor switch and the p and pui switches, so only the
					// remaining arguments reach the application.
					if (x.Contains("gardenor:"))
					{
						return false;
					}

					if (x.Contains("-p=") || x.Contains("-p:"))
					{
						return false;
					}

					if (x == "gardenor:admin")
					{
						return false;
					}
					
					if (x.Contains("-pui:") || x.Contains("-pui="))
					{
						return false;
					}
					return true;
				}
			);

			var cleanArgString = string.Join(" ", filteredArgs);
			Logger.Info("Arguments for app {0}", cleanArgString);

			return cleanArgString;
		}

		/// <summary>
		/// Returns the value of a command arg or an empty string if it is not set.
		/// </summary>
		/// <param name="key"></param>
		public string GetCmdArg(string key)
		{
			return !ContainsKey(key) ? "" : this[key];
		}

		public void SetCommandArg(string key, string value)
		{
			this[key] = value;
		}


		/// <summary>
		/// Keeps args[0] and replaces each later argument holding char 160 by its pieces, keeping
		/// empty ones from adjacent separators.
		/// </summary>
		private string[] SplitArgsNonBreakingSpace(IReadOnlyList<string> args)
		{
			List<string> tmp = new() { args[0] };

			for (var i = 1; i < args.Count; i++)
			{
				if (args[i].Contains(Convert.ToChar(160)))
				{
					tmp.AddRange(args[i].Split(Convert.ToChar(160)));
					continue;
				}

				tmp.Add(args[i]);
			}

			return tmp.ToArray();
		}
	}
