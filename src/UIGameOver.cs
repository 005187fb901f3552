/*
 * Game-over retry menu; ShowUI activates its game object directly.
 */
using Telsatix.GameLibrary;

public class UIGameOver : UIRetryMenuBase
{
    public void ShowUI()
    {
        this.gameObject.SetActive(true);
    }
}
