using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CielaSpike;
using Helpers;

public class scrollcontrollerV2 : MonoBehaviour {
	public RectTransform panel; //to hold the scroll panel
	public GameObject[] images;
	public RectTransform center; // Center to compare the distance for each button
	private float[] distances; // all buttons distance to the center

	private bool dragging = false;
	private int imageDistance = 0; //will hold the distance between the images

	private int minButtonNum = 0;
	private int copiedRight = 0;
	private bool OneTime = false;
	
	public GameObject currentImage = null; //the button altered
	private float distanceToLerp = 0f;
	public float fallBackSpeed = 40.0f;
	public float lerpmultiplyer = 1.0f;
	private float lerpMultiplier = 1.0f;

	private Vector2 mousedown;
	private Vector2 mouseup;
	private bool start = false;
	public bool touched = false;
	public bool Vertical = false;

	void Start ()
	{
		int imagesLength = images.Length; //saving the number of images
		distances = new float[imagesLength]; //giving the distances the size of number of images

		if(imageDistance<1)
		{
			CalculateImageDistance();
		}
	}
	
	public void CalculateImageDistance()
	{
		if(!Vertical)
		{
			imageDistance = (int)Mathf.Abs(images[1].GetComponent<RectTransform>().anchoredPosition.x-images[0].GetComponent<RectTransform>().anchoredPosition.x);
		}
		else
		{
			imageDistance = (int)Mathf.Abs(images[1].GetComponent<RectTransform>().anchoredPosition.y-images[0].GetComponent<RectTransform>().anchoredPosition.y);
		}
	}
	
	void Update ()
	{
		if(Vertical)
		{
			UpdateVertical();
		}
		else
		{
			UpdateHorizontal();
		}
		
	}
	
	private void UpdateVertical()
	{
		float nearestDistance = 999999f;
		for (int i = 0; i < images.Length; i++) //looping though the images
		{
			distances[i] = Mathf.Abs(center.transform.position.y - images[i].transform.position.y); //getting the distance between the center and the current image
			
		}

		if (currentImage == null) 
		{
			for (int i = 0; i < distances.Length; i++) //looping though distances
			{
				if (distances[i] < nearestDistance) //checking if the current selected button should change
				{
					nearestDistance = distances[i]; //closest distace holder now has the new distance
					currentImage = images[i]; //changing the currentimage to the closest one
				}
			}
		}
		
		if(!dragging) //if the player is not scrolling, snap to closest
		{
			if(OneTime)
			{
				Debug.Log(" selected = " + currentImage.name);
				GameObject[] sortedlist = images.OrderByDescending(it => it.transform.position.y).ToArray();
				
				if(Mathf.Abs(mousedown.y-mouseup.y) > imageDistance/8)
				{
					if(mouseup.y-mousedown.y < 0)
					{
						int i = Array.IndexOf(sortedlist, currentImage);
						currentImage = sortedlist[Mathf.Max(i-1, 0)];
					}
					else
					{
						int i = Array.IndexOf(sortedlist, currentImage);
						currentImage = sortedlist[i+1];
					}
				}
				
				for(int i = 0; i < sortedlist.Length; i++)
				{
					if(sortedlist[i] == currentImage)
					{
						if(i == sortedlist.Length-1)
						{
							sortedlist[0].transform.localPosition -= new Vector3(0, imageDistance*images.Length, 0);
						}
						if(i == 0)
						{
							sortedlist[sortedlist.Length-1].transform.localPosition += new Vector3(0, imageDistance*images.Length, 0);
						}
					}
				}
				
				OneTime = false;
			}
			
			LerpToImage(-(int)currentImage.transform.localPosition.y); //lerp to current image
		}
		else
		{
			mouseup = Input.mousePosition;
		}

	}
	
	private void UpdateHorizontal()
	{
		float nearestDistance = 999999f;
		for (int i = 0; i < images.Length; i++) //looping though the images
		{
			distances[i] = Mathf.Abs(center.transform.position.x - images[i].transform.position.x); //getting the distance between the center and the current image
			
		}

		if (currentImage == null) 
		{
			for (int i = 0; i < distances.Length; i++) //looping though distances
			{
				if (distances[i] < nearestDistance) //checking if the current selected button should change
				{
					nearestDistance = distances[i]; //closest distace holder now has the new distance
					currentImage = images[i]; //changing the currentimage to the closest one
				}
			}
		}
		
		if(!dragging) //if the player is not scrolling, snap to closest
		{
			if(OneTime)
			{
				Debug.Log(" selected = " + currentImage.name);
				Debug.Log(" lerpdistance = " + distanceToLerp);
				GameObject[] sortedlist = images.OrderBy(it => it.transform.position.x).ToArray();
				
				if(Mathf.Abs(mousedown.x-mouseup.x) > imageDistance/5)
				{
					if(mouseup.x-mousedown.x > 0)
					{
						int i = Array.IndexOf(sortedlist, currentImage);
						currentImage = sortedlist[Mathf.Max(i-1, 0)];
					}
					else
					{
						int i = Array.IndexOf(sortedlist, currentImage);
						currentImage = sortedlist[i+1];
					}
				}
				
				for(int i = 0; i < sortedlist.Length; i++)
				{
					if(sortedlist[i] == currentImage)
					{
						if(i == sortedlist.Length-1)
						{
							sortedlist[0].transform.localPosition += new Vector3(imageDistance*images.Length, 0, 0);
						}
						if(i == 0)
						{
							sortedlist[sortedlist.Length-1].transform.localPosition -= new Vector3(imageDistance*images.Length, 0, 0);
						}
					}
				}
				
				OneTime = false;
			}
			
			LerpToImage(-(int)currentImage.transform.localPosition.x); //lerp to current image
		}
		else
		{
			mouseup = Input.mousePosition;
		}

	}
	
	private void LerpToImage(int position)
	{
		if(!Vertical)
		{
			panel.transform.parent.GetComponent<ScrollRect>().inertia = false;
			float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * fallBackSpeed); //which direction to lerp the position
			Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y); //the position to lerp
			panel.anchoredPosition = newPosition;
			panel.transform.parent.GetComponent<ScrollRect>().velocity = Vector2.zero;
			panel.transform.parent.GetComponent<ScrollRect>().inertia = true;
		}
		else
		{
			panel.transform.parent.GetComponent<ScrollRect>().inertia = false;
			float newY = Mathf.Lerp(panel.anchoredPosition.y, position, Time.deltaTime * fallBackSpeed); //which direction to lerp the position
			Vector2 newPosition = new Vector2(panel.anchoredPosition.x, newY); //the position to lerp
			panel.anchoredPosition = newPosition;
			panel.transform.parent.GetComponent<ScrollRect>().velocity = Vector2.zero;
			panel.transform.parent.GetComponent<ScrollRect>().inertia = true;
		}
	}
	
	public void StartDragging()
	{
		touched = true;
		dragging = true;
		if(!start)
		{
			mousedown = Input.mousePosition;
			Debug.Log("mouse pos set.");
		}
		start = true;
		OneTime = false;
	}
	public void StopDrag()
	{
		start = false;
		dragging = false;
		OneTime = true;
	}
}
