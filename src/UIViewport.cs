/*
 * Each frame, projects two marker transforms through a source camera, which defaults to
 * Camera.main, and fits this camera's viewport rect and orthographic size to the screen area
 * between them. It disables the camera while topLeft is inactive.
 */
using UnityEngine;

[RequireComponent(typeof(Camera)),ExecuteInEditMode,AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	private Camera mCam;

	private void Start()
	{
		this.mCam = base.GetComponent<Camera>();
		if (this.sourceCamera == null)
		{
			this.sourceCamera = Camera.main;
		}
	}

	private void LateUpdate()
	{
		// If either marker is missing, the camera keeps whatever rect and enabled state it already
		// had.
		if (this.topLeft != null && this.bottomRight != null)
		{
			if (this.topLeft.gameObject.activeInHierarchy)
			{
				Vector3 topLeftPoint = this.sourceCamera.WorldToScreenPoint(this.topLeft.position);
				Vector3 bottomRightPoint = this.sourceCamera.WorldToScreenPoint(this.bottomRight.position);
				// Viewport rects start at the bottom left, so y comes from bottomRight: on a
				// 1000x1000 screen, points (100,700) and (500,300) give x 0.1, y 0.3, width 0.4,
				// height 0.4.
				Rect rect = new Rect(topLeftPoint.x / Screen.width, bottomRightPoint.y / Screen.height, (bottomRightPoint.x - topLeftPoint.x) / Screen.width, (topLeftPoint.y - bottomRightPoint.y) / Screen.height);
				float size = this.fullSize * rect.height;
				if (rect != this.mCam.rect)
				{
					this.mCam.rect = rect;
				}
				if (this.mCam.orthographicSize != size)
				{
					this.mCam.orthographicSize = size;
				}
				this.mCam.enabled = true;
			}
			else
			{
				this.mCam.enabled = false;
			}
		}
	}
}
