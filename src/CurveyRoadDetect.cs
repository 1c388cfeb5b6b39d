/*
 * Resets the parent transform's rotation to zero whenever this component is disabled.
 */
using UnityEngine;

public class CurveyRoadDetect : MonoBehaviour
{
    public float roadDg;

    private void Awake()
    {
    }

    private void OnDisable()
    {
        transform.parent.eulerAngles = new Vector3(0, 0, 0);
    }
}
