/*
 * Checks the Authenticode trust of a file through WinVerifyTrust in Wintrust.dll. IsTrusted writes
 * the policy GUID and a WINTRUST_DATA built around a WINTRUST_FILE_INFO into unmanaged memory,
 * then treats a zero result as trusted. The file-info struct and UnmanagedPointer each free the
 * unmanaged memory they own when disposed. The using declarations keep that memory alive until the
 * native call returns.
 */
using System;
using System.Runtime.InteropServices;

namespace GARDENOR.Shared.VerifySignature;

internal static class GTSigVerify {
  [DllImport("Wintrust.dll", PreserveSig = true, SetLastError = false)]
  private static extern uint WinVerifyTrust(IntPtr hWnd, IntPtr pgActionID, IntPtr pWinTrustData);
  /// <summary>
  /// Any nonzero status, whether an untrusted signature or an unreadable file, gives false.
  /// </summary>
  public static bool IsTrusted(string fileName) => WinVerifyTrust(fileName) == 0;

  private static uint WinVerifyTrust(string fileName) {
    //Authenticode values
    Guid policyCallback = new("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");

    // WVTPolicyGUID specifies the policy to apply on the file
    using WINTRUST_FILE_INFO fileInfo = new(fileName, Guid.Empty);
    using UnmanagedPointer
        guidPtr = new(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid))), AllocMethod.HGlobal),
        wvtDataPtr = new(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA))), AllocMethod.HGlobal);

    WINTRUST_DATA wdata = new(fileInfo);
    // The implicit conversion hands out the raw pointers; the wrappers still own and free them.
    IntPtr pGuid = guidPtr, pData = wvtDataPtr;
    Marshal.StructureToPtr(policyCallback, pGuid, true);
    Marshal.StructureToPtr(wdata, pData, true);

    return WinVerifyTrust(IntPtr.Zero, pGuid, pData);
  }
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct WINTRUST_FILE_INFO : IDisposable {
  public uint cbStruct;
  [MarshalAs(UnmanagedType.LPTStr)]
  public string pcwszFilePath;
  public IntPtr hFile, pgKnownSubject;

  public WINTRUST_FILE_INFO(string fileName, Guid subject) {
    cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
    pcwszFilePath = fileName;

    // With Guid.Empty, which is what IsTrusted passes, no subject GUID is allocated and the
    // pointer stays zero.
    if (subject != Guid.Empty) {
      pgKnownSubject = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
      Marshal.StructureToPtr(subject, pgKnownSubject, true);
    } else {
      pgKnownSubject = IntPtr.Zero;
    }
    hFile = IntPtr.Zero;
  }

  #region IDisposable Members
  public void Dispose() => Dispose(true);

  private void Dispose(bool disposing) {
    // Frees only the subject GUID that the constructor allocated.
    if (disposing && pgKnownSubject != IntPtr.Zero) {
      Marshal.DestroyStructure(pgKnownSubject, typeof(Guid));
      Marshal.FreeHGlobal(pgKnownSubject);
    }
  }
  #endregion
}

internal sealed class UnmanagedPointer(IntPtr ptr, AllocMethod method) : IDisposable {
  private readonly AllocMethod m_meth = method;
  private IntPtr m_ptr = ptr;

  #region IDisposable Members
  public void Dispose() => Dispose(true);

  #endregion

  public static implicit operator IntPtr(UnmanagedPointer ptr) => ptr.m_ptr;

  private void Dispose(bool disposing) {
    // The pointer is zeroed after freeing, so a second Dispose or the finalizer does nothing.
    if (m_ptr != IntPtr.Zero) {
      if (m_meth == AllocMethod.HGlobal)
        Marshal.FreeHGlobal(m_ptr);
      else if (m_meth == AllocMethod.CoTaskMem)
        Marshal.FreeCoTaskMem(m_ptr);
      m_ptr = IntPtr.Zero;
    }
    if (disposing)
      GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Frees memory that was never disposed and swallows any error, so no exception escapes the
  /// finalizer.
  /// </summary>
  ~UnmanagedPointer() {
    try {
      Dispose(false);
    } catch { }
  }
}
