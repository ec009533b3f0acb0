/*
 * Logs a player into the GameSparks backend once two separate events have both happened: the
 * backend reports itself available, and the social sign-in step reports that it has ended. Connect
 * installs an availability callback. Reports that the backend is unavailable re-install that
 * callback a few times before a failure is announced. When both flags are set, the display name is
 * pulled from a delegate, and either Google Play or device authentication runs, depending on the
 * social link status. Results from the authenticator set isConnected and are passed on through the
 * success or failure delegates.
 */
using UnityEngine;
using GameSparks.Core;

public class AuthorizationProtocolCoordinator : MonoBehaviour
{
    public delegate string AuthorizationProtocolDisplaynameRequest();
    public AuthorizationProtocolDisplaynameRequest OnAuthorizationProtocolRequestedDisplayname;
    public delegate void AuthorizationProtocolConnectedSuccesfully(PlayerData playerData);
    public AuthorizationProtocolConnectedSuccesfully OnAuthorizationProtocolConnectedSuccesfully;

    public delegate void AuthorizationProtocolFailedConnection();  
    public AuthorizationProtocolFailedConnection OnAuthorizationProtocolFailedConnection;

    /// <summary>
    /// Flag for notifying authorization process completed.
    /// </summary>
    public bool isConnected = false;
    public SocialAuthenticator socialAuthenticator;
    public string displayname = string.Empty;
    private GameSparkAuthentication authenticator = new GameSparkAuthentication();

    private int connectionTrialIndex = 0;
    private bool socialAuthenticationEnded = false;
    private bool gameSparksAvailable = false;

    void Awake()
    {
        // Subscriptions happen in Awake, so socialAuthenticator must already be assigned, for
        // example in the Inspector, or this throws before any connection attempt.
        authenticator.OnPlayerAuthenticateSuccessfully += PlayerAuthorized;
        authenticator.OnPlayerAuthenticateUnsuccessfully += PlayerAuthorizationFailed;
        socialAuthenticator.OnUserAuthenticationEnded += SocialAuthenticationEnded;
    }
    
    public void Connect()
    {
        if (isConnected)
            return;

        WaitForGameSparkAvailabilityAndConnect();
    }
    
    private void WaitForGameSparkAvailabilityAndConnect()
    {
        GS.GameSparksAvailable = (available) => {
            if (available)
                GameSparksAvailable();
            else
                TryReconnecting();
        };
    }
    
    private void TryReconnecting()
    {
        // Counts unavailable reports: at indices 0, 1 and 2 the callback is re-installed and the
        // index goes up, so the fourth unavailable report since the last failure sends the failure
        // notice and resets the counter to zero.
        if (connectionTrialIndex > 2)
        {
            NotifyFailedConnection();
            connectionTrialIndex = 0;
        }
        else
        {
            WaitForGameSparkAvailabilityAndConnect();
            connectionTrialIndex++;
        }
    }
    
    private void GameSparksAvailable()
    {
        gameSparksAvailable = true;
        AuthorizePlayerWhenGameSparksAndSocialLoginAreCompleted();
    }
    
    public void SocialAuthenticationEnded()
    {
        socialAuthenticationEnded = true;
        AuthorizePlayerWhenGameSparksAndSocialLoginAreCompleted();
    }

    
    private void AuthorizePlayerWhenGameSparksAndSocialLoginAreCompleted()
    {
        // The two flags may be set in either order, and whichever arrives second starts
        // authorization.
        if (gameSparksAvailable && socialAuthenticationEnded)
        {
            RunAuthorizationProcess();
        }
    }
    
    private void RunAuthorizationProcess()
    {
        // The delegate is called without a null check, so it must be assigned before both
        // conditions are met.
        displayname = OnAuthorizationProtocolRequestedDisplayname();
        if (socialAuthenticator.playerSocialPlatformStatus == SocialAuthenticator.PlayerSocialStatus.LINKED)
        {
            authenticator.AuthorizePlayerGPGS(displayname);
        }
        else
        {
            authenticator.AuthorizeDevice(displayname);
        }
    }
    
    private void PlayerAuthorized(PlayerData playerData)
    {
        isConnected = true;
        NotifyConnectedSuccesfully(playerData);
    }
    
    private void PlayerAuthorizationFailed(PlayerData playerData)
    {
        isConnected = false;
        NotifyFailedConnection();
    }
    
    private void NotifyConnectedSuccesfully(PlayerData playerData)
    {
        if (OnAuthorizationProtocolConnectedSuccesfully != null)
            OnAuthorizationProtocolConnectedSuccesfully(playerData);
    }
    
    private void NotifyFailedConnection()
    {
        if (OnAuthorizationProtocolFailedConnection != null)
            OnAuthorizationProtocolFailedConnection();
    }

}
