/*
 * Fades stacks, objects and stack backgrounds in and out as a controlling circular animation
 * moves, and switches colliders along with them. Each frame, animationProgress becomes a
 * localProgress that peaks at 1 inside a configured window. While the script is active, that value
 * sets alpha for visible and hidden stacks and parts, and for bridge stacks that are mid-swipe.
 * When finalPoint is set, a separate fade tied to every level progress object can replace this
 * pass. active is refreshed from localProgress at the end of every frame, so the work pauses while
 * localProgress is 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class HidenParts : MonoBehaviour
{
	public CircularAnimation controller;
	public SwipeStackNewBehaviour[] visibleStacks,hiddenStacks;
	public GameObject[] visibleParts, hiddenParts;
	public Collider2D[] disabledColliders, enabledColliders;
	public bool bridge=false;
	public BridgeBehaviour bridgeController, slaveBridgeController;
	/// <summary>
	/// Kept as fields so the slave bridge test can read the main bridge's first-stack state. When
	/// the main bridge is skipped, this is the value from an earlier frame.
	/// </summary>
	private bool fbFirstMoving, fbSecondMoving;
	public bool disableFB=false;
	private bool sbFirstMoving, sbSecondMoving;
	public bool disableSB=false;
	public TripleBridgeBehaviour tripleBridgeController;
	public bool goalAtZero;
	public float animationProgress;
	public float progressStartPoint;
	public float progressEndPoint;
	public float localProgress;
	private float globalProgress;
	public bool finalPoint;
	public float finalTreshold;
	public SwipeStackNewBehaviour[] finalStacks;
	public GameObject[] finalParts;
	/// <summary>
	/// Alpha of each final stack's current item, captured at the end of frames that do not take the
	/// final step.
	/// </summary>
	public float[] finalStartAlpha;
	public List<GameObject> objects = new List<GameObject>();
	private float prevLocalProgress;
	private float finallocalProgress;
	private float prevFinallocalProgress;
	private float itemlocalProgress;
	public bool active = true;
	public HidenParts[] hiddenScripts;
	private bool finalStep;
	/// <summary>
	/// Swipe scripts of each bridge's two stacks, cached in Start only when bridge is set. Update
	/// writes to their partsAlphaControls.
	/// </summary>
	private SwipeStackNewBehaviour firstB_firstS_swipeScript, firstB_secondS_swipeScript, secondB_firstS_swipeScript, secondB_secondS_swipeScript;
	/// <summary>
	/// When false, the per-bridge disable flags are pushed to the controllers each frame. When
	/// true, the slave bridge's first stack is only faded while the main bridge's first stack is
	/// not moving.
	/// </summary>
	public bool serial=true;
	public bool instantHide = false;
	/// <summary>
	/// Per-stack choice for a moving bridge stack: true fades it out as the bridge animates, false
	/// fades it in.
	/// </summary>
	public bool fbFirstVisble=true, fbSecondVisble=true, sbFirstVisble=true, sbSecondVisble=true;
	public bool tLeftVisible=true, tCenterVisible=true, tRightVisible=true;
	
    void Start()
    {
    	// Sized to finalStacks so the capture loop at the end of Update stays in range.
    	finalStartAlpha = new float[finalStacks.Length];

    	if(bridge){
    			if(bridgeController){
		    		firstB_firstS_swipeScript = bridgeController.firstStack.GetComponent<SwipeStackNewBehaviour>();
		    		firstB_secondS_swipeScript = bridgeController.secondStack.GetComponent<SwipeStackNewBehaviour>();
		    	}
		    	
		    	if(slaveBridgeController){
		    		secondB_firstS_swipeScript = slaveBridgeController.firstStack.GetComponent<SwipeStackNewBehaviour>();
		    		secondB_secondS_swipeScript = slaveBridgeController.secondStack.GetComponent<SwipeStackNewBehaviour>();
		    	}
    		
    	}

    }

    /// <summary>
    /// Rounds to the given number of decimals: 1.236 with 2 digits gives Round(123.6) / 100 = 1.24.
    /// </summary>
    private float roundFloat(float data, int digits=0)
    {
        return Mathf.Round(data * Mathf.Pow(10, digits)) / Mathf.Pow(10, digits);
    }
    void Update()
    {
    	animationProgress = controller.animationProgress;
    	globalProgress = Camera.main.GetComponent<LevelMainProgress>().levelProgress; 
// Makes the fade peak at the ends of the circle. At 0 or 1, localProgress is 1. Below 0.5 it falls
// from 1 to 0 as progress nears progressEndPoint (end 0.2, progress 0.1 gives 0.5). From 0.5 up it
// rises from 0 at progressStartPoint to 1 at 1.
if(goalAtZero){
  if(animationProgress == 0 || animationProgress == 1){
    localProgress = 1;
}
else if(animationProgress < 0.5f){
    localProgress = 1- Mathf.InverseLerp(0,progressEndPoint,animationProgress);
}
else{
    localProgress = Mathf.InverseLerp(progressStartPoint,1,animationProgress);
}
}
else{
    // The window is a triangle: the doubled position in start..end is folded back above 1. With
    // start 0.2 and end 0.6, progress 0.4 gives 1, and 0.5 gives 1.5, folded to 0.5. Outside the
    // window the value is 0.
    localProgress = roundFloat(Mathf.InverseLerp(progressStartPoint,progressEndPoint,animationProgress)*2,2);

    if(localProgress > 1 && localProgress  <= 2){
        localProgress = 2- localProgress;
    }
}





if(active){
    	if(!serial){
    		if(bridgeController){
	    		bridgeController.disable = disableFB;
	    	}
	    	
	    	if(slaveBridgeController){
	    		slaveBridgeController.disable = disableSB;
	    	}
    	}




if(finalPoint){

 finalStep = true;
    finallocalProgress = 1;
    itemlocalProgress = 0;



    // Any progress object at 0 cancels the final step. Otherwise finallocalProgress becomes the
    // last value below 1, or stays 1 when all are complete. A CircularAnimation overrides a
    // swipeObjectAnimation on the same item, and an item with neither keeps the previous item's
    // value.
    foreach(GameObject item in Camera.main.GetComponent<LevelMainProgress>().progressObjects)
{




    if(item.GetComponent<swipeObjectAnimation>()){
         itemlocalProgress = item.GetComponent<swipeObjectAnimation>().localLevelProgress;

    }

    if(item.GetComponent<CircularAnimation>()){
         itemlocalProgress = item.GetComponent<CircularAnimation>().localLevelProgress;

    }
    

    if(itemlocalProgress == 0){
        finalStep = false;
    }
    else if(itemlocalProgress != 1){
        finallocalProgress = itemlocalProgress;
    }



}


 if(finalStep){
    foreach(SwipeStackNewBehaviour visibleStack in finalStacks){

 
    // Alpha moves to finallocalProgress only in the direction progress moved since last frame. For
    // example, a rise from 0.4 to 0.6 lifts an alpha of 0.5 to 0.6 but leaves 0.8 alone, and
    // unchanged progress changes nothing. The test reads the item's first AlphaControl even when
    // parts are written.
    if (finallocalProgress > prevFinallocalProgress && finallocalProgress >= visibleStack.currentItem.GetComponentInChildren<AlphaControl>().renderAlpha)
    {
            if(visibleStack.currentChildScript.partsAlphaControls.Length != 0){
          for (int i = 0; i < visibleStack.currentChildScript.partsAlphaControls.Length; i++) {
                            visibleStack.currentChildScript.partsAlphaControls[i].renderAlpha = finallocalProgress;
                        }
    }
    else{
        visibleStack.currentItem.GetComponentInChildren<AlphaControl>().renderAlpha =finallocalProgress;
    }
     }
     else if(finallocalProgress < prevFinallocalProgress && finallocalProgress < visibleStack.currentItem.GetComponentInChildren<AlphaControl>().renderAlpha)
    {
                if(visibleStack.currentChildScript.partsAlphaControls.Length != 0){
          for (int i = 0; i < visibleStack.currentChildScript.partsAlphaControls.Length; i++) {
                            visibleStack.currentChildScript.partsAlphaControls[i].renderAlpha = finallocalProgress;
                        }
    }
    else{
        visibleStack.currentItem.GetComponentInChildren<AlphaControl>().renderAlpha =finallocalProgress;
    }
    
     }
    }



    foreach(GameObject visibleObject in finalParts){



     if (finallocalProgress > prevFinallocalProgress && finallocalProgress >= visibleObject.GetComponentInChildren<AlphaControl>().renderAlpha)
    {
            visibleObject.GetComponentInChildren<AlphaControl>().renderAlpha = finallocalProgress;


     }
     else if(finallocalProgress < prevFinallocalProgress && finallocalProgress < visibleObject.GetComponentInChildren<AlphaControl>().renderAlpha)
    {
            visibleObject.GetComponentInChildren<AlphaControl>().renderAlpha = finallocalProgress;
     }
        
    }

     // While the final step runs, every enabled collider is switched off.
     foreach(Collider2D col in enabledColliders){
        if(col){
            col.enabled = false;
        }
    }


    // Updated only during the final step; the return skips the normal pass and the finalStartAlpha
    // capture.
    prevFinallocalProgress = finallocalProgress;
    active = localProgress > 0;

    return;
}
}





	    	// Normal pass: hidden stacks go to 0, and visible stacks and parts go to localProgress
	    	// clamped to 0..1. A stack whose current child has part controls has each part set;
	    	// otherwise the first AlphaControl under its current item is set.
	    	foreach(SwipeStackNewBehaviour hiddenStack in hiddenStacks){
	    		if(hiddenStack.currentChildScript.partsAlphaControls.Length != 0){
	            	for (int i = 0; i < hiddenStack.currentChildScript.partsAlphaControls.Length; i++) {
	                            hiddenStack.currentChildScript.partsAlphaControls[i].renderAlpha = 0;
	                        }
	            }
	            else{
	        		hiddenStack.currentItem.GetComponentInChildren<AlphaControl>().renderAlpha = 0;
	
	            }
	    				

	    	}

	    	foreach(Collider2D col in enabledColliders){
		    	if(col){
		    		col.enabled = true;
		    	}

		    	if(col && col.GetComponentInParent<SwipeStackNewBehaviour>()){
		    		// The enclosing stack's background follows localProgress while its collider is
		    		// on; for disabled colliders it drops to 0.
		    		col.GetComponentInParent<SwipeStackNewBehaviour>().backgroundObject.GetComponent<AlphaControl>().renderAlpha = Mathf.Clamp01(localProgress);
		    	}


	    	}

	    	foreach(Collider2D col in disabledColliders){
		    	if(col){
		    		col.enabled = false;
		    	}

		    	if(col && col.GetComponentInParent<SwipeStackNewBehaviour>()){
		    		col.GetComponentInParent<SwipeStackNewBehaviour>().backgroundObject.GetComponent<AlphaControl>().renderAlpha = 0;
		    	}
	    	}

	        foreach(SwipeStackNewBehaviour visibleStack in visibleStacks){
	    		if(visibleStack.currentChildScript.partsAlphaControls.Length != 0){
	            	for (int i = 0; i < visibleStack.currentChildScript.partsAlphaControls.Length; i++) {
	                            visibleStack.currentChildScript.partsAlphaControls[i].renderAlpha = Mathf.Clamp01(localProgress);
	                        }
	            }
	            else{
	        		visibleStack.currentItem.GetComponentInChildren<AlphaControl>().renderAlpha = Mathf.Clamp01(localProgress);
	            }
	    	}

	        foreach(GameObject visibleObject in visibleParts){
	    		if(visibleObject){

	        		visibleObject.GetComponentInChildren<AlphaControl>().renderAlpha = Mathf.Clamp01(localProgress);
	    		}
	    	}

	    	foreach(GameObject hiddenObject in hiddenParts){
	    		if(hiddenObject){
		    		// instantHide drops hidden parts straight to 0 instead of fading them as 1 -
		    		// localProgress (progress 0.3 leaves them at 0.7).
		    		hiddenObject.GetComponentInChildren<AlphaControl>().renderAlpha = instantHide ? 0 :1-Mathf.Clamp01(localProgress);
	    		}
	    	}
	    	

	    	if(bridge){
	    	if(bridgeController && bridgeController.enabled){

    	// A stack counts as moving when its current item's clipName differs from the item's name
    	// plus the bridge's suffix for that stack.
    	fbFirstMoving = bridgeController.firstStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>().clipName !=
             bridgeController.firstStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + bridgeController.swipeAnimSuffix[0] ? true : false;

    	fbSecondMoving = bridgeController.secondStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>().clipName !=
            bridgeController.secondStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + bridgeController.swipeAnimSuffix[1] ? true : false;


 
    // Acts only when some moving stack is marked not visible. Each moving stack is then set:
    // visible ones to (1 - bridge progress) * localProgress, the others to bridge progress. With
    // 0.3 and 0.8, they get 0.56 and 0.3.
    if(fbFirstMoving && !fbFirstVisble ||  fbSecondMoving && !fbSecondVisble ){
    	    		if(fbFirstMoving){
    		    		if(firstB_firstS_swipeScript.currentChildScript.partsAlphaControls.Length != 0){
		            	for (int i = 0; i < firstB_firstS_swipeScript.currentChildScript.partsAlphaControls.Length; i++) {
		                            firstB_firstS_swipeScript.currentChildScript.partsAlphaControls[i].renderAlpha =  fbFirstVisble ? (1f-bridgeController.animationProgress) *Mathf.Clamp01(localProgress): bridgeController.animationProgress;
		                        }
			            	}
			            	else{
				        		bridgeController.firstStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponentInChildren<AlphaControl>().renderAlpha =  fbFirstVisble ? (1f-bridgeController.animationProgress) *Mathf.Clamp01(localProgress): bridgeController.animationProgress;
				            }
    	    		}

    	    		if(fbSecondMoving){
    		    		if(firstB_secondS_swipeScript.currentChildScript.partsAlphaControls.Length != 0){
		            	for (int i = 0; i < firstB_secondS_swipeScript.currentChildScript.partsAlphaControls.Length; i++) {
		                            firstB_secondS_swipeScript.currentChildScript.partsAlphaControls[i].renderAlpha = fbSecondVisble ? (1f-bridgeController.animationProgress)*Mathf.Clamp01(localProgress) : bridgeController.animationProgress;
		                        }
			            	}
			            	else{
				        		bridgeController.secondStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponentInChildren<AlphaControl>().renderAlpha =  fbSecondVisble ? (1f-bridgeController.animationProgress) *Mathf.Clamp01(localProgress): bridgeController.animationProgress;
				            }
    	    		}
    }


	    	}

   	    	if(slaveBridgeController && slaveBridgeController.enabled){

    	sbFirstMoving = slaveBridgeController.firstStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>().clipName !=
             slaveBridgeController.firstStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + slaveBridgeController.swipeAnimSuffix[0] ? true : false;



    	sbSecondMoving = slaveBridgeController.secondStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>().clipName !=
            slaveBridgeController.secondStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + slaveBridgeController.swipeAnimSuffix[1] ? true : false;


 
    		// By operator precedence this reads ((!fbFirstMoving || !serial) && sbFirstMoving &&
    		// !sbFirstVisble) || (sbSecondMoving && !sbSecondVisble). In serial mode, only the
    		// first-stack clause depends on the main bridge's first stack being still.
    		if ((!fbFirstMoving || !serial) && (sbFirstMoving && !sbFirstVisble) || sbSecondMoving && !sbSecondVisble) {
    	    		if(sbFirstMoving){
    		    		if(secondB_firstS_swipeScript.currentChildScript.partsAlphaControls.Length != 0){
		            	for (int i = 0; i < secondB_firstS_swipeScript.currentChildScript.partsAlphaControls.Length; i++) {
		                            secondB_firstS_swipeScript.currentChildScript.partsAlphaControls[i].renderAlpha =  sbFirstVisble ? 
		                            (1f-slaveBridgeController.animationProgress) *Mathf.Clamp01(localProgress) :  slaveBridgeController.animationProgress;
		                        }
			            	}
			            	else{
				            			slaveBridgeController.firstStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponentInChildren<AlphaControl>().renderAlpha =   sbFirstVisble ? 
				                    (1f-slaveBridgeController.animationProgress) *Mathf.Clamp01(localProgress) :slaveBridgeController.animationProgress;
				            
			            	}
    	    		}

    	    		if(sbSecondMoving){
    		    		if(secondB_secondS_swipeScript.currentChildScript.partsAlphaControls.Length != 0){
		            	for (int i = 0; i < secondB_secondS_swipeScript.currentChildScript.partsAlphaControls.Length; i++) {
		                            secondB_secondS_swipeScript.currentChildScript.partsAlphaControls[i].renderAlpha =  sbSecondVisble ?(1f-slaveBridgeController.animationProgress)*Mathf.Clamp01(localProgress) :  slaveBridgeController.animationProgress;
		                        }
			            	}
			            	else{
			            		slaveBridgeController.secondStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponentInChildren<AlphaControl>().renderAlpha =sbSecondVisble ? (1f-slaveBridgeController.animationProgress) * Mathf.Clamp01(localProgress): slaveBridgeController.animationProgress;
			            	}
    	    		}
    		}

    	    }
    	}



          // Uses the same moving test and alpha formula, with the bridge's own swipe names. It
          // always writes the first AlphaControl under each current item.
          if(tripleBridgeController){
          	 bool tLeftMoving = tripleBridgeController.leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>().clipName != tripleBridgeController.leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + tripleBridgeController.leftSwipeName ? true : false;
				bool tCenterMoving = tripleBridgeController.centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>().clipName != tripleBridgeController.centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + tripleBridgeController.centerSwipeName ? true : false;
				bool tRightMoving = tripleBridgeController.rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponent<swipeObjectAnimation>().clipName != tripleBridgeController.rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem.name + tripleBridgeController.rightSwipeName ? true : false;

    if(tLeftMoving && !tLeftVisible ||  tCenterMoving && !tCenterVisible || tRightMoving && !tRightVisible){
    	    		if(tLeftMoving){
				        		tripleBridgeController.leftStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponentInChildren<AlphaControl>().renderAlpha =  tLeftVisible ? (1f-tripleBridgeController.animationProgress) *Mathf.Clamp01(localProgress): tripleBridgeController.animationProgress;
    	    		}

    	    		if(tCenterMoving){
				        		tripleBridgeController.centerStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponentInChildren<AlphaControl>().renderAlpha =  tCenterVisible ? (1f-tripleBridgeController.animationProgress) *Mathf.Clamp01(localProgress): tripleBridgeController.animationProgress;
    	    		}

    	    		if(tRightMoving){
				        		tripleBridgeController.rightStack.GetComponent<SwipeStackNewBehaviour>().currentItem.GetComponentInChildren<AlphaControl>().renderAlpha =  tRightVisible ? (1f-tripleBridgeController.animationProgress) *Mathf.Clamp01(localProgress): tripleBridgeController.animationProgress;
    	    		}
    }

          }

// Reached only on frames that did not return from the final step.
if (finalPoint) {
 for(int i = 0; i < finalStacks.Length; i++){
    finalStartAlpha[i] = finalStacks[i].currentItem.GetComponentInChildren<AlphaControl>().renderAlpha;
 }
}

}
    // Set even while inactive, so once localProgress rises above 0 the pass runs again on the next
    // frame.
    active = localProgress > 0;

    }
}
