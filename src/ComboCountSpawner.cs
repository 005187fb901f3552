/*
 * Shows a combo counter when the game state reports balls removed with a high enough chain count.
 * It subscribes to the current state's RemovedFromCircle event on Awake and unsubscribes on
 * destroy, doing nothing if the current state isn't an AppStateGame.
 */
using UnityEngine;

public class ComboCountSpawner : MonoBehaviour
{
    const string comboTextPath = "Circle3Match/ComboText";

    private AppStateGame GameState
    {
        get { return App.State.CurrentState as AppStateGame; }
    }

    void Awake()
    {
        AppStateGame gameState = GameState;
        if (gameState != null)
        {
            gameState.RemovedFromCircle += HandleGameStateRemovedFromCircle;
        }
    }

    void OnDestroy()
    {
        AppStateGame gameState = GameState;
        if (gameState != null)
        {
            gameState.RemovedFromCircle -= HandleGameStateRemovedFromCircle;
        }
    }

    void HandleGameStateRemovedFromCircle(object sender, RemovedFromCircleEventArgs e)
    {
        // Events from any other state are ignored.
        if (sender != GameState)
            return;

        if (e.ChainCount < Constants.minChainCountToShowCombo)
            return;

        ComboCountText comboText = App.UI.Game.GenerateComboCountText();
        comboText.Init(e.ChainCount, e.CenterPositionScreen);
    }
}
