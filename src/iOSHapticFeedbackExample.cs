/*
 * Draws IMGUI buttons for feedback types 0 to 6, each 300 by 50 pixels and placed 60 pixels apart
 * vertically. Clicking a button triggers that iOSHapticFeedback type.
 */
using UnityEngine;

public class iOSHapticFeedbackExample : MonoBehaviour
{
    void OnGUI()
    {
       for(int i = 0; i < 7; i++)
       {
           if (GUI.Button(new Rect(0,i*60,300,50), "Trigger " + (iOSHapticFeedback.iOSFeedbackType) i))
           {
               iOSHapticFeedback.Instance.Trigger((iOSHapticFeedback.iOSFeedbackType) i);
           }
       }
    }
}
