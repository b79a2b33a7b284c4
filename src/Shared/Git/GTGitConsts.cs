/*
 * Git constants. RefSpecs is interpolated at compile time to refs/heads/master, and the remote
 * branch is origin/master.
 */
namespace Shared.Git{

    public static class GTGitConsts
    {
        public const string LocalBranchName = "master";
        public const string RemoteBranchName = "origin/master";
        public const string Origin = "origin";
        public const string RefSpecs = $"refs/heads/{LocalBranchName}";
        public const string EmailDomain = "@gardenor.local";
    }
}
