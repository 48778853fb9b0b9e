/*
 * Posts sign-up and status-check requests through the ServerManager singleton, each carrying the
 * common app fields and the stored user id, and passes the parsed answer or the error to the given
 * callbacks.
 */
namespace Garvevik
{
    /// <summary>
    /// The account requests every game makes of the server.
    /// </summary>
    public class ServerAPI
    {
        static string SIGN_UP = "user/signup";
        static string STATUS_CHECK = "user/status";

        /// <summary>
        /// onError may be left null; a failure then reaches no callback.
        /// </summary>
        public static void SignUp(ServerManager.Response response, ServerManager.ResponseOnError onError = null)
        {
            SingletonMonoBehaviour<ServerManager>.Instance.Request(ServerManager.GetApiURL(SIGN_UP), SaveDataManager.user_id,
                ServerManager.GetCommonJsonDictionary(), response, onError);
        }

        public static void StatusCheck(ServerManager.Response response, ServerManager.ResponseOnError onError = null)
        {
            SingletonMonoBehaviour<ServerManager>.Instance.Request(ServerManager.GetApiURL(STATUS_CHECK), SaveDataManager.user_id,
                ServerManager.GetCommonJsonDictionary(), response, onError);
        }
    }
}
