/*
 * Each frame, places this object over its parent's on-screen spot by projecting the parent through
 * the main camera and unprojecting through the overlay camera.
 */
using UnityEngine;

public class AddStar : MonoBehaviour
{
    private Circle circle;
    private Camera overlayCamera;
    
    private void Awake()
    {
        circle = (Circle)FindObjectOfType(typeof(Circle));
        overlayCamera = GameObject.FindGameObjectWithTag("OverlayCamera").camera;
    }
    
    private void Update()
    {
        if (circle != null && overlayCamera != null && transform.parent != null) {
            var screenPoint = Camera.main.WorldToScreenPoint(transform.parent.position);
            // The depth from the main camera is reused as the overlay camera's depth.
            transform.position = overlayCamera.ScreenToWorldPoint(screenPoint);
        }
    }
}
