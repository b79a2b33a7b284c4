/*
 * Names five remote message kinds; the first four match operation names on IGTMainService.
 */
namespace GARDENOR.Comm;
#region GTRemoteMessageType
public enum GTRemoteMessageType {
  AreYouThere
  ,BringToForeGround
  ,InvokeStartValidateProjects
  ,StartProject
  ,Answer
}
#endregion
