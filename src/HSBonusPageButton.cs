/*
 * Drives one page button of a paged hidden-story view. Each frame it turns the camera container's
 * x position into a 0..1 closeness to this page's point, and uses it to set three icons' alpha
 * between half and full. While the page is unchecked, the icons blink. When the container settles
 * on this page's point, the completion data is written to PlayerPrefs once. Tapping the button
 * asks the camera controller to move to this page.
 */
using UnityEngine;
using UnityEngine.UI;

public class HSBonusPageButton : MonoBehaviour
{
    public HSCameraController hsCamController;
    public HiddenStoryBehaviour hsBehaviourScript;
    public int pageIndex;
    private float blinkMult = 1.5f;
    /// <summary>
    /// False makes the icons blink and arms the one-time save in Update, which sets it back to
    /// true.
    /// </summary>
    public bool pageChacked = true;
    private GameObject menuController;
    private float pos;
    private float progressPoint;
    private float progress;
    public GameObject portalIconInCircle;
    public GameObject portalIconOutCircle;
    public GameObject lockIcon;
    private AlphaControl portalIconInCircleAC, portalIconOutCircleAC, lockIconAC;
    private float iconOutPosX = -50;
    public int pagesCompletedCounter;
    [HideInInspector]
    public Animator animator;
    void Start()
    {
        animator = GetComponent<Animator>(); 
        menuController= GameObject.Find("MenuController");
        portalIconInCircleAC = portalIconInCircle.GetComponent<AlphaControl>();
        portalIconOutCircleAC = portalIconOutCircle.GetComponent<AlphaControl>();
        lockIconAC = lockIcon.GetComponent<AlphaControl>();
    }  

    // Update is called once per frame
    void Update()
    {
     pos=hsCamController.containerPos.x;
      progressPoint = hsCamController.points[pageIndex];
     // Progress interpolates from the neighbouring point on the side the container is on to this
     // page's point. With this page at 10, the next at 20 and pos 15, progress is 0.5.
     if(pos - progressPoint > 0){
      progress =Mathf.InverseLerp(hsCamController.points[pageIndex + 1],progressPoint,pos);
     }
     else if(pos - progressPoint < 0){
       progress =Mathf.InverseLerp(hsCamController.points[pageIndex - 1],progressPoint,pos);
     }
     else{
        progress =1;
     }

    if(!pageChacked){
       
        // Saves only when the container sits exactly on this point and that point is also the
        // nearest point, so passing through mid-scroll does not count.
        if(hsCamController.containerPos.x == hsCamController.points[pageIndex] && hsCamController.points[pageIndex] == hsCamController.nearestPoint){
             if(lockIconAC.renderAlpha > 0 || portalIconInCircleAC.renderAlpha > 0 ) {
                   hsBehaviourScript.pagesCompleted = pagesCompletedCounter;
                   PlayerPrefs.SetInt("HSPagesCompleted", hsBehaviourScript.pagesCompleted);
                   PlayerPrefs.SetString("HSPagesСompleteness", hsBehaviourScript.hiddenStoryCloseButton.GetComponent<HiddenStoryBackButton>().newHSPagesСompleteness);
                   PlayerPrefs.Save();
                   hsBehaviourScript.hsPortalParts.pageCompleted();
                pageChacked = true;
            } 
        }
        
    }


    // Raises progress to the ping-pong value whenever that is higher, so the icons pulse up to
    // full alpha without dropping below the scroll level.
    if(progress < Mathf.PingPong(Time.time * blinkMult,1) && !pageChacked){

        progress = Mathf.PingPong(Time.time * blinkMult,1);

    }

    // Maps progress 0..1 onto 0.5..1, so the icons stay half visible away from the page.
    lockIconAC.relativeAlpha = Mathf.Lerp(0.5f,1,progress);
    portalIconInCircleAC.relativeAlpha = Mathf.Lerp(0.5f,1,progress);
    portalIconOutCircleAC.relativeAlpha = Mathf.Lerp(0.5f,1,progress);
    }

    void OnMouseDown(){
        hsCamController.MoveToPage(pageIndex);

        
      if (PlayerPrefs.GetInt("SoundEnabled") == 1){
             menuController.GetComponent<AudioSource>().PlayOneShot(menuController.GetComponent<MenuBehaviour>().singleButtonSound,menuController.GetComponent<MenuBehaviour>().buttonSoundVol);
        }
      
         
        if (PlayerPrefs.GetInt("HapticEnabled") == 1)
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        }
     }


    /// <summary>
    /// Swaps which icon sits at local x 0. When true, the portal icon's parent goes to 0 and the
    /// lock goes to iconOutPosX; otherwise the reverse. The y and z values are kept.
    /// </summary>
    public void moveIcons(bool portalVisible){
        
        if (portalVisible) {
            portalIconInCircle.transform.parent.transform.localPosition = new Vector3(0,portalIconInCircle.transform.parent.transform.localPosition.y, portalIconInCircle.transform.parent.transform.localPosition.z);
                lockIcon.transform.localPosition = new Vector3(iconOutPosX,lockIcon.transform.localPosition.y, lockIcon.transform.localPosition.z);
        }
        else {
             portalIconInCircle.transform.parent.transform.localPosition = new Vector3(iconOutPosX,portalIconInCircle.transform.parent.transform.localPosition.y, portalIconInCircle.transform.parent.transform.localPosition.z);
                lockIcon.transform.localPosition = new Vector3(0,lockIcon.transform.localPosition.y, lockIcon.transform.localPosition.z);
        }
    }

}
