/*
 * Runs an external authentication provider executable as a child process and turns its line-based
 * standard output into shadow users, groups and user-group associations in the system database.
 * The constructor resolves the provider executable and writes its config file from the system
 * environment record. Each public request first checks that the executable exists and is trusted
 * by signature. It then calls StartProvider with an optional mode argument. StartProvider fills
 * the shared output buffer, which GetResult splits into trimmed, non-empty lines for parsing.
 */
using Database.Model.Templates.System;
using static GARDENOR.Context.GTContextProvider;
using GARDENOR.ValidationContext;
using Newtonsoft.Json;
using Shared;
using Shared.DB.Model;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GARDENOR.Shared.VerifySignature;


namespace GARDENOR;

public class GTCustomAuthRequester
{
    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(typeof(App).ToString());
    /// <summary>
    /// Stays null when no system environment record is found, as do _provExe and the folder setup.
    /// </summary>
    private readonly string _provConfig;
    private readonly string _provExe;
    private readonly string _pwd;
    private readonly string _userName;
    private readonly StringBuilder _result = new();
    private readonly Lazy<GTSutDatabaseContext> _sutDbContextLazy = LazyLoadContext.SutDbContext;
    private readonly Lazy<GTUserContext> _userContextLazy = LazyLoadContext.UserContext;
    private readonly Lazy<GTUserDatabaseContext> _userDbContextLazy = LazyLoadContext.UserDatabaseContext;

    /// <summary>
    /// The credentials are only stored here and are passed to every provider run. The config path
    /// is derived from the provider name: a provider "auth.exe" gets "auth.cfg" in the same folder.
    /// </summary>
    public GTCustomAuthRequester(string userName, string pwd) {
        _userName = userName;
        _pwd = pwd;
        IGTStandardSystemEnvs systemEnv = SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1);
        if (systemEnv == null) return;

        string providerPath = GTAppUtil.GetAuthProviderFolder();

        if (!GTFileUtil.DirectoryExists(providerPath))
            Directory.CreateDirectory(providerPath);

        string provider = systemEnv.AuthProvider;
        _provConfig = GTFileUtil.PathCombine(providerPath, Path.GetFileNameWithoutExtension(provider) + ".cfg");

        // Must run after _provConfig is assigned, because WriteProviderConfig writes to that path.
        WriteProviderConfig(systemEnv.AuthProviderConfig);

