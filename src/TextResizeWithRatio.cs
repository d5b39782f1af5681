/*
 * Runs once at Start: when the main camera's orthographic size is 10.25 or less, it shrinks the
 * object to 0.8 scale and lowers it by iPadShift.
 */
using UnityEngine;

public class TextResizeWithRatio : MonoBehaviour
{
   float iPadScale = 0.8f;
   public float iPadShift = 0.165f;

   private void Start()
   {
      if (Camera.main.orthographicSize <= 10.25f)
      {
         transform.localScale = new Vector3(iPadScale, iPadScale, iPadScale);
         transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - iPadShift, transform.localPosition.z);
      }
   }

   private void Update()
   {
      
   }
}
