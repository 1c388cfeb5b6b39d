/*
 * Keeps one character model under model. Init stores the character's values, activates the child
 * at index type, then destroys every other child at once. After Init, model holds only that child,
 * now at index 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollCharComp : MonoBehaviour
{

    public Transform model;
    public int type;
    public int level;
    public int opt1;
    public int opt2;
    public bool isMax;
    public GameObject curChar;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Init(int type, int level, int opt1, int opt2, bool isMax)
    {
        this.type = type;
        this.level = level;
        this.opt1 = opt1;
        this.opt2 = opt2;
        this.isMax = isMax;
        model.GetChild(type).gameObject.SetActive(true);
        curChar = model.GetChild(type).gameObject;

        for (int i = model.childCount - 1; i >= 0; i--)
        {
            Transform child = model.GetChild(i);
            if (child.gameObject != curChar)
            {
                DestroyImmediate(child.gameObject);
            }
        }
    }
}
