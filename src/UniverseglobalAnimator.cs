/*
 * Enables the Animator for a positive flag, disables it otherwise, and prints the resulting state.
 */
using UnityEngine;

public class UniverseglobalAnimator : MonoBehaviour
{
    public void turnOnOffAnimator(int flag)
    {
        GetComponent<Animator>().enabled = flag > 0 ? true : false;
        print(GetComponent<Animator>().enabled);
    }
}
