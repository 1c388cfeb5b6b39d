using UnityEngine;

public class RoadController : MonoBehaviour {

	public bool isStartRoad = false;

	public Transform nextRoadPos;

	private GameController controller;
	public GameObject player;

	public bool isInScene = false;

	public bool isCrossRoad = false;

    public bool isConnectRoad = false;

	public GameObject curPlf;


	void Awake () {
		nextRoadPos = this.transform.FindChild("NextRoadPos");
	}

	// Use this for initialization
	void Start () {
		controller = GameObject.Find("GameController").GetComponent<GameController>();
		player = PlayerStats.instance.curModel;
        StaticBatchingUtility.Combine(gameObject);
	}
	
	void OnEnable()
	{
	}

    void OnDisable()
	{
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void StartCheckInvoke()
	{
	}

	// check xem đường chạy có bị outside của scene để reset lại vị trí
	void CheckIfOnScene()
	{
		// The road is recycled once it is more than 100 units behind the player, e.g. a road at z
		// 50 resets when the player passes z 150.
		if (this.transform.position.z + 100 < PlayerControl.instance.transform.position.z)
		{
			controller.RoadReset(this.gameObject);
			// Stops any pending invokes on this component after the reset.
			this.CancelInvoke();
		}
		
	}
}
