/*
 * Declares the WCF service contract on the main side. Every operation takes a token and covers
 * presence checks, foreground and project start requests, or sync progress notices.
 */
using System.ServiceModel;
namespace GARDENOR.Comm;

#region IGTMainService
[ServiceContract]
public interface IGTMainService {
  /// <summary>
  /// AmISatellite is the only operation that returns a string; AreYouThere returns bool and all the
  /// others return nothing.
  /// </summary>
  [OperationContract] string AmISatellite(string token);
  [OperationContract] bool AreYouThere(string token);
  [OperationContract] void BringToForeGround(string token);
  [OperationContract] void InvokeStartValidateProjects(string token);
  [OperationContract] void StartProject(string token, string name, string cmdArgs);
  [OperationContract] void SyncContinued(string token);
  [OperationContract] void SyncFinished(string token);
  [OperationContract] void SyncPaused(string token);
  [OperationContract] void SyncStarted(string token);
}
#endregion
