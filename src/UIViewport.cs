/*
 * Fits this camera's viewport to the screen rectangle between two world-space markers, as seen
 * from a source camera. It runs after each frame's updates, and it disables the camera while the
 * top-left marker is inactive.
 */
using UnityEngine;

/// <summary>
/// This script will adjust camera's properties to precisely match the specified points on the screen.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 sp = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 bp = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
				// The rect is normalized from the projected corners. For a 1000x500 screen, a
				// top-left at (100,400) and a bottom-right at (600,100) give (0.1, 0.2, 0.5, 0.6),
				// and the orthographic size becomes fullSize times 0.6.
				Rect rect = new Rect(sp.x / Screen.width,
					bp.y / Screen.height,
					(bp.x - sp.x) / Screen.width,
					(sp.y - bp.y) / Screen.height);

				float orthoSize = fullSize * rect.height;

				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != orthoSize) mCam.orthographicSize = orthoSize;
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
