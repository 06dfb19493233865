/*
 * Each frame, shrinks and centres the attached camera's viewport so its height-to-width ratio
 * stays 0.75.
 */
using UnityEngine;

public class CameraPortRect_Controller : MonoBehaviour
{
  private readonly float baseAspect = 0.75f;

  private Camera cam;
  private Rect rect;

  private void Start()
  {
    cam = GetComponent<Camera>();
  }

  private void LateUpdate()
  {
    var currentAspect = Screen.height / (float)Screen.width;

    // Reset rect
    rect.Set(0, 0, 1, 1);

    // For example, a 1920x1080 screen gives 0.5625, so the viewport width is 0.75 and its x offset
    // is 0.125.
    if (baseAspect > currentAspect)
    {
      // Vertical letterbox
      rect.Set((1 - (currentAspect / baseAspect)) * 0.5f, 0, currentAspect / baseAspect, 1);
    }
    else if (baseAspect < currentAspect)
    {
      // Horizontal letterbox
      rect.Set(0, (1 - (baseAspect / currentAspect)) * 0.5f, 1, baseAspect / currentAspect);
    }

    cam.rect = rect;
  }

}
