using System;
using System.Runtime.InteropServices;

namespace GARDENOR.Shared.VerifySignature;

/// <summary>
/// The WinVerifyTrust data block for checking one file without UI or revocation checks. The file
/// info is copied to unmanaged memory that pFile points at.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct WINTRUST_DATA {
  public uint cbStruct;
  public IntPtr pPolicyCallbackData, pSIPClientData;
  public UiChoice dwUIChoice;
  public RevocationCheckFlags fdwRevocationChecks;
  public UnionChoice dwUnionChoice;
  public IntPtr pFile;
  public StateAction dwStateAction;
  public IntPtr hWVTStateData, pwszURLReference;
  public TrustProviderFlags dwProvFlags;
  public UIContext dwUIContext;
  public IntPtr pSignatureSettings;

  public WINTRUST_DATA(WINTRUST_FILE_INFO fileInfo) {
    cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));
    pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
    Marshal.StructureToPtr(fileInfo, pFile, false);
    dwUnionChoice = UnionChoice.File;
    dwUIChoice = UiChoice.NoUI;
    fdwRevocationChecks = RevocationCheckFlags.None;
    dwStateAction = StateAction.Ignore;
    dwProvFlags = TrustProviderFlags.Safer;
    dwUIContext = UIContext.Execute;
    pPolicyCallbackData = pSIPClientData = hWVTStateData = pwszURLReference = pSignatureSettings = IntPtr.Zero;
  }
}
