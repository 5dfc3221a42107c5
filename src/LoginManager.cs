using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using System;
using SimpleJSON;
using UnityEngine.SceneManagement;
using BestHTTP.Authentication;
/**
 * This script is used for Login management.
 * It authenticates the username and Password through http request
 * If the response reports no success login fails otherwise login succeeds.
 * */
public class LoginManager : MonoBehaviour
{
    //For http request
    InputField usernameInput;
    InputField passwordInput;
    GameObject tokenLoginModalGo;

    //For JWT token
    public enum tokenPart { header, payload, signature };
    private static bool done = false;


    //Login from token recived from laravel.
    public void LoginWithToken(string jsonValue)
    {
        // The modal is shown before parsing so the player sees progress; if parsing or decoding
        // throws, it stays visible and no scene loads.
        tokenLoginModalGo.SetActive(true);
        LoginWIthTokenModel loginModel =  JsonUtility.FromJson<LoginWIthTokenModel>(jsonValue);
        string token = loginModel.Token;
        GlobalConfig.Instance.sessionKey = loginModel.Key;
        GlobalConfig.Instance.sessionToken = token;
        //Save auth token
        PlayerPrefs.SetString("PG_auth_token", token);
        // The payload is only decoded, never verified here; the signature part is ignored.
        string jsonPayload = decodeJWT(token, LoginManager.tokenPart.payload);
        UserToken userToken = UserToken.CreateFromJSON(jsonPayload);
        GlobalConfig.Instance.loggedInUser = userToken;
        SceneManager.LoadScene("ServerConnect");
    }

    //Set up the login UI and request a token from the page
    void Start()
    {
        tokenLoginModalGo = GameObject.Find("TokenLoginModal");
        tokenLoginModalGo.SetActive(false);
        // Asks the hosting page to call back into LoginWithToken; outside a browser build nothing
        // answers and the password form is the only way in.
        Application.ExternalCall("SendToken",new object[] {});
        GameObject.Find("QuitButton").GetComponent<Button>().interactable = true;
    }

    //Sends Http request with username and password and authenticates the User
    public void handleLoginPress(Button button)
    {
        // Disabled so repeated presses do not send duplicate requests; it is re-enabled on a failed
        // login or a transport error.
        button.GetComponent<Button>().interactable = false;
        usernameInput = GameObject.Find("usernameInput").GetComponent<InputField>();
        passwordInput = GameObject.Find("passwordInput").GetComponent<InputField>();

        HTTPRequest request = new HTTPRequest(new Uri(GlobalConfig.Instance.API_URL + GlobalConfig.Instance.CURRENT_API_VERSION + GlobalConfig.Instance.LOGIN_URL), HTTPMethods.Post, (req, res) =>
        {
            Text loginResult = GameObject.Find("loginResult").GetComponent<Text>();
            // A transport error (network down or timeout) brings no response.
            if (res == null)
            {
                loginResult.text = "Could not reach the server";
                button.GetComponent<Button>().interactable = true;
                return;
            }
            var parsedData = JSON.Parse(res.DataAsText);
            // Convert.ToBoolean accepts only "True" or "False" in any case; any other value,
            // including a missing field, throws inside the callback.
            bool success = System.Convert.ToBoolean((string)parsedData["success"]);
            string message = parsedData["message"];
            if (!success)
            {
                loginResult.text = message;
                button.GetComponent<Button>().interactable = true;
            }
            else
            {
                loginResult.text = message;
                string token = parsedData["token"];
                GlobalConfig.Instance.sessionToken = token;
                //Save auth token
                PlayerPrefs.SetString("PG_auth_token", token);
                // Same decode path as token login, so both routes leave sessionToken, the saved
                // token and loggedInUser set before the scene change.
                string jsonPayload = decodeJWT(token, LoginManager.tokenPart.payload);
                UserToken userToken = UserToken.CreateFromJSON(jsonPayload);
                GlobalConfig.Instance.loggedInUser = userToken;
                //Switch to Game Scene
                SceneManager.LoadScene("ServerConnect");
            }

        });
        request.AddField("username", usernameInput.text);
        request.AddField("password", passwordInput.text);
        request.Send();
    }

    /// <summary>
    /// Splits on '.' and decodes one of the three parts, the payload as UTF-8 and the others as ASCII;
    /// a token with fewer parts throws IndexOutOfRangeException, and an unknown part yields an empty
    /// string.
    /// </summary>
    public string decodeJWT(string JWTToken, tokenPart tokenPart)
    {
        string[] parts = JWTToken.Split(new char[] { '.' });
        byte[] decodedBytes;
        string decoded = string.Empty;
        switch (tokenPart)
        {
            case tokenPart.header:
                decodedBytes = Base64UrlDecode(parts[0]);
                decoded = System.Text.Encoding.ASCII.GetString(decodedBytes);
                break;
            case tokenPart.payload:
                decodedBytes = Base64UrlDecode(parts[1]);
                decoded = System.Text.Encoding.UTF8.GetString(decodedBytes);
                break;
            case tokenPart.signature:
                decodedBytes = Base64UrlDecode(parts[2]);
                decoded = System.Text.Encoding.ASCII.GetString(decodedBytes);
                break;
            default:
                break;
        }
        return decoded;
    }

    /// <summary>
    /// Converts base64url to standard base64 and restores padding, e.g. a 22-character segment has
    /// length % 4 == 2 and gains "==".
    /// </summary>
    private static byte[] Base64UrlDecode(string input)
    {
        string output = input;

        output = output.Replace('-', '+'); // 62nd char of encoding
        output = output.Replace('_', '/'); // 63rd char of encoding

        switch (output.Length % 4) // Pad with trailing '='s
        {
            case 0:
                break; // No pad chars in this case
            case 1:
                // A remainder of 1 is never valid base64, so FromBase64String will throw a
                // FormatException for it despite the padding.
                output += "===";
                break; // Three pad chars
            case 2:
                output += "==";
                break; // Two pad chars
            case 3:
                output += "=";
                break; // One pad char
            default:
                // Unreachable, since a non-negative length modulo 4 is always 0 to 3.
                throw new System.Exception("Illegal base64url string!");
        }
        var converted = Convert.FromBase64String(output); // Standard base64 decoder
        return converted;
    }
    public void Quite()
    {
        GameManager.Instance.Quit();
    }
}
