/*
 * Encrypts and decrypts short strings with XChaCha20-Poly1305 using a per-id nonce and key kept in
 * a text file in the server-only folder, and wraps results with Windows DPAPI for the current
 * user. Encrypt and Decrypt both get their key material from FindInfosInFile. It reads that file,
 * filters out expired lines, and either returns the id's stored values or creates a new entry and
 * rewrites the file. Decrypt returns DPAPI-protected text, so callers such as SetInfos pass it
 * through Unsecure to get plain text. CheckSignature separately checks a file's Authenticode
 * signature through a PowerShell runspace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Security.Cryptography;
using System.Text;
using GARDENOR.Context;
using GARDENOR.ValidationContext;
using NLog;
using Shared.Extensions;
using Shared.Util;
using Sodium;

namespace GARDENOR.Crypt
{
    static class GTCryptor
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(App).ToString());

        /// <summary>
        /// Returns true only when the signature status is Valid and the signer certificate's
        /// subject and issuer names equal the fixed strings below; any exception is logged at debug
        /// level and yields false.
        /// </summary>
        public static bool CheckSignature(string file) {
            try {
                var psRunspace = RunspaceFactory.CreateRunspace();
                psRunspace.Open();
                var psPipeline = psRunspace.CreatePipeline();
                var sigCommand = new Command("Get-AuthenticodeSignature");
                sigCommand.Parameters.Add("FilePath", file);
                psPipeline.Commands.Add(sigCommand);
                var psOutput = psPipeline.Invoke();
                psRunspace.Close();
                // If the command gives no output, indexing throws and the catch returns false; a
                // non-Signature object becomes null and fails the pattern.
                var sig = psOutput[0].BaseObject as System.Management.Automation.Signature;
                return sig is {
                    Status: System.Management.Automation.SignatureStatus.Valid,
                    SignerCertificate: {
                        SubjectName.Name: "CN=Example Vendor Ltd, O=Example Vendor Ltd, L=Sampletown, S=Sample State, C=DE",
                        IssuerName.Name: "CN=DigiCert Trusted G4 Code Signing RSA4096 SHA384 2021 CA1, O=\"DigiCert, Inc.\", C=US"
                    } 
                };
            }
            catch (Exception ex) {
                Logger.Debug(ex);
                return false;
            }
        }

        public static string Decrypt(string msg, long id) {
            if (msg.IsEmpty())
                return msg;
            
            try {
                // The date only sets the expiry of a new entry: an unknown id gets fresh random
                // values that expire a month from now. Those values cannot open an older message,
                // so both attempts throw and the outer catch runs.
                FindInfosInFile(out byte[] nonce, out byte[] key, DateTime.Now.AddMonths(1), id);
                byte[] cipherDecoded = Convert.FromBase64String(msg);
                byte[] plainText;
                try {
                    // A message leads with its own nonce; one without it was encrypted with the id's nonce.
                    plainText = SecretAeadXChaCha20Poly1305.Decrypt(cipherDecoded[nonce.Length..], cipherDecoded[..nonce.Length], key);
                }
                catch {
                    plainText = SecretAeadXChaCha20Poly1305.Decrypt(cipherDecoded, nonce, key);
                }
                return Secure(Encoding.UTF8.GetString(plainText));
            }
            catch {
                // On any failure the input itself is returned DPAPI-protected rather than null, so
                // callers cannot tell a failed decryption from a success by the result alone.
                return Secure(msg);
            }
        }

        public static string Encrypt(string msg, DateTime date, long id) {
            if (msg.IsEmpty())
                return msg;
            
            string path = GTAppUtil.GetServerOnlyFolder(GTAppUtil.GetRootDir());
            GTSyncContext sContext = GTContextProvider.LazyLoadContext.SyncContext.Value;
            // With sync servers configured, the file sits under the main server's path, and the
            // first server with IsMain is used.
            if (!sContext.GetSyncServer.IsNullOrEmpty())
                path = GTAppUtil.GetServerOnlyFolder(sContext.GetSyncServer.First(x => x.IsMain).TxtPath);
            
            string binaryFile = GTFileUtil.PathCombine(path, "gardenorApp.log");
            // Ensures FindInfosInFile finds a file to read and rewrite.
            if (!File.Exists(binaryFile))
                File.Create(binaryFile).Dispose();

            // An existing entry keeps its stored expiry; date matters only when the id has no
            // entry yet.
            FindInfosInFile(out _, out byte[] key, date, id);
            byte[] nonce = SecretAeadXChaCha20Poly1305.GenerateNonce();
            byte[] messageToEncrypt  = System.Text.Encoding.UTF8.GetBytes(msg);
            byte[] cipherMessage = SecretAeadXChaCha20Poly1305.Encrypt(messageToEncrypt, nonce, key);
            // Layout is nonce followed by ciphertext, which Decrypt's first attempt splits at the
            // stored nonce's length.
            return Convert.ToBase64String(nonce.Concat(cipherMessage).ToArray());
        }
        
        /// <summary>
        /// Encodes with Encoding.Default and protects with DPAPI under the CurrentUser scope, using
        /// the optional password as extra entropy; Unsecure must receive the same password.
        /// </summary>
        public static string Secure(string plainText, string password = null) {
            if (plainText.IsEmpty())
                return plainText;
            
            try {
                byte[] plainBytes = Encoding.Default.GetBytes(plainText);
                byte[] entropy = !string.IsNullOrEmpty(password) ? Encoding.Default.GetBytes(password) : Array.Empty<byte>();
                byte[] secure = ProtectedData.Protect(plainBytes, entropy, DataProtectionScope.CurrentUser);
                return Convert.ToBase64String(secure);
            }
            catch {
                // Failure yields null, unlike Decrypt, which never returns null for non-empty
                // input.
                return null;
            }
        }

        public static void SetInfos(Process adminP, System.Security.SecureString ssPwd, string a, string b, long c) {
            adminP.StartInfo.UserName = Unsecure(Decrypt(a, c));
            if (!adminP.StartInfo.UserName.Contains("@"))
                adminP.StartInfo.Domain = "";

            string pwdString = Unsecure(Decrypt(b, c));
            // Characters are appended, so any existing content in ssPwd stays in front of the
            // password.
            foreach (char item in pwdString)
                ssPwd.AppendChar(item);
            
            adminP.StartInfo.Password = ssPwd;
        } 
        
        /// <summary>
        /// Reverses Secure: Base64 decode, DPAPI unprotect for the current user, then
        /// Encoding.Default; returns null if any step fails.
        /// </summary>
        public static string Unsecure(string cipherText, string password = null) {
            if (cipherText.IsEmpty())
                return cipherText;

            try {
                byte[] plainBytes = Convert.FromBase64String(cipherText);
                byte[] entropy = !string.IsNullOrEmpty(password) ? Encoding.Default.GetBytes(password) : Array.Empty<byte>();
                byte[] unsecure = ProtectedData.Unprotect(plainBytes, entropy, DataProtectionScope.CurrentUser);
                return Encoding.Default.GetString(unsecure);
            }
            catch {
                return null;
            }
        }
        
        private static void FindInfosInFile(out byte[] nonce, out byte[] key, DateTime date, long id) {
            // These fresh values are used only if the file has no live entry for id.
            byte[] k = RandomNumberGenerator.GetBytes(32);
            byte[] n = SecretAeadXChaCha20Poly1305.GenerateNonce();
            
            string path = GTAppUtil.GetServerOnlyFolder(GTAppUtil.GetRootDir());
            GTSyncContext sContext = GTContextProvider.LazyLoadContext.SyncContext.Value;
            if (!sContext.GetSyncServer.IsNullOrEmpty())
                path = GTAppUtil.GetServerOnlyFolder(sContext.GetSyncServer.First(x => x.IsMain).TxtPath);
            
            var linesWithoutItems = new List<string>();
            string binaryFile = GTFileUtil.PathCombine(path, "gardenorApp.log");
            if (File.Exists(binaryFile)) {
                string[] lines = RemoveLineFromFile(binaryFile);
                // Each line is split at the hex form of a separator; the first field is parsed as
                // an int and compared with id. A line whose first field is not an integer makes
                // this throw to the caller.
                string[] foundItems = lines.Select(s => s.Split(Convert.ToHexString("__geniustools__"u8.ToArray()))).FirstOrDefault(t => id == int.Parse(t[0]));
                if (foundItems is {Length:>0}) {
                    // The text before the expiry separator is split into the stored nonce and key.
                    string[] keyValues = foundItems[1].Split(Convert.ToHexString("__solutions__"u8.ToArray()))[0].Split(Convert.ToHexString("__galrora__"u8.ToArray()));
                    nonce = UnMixedKey(keyValues[0]);
                    key = UnMixedKey(keyValues[1]);
                    // A found entry returns without rewriting, so expired lines stay in the file
                    // until a new entry is written.
                    return;
                }

                linesWithoutItems = lines.ToList();
            }
            
            // The rewrite keeps only the lines that passed the expiry filter and adds the new
            // record: id, nonce, key, and the hex of date.ToBinary() as eight bytes.
            File.WriteAllLines(binaryFile, linesWithoutItems.Append(id + Convert.ToHexString("__geniustools__"u8.ToArray()) + MixedKey(n) + Convert.ToHexString("__galrora__"u8.ToArray()) + MixedKey(k) + Convert.ToHexString("__solutions__"u8.ToArray()) + Convert.ToHexString(BitConverter.GetBytes(date.ToBinary()))));
            // Runs through the same conversion a later read applies, so this call and future reads
            // return identical bytes.
            nonce = UnMixedKey(MixedKey(n));
            key = UnMixedKey(MixedKey(k));
        }

        /// <summary>
        /// Both halves are copied back to the same positions: for a 32-byte key, bytes 0–15 and
        /// 16–31 stay in place before Base64 encoding.
        /// </summary>
        private static string MixedKey(byte[] k) {
            int kLen = k.Length;
            var newArray = new byte[kLen];
            Array.Copy(k, 0, newArray, 0, kLen / 2);
            Array.Copy(k, kLen / 2, newArray, kLen / 2, kLen / 2);

            return Convert.ToBase64String(newArray);
        }

        private static string[] RemoveLineFromFile(string file) {
            var lst = new List<string>();
            using (TextReader tr = new StreamReader(file)) {
                var nextLine = tr.ReadLine();
                while (nextLine != null) {
                    lst.Add(nextLine);
                    nextLine = tr.ReadLine();
                }
            }

            var linesWithoutItems = new List<string>();
            string hexing = Convert.ToHexString("__solutions__"u8.ToArray());
            foreach (string s in lst) {
                string[] items = s.Split(hexing);
                // A line must split into exactly two parts at the expiry separator, or it is
                // dropped.
                if (items.Length != 2)
                    continue;

                try {
                    // Expired entries are dropped, and a tail that is not valid hex for eight
                    // bytes throws and is silently dropped by the empty catch.
                    if (DateTime.FromBinary(BitConverter.ToInt64(Convert.FromHexString(items[1]))) < DateTime.Now)
                        continue;
                    
                    linesWithoutItems.Add(s);
                }
                catch {
                    
                }
            }

            return linesWithoutItems.ToArray();
        }

        /// <summary>
        /// Swaps the halves: for 32 bytes, input bytes 16–31 become output bytes 0–15 and input
        /// bytes 0–15 become 16–31.
        /// </summary>
        private static byte[] UnMixedKey(string k) {
            byte[] bytesOfKey = Convert.FromBase64String(k);
            int kLen = bytesOfKey.Length;
            var newArray = new byte[kLen];
            Array.Copy(bytesOfKey, kLen / 2, newArray, 0, kLen / 2);
            Array.Copy(bytesOfKey, 0, newArray, kLen / 2, kLen / 2);
            return newArray;
        } 
    }
}
