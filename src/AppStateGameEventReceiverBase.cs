/*
 * Base for components tied to the game app state: on enable and disable it registers or
 * unregisters with the current state only when that state is an AppStateGame, then runs the custom
 * hook either way.
 */
using UnityEngine;

public abstract class AppStateGameEventReceiverBase : MonoBehaviour
{
    AppStateGame GameState { get {
        return App.State.CurrentState as AppStateGame;
    }}

    void OnEnable(){
        if(GameState != null)
        {
            RegisterEvents (GameState);
        }

        OnEnableCustom ();
    }

    void OnDisable(){
        if(GameState != null)
        {
            UnregisterEvents (GameState);
        }
        
        OnDisableCustom ();
    }

    public abstract void RegisterEvents (AppStateGame gameState);
    public abstract void UnregisterEvents (AppStateGame gameState);

    public virtual void OnEnableCustom(){}
    public virtual void OnDisableCustom(){}
}
