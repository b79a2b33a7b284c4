/*
 * Declares the WCF contract on the satellite side: token-carrying calls to change or claim the
 * main role, plus the same four sync notices that IGTMainService has.
 */
using System.ServiceModel;
namespace GARDENOR.Comm;

#region IGTSatelliteService
[ServiceContract]
public interface IGTSatelliteService {
  [OperationContract] void ChangeMain(string token);
  [OperationContract] void MakeMeMain(string token);
  [OperationContract] void SyncContinued(string token);
  [OperationContract] void SyncFinished(string token);
  [OperationContract] void SyncPaused(string token);
  [OperationContract] void SyncStarted(string token);
}
#endregion
