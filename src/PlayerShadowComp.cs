/*
 * While the game is running, eases this object each frame toward the player's current lane x and
 * z, holding it at height distY so it trails behind lane changes.
 */
using UnityEngine;

public class PlayerShadowComp : MonoBehaviour {

    public PlayerControl player;
    private Vector3 targetPos;

    public float distY = 0.8f;

	// Use this for initialization
	void Start () {
        player = PlayerControl.instance;
	}
	
	// Update is called once per frame
	void Update () {
        if(GameController.instance.isGameStart)
        {
            targetPos = new Vector3(player.directionPos[player.curDirectPos].x, distY, player.transform.position.z);

            transform.position = Vector3.Lerp(transform.position, targetPos, 4.1f * Time.deltaTime);
        }
    }
}
