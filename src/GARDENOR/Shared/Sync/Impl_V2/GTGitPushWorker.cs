/*
 * Walks the environment root and each of its direct sub folders that contains a .git folder. In
 * each one it stages every change, commits only when the status is dirty, and then pushes the
 * current branch to origin, using the given login when one is present.
 */
using LibGit2Sharp;
using NLog;
using Shared.DB.DTO;
using Shared.Util;

namespace GARDENOR.Shared.Sync.Impl_V2;

/// <summary>
/// Commits the changes of the environment's repositories (the Git clone that holds the environment folder, and its
/// direct sub folders) and pushes them.
/// </summary>
public static class GTGitPushWorker
{
    private static readonly Logger Logger = LogManager.GetLogger(typeof(GTGitPushWorker).ToString());

    /// <summary>
    /// The root is the parent folder of the directory that GTAppUtil.GetRootDir returns.
    /// </summary>
    public static void PushAllRepos(GTGitUserDTO credentials) => PushAllRepos(credentials, Path.GetDirectoryName(GTAppUtil.GetRootDir()));

    internal static void PushAllRepos(GTGitUserDTO credentials, string root)
    {
        foreach (var dir in Directory.GetDirectories(root).Prepend(root).Where(d => Directory.Exists(Path.Combine(d, ".git"))))
        {
            using var repo = new Repository(dir);
            Commands.Stage(repo, "*");
            if (repo.RetrieveStatus().IsDirty)
            {
                // Without credentials, the Windows user name becomes the author and user@domain
                // becomes the email.
                var sig = new Signature(credentials?.UserName ?? Environment.UserName, credentials?.Email ?? $"{Environment.UserName}@{Environment.UserDomainName}", DateTimeOffset.Now);
                repo.Commit($"Configuration changed by {Environment.UserName}", sig, sig);
            }

            var options = new PushOptions();
            if (credentials != null)
            {
                options.CredentialsProvider = (_, _, _) => new UsernamePasswordCredentials { Username = credentials.UserName, Password = credentials.Password };
            }

            Logger.Info("Pushing {0}", dir);
            // The push also runs when nothing was committed now, so earlier local commits go out
            // too; an exception here ends the loop, and later folders are left unpushed.
            repo.Network.Push(repo.Network.Remotes["origin"], repo.Head.CanonicalName, options);
        }
    }
}
