/*
 * Streams admin config files into config.sup through the writer s, with a "!---- path ----" header
 * line before each file. Any file whose definition is explicitly disabled is skipped. Lines
 * starting with ExcludeList are commented out with "! ", except in a file whose upper-cased path
 * contains Searchmode. gardenor_choose placeholders are resolved against the project's choose
 * keys. When ExtractMapkeysSup is nonzero, mapkey lines are kept out of config.sup and collected
 * in Mapkeys, keyed by source file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CreoApp.DApp.Creo;
using GARDENOR.Shared.DApp.Creo;
using GARDENOR.Shared.DApp.ViewModel;
using Shared.DApp.Generic;
using Shared.Extensions;

namespace GARDENOR.Core.DApp.Creo.ConfigTasks;

internal class GTCreo11ConfigSupAppenderTask : GTCreoConfigSupAppenderTask {
    protected override void AppendConfigs(IReadOnlyCollection<string?>? fileList, GTConfigProType type, GTCreoApp app, Stream output,
        TextWriter s, IGTBasicProject<GARDENOR.Shared.DB.DTO.GTCreoProjectDto, Database.Model.Templates.System.IGTCreoSystemEnvs, GARDENOR.Shared.DApp.Creo.GTCreoLicenseContext> prj) {
        if (fileList == null) {
            return;
        }

        foreach (string? admFile in fileList) {

            // The lookup runs before the null check below, so it can receive a null file name.
            GTProjectOptionsInfo? cproDefinition = app.GetCproViewModelForConfigFile(type, admFile);
            // Only an explicit false skips the file; a missing definition (null) lets it through.
            if (cproDefinition?.EnabledConfig == false) {
                Logger.Info("Config disabled by user {0}", admFile);
                continue;
            }

            if (admFile == null)
            {
                continue;
            }

            Logger.Info("Appending {0} to {1}", admFile, this.TargetConfigFile);
            // The file whose path contains Searchmode keeps its excluded lines active instead of
            // commenting them out.
            bool isLastFile = admFile.ToUpper()
                .Contains(Searchmode);

            // Each file is read in its detected encoding, UTF-8 without BOM or ANSI.
            Encoding fileEncoding = GARDENOR.Shared.DApp.Creo.ConfigTasks.GTAbstractConfigAppender.GetFileTextFromUtf8WithoutBomOrAnsiEncoding(admFile);
            using var reader = new StreamReader(admFile, fileEncoding);
            s.WriteLine(string.Concat("!--------------- ", admFile, " ---------------"));
            string? inputLine;
                // Example: "gardenor_choose{K||on||off}" gives group 1 "K", group 2 "on" and group
                // 3 "off".
                var regexChooseKeys = new Regex(@"gardenor_choose\{(.*)\|\|(.*)\|\|(.*)\}");
            while ((inputLine = reader.ReadLine()) != null) {
                string outputLine = inputLine;
                if (!isLastFile && inputLine.Trim().StartsWith(ExcludeList))
                    outputLine = "! " + inputLine;
                // The line is encoded with the file's encoding, converted to UTF-8 bytes and
                // decoded back to a string.
                byte[] bytesAsUnicode = fileEncoding.GetBytes(outputLine);
                byte[] bytesAsSystemDefault =
                    Encoding.Convert(fileEncoding, Encoding.UTF8, bytesAsUnicode);
                string result = Encoding.UTF8.GetString(bytesAsSystemDefault);
                // Choose keys are resolved only when this file's definition enables them;
                // otherwise the raw gardenor_choose text is written unchanged.
                if (cproDefinition is { HasChooseKeys: true } && result.Contains("gardenor_choose"))
                {
                    // Match finds only one occurrence per line. If the key K exists with
                    // EnabledConfig true, the placeholder becomes "on"; otherwise it becomes
                    // "off". Nothing is replaced when the match fails.
                    var matches = regexChooseKeys.Match(result);
                    var groups = matches.Groups;
                    var oldValue = groups[0].Value;
                    var newValue =
                        prj.ProjectChooseKeys.FirstOrDefault(x => string.Equals(x.ChooseKey, groups[1].Value))?
                            .EnabledConfig ?? false
                            ? groups[2].Value
                            : groups[3].Value;
                    if (matches.Success) result = result.Replace(oldValue, newValue);
                }

                // Mapkey lines are resolved and stored instead of being written, so they never
                // reach config.sup.
                if (result.StartsWith("mapkey") && prj.SysEnv.ExtractMapkeysSup != 0)
                {
                    // The list for this source file is appended to, or created on the first mapkey
                    // from that file.
                    if (Mapkeys.TryGetValue(admFile, out var mapkeyList))
                    {
                        mapkeyList.Add(TryResolveSetting(result, app));
                        continue;
                    }
                    Mapkeys.Add(admFile, new List<string> { TryResolveSetting(result, app) });
                    continue;
                }
                // Non-mapkey lines also pass through TryResolveSetting before being written.
                s.WriteLine(TryResolveSetting(result, app));
            }

            // A single newline byte is written straight to the output stream, bypassing the writer
            // s, after each file that was not skipped.
            output.WriteByte((byte)'\n');
        }
    }
}