        _provExe = GTFileUtil.PathCombine(providerPath, provider);
    }

    private GTSutDatabaseContext SutDbContext => _sutDbContextLazy.Value;
    private GTUserContext UserContext => _userContextLazy.Value;
    protected GTUserDatabaseContext UserDbContext => _userDbContextLazy.Value;

    /// <summary>
    /// Returns the provider's first output line, or a translated error text when the provider is
    /// missing, unsigned or silent. When more than one line comes back, ParseLoginResponse also
    /// stores the user and groups before the first line is returned.
    /// </summary>
    public string ExecuteLogin() {
        if (!File.Exists(_provExe))
            return GTLangUtil.GetTranslation("Login_Error_ProviderNotFound", _provExe);

        if (!GTSigVerify.IsTrusted(_provExe)) {
            return GTLangUtil.GetTranslation("Login_Error_WrongSignature");
        }

        StartProvider("");
        string[] result = GetResult();

        if (result.Length > 1) {
            ParseLoginResponse(result);
        }

        if (!result.Any()) {
            return GTLangUtil.GetTranslation("Login_Error_NoResponse");
        }

        return result[0];
    }

    /// <summary>
    /// Expects "1" as the first line, followed by alternating lines of group JSON and user-list
    /// JSON. For "1", G1, U1, G2, U2, G1 is saved and U1's users are linked to it, then the same
    /// happens for G2 and U2. If a group fails to parse, SaveGroup returns empty, so the next line
    /// is read as a group again.
    /// </summary>
    public void GetAllGroupsAndSaveUserAssoc() {
        if (!File.Exists(_provExe))
            return;
        if (!GTSigVerify.IsTrusted(_provExe))
            return;
        StartProvider("-groups");
        string[] result = GetResult();
        if (result.Length < 2 || result[0].Trim() != "1") {
            GTMessenger.Send(new GTAskUserMessage("Global_Error", "Dialog_Update_GroupsForRole_Error", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative));
            return;
        }

        string currentGroupId = string.Empty;
        // Bare status lines "0", "1" and "2" are dropped so that they do not break the group/users
        // pairing.
        foreach (string line in result.Select(x => x.Trim()).Where(line => !line.IsEmpty() && line != "0" && line != "1" && line != "2")) {
            if (currentGroupId.IsEmpty()) {
                currentGroupId = SaveGroup(line);
            }
            else {
                SaveUsersAndAssoc(currentGroupId, line);
                currentGroupId = string.Empty;
            }
        }
    }

    public List<GTShadowCustomUserEntity> GetAllUsers() {
        if (!File.Exists(_provExe))
            return new List<GTShadowCustomUserEntity>();
        if (!GTSigVerify.IsTrusted(_provExe))
            return new List<GTShadowCustomUserEntity>();
        StartProvider("-users");
        string[] result = GetResult();

        try {
            // An empty output makes result[0] throw, and the catch below then returns an empty
            // list.
            if (result[0].Trim() != "1" || result.Length < 2) {
                GTMessenger.Send(new GTAskUserMessage("Global_Error", "Request_Users_Error", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative));
                return new List<GTShadowCustomUserEntity>();
            }

            return JsonConvert.DeserializeObject<List<GTShadowCustomUserEntity>>(result[1]);
        }
        catch {
            return new List<GTShadowCustomUserEntity>();
        }
    }

    /// <summary>
    /// Both CRLF and LF line endings give the same lines, and blank lines are removed.
    /// </summary>
    private string[] GetResult() => _result.ToString().Replace("\r\n", "\n").Split(["\n"], StringSplitOptions.RemoveEmptyEntries);

    /// <summary>
    /// Line index 1 holds the user JSON and index 3 the groups JSON. Index 2 is not read here. Any
    /// parse or database error silently ends the import at that point.
    /// </summary>
    private void ParseLoginResponse(string[] lines) {
        try {
            GTShadowCustomUserEntity shadowUser = JsonConvert.DeserializeObject<GTShadowCustomUserEntity>(lines[1]);

            // The current user is set before the groups are read, so a failure with the groups
            // still leaves the user logged in.
            UserContext.CurrentUser = SutDbContext.Db.CreateShadowCustomUser(shadowUser);

            if (lines.Length < 4) return;

            List<GTShadowCustomGroupEntity> shadowGroups = JsonConvert.DeserializeObject<List<GTShadowCustomGroupEntity>>(lines[3]);

            foreach (GTShadowCustomGroupEntity grp in shadowGroups) {
                SutDbContext.Db.CreateShadowCustomGroup(grp);
                GTCustomUserGroupAssocEntity assoc = new() {
                    UserId = shadowUser.Id,
                    GroupId = grp.Id
                };
                SutDbContext.Db.CreateCustomUserGroupAssoc(assoc);
            }
        } catch { /*empty*/ }
    }

    /// <summary>
    /// A null Data marks the end of the redirected stream. Lines are trimmed before they are
    /// buffered.
    /// </summary>
    private void ReceivedOutput(object sender, DataReceivedEventArgs e) {
        if (e.Data == null) {
            return;
        }

        _result.AppendLine(e.Data.Trim());
    }

    private string SaveGroup(string json) {
        try {
            GTShadowCustomGroupEntity group = JsonConvert.DeserializeObject<GTShadowCustomGroupEntity>(json);
            SutDbContext.Db.CreateShadowCustomGroup(group);
            return group.Id;
        } catch { return string.Empty; }
    }

    private void SaveUsersAndAssoc(string groupId, string json) {
        try {
            List<GTShadowCustomUserEntity> users = JsonConvert.DeserializeObject<List<GTShadowCustomUserEntity>>(json);
            foreach (GTShadowCustomUserEntity user in users) {
                SutDbContext.Db.CreateShadowCustomUser(user);
                SutDbContext.Db.CreateCustomUserGroupAssoc(
                    new GTCustomUserGroupAssocEntity {
                        UserId = user.Id,
                        GroupId = groupId
                    }
                );
            }
        } catch { /*empty*/ }
    }

    /// <summary>
    /// Clears the shared buffer first, so each run's output replaces the previous one.
    /// </summary>
    private void StartProvider(string args) {
        _result.Clear();
        using Process authPrv = new();
        try {
            // Reads console output in the culture's OEM code page. If no such encoding is
            // available, the default is kept.
            authPrv.StartInfo.StandardOutputEncoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage);
        } catch {
            /*empty*/
        }

        // The provider is given the path of a proxy executable under the "parametric" apps folder.
        string authPrvProxyPath = GTFileUtil.PathCombine(GTAppUtil.GetAppsFolder("parametric"), "gtfc", "bin", "GT_SSO_Proxy.exe");

        authPrv.StartInfo.UseShellExecute = false;
        authPrv.StartInfo.RedirectStandardOutput = true;
        authPrv.StartInfo.CreateNoWindow = true;
        authPrv.StartInfo.FileName = _provExe;
        authPrv.StartInfo.ArgumentList.Add($"-u={_userName}");
        authPrv.StartInfo.ArgumentList.Add($"-p={_pwd}");
        authPrv.StartInfo.ArgumentList.Add($"-config={_provConfig}");
        authPrv.StartInfo.ArgumentList.Add($"-proxyExe={authPrvProxyPath}");
        // An empty args value means a login run; "-groups" and "-users" select the other modes.
        if (!string.IsNullOrEmpty(args))
            authPrv.StartInfo.ArgumentList.Add(args);
        authPrv.OutputDataReceived += ReceivedOutput;

        authPrv.Start();
        authPrv.BeginOutputReadLine();

        //wait up to 1 minute to get a result from Auth Provider
        int tries = 60 * 100;
        // 6000 tries of 10 ms give about 60 seconds. If the provider is still running after that,
        // the method returns with whatever output has been buffered so far.
        while (!authPrv.HasExited && tries > 0) {
            --tries;
            Thread.Sleep(10);
        }
        // Waits until the redirected output has been fully read.
        if (authPrv.HasExited)
            authPrv.WaitForExit();
    }

    /// <summary>
    /// Failures are logged and not rethrown, so construction still continues.
    /// </summary>
    private void WriteProviderConfig(byte[] content) {
        try {
            File.WriteAllBytes(_provConfig, content);
        } catch (Exception ex) {
            Logger.Info("Could not write authentication provider config.");
            Logger.Error(ex);
        }
    }
}
