/*
 * Builds a UserToken from a JSON string with SimpleJSON. uid becomes id, email and isBanned come
 * from the nested data object, and iat is read as an int; exp stays 0.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class UserToken
{
    public string id;
    public string email;
    public bool isBanned;
    public int iat;
    public int exp;

    public static UserToken CreateFromJSON(string jsonString)
    {
        var token = new UserToken();
        var parsed = JSON.Parse(jsonString);

        token.id = parsed["uid"];
        token.email = parsed["data"]["email"];
        token.isBanned = parsed["data"]["isBanned"].AsBool;
        token.iat = parsed["iat"].AsInt;

        return token;
    }
}
