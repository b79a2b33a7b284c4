/*
 * Writes a byte resource to a file in a folder it creates first, and rewrites the file only when
 * the file's SHA-256 differs from the resource's. With checkSig set, the signer certificate of the
 * file on disk is then chain-validated.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using NLog;
using Shared.Util;

namespace GARDENOR.Shared.Util;

public static class GTResourceExtractor {
  private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());
  public static bool Extract(byte[] resource, string dllPath, string filename, bool checkSig) {
    Directory.CreateDirectory(dllPath);
    bool hashMatches = false;
    string common;
    using (SHA256 sha256Hash = SHA256.Create()) {
      // Hex digest without dashes, e.g. bytes 0A 1B become "0A1B"; both sides use this format, so
      // plain string equality compares them.
      string resourceHash = BitConverter.ToString(sha256Hash.ComputeHash(resource)).Replace("-", string.Empty);
      common = GTFileUtil.PathCombine(dllPath, filename);
      if (File.Exists(common)) {
        byte[] file = File.ReadAllBytes(common);
        string localFileHash = BitConverter.ToString(sha256Hash.ComputeHash(file)).Replace("-", string.Empty);
        hashMatches = string.Equals(resourceHash, localFileHash);
      }
    }
    // Also true when no file existed, since hashMatches starts false.
    if (!hashMatches) {
      File.WriteAllBytes(common, resource);
    }
    if (checkSig) {
      try {
        X509Certificate2 signer = new(X509Certificate.CreateFromSignedFile(common));
        // Verify builds the signer's certificate chain; a failed chain returns false rather than
        // throwing.
        if (signer.Verify()) {
          return true;
        } else {
          return false;
        }
      } catch {
        Logger.Info($"{common} is not verified!. Aborting.");
        throw new AccessViolationException("dll is corrupt.");
      }
    }
    return true;
  }
}
