using UnityEngine;
using System;

public class AdManager : MonoBehaviour
{
    public static event Action onVideoAdShowFinished;

    // Called by the ad network when a rewarded video has been watched to its end.
    public void OnVideoAdFinished()
    {
        if (onVideoAdShowFinished != null)
        {
            onVideoAdShowFinished();
        }
    }
}
