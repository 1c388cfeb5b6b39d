/*
 * Spins a collectible star and changes it in response to the player's power-ups each frame. Update
 * turns it about Y and pulls it toward the player while a magnet is on and in range. Within 100
 * units, it swaps the star's look for the big-star or double-star effect. SetRedStar builds the
 * red star child the first time it is needed. OnEnable undoes the moves, scales and swaps, so the
 * object starts over each time it is enabled.
 */
using UnityEngine;

public class CoinComp : MonoBehaviour {
    public MeshRenderer mesh;
    public GameObject yellowStar;
    public GameObject redStar;
    public ParticleSystem ptc;
    PlayerControl player;
    bool doubleStarFlag = false;

    Texture mainTexture
    {
        get { return mesh.material.mainTexture; }
        set { mesh.material.mainTexture = value; }
    }
    Transform parent
    {
        get { return this.transform.parent; }
    }
    /// <summary>
    /// Local position captured in Awake; OnEnable puts the coin back here after the magnet has
    /// moved it.
    /// </summary>
    Vector3 origPos;

	void Awake()
	{
		origPos = transform.localPosition;
	}

    void SetRedStar()
    {
        yellowStar = this.transform.FindChild("star").gameObject;
        string path = "Prefaps/RedStar";
        // Both transform methods call SetRedStar only while redStar is null, so each coin loads
        // and parents one red star and keeps it.
        redStar = Instantiate(Resources.Load(path) as GameObject);
        redStar.transform.SetParent(this.transform);
        redStar.transform.localScale = Vector3.one;
        redStar.transform.localPosition = Vector3.zero;

        // The yellow star gets the red star prefab's own clip, named DoubleStarEffect, which
        // DoubleStarTransform later plays.
        Animation anim = yellowStar.AddComponent<Animation>();
        anim.AddClip(redStar.GetComponent<Animation>().clip, "DoubleStarEffect");
    }

    // Use this for initialization
    void Start () {
        is1stTime = true;
        player = PlayerControl.instance;
        ptc.gameObject.SetActive(false);
    }
    bool is1stTime;
    float pullSpeed ;
    // Update is called once per frame
    void Update () {
        if (is1stTime)
        {
            is1stTime = false;            
        }
        transform.eulerAngles += new Vector3(0, 150, 0) * Time.deltaTime;
        if (player.magnetEnable && Vector3.Distance(this.transform.position, player.transform.position)
            < PlayerControl.instance.magnetArea)
        {
            // The target is 2 units above the player's current model and 5 units further along z,
            // not its centre.
            Vector3 coinTargetPos = PlayerControl.instance.curModel.transform.position;
            coinTargetPos.z += 5;
            coinTargetPos.y += 2;
            // pullSpeed grows every frame the magnet holds the coin, so the pull speeds up. At speed
            // 50 with pullSpeed 3 the Lerp factor is (2 + 3) * deltaTime. OnEnable resets pullSpeed to 1.
            pullSpeed++;
            this.transform.position = Vector3.Lerp(this.transform.position, coinTargetPos, (player.directMove.speed / 25 + pullSpeed) * Time.deltaTime);
        }

        // Any of the three star power-ups makes coins within 100 units change their look, and both
        // swaps below can run in one frame.
        if (PlayerControl.instance.bigStarEnable || PlayerControl.instance.doubleStarEnable || PlayerControl.instance.sDoubleCoinEnable)
        {
            if (Vector3.Distance(transform.position, player.transform.position) < 100)
            {
                // Runs again only if the red star is missing or hidden, so an active red star is
                // not restarted every frame.
                if (PlayerControl.instance.bigStarEnable && (redStar == null || !redStar.activeSelf))
                    RedTransform();
                if (PlayerControl.instance.doubleStarEnable || PlayerControl.instance.sDoubleCoinEnable)
                {
                    // The unit-scale check and the flag limit this to one run per enable; OnEnable
                    // restores both.
                    if (!doubleStarFlag && transform.localScale == Vector3.one)
                        DoubleStarTransform();
                }
            }
        }
    }
    void OnEnable()
    {
        pullSpeed = 1;
        if (!is1stTime)
        {
            transform.localPosition = origPos;
        }
        
        if (redStar != null)
            redStar.SetActive(false);
        yellowStar.SetActive(true);
        ptc.gameObject.SetActive(false);
        this.transform.localScale = Vector3.one;
        mesh.transform.localScale = Vector3.one;
        doubleStarFlag = false;
    }

    void RedTransform()
    {
        // A UnityException from loading or playing the effect is caught and dropped, so Update
        // carries on without the swap.
        try
        {
            if (redStar == null)
                SetRedStar();
            ptc.startColor = Color.cyan;
            ptc.gameObject.SetActive(true);
            ptc.Play();
            redStar.SetActive(true);
            yellowStar.SetActive(false);
            redStar.GetComponent<Animation>().Play("DoubleStarEffect");
        }
        catch (UnityException e)
        {
        }
    }
    void DoubleStarTransform()
    {
        try
        {
            if (redStar == null)
                SetRedStar();
            ptc.startColor = Color.yellow;
            ptc.gameObject.SetActive(true);
            ptc.Play();
            redStar.SetActive(false);
            yellowStar.SetActive(true);
            yellowStar.GetComponent<Animation>().Play("DoubleStarEffect");
            doubleStarFlag = true;
        } catch (UnityException e)
        {
        }
    }
}
