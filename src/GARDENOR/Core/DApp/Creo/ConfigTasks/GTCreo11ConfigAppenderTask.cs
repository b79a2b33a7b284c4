/*
 * Builds a combined config file by streaming each listed source file into a shared writer. Along
 * the way it comments out excluded lines, resolves gardenor_choose markers against the project's
 * choose keys, and holds back mapkey lines in the Mapkeys dictionary per file instead of writing
 * them. Each file is read in its detected encoding, re-encoded through UTF-8 and introduced by a
 * "!" header line naming it.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GARDENOR.Core.DApp.Creo;
using JetBrains.Annotations;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DB.DTO;
using Shared.Extensions;
using GARDENOR.Shared.Logging;
using Shared.Util;
using Shared.DApp.Generic;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks
{
#pragma warning disable
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal class GTCreo11ConfigAppenderTask : GTCreoConfigAppenderTask
    {
        /// <summary>
        /// A null list writes nothing. Files are handled in list order, so their sections reach the
        /// writer in that order.
        /// </summary>
        protected override void AppendConfigs(System.Collections.Generic.IReadOnlyCollection<string> fileList, GTConfigProType type, GTCreoApp app, Stream output, TextWriter s, IGTBasicProject<GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GTCreoLicenseContext> prj)
        {
            if (fileList == null)
            {
                return;
            }

            foreach (string fileName in fileList)
            {
                GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo option = app.GetCproViewModelForConfigFile(type, fileName);
                // A missing options entry (null) does not skip the file; only an explicit
                // EnabledConfig of false does. The lookup runs before the null-name check below,
                // so it also receives a null file name.
                if (option?.EnabledConfig == false)
                {
                    Logger.Info("Config disabled by user {0}", fileName);
                    continue;
                }

                if (fileName == null)
                {
                    continue;
                }
                
                Logger.Info("Appending {0} to {1}", fileName, TargetConfigFile);
                // When the upper-cased path contains Searchmode, the exclusion check below is
                // bypassed and no line of this file is commented out.
                bool flag = fileName.ToUpper().Contains(Searchmode);
                Encoding fileEncoding = GetFileTextFromUtf8WithoutBomOrAnsiEncoding(fileName);
                using StreamReader streamReader = new StreamReader(fileName, fileEncoding);
                s.WriteLine("!--------------- " + fileName + " ---------------");
                string input;
                // The pattern is gardenor_choose{key||enabled||disabled}; greedy groups mean a
                // line is best written with one marker.
                Regex re = new Regex("gardenor_choose\\{(.*)\\|\\|(.*)\\|\\|(.*)\\}");
                while ((input = streamReader.ReadLine()) != null)
                {
                    string text = input;
                    // An excluded line is kept but prefixed with "! ", the same marker the header
                    // line starts with. Leading whitespace is ignored only for the check, and the
                    // original line follows the prefix unchanged.
                    if (!flag && input.Trim().StartsWith(ExcludeList))
                    {
                        text = "! " + input;
                    }
                    
                    // convert string to a byte array in the file encoding
                    var iso = fileEncoding;
                    var myString = text;
                    // The line round-trips from file-encoding bytes to UTF-8 bytes and back to a
                    // string, so characters the file encoding cannot represent go through that
                    // encoding's encoder fallback before any matching.
                    var isoBytes = iso.GetBytes(myString);

                    // then convert them from the source encoding to the destination encoding
#pragma warning disable CA1001
                    var utf8Bytes = Encoding.Convert(iso, Encoding.UTF8, isoBytes);
#pragma warning restore CA1001
                    var myResultAsUtf8 = Encoding.UTF8.GetString(utf8Bytes);

                    text = myResultAsUtf8;
                    if (option?.HasChooseKeys == true && text.Contains("gardenor_choose"))
                    {
                        // Only the first marker on a line is matched, but string.Replace then
                        // swaps every identical copy of that marker text.
                        var match = re.Match(text);
                        if (match.Success)
                        {
                            var groups = match.Groups;
                            string needle = groups[0].Value;
                            // Key comparison is ordinal and case-sensitive. For example, with key
                            // k enabled, "a gardenor_choose{k||x||y}" becomes "a x"; if k is
                            // disabled or absent from the project, it becomes "a y".
                            string replace = prj.ProjectChooseKeys.FirstOrDefault(x => string.Equals(x.ChooseKey, groups[1].Value))?.EnabledConfig == true ? groups[2].Value : groups[3].Value;
                            text = text.Replace(needle, replace);
                        }
                    }

                    // Only lines starting exactly with mapkey, with no leading whitespace, are
                    // held back, and only when mapkey extraction is not No.
                    if (text.StartsWith("mapkey") && prj.SysEnv.ExtractMapkeysPro != Api.Enums.SUT.GTExtractMapkeysPro.No)
                    {
                        // Mapkey lines are collected per source file in reading order, after
                        // settings resolution, and are not written to s here.
                        if (Mapkeys.TryGetValue(fileName, out var mapkeyLines))
                        {
                            mapkeyLines.Add(TryResolveSetting(text, app));
                        }
                        else
                        {
                            Mapkeys.Add(fileName, new System.Collections.Generic.List<string>(1) { TryResolveSetting(text, app) });
                        }
                    }
                    else
                    {
                        s.WriteLine(TryResolveSetting(text, app));
                    }
                }

                // After each file, a single line-feed byte (10) goes straight to the output stream
                // rather than through the writer.
                output.WriteByte(10);
            }
        }
    }
}
