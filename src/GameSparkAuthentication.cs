/*
 * Wraps GameSparks requests for registering a player and for authenticating by username and
 * password, by Google Play Games server code, or by device. Each public call first replaces the
 * shared playerData and then sends its request. The response callback reports success or failure
 * through the matching delegate, passing that playerData. Because playerData is a single field, a
 * second call made before the first response arrives means both callbacks report the newer
 * player's data.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GooglePlayGames;

public class GameSparkAuthentication
{

    public PlayerRegisteredSuccessfully OnPlayerRegisteredSuccessfully;
    public delegate void PlayerRegisteredSuccessfully(PlayerData playerData);

    public PlayerRegisteredUnsuccessfully OnPlayerRegisteredUnsuccessfully;
    public delegate void PlayerRegisteredUnsuccessfully(PlayerData playerData, REGISTRATION_ERROR error);

    public PlayerAuthenticateSuccessfully OnPlayerAuthenticateSuccessfully;
    public delegate void PlayerAuthenticateSuccessfully(PlayerData playerData);

    public PlayerAuthenticateUnsuccessfully OnPlayerAuthenticateUnsuccessfully;
    public delegate void PlayerAuthenticateUnsuccessfully(PlayerData playerData);

    private PlayerData playerData;

    public void RegisterPlayer(string username, string password, string displayname)
    {
        // Username, password and display name are kept so that the registration listeners receive
        // them back.
        playerData = new PlayerData(username, password, displayname);
        new RegistrationRequest().SetDisplayName(displayname).SetPassword(password).SetUserName(username).Send((response) => {
            if(!response.HasErrors)
            {
                C91Debug.Log("Player Registered");
                NotifyPlayerRegisteredSuccessfully();
            }
            else
            {
                C91Debug.Log("Error Registering Player: "+response.JSONString);
                // Any error other than a username marked TAKEN is reported as NONE, so listeners
                // cannot tell other failures apart.
                REGISTRATION_ERROR regError = REGISTRATION_ERROR.NONE;
                if(response.Errors.GetString("USERNAME") == "TAKEN")
                    regError = REGISTRATION_ERROR.USERNAME_TAKEN;
                
                NotifyPlayerRegisteredUnsuccessfully(regError);
            }
        });
    }

    private void NotifyPlayerRegisteredSuccessfully()
    {
        // Registration success reports the stored credentials, not anything read from the
        // response.
        if (OnPlayerRegisteredSuccessfully != null)
            OnPlayerRegisteredSuccessfully(playerData);
    }

    private void NotifyPlayerRegisteredUnsuccessfully(REGISTRATION_ERROR error)
    {
        if (OnPlayerRegisteredUnsuccessfully != null)
            OnPlayerRegisteredUnsuccessfully(playerData, error);
    }

    public void AuthorizePlayerGameCenter(string username)
    {

    }

    public void AuthorizePlayerGPGS(string displayName)
    {
        playerData = new PlayerData(displayName);
        Debug.Log("C91DEBUG DisplayName: " + displayName);
        Debug.Log("C91DEBUG: requesting Google Play connection with server auth code");
        // Sends the display name together with the server auth code from the Play Games platform
        // instance, and asks the backend to sync the display name.
        new GooglePlayConnectRequest().SetDisplayName(displayName).SetCode(PlayGamesPlatform.Instance.GetServerAuthCode()).SetRedirectUri("http://game-download.example/oauth2callback").SetSyncDisplayName(true).Send((response) =>
            {
                if (!response.HasErrors)
                {
                    Debug.Log("C91DEBUG: Success " + response.DisplayName + " authenticated...");
                    NotifyPlayerAuthenticateSuccessfully();
                }
                else
                {
                    Debug.Log("C91DEBUG: Error Authenticating Player: " + response.JSONString);
                    NotifyPlayerAuthenticateUnsuccessfully();
                }

            });
    }

    public void AuthorizePlayer(string username, string password)
    {
        // The display name starts empty and is copied from the response only on success, so
        // failure listeners get an empty name.
        playerData = new PlayerData(username, password, string.Empty);
        new AuthenticationRequest().SetUserName(username).SetPassword(password).Send((response) => {
            if(!response.HasErrors)
            {
                C91Debug.Log(response.DisplayName + " authenticated...");
                playerData.displayName = response.DisplayName;
                NotifyPlayerAuthenticateSuccessfully();
            }
            else
            {
                C91Debug.Log("Error Authenticating Player: "+response.JSONString);
                NotifyPlayerAuthenticateUnsuccessfully();
            }
        });
    }

    /// <summary>
    /// Both authentication notifiers null-check their delegate, so with no listener the result is
    /// simply dropped.
    /// </summary>
    private void NotifyPlayerAuthenticateSuccessfully()
    {
        if (OnPlayerAuthenticateSuccessfully != null)
            OnPlayerAuthenticateSuccessfully(playerData);
    }

    private void NotifyPlayerAuthenticateUnsuccessfully()
    {
        if (OnPlayerAuthenticateUnsuccessfully != null)
            OnPlayerAuthenticateUnsuccessfully(playerData);
    }

    public void AuthorizeDevice(string displayName)
    {
        // Device authentication sends only the display name; no username or password is stored.
        playerData = new PlayerData(displayName);
        C91Debug.Log("Authorizing device for " + displayName);
        new DeviceAuthenticationRequest().SetDisplayName(displayName).Send((response) => {
            if (!response.HasErrors)
            {
                C91Debug.Log("Device Authenticated...");
                NotifyPlayerAuthenticateSuccessfully();
            }
            else
            {
                NotifyPlayerAuthenticateUnsuccessfully();
                C91Debug.Log("Error Authenticating Device... " + response.JSONString);
            }
        });
    }

}
