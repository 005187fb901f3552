/*
 * In-game UI layer. It clones the hidden combo-count text from a template, plays the tutorial,
 * ready and go tweens with completion callbacks, and raises Pause when the pause button message
 * arrives. The tutorial coroutines start paired tweens and poll every frame until both have
 * reported finishing, then invoke the caller's callback. Every tween goes through PlayTween, which
 * rewinds it and plays it forward.
 */
using Telsatix.GameLibrary;
using System;
using System.Collections;
using UnityEngine;

public class UIGame : UIController
{
    const string comboCountTextName = "Combo Count Text";

    [SerializeField]
    GameObject comboCountTextPrefab;
    [SerializeField]
    UITweener circleTweenIn;
    [SerializeField]
    UITweener circleTweenOut;
    [SerializeField]
    UITweener tutorialTextIn;
    [SerializeField]
    UITweener tutorialTextOut;
    [SerializeField]
    UITweener readyTween;
    [SerializeField]
    UITweener goTween;

    public event EventHandler<PauseButtonPressedEventArgs> Pause;

    void OnEnable()
    {
        // The prefab field is an object in the scene used as a template, kept hidden so only its
        // clones appear.
        NGUITools.SetActive(comboCountTextPrefab.gameObject, false);
    }

    public ComboCountText GenerateComboCountText()
    {
        var go = UnityUtility.Instantiate<GameObject>(comboCountTextPrefab);
        go.name = comboCountTextName;

        var basePoint = this.comboCountTextPrefab.transform;
        var spawnedPoint = go.transform;
        // The clone is parented beside the template and copies its local transform, so it appears
        // exactly where the template sits.
        UnityUtility.AttachChild(basePoint.parent, spawnedPoint);
        spawnedPoint.localPosition = basePoint.localPosition;
        spawnedPoint.localRotation = basePoint.localRotation;
        spawnedPoint.localScale = basePoint.localScale;

        NGUITools.SetActive(go, true);

        return go.GetComponent<ComboCountText>();
    }

    public void PlayShowTutorial(Action onFinished)
    {
        this.StartCoroutine(this._PlayShowTutorial(onFinished));
    }

    public void PlayHideTutorial(Action onFinished)
    {
        this.StartCoroutine(this._PlayHideTutorial(onFinished));
    }

    IEnumerator _PlayShowTutorial(Action onFinished)
    {
        bool textFinished = false;
        bool circleFinished = false;

        NGUITools.SetActive(this.tutorialTextIn.gameObject, true);
        NGUITools.SetActive(this.circleTweenIn.gameObject, true);
        this.PlayTween(this.tutorialTextIn, () => textFinished = true);
        this.PlayTween(this.circleTweenIn, () => circleFinished = true);

        while (textFinished == false || circleFinished == false)
        { yield return null; }

        if (onFinished != null)
        {
            onFinished();
        }
    }

    IEnumerator _PlayHideTutorial(Action onFinished)
    {
        // Hiding starts 1.5 seconds after the call. The out-tween objects are deactivated only
        // after both out tweens finish.
        yield return new WaitForSeconds(1.5f);

        bool textFinished = false;
        bool circleFinished = false;
        this.PlayTween(this.tutorialTextOut, () => textFinished = true);
        this.PlayTween(this.circleTweenOut, () => circleFinished = true);

        while (textFinished == false || circleFinished == false)
        { yield return null; }

        NGUITools.SetActive(this.tutorialTextOut.gameObject, false);
        NGUITools.SetActive(this.circleTweenOut.gameObject, false);
        if (onFinished != null)
        {
            onFinished();
        }
    }

    public void PlayReady(Action onFinished)
    {
        this.PlayTween(this.readyTween, onFinished);
    }

    public void PlayGo(Action onFinished)
    {
        this.PlayTween(this.goTween, onFinished);
    }

    void PlayTween(UITweener tween, Action onFinished)
    {
        if (onFinished != null)
        {
            // This replaces any earlier finish handler; with a null callback the tween keeps
            // whichever handler it had before.
            tween.onFinished = _ => onFinished();
        }
        // Reset rewinds the tween so one that has already played runs again from the beginning.
        tween.Reset();
        tween.Play(true);
    }

    void OnPushPause()
    {
        this.OnPause();
    }

    void OnPause()
    {
        // Copying to a local first means the null check and the call use the same delegate even if
        // a subscriber is removed in between.
        var handler = this.Pause;
        if (handler != null)
        {
            handler(this, new PauseButtonPressedEventArgs());
        }
    }
}

public class PauseButtonPressedEventArgs : EventArgs
{ }
