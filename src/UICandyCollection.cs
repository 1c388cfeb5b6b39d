using UnityEngine;

public class UICandyCollection : MonoBehaviour 
{
    public GameObject prf;
    public Transform prfHolder;
	void Start () 
    {
	    
	}

    /// <summary>
    /// Rebuilds the grid every time the panel is enabled.
    /// </summary>
    void OnEnable()
    {
        Init();
    }
    void Init()
    {
        foreach (Transform child in prfHolder)
        {
            Destroy(child.gameObject);
        }
        GetComponent<Animation>().Play("Show");
        float xStart = -120;
        float yStart = 150;
        // Index 0 of candyData is skipped, so cells are built for the named candy types 1 to 5.
        for (int i = 1; i <= UIController.instance.candyNameList.Length; i++)
        {
            GameObject obj = Instantiate(prf);
            obj.transform.SetParent(prfHolder);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(xStart, yStart, 0);
            obj.GetComponent<CandyColectionPrfComp>().Init(i);
            // Cells fill columns from top to bottom at y = 150, 0, -150, then wrap to a new column
            // 120 to the right.
            yStart -= 150;
            if (yStart < -150)
            {
                yStart = 150;
                xStart += 120;
            }
        }
    }
}
