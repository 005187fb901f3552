/*
 * Google+ dialog that shows a 0.7 fade behind it, polls the native connection every frame and
 * shows the share, sign-out and disconnect buttons to match. Outside result mode a lost connection
 * closes the dialog, including right after Open when not signed in. In result mode only sharing is
 * offered. Sharing asks the game controller by message to build the post text, then posts the
 * controller's message.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGooglePlus : UIController
{
    bool m_ResultMode = false;

    bool m_Connected = false;
    [SerializeField]
    GameObject m_SignInButton;

    [SerializeField]
    GameObject m_ShareButton;

    [SerializeField]
    GameObject m_SignOutButton;

    [SerializeField]
    GameObject m_DisconnectButton;

    public override void Open()
    {
        App.UI.DispFade(0.7f);

        base.Open();
        UpdateButtonState();
    }

    public override void Close()
    {
        App.UI.DispFade(0.0f);

        base.Close();
    }

    void Update()
    {
        UpdateButtonState();
    }

    void OnPushClose()
    {
        Close();
    }

    void OnPushSignIn()
    {
        Native.signInGooglePlus();
    }

    public void OnPushShare()
    {
        OnPushShare(new Dictionary<string, string>());
    }

    public void OnPushShare(Dictionary<string, string> resultDictionary)
    {
        // Without a connection nothing is tracked or posted.
        if (!Native.isConnectedGooglePlus()) return;

        Native.SNSTrackPageView("/google");

        if (m_ResultMode == true)
        {
            App.GameControl.SendMessage("OnRequestCreateResultGooglePlusMessage", resultDictionary);
        }
        else
        {
            App.GameControl.SendMessage("OnRequestCreateGooglePlusMessage");
        }

        App.UI.PostGooglePlus(App.GameControl.GooglePlusMessage);
    }

    void OnPushSignOut()
    {
        m_Connected = false;
        Native.signOutGooglePlus();
        OnPushClose();
    }

    void OnPushDisconnect()
    {
        m_Connected = false;
        Native.disconnectedGooglePlus();
        OnPushClose();
    }

    void UpdateButtonState()
    {
        m_Connected = Native.isConnectedGooglePlus();

        // The sign-in button is kept hidden in both modes.
        NGUITools.SetActive(m_SignInButton, false);
        NGUITools.SetActive(m_ShareButton, m_Connected);

        if (m_ResultMode == false)
        {
            NGUITools.SetActive(m_SignOutButton, m_Connected);
            NGUITools.SetActive(m_DisconnectButton, m_Connected);

            // Update calls this every frame, so outside result mode the dialog closes as soon as
            // the connection drops.
            if (m_Connected == false)
            {
                OnPushClose();
            }
        }
        else
        {
            NGUITools.SetActive(m_SignOutButton, false);
            NGUITools.SetActive(m_DisconnectButton, false);
        }
    }

    /// <summary>
    /// Write-only switch, read by UpdateButtonState on its next run and by OnPushShare.
    /// </summary>
    public bool ResultMode
    {
        set
        {
            m_ResultMode = value;
        }
    }
}
