using System.Security.Cryptography.X509Certificates;

namespace GARDENOR.Shared.VerifySignature {
    /// Defines the UI choices that can be used in the WINTRUST_DATA structure/
    internal enum UiChoice: int
    {
        /// <summary>
        /// These values are passed to the Win32 WinVerifyTrust call, so they must keep the numbers
        /// the Windows API defines.
        /// </summary>
        All     = 1,
        NoUI    = 2,
        NoBad   = 3,
        NoGood  = 4,
    }

    /// Defines valid values for the dwUIContext field of WINTRUST_DATA
    internal enum UIContext: int
    {
        /// <summary>
        /// Execute or Install context, as defined for WINTRUST_DATA.
        /// </summary>
        Execute = 0,
        Install = 1
    }

    /// Defines the valid values for the fdwRevocationChecks field of WINTRUST_DATA
    internal enum RevocationCheckFlags: int
    {
        None = 0,
        WholeChain = 1,
    }

    /// Defines the valid values for the dwStateAction field of WINTRUST_DATA
    internal enum StateAction: int
    {
        Ignore = 0,
        Verify = 1,
        Close = 2,
        AutoCache = 3,
        AutoCacheFlush = 4,
    }

    /// Defines the valid values for the dwProvFlags field of WINTRUST_DATA
    internal enum TrustProviderFlags: int
    {
        /// <summary>
        /// Bit flags that can be combined with a bitwise OR; each value is a single bit as defined
        /// by the Windows API.
        /// </summary>
        UseIE4Trust                         = 0x00000001,
        NoIE4Chain                          = 0x00000002,
        NoPolicyUsage                       = 0x00000004,
        RevocationCheckNone                 = 0x00000010,
        RevocationCheckEndCert              = 0x00000020,
        RevocationCheckChain                = 0x00000040,
        RecovationCheckChainExcludeRoot     = 0x00000080,
        Safer                               = 0x00000100,
        HashOnly                            = 0x00000200,
        UseDefaultOSVerCheck                = 0x00000400,
        LifetimeSigning                     = 0x00000800,
    }

    /// Defines values for the union choices used by the Win32 API function WinVerifyTrust
    internal enum UnionChoice: int
    {
        /// <summary>
        /// Tells WinVerifyTrust which member of the union inside WINTRUST_DATA is filled in.
        /// </summary>
        File    = 1,
        Catalog = 2,
        Blob    = 3,
        Signer  = 4,
        Cert    = 5,
    }

    /// <summary>
    /// Says which allocator unmanaged memory came from, so it is freed with the matching call.
    /// </summary>
    internal enum AllocMethod
    {
        HGlobal,
        CoTaskMem
    }
}
