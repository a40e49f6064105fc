/*
 * Loads JPG and PNG files from disk into Texture2D objects and keeps loaded ones in two fixed-size
 * static caches keyed by resolved path, so a file is not decoded twice. Textures below 257 px on
 * both sides that load while overallinterface.IamInAGame is set go to the 120-slot game cache; all
 * others go to the 100-slot general cache. When a cache is full, every texture in it is destroyed
 * and filling restarts at slot 0. ClearTextureStack empties the general cache, and the game cache
 * only outside a game or after it passed 80%. LoadTexture skips the caches.
 */
using UnityEngine;
using System;
using System.Linq;
using System.IO;
using System.Xml.XPath;

public class texturestack : MonoBehaviour {
	/// <summary>
	/// The texture and path arrays are parallel: slot i of each describes the same entry, and the
	/// index counts the used slots.
	/// </summary>
	static int maxtextures=100;
	public static int ClearTextureStackIndex=0;
	public static Texture2D[] ClearTextureStackTextures=new Texture2D[maxtextures];
	public static string[] ClearTextureStackTexturesPaths=new string[maxtextures];
	
	static int maxtextures_Game=120;
	public static int ClearTextureStackIndex_Game=0;
	public static Texture2D[] ClearTextureStackTextures_Game=new Texture2D[maxtextures_Game];
	public static string[] ClearTextureStackTexturesPaths_Game=new string[maxtextures_Game];
	/// <summary>
	/// Set once the game cache reaches 80% (96 of 120), and reset when that cache is cleared.
	/// </summary>
	public static bool  overflowwarning=false;
	public static Texture2D LoadTexture (string path,bool textureNonReadable=true) {		
		Texture2D texture = null;
		path=LoadTextureGetPath(path);
		if(path==null)
		{
			return null;
		}
		byte[] fileData = File.ReadAllBytes(path);
		// Paths containing ".png" get RGBA32, which keeps alpha; all others get RGB24. LoadImage
		// resizes the 0×0 texture, and its second argument marks the texture non-readable.
		if(path.Contains(".png"))
		{
			texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
		}
		else
		{
			texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
		}
		texture.filterMode = FilterMode.Bilinear;
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.LoadImage(fileData,textureNonReadable);
		fileData=null;
		return texture;
	}
	static void Clear()
	{
		for(int i=0;i<ClearTextureStackIndex;i++)
		{
			logger.LogText("- Clear Txt:"+ClearTextureStackTexturesPaths[i].Replace(Application.persistentDataPath,string.Empty),logger.debugtype.NOTSET);
			// DestroyImmediate frees the texture right away, so any other holder of this reference
			// then sees a destroyed object.
			Texture2D.DestroyImmediate(ClearTextureStackTextures[i]);
			ClearTextureStackTextures[i]=null;
			ClearTextureStackTexturesPaths[i]=string.Empty;
		}
		ClearTextureStackIndex=0;
	}
	static void Clear_Game()
	{
		for(int i=0;i<ClearTextureStackIndex_Game;i++)
		{
			logger.LogText("- Clear Txt:"+ClearTextureStackTexturesPaths_Game[i].Replace(Application.persistentDataPath,string.Empty),logger.debugtype.NOTSET);
			Texture2D.DestroyImmediate(ClearTextureStackTextures_Game[i]);
			ClearTextureStackTextures_Game[i]=null;
			ClearTextureStackTexturesPaths_Game[i]=string.Empty;
		}
		overflowwarning=false;
		ClearTextureStackIndex_Game=0;
	}
	public static Texture2D TextureStackExist(string path)
	{
		for(int i=0;i<ClearTextureStackIndex;i++)
		{
			if(ClearTextureStackTexturesPaths[i]==path)
			{
				return ClearTextureStackTextures[i];
			}
		}
		for(int i=0;i<ClearTextureStackIndex_Game;i++)
		{
			if(ClearTextureStackTexturesPaths_Game[i]==path)
			{
				return ClearTextureStackTextures_Game[i];
			}
		}
		return null;
	}
	public static void TextureStackAdd(Texture2D texture,string path)
	{
		logger.LogText("+ Txt stack:"+path.Replace(Application.persistentDataPath,string.Empty),logger.debugtype.NOTSET);
		// For example, a 256×256 texture loaded in a game goes to the game cache, while a 257-wide
		// one goes to the general cache.
		if(overallinterface.IamInAGame&&texture.width<257&&texture.height<257)
		{
			if(ClearTextureStackIndex_Game>=(((maxtextures_Game*80)/100)))
			{
				overflowwarning=true;
			}
			if(ClearTextureStackIndex_Game>=maxtextures_Game)
			{
				// A full cache is emptied entirely, not just its oldest entry, before the new
				// texture takes slot 0.
				Clear_Game();
			}
			ClearTextureStackTextures_Game[ClearTextureStackIndex_Game]=texture;
			ClearTextureStackTexturesPaths_Game[ClearTextureStackIndex_Game]=path;
			ClearTextureStackIndex_Game++;
		}
		else
		{
			if(ClearTextureStackIndex>=maxtextures)
			{
				Clear();
			}
			ClearTextureStackTextures[ClearTextureStackIndex]=texture;
			ClearTextureStackTexturesPaths[ClearTextureStackIndex]=path;
			ClearTextureStackIndex++;
		}
	}
	public static void ClearTextureStackAll()
	{
		Clear();
		Clear_Game();
	}
	public static void ClearTextureStack()
	{
		Clear();
		if(!overallinterface.IamInAGame||overflowwarning)
		{
			Clear_Game();
		}
	}
	
	
	//jpg and png types support
	public static string LoadTextureGetPath(string path)
	{
		// While the file is missing, tries the other extension, then drops one folder level while
		// keeping the file name. For example, "a/b/c/x.png" becomes "a/b/x.png" and then
		// "a/x.png". It returns null once no "/" is left.
		while(!File.Exists(path))
		{
			if(path.Contains(".png"))
			{
				if(File.Exists(path.Replace(".png",".jpg")))
				{
					path=path.Replace(".png",".jpg");
					break;
				}
			}
			if(path.Contains(".jpg"))
			{
				if(File.Exists(path.Replace(".jpg",".png")))
				{
					path=path.Replace(".jpg",".png");
					break;
				}
			}
			if(!path.Contains("/"))
			{
				return null;
			}
			string filename=path.Substring(path.LastIndexOf("/")+1);
			
			path=path.Substring(0,path.LastIndexOf("/"));
			if(!path.Contains("/"))
			{
				return null;
			}
			path=path.Substring(0,path.LastIndexOf("/"))+"/"+filename;
		}
		return path;
	}
	//keeping a stack so we don't use too much memory
	public static string loadedtexturepath=string.Empty;
	public static Texture2D LoadTextureStackFile (string path,bool textureNonReadable=true) {		
		Texture2D texture = null;
		path=LoadTextureGetPath(path);
		// Records the resolved path, or null, of the latest request, even on a cache hit.
		loadedtexturepath=path;
		texture=TextureStackExist(path);
		// Unity's object test also treats a destroyed texture as absent, so the file is loaded
		// again. A null path finds no entry and fails File.Exists, which returns null.
		if(!texture)
		{
			if(!File.Exists(path))
			{
				return null;
			}
			byte[] fileData = File.ReadAllBytes(path);
			if(path.Contains(".png"))
			{
				texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
			}
			else
			{
				texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
			}
			texture.filterMode = FilterMode.Bilinear;
			texture.wrapMode = TextureWrapMode.Clamp;
			// Even when decoding fails, the texture is still cached and returned.
			if(!texture.LoadImage(fileData,textureNonReadable))//mark texture non readable for memory management
			{
				Debug.Log("Failed To Load:"+path);
			}
			TextureStackAdd(texture,path);
			fileData=null;
		}
		return texture;
	}
}
