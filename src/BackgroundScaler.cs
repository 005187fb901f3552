/*
 * On awake, scales the object so its width spans the UI root's active height times the screen
 * aspect, keeping its original x to y scale ratio.
 */
using UnityEngine;

public class BackgroundScaler : MonoBehaviour
{
	[SerializeField]
	private UIRoot uiRoot;
    
    private void
	Awake()
	{
        float xSizeScale = transform.localScale.x;
        float ySizeScale = transform.localScale.y;
        float aspect = xSizeScale / ySizeScale;
        
        // 1f forces float division.
        float screenRatio = 1f * Screen.width / Screen.height;
        
        float newXSize = uiRoot.activeHeight * screenRatio;
        float newYSize = newXSize / aspect;

        transform.localScale = new Vector3(newXSize, newYSize, 1);
	}
}
