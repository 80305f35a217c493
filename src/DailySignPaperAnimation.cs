/*
 * Makes a day image jitter briefly before returning it to its resting position. StartShake turns
 * on per-frame jitter in Update and schedules its end 0.3 s later. At the end, ThisCallBack
 * restores the saved position and calls shakeFinishCall when it is set.
 */
#define UNITY

using UnityEngine;
using System;

using Ixberex;
using DG.Tweening;


public class DailySignPaperAnimation : MonoBehaviour
{
    Vector3 basePos;

    Vector3[] itemPos =  {
        new Vector3(-2.0f, -2.0f, 0.0f),
        new Vector3(-1.0f, -2.0f, 0.0f),
        new Vector3(1.0f, 2.0f, 0.0f),
        new Vector3(2.0f, 2.0f, 0.0f),
        new Vector3(2.0f, -2.0f, 0.0f),
        new Vector3(2.0f, 2.0f, 0.0f),
        new Vector3(2.0f, 0.0f, 0.0f),
        new Vector3(-2.0f, 0.0f, 0.0f),
        new Vector3(0.0f, 2.0f, 0.0f),
        new Vector3(0.0f, -2.0f, 0.0f),
    };

    float time = 0.0f;
    bool bUpdate = false;

    public delegate void NoArgsCallback();
    public NoArgsCallback shakeFinishCall = null;

    void Start()
    {

    }

    void Awake()
    {
        // The resting position is captured in Awake, before any shake, so every random offset is
        // applied to the same base.
        basePos = transform.localPosition;
    }


    void Update()
    {
        if (bUpdate)
        {
            // Time advances at twice the real rate and the threshold is 0.02, so the image jumps
            // roughly every 0.01 s of real time, at most once per frame.
            time += Time.deltaTime * 2.0f;
            if (time >= 0.02f)
            {
                time = 0.0f;
                // The integer Random.Range excludes its upper bound, so the index is 0 to 8 and
                // only the first nine offsets are picked.
                transform.localPosition = basePos + itemPos[UnityEngine.Random.Range(0, 9)];
            }
        }
    }


    public void StartShake()
    {
        bUpdate = true;
        Invoke("ThisCallBack", 0.3f);
    }

    void ThisCallBack()
    {
        bUpdate = false;
        // Restoring basePos undoes the last random offset before the callback continues the
        // sequence.
        transform.localPosition = basePos;

        if (shakeFinishCall != null)
        {
            shakeFinishCall();
        }

    }
}
