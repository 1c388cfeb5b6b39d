using UnityEngine;

/// <summary>
/// Character pick target; its mouse-down handler is empty.
/// </summary>
public class ChooseCharComp : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
	
	}
    // Update is called once per frame
    void Update()
    {

    }
    private void OnMouseDown()
    {
        
    }
}
