/*
 * Displays a combo number, using up to two digit sprites and a header sprite, at a screen
 * position, then removes itself once its longest tween has had time to finish.
 */
using UnityEngine;

public class ComboCountText : MonoBehaviour
{
    const string comboDigitBase = "text_combo_num";
    const string comboTextBase = "text_combo";

    [SerializeField]
    Camera uiCamera;

    [SerializeField]
    UISprite comboSprite;
    [SerializeField]
    UISprite comboCountSprite1;
    [SerializeField]
    UISprite comboCountSprite10;

    /// <summary>
    /// Shared by all instances and measured once, in the first Awake that finds tweeners;
    /// float.MinValue means not yet measured.
    /// </summary>
    static float longestTweenLength = float.MinValue;

    public void Init(int combo, Vector3 spawnPositionScreen)
    {
        // update sprites
        int num1 = combo % 10;
        // Only the last two digits show: combo 13 gives num10 1 and num1 3, while combo 105 shows
        // only 5, with the tens sprite hidden.
        int num10 = (combo / 10) % 10;
        if (num10 > 0)
        {
            comboCountSprite10.enabled = true;
            comboCountSprite10.spriteName = string.Format(comboDigitBase + "{0}", num10);
            comboCountSprite10.MakePixelPerfect();
        }
        else
        {
            comboCountSprite10.enabled = false;
        }
        comboCountSprite1.spriteName = string.Format(comboDigitBase + "{0}", num1);
        comboCountSprite1.MakePixelPerfect();

        // The header sprite depends on the ones digit alone, so 13 picks text_combo02.
        if (num1 <= 2)
        {
            comboSprite.spriteName = "text_combo01";
        }
        else if (num1 <= 4)
        {
            comboSprite.spriteName = "text_combo02";
        }
        else if (num1 <= 6)
        {
            comboSprite.spriteName = "text_combo03";
        }
        else
        {
            comboSprite.spriteName = "text_combo04";
        }
        comboSprite.MakePixelPerfect();

        // adjust position
        Vector3 spawnInWorld = uiCamera.ScreenToWorldPoint(spawnPositionScreen);
        // The UI camera's world x and y are kept, then written again as the local position with z
        // set to -1.
        transform.position = new Vector3(spawnInWorld.x, spawnInWorld.y, 0f);
        transform.localPosition = new Vector3(transform.position.x, transform.position.y, -1f);

        // destroy when over
        Invoke("DestroyWhenDone", longestTweenLength);
    }

    void Awake()
    {
        if (longestTweenLength == float.MinValue)
        {
            UITweener[] tweeners = GetComponentsInChildren<UITweener>();
            foreach (UITweener t in tweeners)
            {
                longestTweenLength = Mathf.Max(t.duration, longestTweenLength);
            }
        }
    }

    void DestroyWhenDone()
    {
        Telsatix.GameLibrary.UnityUtility.DestroyGameObject(this);
    }
}
