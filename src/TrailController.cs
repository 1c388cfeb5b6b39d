using UnityEngine;

/// <summary>
/// The script of a trail prefab (Prefaps/Trail/name). PlayerControl gives the trail the velocity its
/// particles drift with: 20 sideways on a lane change, 20 up or down on a rise or dive, and zero once
/// the runner settles in its lane. trailId is the trail's ConfigTrail key.
/// </summary>
public class TrailController : MonoBehaviour
{
    public int trailId;
    public Vector3 velocity;

    public void ChangeVelocity(Vector3 newVelocity)
    {
        velocity = newVelocity;
    }
}
