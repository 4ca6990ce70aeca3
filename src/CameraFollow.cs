/*
 * Base for cameras that follow the player. Start caches the transform and calls the overridable
 * SetOffsets. FindPlayer looks up the active "Player" and its "CameraPoint" child, leaving the
 * targets unchanged if it is absent, then keeps cooldown true for one second.
 */
using UnityEngine;
using System.Collections;

// targetPlayer is the player, target its third-person camera point.
public class CameraFollow : MonoBehaviour
{
    public Vector3 offsetPlatform;

    protected Transform myTransform;
    protected Transform target;
    protected Transform targetPlayer;
    protected Vector3 twinStickOffset;
    protected bool cooldown;

    void Start()
    {
        myTransform = transform;
        SetOffsets();
    }

    protected virtual void SetOffsets()
    {
        twinStickOffset = offsetPlatform;
    }

    protected IEnumerator FindPlayer()
    {
        cooldown = true;
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            targetPlayer = player.transform;
            target = targetPlayer.Find("CameraPoint");
        }
        yield return new WaitForSeconds(1f);
        cooldown = false;
    }
}
