/*
 * Stores contacts in bufferme under keys ending in their list index (contactc_0, FirstName_0,
 * email1_0, …) and writes each photo to persistentDataPath/ContactImages/contact_<i>.png. Loading
 * and clearing both walk indexes upward from 0 and stop at the first index whose contactc_ marker
 * is missing, so stored contacts must form an unbroken run. Saving and loading also decode each
 * photo into a Texture2D and register it with texturestack.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public static class ContactsHelper
{
	/// <summary>
	/// Only the first three emails and the first phone number are kept. Names that are null or
	/// empty are not written.
	/// </summary>
	public static void SaveContacts(List<Contact> list)
	{
		if(!Directory.Exists(Application.persistentDataPath+"/ContactImages")){
			Directory.CreateDirectory(Application.persistentDataPath+"/ContactImages");
		}
		
		int i = 0;
		foreach(Contact contac in list ){
			// The load and clear loops look for this marker; saving three contacts sets
			// contactc_0, contactc_1 and contactc_2.
			bufferme.SetInt ("contactc_"+i,1);
			if(contac.Emailes.Count>0)
				bufferme.SetString ("email1_"+i,contac.Emailes[0]);
			if(contac.Emailes.Count>1)
				bufferme.SetString ("email2_"+i,contac.Emailes[1]);
			if(contac.Emailes.Count>2)
				bufferme.SetString ("email3_"+i,contac.Emailes[2]);
			
			
			if(!string.IsNullOrEmpty(contac.FirstName ))
				bufferme.SetString ("FirstName_"+i,contac.FirstName);
			
			if(!string.IsNullOrEmpty(contac.LastName ))
				bufferme.SetString ("LastName_"+i,contac.LastName);
			
			if(contac.Phones.Count>0 )
				bufferme.SetString ("Phone_"+i,contac.Phones[0]);
			
			// A non-null but empty Photo writes no file but still gets a texture. LoadImage
			// replaces the 4x4 placeholder size with the decoded image's size.
			if(contac.Photo!=null){
				if(contac.Photo.Length>0){
					File.WriteAllBytes(
						Application.persistentDataPath
						+"/ContactImages/contact_"+i+".png",
						contac.Photo);
					
				}
				contac.PhotoTexture = new Texture2D(4,4);
				contac.PhotoTexture.LoadImage(contac.Photo);
				texturestack.TextureStackAdd(contac.PhotoTexture,"ContactsHelper.cs load contact image...");
			}
			
			i++;
		}
	}
	
	public static List<Contact> LoadLocalContacts()
	{
		bool database = true;
		int i = 0;
		List<Contact> tmp = new List<Contact>();
		// With markers present for indexes 0, 1 and 3, only contacts 0 and 1 are returned, because
		// the scan ends at the missing index 2.
		while(database){
			if(bufferme.HasKey("contactc_"+i)){
				Contact newone = new Contact();
				
				if( bufferme.HasKey("FirstName_"+i))
					newone.FirstName = bufferme.GetString("FirstName_"+i);
				
				if( bufferme.HasKey("LastName_"+i))
					newone.LastName = bufferme.GetString("LastName_"+i);
				
				if( bufferme.HasKey("email1_"+i))
					newone.Emailes.Add(bufferme.GetString("email1_"+i));
				if( bufferme.HasKey("email2_"+i))
					newone.Emailes.Add(bufferme.GetString("email2_"+i));
				if( bufferme.HasKey("email3_"+i))
					newone.Emailes.Add(bufferme.GetString("email3_"+i));
				
				if( bufferme.HasKey("Phone_"+i))
					newone.Phones.Add(bufferme.GetString("Phone_"+i));
				
				// Photo is set only from this file, so a contact with no saved image keeps Photo
				// null and gets no texture.
				if(File.Exists(Application.persistentDataPath+"/ContactImages/contact_"+i+".png"))
					newone.Photo = 	File.ReadAllBytes(Application.persistentDataPath+"/ContactImages/contact_"+i+".png");
				
				if(newone.Photo!=null){
					newone.PhotoTexture = new Texture2D(4,4);
					newone.PhotoTexture.LoadImage(newone.Photo);
					texturestack.TextureStackAdd(newone.PhotoTexture,"ContactsHelper.cs load contact image...");
				}
				
				tmp.Add(newone);
				
				i++;
			}else{
				database = false;
			}
		}
		
		return tmp;
	}
	
	public static void ClearLocalContacts()
	{
		bool database = true;
		int i 	= 0;
		
		while(database){
			if(bufferme.HasKey("contactc_"+i)){
				if(bufferme.HasKey("FirstName_"+i))
					bufferme.DeleteKey("FirstName_"+i);
				if(bufferme.HasKey("LastName_"+i))
					bufferme.DeleteKey("LastName_"+i);
				if(bufferme.HasKey("email1_"+i))
					bufferme.DeleteKey("email1_"+i);
				if(bufferme.HasKey("email2_"+i))
					bufferme.DeleteKey("email2_"+i);
				if(bufferme.HasKey("email3_"+i))
					bufferme.DeleteKey("email3_"+i);
				if(bufferme.HasKey("Phone_"+i))
					bufferme.DeleteKey("Phone_"+i);
				
				// doing image down her so we can delete all files marked for deletion
				if(File.Exists(Application.persistentDataPath+"/ContactImages/contact_"+i+".png")){
					File.Delete
						(Application.persistentDataPath+"/ContactImages/contact_"+i+".png");
				}
				
				// do this on the bottom so we can delete all files marked for deletion
				bufferme.DeleteKey("contactc_"+i);
				// As in loading, keys stored after a gap in the indexes are left untouched.
				i++;
			}else{
				database = false;
			}
		}
	}
}
