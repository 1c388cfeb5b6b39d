/*
 * Lets the player drag this object with the mouse: Unity runs OnMouseDown as a coroutine that
 * moves the object under the pointer each frame until the left button is released.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/DragTransform")]
public class DragTransform : MonoBehaviour {
    protected IEnumerator OnMouseDown()
    {
        Vector3 screenSpace = Camera.main.WorldToScreenPoint(transform.position);
        // The offset keeps the grab point under the cursor, so the object doesn't jump.
        Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
        while (Input.GetMouseButton(0))
        {
            Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
            Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
            transform.position = curPosition;
            yield return 1;
        }
    }
}
