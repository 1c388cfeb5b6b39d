/*
 * While GameController.instance.isGameStart is true, the camera follows the player's local x at a
 * fixed height and depth, and turns toward a configured rotation.
 */
using UnityEngine;
using DG.Tweening;

public class MainCameraController : MonoBehaviour
{
	GameObject player;
	public Vector3 position, rotation;
	public Transform pl;
	public static MainCameraController instance;

	[HideInInspector]
	public bool changeRotation = false;
	[HideInInspector]
	public Vector3 changeVt;
	[HideInInspector]
	public Vector3 rootRotation;
	[HideInInspector]
	public float heightChange;

	public Animation anim;
	public float FollowSpeed;
	public float rotateSpeed;
	
	void Awake()
	{
		instance = this;
		// The parent must carry an Animation component, or anim ends up null.
		anim = this.transform.parent.GetComponent<Animation> ();
	}

	void Start () 
	{
		
	}

	void Update () 
	{
		if (GameController.instance.isGameStart) {
			// Only x follows the player; y is the configured height plus heightChange, and z stays
			// fixed.
			Vector3 newPos = new Vector3 (pl.transform.localPosition.x, position.y + heightChange, position.z);
			if (pl.localPosition != this.transform.localPosition) {
				// The blend factor is FollowSpeed × deltaTime. With FollowSpeed 5 at 60 fps, about
				// 8 percent of the gap closes each frame.
				this.transform.localPosition = Vector3.Lerp (this.transform.localPosition, newPos, FollowSpeed * Time.deltaTime);
			}

			// changeVt shifts only the x and z angles; y always stays at the configured value.
			Quaternion quaternion = Quaternion.Euler (changeVt.x + rotation.x, rotation.y, changeVt.z + rotation.z);
			this.transform.localRotation = Quaternion.Slerp (this.transform.localRotation, quaternion, rotateSpeed * Time.deltaTime);
		}

	}

	/// <summary>
	/// Stores the current angles in rootRotation and sets changeVt; Update then turns the camera
	/// toward the new offset at rotateSpeed.
	/// </summary>
	public void ChangeRotation(Vector3 changeDg, float speed)
	{
		rootRotation = this.transform.localEulerAngles;
		changeRotation = true;
		changeVt = changeDg;
	}

}
