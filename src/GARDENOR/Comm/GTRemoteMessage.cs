/*
 * Carries one request between processes: its type, an arbitrary payload, a bool Result for the
 * reply, and a Token set from GTCommUtil.GenerateToken at construction.
 */
using Newtonsoft.Json;

namespace GARDENOR.Comm
{
    [System.Serializable]
    public class GTRemoteMessage
    {
        public GTRemoteMessageType MessageType { get; set; }
        public object Payload { get; set; }
        public bool Result { get; set; }
        public string Token { get; private set; }

        public GTRemoteMessage(GTRemoteMessageType messageType, object payload)
        {
            MessageType = messageType;
            Payload = payload;
            Token = GTCommUtil.GenerateToken();
        }
    }
}
