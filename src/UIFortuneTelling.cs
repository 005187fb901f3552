/*
 * Fortune-telling page that turns ads off while open and back on when closed. Its close button
 * switches the app to the menu state instead of calling Close directly.
 */
using UnityEngine;

public class UIFortuneTelling : UIController
{
    [SerializeField]
    UIButton m_ToTitleButton;
    [SerializeField]
    UISprite m_BackgroundSprite;

    override public void Open()
    {
        base.Open();

        float half_height = Root.manualHeight / 2.0f;
        float screen_per = (float)Screen.width / Screen.height;

        // With manualHeight 800 on a 1920x1080 screen, x = -800*1.778/2 + 24 ≈ -687 and y = 400.
        this.m_ToTitleButton.transform.localPosition = new Vector3(-800.0f * screen_per / 2.0f + 24.0f, half_height, this.m_ToTitleButton.transform.localPosition.z);

        Native.enableAds(false);
    }

    public override void Close()
    {
        base.Close();

        Native.enableAds(true);

        App.UI.SetUICameraFortuneEnd(true);
    }

    void OnPushClose()
    {
        App.State.Change(ApplicationManager.STATE.MENU);
    }
}
