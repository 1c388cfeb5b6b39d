/*
 * Camera-offset tweens exposed through a static instance; each effect builds a DOTween sequence
 * that quickly moves the transform to an offset, then eases it back to its local origin.
 */
using UnityEngine;
using DG.Tweening;

public class CameraOffSet : MonoBehaviour
{
	public static CameraOffSet instance;
	public float distanceCameraCatchPlayerJump = -7f;
	public float timeCameraCatchUpPlayerJump = 2f;

	public float distanceCameraCatchPlayerDash = -7f;
	public float timeCameraCatchUpPlayerDash = 1.5f;

	void Awake ()
	{

		// The last CameraOffSet to awake replaces the static reference.
		instance = this;
	}

	void Start ()
	{

	}

	void Update ()
	{

	}

	public void JumpCameraEffect ()
	{
		Sequence mySeq = DOTween.Sequence ();
		// Reaches the offset in 0.3 seconds, then returns over timeCameraCatchUpPlayerJump
		// seconds.
		mySeq.Append (transform.DOLocalMove (new Vector3 (0, distanceCameraCatchPlayerJump, 0), .3f));
		mySeq.Append (transform.DOLocalMove (new Vector3 (0, 0, 0), timeCameraCatchUpPlayerJump));
	}

	public void FastForwardEffect ()
	{
		Sequence mySeq = DOTween.Sequence ();
		// Dash also lowers the camera 3 units on y, with the z offset from
		// distanceCameraCatchPlayerDash.
		mySeq.Append (transform.DOLocalMove (new Vector3 (0, -3, distanceCameraCatchPlayerDash), .3f));
		mySeq.Append (transform.DOLocalMove (new Vector3 (0, 0, 0), timeCameraCatchUpPlayerDash));
	}

}
