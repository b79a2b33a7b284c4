using LibGit2Sharp;
using NLog;
using Shared.AppStatus;
using Shared.DB.DTO;
using Shared.Messages;
using Shared.Messages.Impl;

namespace GARDENOR.Shared.Sync.Impl_V2;

/// <summary>
/// Brings the local copy to the state of the Git remote: a clone the first time, then fetch and hard reset
/// to the tracked branch, both with the given Git login. A changed GARDENOR.exe asks for a restart.
/// </summary>
public class GTGitSync
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTGitSync).ToString());

    public GTGitSync(string remote, string local, GTGitUserDTO credentials)
    {
        var fetchOptions = new FetchOptions();
        if (credentials != null)
        {
            fetchOptions.CredentialsProvider = (_, _, _) => new UsernamePasswordCredentials { Username = credentials.UserName, Password = credentials.Password };
        }

        if (!Repository.IsValid(local))
        {
            Logger.Info("Cloning {0} to {1}", remote, local);
            Repository.Clone(remote, local, new CloneOptions(fetchOptions));
            return;
        }

        using var repo = new Repository(local);
        Commands.Fetch(repo, "origin", [], fetchOptions, "sync");
        var tip = repo.Head.TrackedBranch?.Tip ?? repo.Branches[$"origin/{repo.Head.FriendlyName}"].Tip;
        if (repo.Head.Tip?.Sha == tip.Sha) return;
        var changes = repo.Diff.Compare<TreeChanges>(repo.Head.Tip?.Tree, tip.Tree);
        Logger.Info("Updating {0} to {1}: {2} changes", local, tip.Sha, changes.Count);
        if (changes.Any(c => c.Path.EndsWith("GARDENOR.exe", StringComparison.OrdinalIgnoreCase)))
        {
            GTMessenger.Send(new GTAddAppStatus(GTAppStates.NeedsRestart));
        }

        repo.Reset(ResetMode.Hard, tip);
    }
}
