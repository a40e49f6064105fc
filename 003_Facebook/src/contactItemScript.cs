/*
 * Every frame, Update sets a contact row icon. IsInTaltano shows Taltano in bluecolor first;
 * otherwise IsAlreadyinvited shows Letter at half alpha; otherwise the icon swaps between V and X
 * to match isSelected, which ButtonPressed flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class contactItemScript : MonoBehaviour {
	
	public Sprite V;
	public Sprite X;
	public Sprite Taltano;
	public Sprite Letter;
	public bool isSelected=true;
	public Image MyImage;
	public bool IsAlreadyinvited;
	public string phone;
	public string email;
	public string email2;
	public string email3;
	public bool IsInTaltano;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(IsInTaltano)
		{
			if(MyImage.sprite!=Taltano)
			{
				MyImage.color=BrandData.bluecolor;
				MyImage.sprite=Taltano;
				return;
			}
			else
				return;
		}
		if(IsAlreadyinvited)
		{
			if(MyImage)
			{
				MyImage.sprite=Letter;
				MyImage.color=BrandData.bluecolor;
				// The brand blue is kept and only its alpha is set to 0.5.
				MyImage.color = new Color(MyImage.color.r, MyImage.color.g, MyImage.color.b, 0.5f);
				return;
			}
			else
			{
				if(MyImage.sprite==Letter)
					return;
			}
		}
		// The swap happens only when the sprite is already V or X; any other sprite is left as it
		// is.
		if(MyImage.sprite==V && isSelected==false)
		{
			MyImage.sprite=X;
		}else if(MyImage.sprite==X && isSelected==true)
		{
			MyImage.sprite=V;
		}
	}
	
	public void ButtonPressed() {
		isSelected=!isSelected;
	}
}
