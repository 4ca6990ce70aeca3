/*
 * Places the menu camera in one of three ways: pinned to an armory transform in armory mode,
 * following a target when one is set, or otherwise starting a FindPlayer coroutine.
 * ActivateArmoryCameraMode makes the same choice as Update but snaps to the pose at once instead
 * of slerping.
 */
using UnityEngine;

public class CameraMenu : CameraFollow
{
    public Transform armoryCameraPosition;

    public Vector3 menuCamOffset;
    public Vector3 menuCamRotationAngles;

    Quaternion menuCamRotation;

    bool armoryMode = false;

    #region MONO

    protected override void SetOffsets()
    {
        base.SetOffsets();
        // twinStickOffset sits 8 units back along z from offsetPlatform.
        twinStickOffset = offsetPlatform + new Vector3(0, 0, -8);
        // The Euler angles are converted once here, so Update can reuse the cached rotation.
        menuCamRotation = Quaternion.Euler(menuCamRotationAngles);
    }

    void Update()
    {   if (armoryMode)
        {
            myTransform.position = armoryCameraPosition.position;
            myTransform.rotation = armoryCameraPosition.rotation;
        }
        else if (target != null)
        {
            if (SettingsManager.enableThirdPersonMode == true)
            {
                // The blend factor is Time.deltaTime * 10, so at 60 fps each frame covers about a
                // sixth of the remaining gap.
                myTransform.position = Vector3.Slerp(myTransform.position, target.position, Time.deltaTime * 10);
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, target.rotation, Time.deltaTime * 10);
            }
            else
            {
                myTransform.position = targetPlayer.position + menuCamOffset;
                myTransform.rotation = menuCamRotation;
            }
        }
        else if(!cooldown)
        {
            // With no target, a new search starts only while cooldown is false.
            StartCoroutine(FindPlayer());
        }

    }
    #endregion

    public void ActivateArmoryCameraMode(bool activate)
    {
        armoryMode = activate;

        if (armoryMode)
        {
            myTransform.position = armoryCameraPosition.position;
            myTransform.rotation = armoryCameraPosition.rotation;
        }
        else if (target != null)
        {
            if (SettingsManager.enableThirdPersonMode == true)
            {
                myTransform.position = target.position;
                myTransform.rotation = target.rotation;
            }
            else
            {
                myTransform.position = targetPlayer.position + menuCamOffset;
                myTransform.rotation = menuCamRotation;
            }
        }
        else if (!cooldown)
        {
            StartCoroutine(FindPlayer());
        }
    }
}
