using UnityEngine;

public class PresentComp : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Reset();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Reset()
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(false);
        }
        // Shows one of the first three children at random. The max of Random.Range(int, int) is
        // exclusive, so there must be at least 3 children.
        transform.GetChild(Random.Range(0, 3)).gameObject.SetActive(true);
    }
}
