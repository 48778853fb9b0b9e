/*
 * Keeps the camera a horizontal offset ahead of the player, corrected for screen aspect so the
 * right edge of the view stays the same distance ahead of the player on any screen shape.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	public GameObject player;
	public float offset;
	private float targetOffset;

	private Camera playerCamera;

	// Use this for initialization
	void Start () {
		// Must be set before SetOffset, because CalcOffset reads the orthographic size from it.
		playerCamera = GetComponent<Camera>();
		SetOffset(offset);
		transform.position = new Vector3(player.transform.position.x + offset, transform.position.y, transform.position.z);
	}
	
	// FixedUpdate is called once per physic calc rate
	void FixedUpdate () {
		// A larger target offset is approached gradually with Lerp while the camera follows. A
		// smaller one is reached by leaving the camera where it is and re-reading the offset from
		// the real positions, so the moving player closes the gap. Within 0.01 of the target, the
		// camera simply follows at the current offset.
		if (targetOffset - offset > 0.01f) {
			offset = Mathf.Lerp(offset, targetOffset, Time.deltaTime);
			transform.position = new Vector3(player.transform.position.x + offset, transform.position.y, transform.position.z);
		} else if (targetOffset - offset < -0.01f) {
			offset = transform.position.x - player.transform.position.x;
		} else {
			transform.position = new Vector3(player.transform.position.x + offset, transform.position.y, transform.position.z);
		}
	}

	public void MoveOffset(float offset) {
		targetOffset = CalcOffset(offset);
	}

	public void SetOffset(float offset) {
		targetOffset = CalcOffset(offset);
		this.offset = targetOffset;
	}

	private float CalcOffset(float offset) {
		// アスペクト比が想定より広いか狭によって足りない分を足して、
		// カメラの幅が一定になるように調整する
		float halfCameraHeight = playerCamera.orthographicSize;
		// The design half-width assumes a 9:16 screen, and the result puts the view's right edge
		// halfDesign + offset ahead of the player. Example: size 5 and offset 1 return 1 on 9:16.
		// On 3:4 the real half-width is 3.75, so 0.0625 is returned, and the right edge still
		// lands at 3.8125.
		float halfCameraWidth = halfCameraHeight * 0.5625f; // 9/16
		float aspectRatio = 1f * Screen.width / Screen.height;
		float currentCameraWidth = halfCameraHeight * aspectRatio;
		float newWidth = halfCameraWidth + offset;
		return newWidth - currentCameraWidth;
	}
}
