/*
 * Slides a UI element up above the on-screen keyboard and back down when it closes, easing its
 * bottom edge toward a target height each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class moveWhenKeyboard : MonoBehaviour {

	public RectTransform targetToMove;
	
	bool wasVisible=false;
	float fieldHeight=0;
	
	float origPosition=90; // This is the old black magic number, so I'll keep it for non-text-input layouts
	float targetPos=0;
	
	public float publicTargetPos;
	
	bool movingUp=false;
	Canvas canvas;
	
	void Start()
	{
		canvas = FindObjectOfType<Canvas> ();
		
		fieldHeight = targetToMove.rect.height;
		// Bottom edge of the element: its centre minus half its height scaled by the canvas;
		// placeFromBottom reverses this.
		origPosition = targetToMove.position.y - fieldHeight/2*canvas.scaleFactor;
		targetPos = origPosition;

		InputField inputShadow = FindObjectOfType<InputField>();
		// Ending an edit lets the element ease back down.
		inputShadow.onEndEdit.AddListener(delegate { BeginWithMovingDown(); });
	}
	
	void Update()
	{
		InputField input = FindObjectOfType<InputField>();

		if(Input.GetKey(KeyCode.Return))
			input.DeactivateInputField();
	
		// Left Shift toggles the direction by hand.
		if (Input.GetKeyDown (KeyCode.LeftShift))
			movingUp = !movingUp;
		
		
		if (TouchScreenKeyboard.visible) {
			
			Rect area = TouchScreenKeyboard.area;
			// Heights of 1 or less are ignored; a real height is stored and jumped to directly.
			if(area.height>1)
			{
				bufferme.SetFloat("keyboard_height_when_up", TouchScreenKeyboard.area.height);
				targetPos = bufferme.GetFloat("keyboard_height_when_up");
				publicTargetPos = targetPos;
			}
			wasVisible = true;

		} else if (wasVisible) {
							
			wasVisible = false;
			movingUp = false;
			
		}
		
		if (movingUp) {
			// Smoothen out the different paces between different layouts (iphone 4 vs iphone 5/ipad)
			targetPos += (bufferme.GetFloat("keyboard_height_when_up") - targetPos)*0.15f;
		} else {
			// Smoothen out the different paces between different layouts (iphone 4 vs iphone 5/ipad)
			targetPos += (origPosition - targetPos)*0.15f;
		}
		
		float val = bufferme.GetFloat("keyboard_height_when_up");
		publicTargetPos = targetPos;
		placeFromBottom (targetPos);
	}

	private void placeFromBottom(float bottom)
	{
		Vector3 pos = targetToMove.position;
		pos.y = (bottom + fieldHeight/2*canvas.scaleFactor);
		targetToMove.position = pos;
	}

    public void BeginWithMovingUp()
    {
        movingUp = true;
    }
    public void BeginWithMovingDown()
    {
        movingUp = false;
    }

}
