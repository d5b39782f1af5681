/*
 * Alternates which of two bridges is active as the handle passes through quarters of its progress:
 * bridge 0 in the first and third quarters, bridge 1 in the second and fourth.
 */
using UnityEngine;

public class BridgeChain : MonoBehaviour
{
	private void Start()
	{
		this.handleScript = base.GetComponent<CircularAnimation>();
	}

	private void Update()
	{
		// Ranges share end points and later checks win, so at 0.25 and 0.75 bridge 1 is active, at
		// 0.5 bridge 0; progress outside 0..1 changes nothing.
		if (this.handleScript.animationProgress >= 0f && this.handleScript.animationProgress <= 0.25f)
		{
			this.bridges[0].disable = false;
			this.bridges[1].disable = true;
		}
		if (this.handleScript.animationProgress >= 0.25f && this.handleScript.animationProgress <= 0.5f)
		{
			this.bridges[1].disable = false;
			this.bridges[0].disable = true;
		}
		if (this.handleScript.animationProgress >= 0.5f && this.handleScript.animationProgress <= 0.75f)
		{
			this.bridges[0].disable = false;
			this.bridges[1].disable = true;
		}
		if (this.handleScript.animationProgress >= 0.75f && this.handleScript.animationProgress <= 1f)
		{
			this.bridges[1].disable = false;
			this.bridges[0].disable = true;
		}
	}

	private CircularAnimation handleScript;

	/// <summary>
	/// Only indexes 0 and 1 are used.
	/// </summary>
	public BridgeBehaviour[] bridges;
}
