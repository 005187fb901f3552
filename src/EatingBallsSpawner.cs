/*
 * For each removal the game state reports, spawns one eating ball per removed ball at that ball's
 * screen position and gives it a copy of the ball's material. It then moves the eating ball to
 * Macarou.ThroatCenterPointWorld while shrinking it to zero. Each spawned ball and its material
 * copy are destroyed when its animation finishes.
 */
using UnityEngine;

public class EatingBallsSpawner : MonoBehaviour
{
    const string eatingBallPath = "Circle3Match/EatingBall";

    [SerializeField]
    Camera spawnLocationCamera;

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
        // Expects AllPositionsScreen and RemovedBalls to hold at least RemovedCount entries,
        // matched by index.
        for (int i = 0; i < e.RemovedCount; i++)
        {
            // spawn
            AnimateTransform eatingBall = Telsatix.GameLibrary.UnityUtility.InstantiateAsset<AnimateTransform>(eatingBallPath, false);
            eatingBall.transform.position = spawnLocationCamera.ScreenToWorldPoint(e.AllPositionsScreen[i]);

            // fix material/color
            Material mat = e.RemovedBalls[i].RendererMaterial;
            Renderer r = eatingBall.GetComponentInChildren<Renderer>();
            // A copy, so it can be destroyed along with the eating ball when the animation ends.
            Material eatingBallMaterial = new Material(mat);
            r.material = eatingBallMaterial;

            eatingBall.BeginMove(Macarou.ThroatCenterPointWorld, 0, (sqrMag) => { return Constants.beingSuckedInDivisor; });
            // The resize divisor is 1 while the value passed in exceeds 250, and
            // beingSuckedInSizeDivisor once it is 250 or below.
            eatingBall.BeginResize(Vector3.zero, 0, (sqrMag) => { return (sqrMag / 250f) > 1f ? 1f : Constants.beingSuckedInSizeDivisor; });

            eatingBall.FinishedAnimation += (_sender, _e) => { Destroy(eatingBallMaterial); Telsatix.GameLibrary.UnityUtility.DestroyGameObject(eatingBall); };
        }
    }
}
