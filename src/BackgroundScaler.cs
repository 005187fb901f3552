using UnityEngine;

public class BackgroundScaler : MonoBehaviour
{
	[SerializeField]
	private UIRoot uiRoot;
    
    private void
	Awake()
	{
        float ySizeScale = transform.localScale.x;
        float xSizeScale = transform.localScale.y;
        float root = ySizeScale / xSizeScale;
        
        float screenRatio = 1f * Screen.width / Screen.height;
        
        float newXSize = uiRoot.activeHeight * screenRatio;
        float newYSize = newXSize / root;

        transform.localScale = new Vector3(newXSize, newYSize, 1);
	}
}
