/*
 * Posts a JSON body to the game server and hands the reply to one of two callbacks. Request adds
 * user_id to the caller's parameters and starts a coroutine on this component, which
 * DontDestroyOnLoad keeps across scene loads; the coroutine polls the WWW each frame. A body that
 * gives no JSON object becomes an error with result code -1, and one holding an "error" object
 * becomes an error built from that object's fields. Any other object goes to the response
 * callback. The base URL is loaded from the Settings/server text asset on each call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using UnityEngine;

namespace Garvevik
{
    /// <summary>
    /// Posts requests to the game server as JSON and hands the parsed answers, or the errors, to the callbacks.
    /// Kept across scene loads.
    /// </summary>
    public class ServerManager : SingletonMonoBehaviour<ServerManager>
    {
        public delegate void Response(IDictionary json);
        public delegate void ResponseOnError(GarvevikWWWERROR error);

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        static string GetBaseURL()
        {
            var setting = Resources.Load("Settings/server") as TextAsset;
            string url = setting.text.Trim();
            return url.EndsWith("/") ? url : url + "/";
        }

        public static string GetApiURL(string api)
        {
            return GetBaseURL() + api;
        }

        public static string GetKiyakuURL()
        {
            return GetBaseURL() + "kiyaku";
        }

        public static Dictionary<string, object> GetCommonJsonDictionary()
        {
            return new Dictionary<string, object>
            {
                { "app_version", Native.GetAppVersion() },
                { "os", SystemInfo.operatingSystem },
                { "uuid", SaveDataManager.uuid },
            };
        }

        public void Request(string url, string userId, Dictionary<string, object> param, Response response, ResponseOnError onError)
        {
            // A null id is sent as an empty string, and the caller's own dictionary is changed by
            // this step.
            param["user_id"] = userId ?? string.Empty;
            StartCoroutine(RequestImpl(url, Json.Serialize(param), response, onError));
        }

        IEnumerator RequestImpl(string url, string body, Response response, ResponseOnError onError)
        {
            var headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
            var www = new WWW(url, Encoding.UTF8.GetBytes(body), headers);
            while (!www.isDone)
            {
                yield return null;
            }

            var json = string.IsNullOrEmpty(www.text) ? null : Json.Deserialize(www.text) as IDictionary;
            if (json == null)
            {
                if (onError != null) onError(new GarvevikWWWERROR(www.error ?? "通信に失敗しました。") { result_code = "-1" });
                yield break;
            }

            // An "error" key whose value is not an object is ignored, and the reply counts as a
            // success.
            var error = json.Contains("error") ? json["error"] as IDictionary : null;
            if (error != null)
            {
                // The flags are true only for the text "True", which a parsed JSON true gives
                // through bool.ToString.
                if (onError != null) onError(new GarvevikWWWERROR(Text(error, "message"))
                {
                    result_code = Text(json, "result_code"),
                    url = Text(error, "url"),
                    url_button = Text(error, "url_button"),
                    cancel_button = Text(error, "cancel_button"),
                    show_alert = Text(error, "show_alert") == "True",
                    url_flg = Text(error, "url_flg") == "True",
                });
                yield break;
            }

            if (response != null) response(json);
        }

        static string Text(IDictionary json, string key)
        {
            // A missing or null key gives null; numbers give their text, so 101 becomes "101".
            return json.Contains(key) && json[key] != null ? json[key].ToString() : null;
        }
    }
}
