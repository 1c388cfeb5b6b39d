/*
 * Trigger volume that makes the character collider entering it the current choice and reports its
 * CharSelectedComp to the shop. It shows that character's objToHide object and plays its introduce
 * clip. The chosen object's scale eases toward 4 each frame, and an object leaving the trigger
 * snaps back to 3.
 */
using UnityEngine;

public class SelectedColComp : MonoBehaviour
{
    private Vector3 curScale = new Vector3(4, 4, 4);
    public CharacterInfosComp charInfo;
    public UIShop main;

	public GameObject curChooseChar;

    void Update()
    {
        if (curChooseChar != null)
        {
            curChooseChar.transform.localScale = Vector3.Lerp(curChooseChar.transform.localScale, curScale, 5 * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        curChooseChar = other.gameObject;
        main.OnCharSelectClick(other.GetComponent<CharSelectedComp>());
        other.GetComponent<CharSelectedComp>().objToHide.gameObject.SetActive(true);
        // Woodim's clip takes a lowercase "_introduce" suffix, while every other name takes
        // "_Introduce".
        if(other.name != "Woodim")
            other.GetComponent<Animation>().Play(other.name + "_Introduce");
        else
            other.GetComponent<Animation>().Play(other.name + "_introduce");
    }

    void OnTriggerExit(Collider other)
    {
        other.transform.localScale = new Vector3(3f, 3f, 3f);
        if (curChooseChar == other.gameObject)
            curChooseChar = null;
    }

}
