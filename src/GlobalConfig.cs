/*
 * Holds server addresses, API paths, session data and the shared socket manager in a singleton
 * component that is created lazily. Instance returns the stored component or, when none is stored,
 * creates a GameObject named GlobalConfig and adds one. Static fields keep timing values that can
 * be read without an instance.
 */
using BestHTTP.SocketIO;
using UnityEngine;


public class GlobalConfig : MonoBehaviour
{
    
    /// <summary>
    /// Set only by the Instance getter, so a GlobalConfig added by any other route is not stored
    /// here.
    /// </summary>
    private static GlobalConfig instance;

    public string BASE_URL;
    public string CURRENT_API_VERSION = "1.0/";
    public string API_URL;
    public string LOGIN_URL = "auth/login/";
    public string PASSWORDLESS_LOGIN_URL = "auth/login/passwordless/";
    public string REGISTER_URL = "auth/register/";
    public string COUNTRIES = "places/countries";
    public string sessionToken;
    public string sessionKey;
    public string SOCKET_SERVER_URI = string.Empty;
    public string CAPTCHA_URL = "http://www.portal.example:3003/captcha/";
    public UserToken loggedInUser;
    public SocketManager mySocket;
    public int mapLocationID;

    public static double timeScale = 0;
    public static readonly System.DateTime TimeVariable = new System.DateTime(2010, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    public static double jalnelixInterval = 0;
    public static double goldInterval = 0;

    public static GlobalConfig Instance
    {
        get
        {
            // ?? uses the plain C# null check rather than Unity's overloaded ==, so a destroyed
            // component still counts as set.
            return instance ?? (instance = new GameObject("GlobalConfig")
                          .AddComponent<GlobalConfig>());
        }
    }


    public GlobalConfig()
    {
        // These run after the field initializers, so SOCKET_SERVER_URI's empty initial value is
        // replaced here.
        BASE_URL = "https://backend.sample.example/";
        API_URL = "https://backend.sample.example:8082/api/";
        SOCKET_SERVER_URI = "https://backend.sample.example:3005/socket.io/";
    }


}
