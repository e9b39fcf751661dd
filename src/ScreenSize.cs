/*
 * Sizes the main camera so the visible half-width stays xCornerW world units on any aspect ratio.
 */
using UnityEngine;

public class ScreenSize : MonoBehaviour {

	private Camera mainCamera;
	public float ortSize = 5f;
	private float xCornerW = 6.61f;
	
	void Start () {
		mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

		// For example, a 1080x1920 screen gives 6.61*1920/1080 ≈ 11.75.
		ortSize = xCornerW * Screen.height / Screen.width;

		mainCamera.orthographicSize = ortSize;
		mainCamera.transform.position = new Vector3(0, 0, -10);
	}
	
}
