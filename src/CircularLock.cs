/*
 * Turns the position of a CircularAnimation into a lock progress between 0 and 1, averages it
 * across a group of locks, and uses the result to drive line and dot alpha and an optional remote
 * collider. Each frame, Update reads animationProgress and computes localProgress. It then sums
 * localProgress over every lock in multiLocks, which includes this one because Start inserts it.
 * While the level is not completed, the results are applied. Other locks' localProgress values are
 * read as they stand in the same frame, so the average can mix this frame's values with last
 * frame's, depending on update order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircularLock : MonoBehaviour {

    public GameObject fadeLine;
    public GameObject circleDot;
    public float dotMinAlpha = 0.6f;
    public float dotMaxAlpha = 1.0f;
    public float dotAlphaSpeed = 1.0f;
    public float lineMinAlpha = 0.4f;
    public float lineMaxAlpha = 1.0f;

    public Collider2D remoteCollider;

    public AudioClip LockOpenSound;
    public AudioClip LockCloseSound;

    public bool goalAtZero;

    public float animationProgress;
    public float progressStartPoint;
    public float progressEndPoint;
    public float localProgress;
    public float multiProgress;
    float prevLocalProgress;

    /// <summary>
    /// Start puts this lock at index 0, so after Start the list holds at least one entry and the
    /// division by Count never divides by zero.
    /// </summary>
    public List<CircularLock> multiLocks = new List<CircularLock>();

    bool firstUpdate = true;

    public bool useAlphaControl;

    float resultAlpha;

    private void Start() {
        multiLocks.Insert(0, this);
    }

    private void Update() {
        animationProgress = GetComponent<CircularAnimation>().animationProgress;
        multiProgress = 0;
        // With goalAtZero, progress is 1 at both ends of the animation and falls toward the
        // middle. For example, with progressEndPoint 0.2 and animationProgress 0.1, the result is
        // 1 - 0.5 = 0.5.
        if (goalAtZero) {
            if (animationProgress == 0.0f || animationProgress == 1.0f) {
                localProgress = 1.0f;
            }
            else if (animationProgress < 0.5f) {
                localProgress = 1.0f - Mathf.InverseLerp(0.0f, progressEndPoint, animationProgress);
            } else {
                localProgress = Mathf.InverseLerp(progressStartPoint, 1.0f, animationProgress);
            }
        } else {
            // The doubled ratio is folded back so the peak sits midway between the start and end
            // points. For example, with start 0.2 and end 0.6, progress 0.5 gives 0.75 * 2 = 1.5,
            // which folds to 0.5, while progress 0.4 gives exactly 1. Rounding to two digits lets
            // the peak reach exactly 1.
            localProgress = roundFloat(Mathf.InverseLerp(progressStartPoint, progressEndPoint, animationProgress)*2.0f, 2);
            if (localProgress > 1.0f && localProgress <= 2.0f) {
                localProgress = 2.0f - localProgress;
            }
        }

        foreach (CircularLock cl in multiLocks) {
            multiProgress += cl.localProgress;
        }

        multiProgress /= multiLocks.Count;

        if (Camera.main.GetComponent<levelComplitedIndication>().levelCompleted == false) {
            if (remoteCollider) {
                // The collider is enabled only when the average is exactly 1, which means every
                // lock in the group is at its goal.
                remoteCollider.enabled = multiProgress == 1 ? true : false;
            }
            // The lower bound rises as the average falls. For two locks with an average of 0.5,
            // the bound is 0.75, so the alpha input clamps to 0. With an average of 1, the bound
            // is 0.5 and the input is 1.
            resultAlpha = Mathf.InverseLerp(1 - multiProgress / multiLocks.Count, 1.0f, multiProgress);
            setAlpha(fadeLine, resultAlpha, lineMinAlpha, lineMaxAlpha,useAlphaControl);
            if (circleDot) {
                setAlpha(circleDot, localProgress, dotMinAlpha, dotMaxAlpha);
            }
        }
        prevLocalProgress = localProgress;
        firstUpdate = false;
    }

    /// <summary>
    /// With AlphaControl, alpha 0..1 is mapped linearly onto minAlpha..maxAlpha. Otherwise the raw
    /// alpha is clamped into that range and written straight to the material color.
    /// </summary>
    void setAlpha(GameObject item, float alpha,float minAlpha = 0f, float maxAlpha = 1f, bool useAlphaControl = false) {
        if (useAlphaControl) {
            item.GetComponent<AlphaControl>().relativeAlpha = Mathf.Lerp(minAlpha, maxAlpha, alpha);
        } else {
            Color col = item.GetComponent<Renderer>().material.color;
            col.a = Mathf.Clamp(alpha, minAlpha, maxAlpha);
            item.GetComponent<Renderer>().material.color = col;
        }
        
    }

    /// <summary>
    /// Rounds to the given number of decimals, for example 1.234 with 2 digits gives 123.4, then
    /// 123, then 1.23.
    /// </summary>
    float roundFloat(float data, int digits = 0) {
        return Mathf.Round(data * Mathf.Pow(10, digits)) / Mathf.Pow(10, digits);
    }
}
