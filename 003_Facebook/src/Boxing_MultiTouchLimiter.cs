/*
 * While more than two fingers touch the screen, disables both punch buttons and plays the warning
 * trigger, at most once every five seconds. With two or fewer touches, both buttons are re-enabled
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boxing_MultiTouchLimiter : MonoBehaviour {
    public Boxing_MultiTouchLimiter()
    {

    }
	
	public Button rightPunchButton;
	public Button leftPunchButton;
	
	public Animator warningAnimation;
	
	public bool warningMessageShowable = true;
	
	public void Update()
	{
		if(Input.touchCount > 2){
			
			if(warningMessageShowable){
				warningAnimation.SetTrigger ("ShowWarning");
				warningMessageShowable = false;
				// Re-arms the warning after 5 seconds, so holding many fingers down does not
				// retrigger it every frame.
				Invoke ("DisableWarningMessagesFor5Seconds", 5);
			}
			
			rightPunchButton.interactable = false;
			leftPunchButton.interactable = false;
		}else
		{
			rightPunchButton.interactable = true;
			leftPunchButton.interactable = true;
		}
	}
	
	private void DisableWarningMessagesFor5Seconds(){
		warningMessageShowable = true;
	}
}
