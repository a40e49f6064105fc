/*
 * Fits TextMesh text into the box given by _wrapsize by adding words one at a time, reading the
 * renderer bounds after each word, and breaking the line when the width is reached; if the result
 * is too tall, characterSize shrinks by 5% and the whole pass runs again. Text arrives through
 * mynewtext, which Update hands to the FillAndWrap coroutine, and TryWrap is how other code sets
 * it. With multiblocks, overflowing text can move into a cloned object named "clone" placed below,
 * and that clone wraps the rest. Components in myfriends wait for each other and then all rewrap
 * at the smallest character size. Stretch mode pads lines with spaces to fill the width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class wraptextmesh : MonoBehaviour
{
	public bool stretch;
	public bool forcecolortoshader;
	public Vector3 _wrapsize=new Vector3(1,1,1);
	public bool _multi;
	public string mynewtext=string.Empty;
	public wraptextmesh[] myfriends;
	public bool wrapdone;
	bool alignmyfriends=true;
	void Awake()
	{
		// Narrow screens shrink the box width, e.g. 1080x2340 gives rat≈0.4615,
		// (0.56-0.4615)*1.6≈0.158, so _wrapsize.x≈0.842.
		float rat=(float)Screen.width/(float)Screen.height;
		if(rat<0.56f)
		{
			float widthratioy=(0.56f-rat)*1.6f;
			_wrapsize.x=1f-widthratioy;
		}
	}
	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForSeconds(0.1f);
		if(forcecolortoshader)
		{
			TextMesh tm=this.gameObject.GetComponent<TextMesh>();
			Color newcolor=tm.color;
			Renderer rend=this.gameObject.GetComponent<Renderer>();
			rend.material.SetColor("_Color",newcolor);
		}
	}
	void OnDrawGizmos() 
	{
		Gizmos.color = Color.red;
		Renderer rend=this.gameObject.GetComponent<Renderer>();
		TextMesh tm=this.gameObject.GetComponent<TextMesh>();
		Vector3 Sizing = rend.bounds.center;
		Gizmos.DrawWireCube(Sizing, _wrapsize);
	}

	void OnDisable()
	{
		TextMesh tm=this.gameObject.GetComponent<TextMesh>();
		tm.text=string.Empty;
	}
	// Update is called once per frame
	void Update ()
	{
		// A non-empty mynewtext is a wrap request, and it is cleared after starting the coroutine
		// so it runs once.
		if(mynewtext!=string.Empty)
		{
			StartCoroutine(FillAndWrap(mynewtext,_multi));
			mynewtext=string.Empty;
		}
		if(alignmyfriends)
		{
			// Friends whose parent is inactive are ignored both for waiting and for the minimum
			// size.
			if(wrapdone && myfriends!=null && myfriends.Length>0)
			{
				bool finito=true;
				float minsize=this.gameObject.GetComponent<TextMesh>().characterSize;
				foreach(wraptextmesh zz in myfriends)
				{
					if(zz.gameObject.transform.parent.gameObject.activeInHierarchy)
					{
						if(!zz.wrapdone)
						{
							finito=false;
						}
						TextMesh ttm=zz.gameObject.GetComponent<TextMesh>();
						if(ttm.characterSize<minsize)
						{
							minsize=ttm.characterSize;
						}
					}
				}
				if(finito)
				{
					foreach(wraptextmesh zz in myfriends)
					{
						if(zz.gameObject.transform.parent.gameObject.activeInHierarchy)
						{
							TextMesh ttm=zz.gameObject.GetComponent<TextMesh>();
							ttm.characterSize=minsize;
							// Feeding the text back through mynewtext makes each friend rewrap at
							// the shared size on its next Update; alignmyfriends then stays false,
							// so this happens once.
							zz.mynewtext=ttm.text;
						}
					}
					//now back me up
					TextMesh tm=this.gameObject.GetComponent<TextMesh>();
					tm.characterSize=minsize;
					mynewtext=tm.text;
					alignmyfriends=false;
				}
			}
		}
	}
	IEnumerator FillAndWrap(string text, bool multiblocks=false)
	{
		GameObject go=this.gameObject;
		float wrapwidth=_wrapsize.x;
		float height=_wrapsize.y;
		TextMesh tm=go.GetComponent<TextMesh>();
		// Without a TextMesh the wrap is marked done so that friends waiting on it are not held
		// up.
		if(tm==null)
		{
			wrapdone=true;
			yield break;
		}
		Font font = tm.font;
		float curwidth = 0;
		bool avoidlastline=false;
		string resetoriginaltext=string.Empty;
		string backmeup=string.Empty;
		if(multiblocks)
		{
			// Clones are renamed before Destroy because Unity destroys at the end of the frame,
			// and FindInChildren would otherwise keep returning the same object.
			if(go.name!="clone")
			{
				GameObject tryme=Helper.FindInChildren(go.transform.parent.gameObject,"clone");
				while(tryme!=null)
				{
					tryme.name="deleted";
					UnityEngine.Object.Destroy(tryme);
					tryme=Helper.FindInChildren(go.transform.parent.gameObject,"clone");
				}
			}
		}
		Renderer rend=go.GetComponent<Renderer>();
		// Texts shorter than 4 characters are shown unmeasured.
		if(text.Length<4)
		{
			tm.text=text;
			wrapdone=true;
			yield break;
		}
		if(tm.text.Length>4)
		{
			resetoriginaltext=tm.text;
		}
		// first stage
		string news=string.Empty;
		// In multiblock mode the first five overflows become normal line breaks, and the sixth
		// moves the rest into a clone unless fewer than 100 characters remain; in that case
		// loopskip goes negative and later overflows only break lines. Its value carries over to
		// every shrink pass and to stretch mode.
		int loopskip=5;
		// At most 19 shrinks happen, so the text can reach 0.95^19≈0.377 of its starting size.
		int avoidendless=20;
		Vector3 textSize;
		GameObject lastclone=null;
		while(true)
		{
			news=string.Empty;
			string curword=string.Empty;
			string allwords=text;
			while(true)
			{
				int SpacePos=allwords.IndexOf(' ');
				if(SpacePos==-1)
				{
					curword=allwords;
					allwords=string.Empty;
				}
				else
				{
					curword=allwords.Substring(0,SpacePos);
					allwords=allwords.Substring(SpacePos+1);
				}
				if(news!=string.Empty)
				{
					// The whole text is measured, but earlier lines already fit, so the bounds
					// width is that of the line being built.
					tm.text=news+" "+curword;
				}
				else
				{
					tm.text=curword;
				}
				Bounds textBounds=rend.bounds;
				textSize=textBounds.size;
				// An overflowing word always starts a new line, even when that word alone is wider
				// than the box.
				if(textSize.x<wrapwidth)
				{			
					if(news!=string.Empty)
					{
						news=news+" "+curword;
					}
					else
					{
						news=curword;
					}
				}
				else
				{
					if(multiblocks)
					{
						if(loopskip==0)
						{
							if(allwords.Length<100)
							{
								loopskip--;
								news=news+"\n"+curword;
							}
							else
							{
								// The clone is copied after the fitting text is set, moved down by
								// this block's height, and given the remaining words starting with
								// the overflow word.
								tm.text=news;
								if(lastclone!=null)
								{
									lastclone.name="deleted";
									UnityEngine.Object.Destroy(lastclone);
								}
								GameObject go2 =
								UnityEngine.Object.Instantiate(go);
								go2.transform.SetParent(go.transform.parent);
								go2.name="clone";
								lastclone=go2;
								Vector3 newpos=go.transform.position;
								newpos.y=newpos.y-rend.bounds.size.y;
								go2.transform.position=newpos;
								go2.transform.localScale=Vector3.one;
								wraptextmesh rest=go2.GetComponent<wraptextmesh>();
								if(rest!=null)
								{
									rest._multi=true;
									rest.mynewtext=curword+" "+allwords;
								}
								// This makes stretch mode pad this block's last line too, because
								// the text continues in the clone.
								avoidlastline=true;
								break;
							}
						}
						else
						{
							loopskip--;
							news=news+"\n"+curword;
						}
					}
					else
					{
						news=news+"\n"+curword;
					}
				}
				if(allwords==string.Empty)
				{
					break;
				}
			}
			// check if height is oke
			tm.text=news;
			Bounds heightbnds=rend.bounds;
			textSize=heightbnds.size;
			// If the text is too tall, it is rewrapped from the original text at the smaller size.
			if(textSize.y<height)
			{
				break;
			}
			avoidendless--;
			if(avoidendless==0)
			{
				break;
			}
			tm.characterSize*=0.95f;
		}
		game_scrollstoryboardtext.gettextheight=false;
		if(stretch)
		{
			// second stage
			resetoriginaltext=news;
			// Lines that do not end in . ? ! or a line break get spaces added between their words
			// until one more space would reach wrapwidth. The final line is left alone, and so is
			// a result of one line.
			string[] textlines=news.Split('\n');
			if(textlines.Length<2)
			{
				wrapdone=true;
				yield break;
			}
			news=string.Empty;
			int cntlines=0;
			while(cntlines<textlines.Length)
			{
				int point=textlines[cntlines].LastIndexOf(".");
				int quest=textlines[cntlines].LastIndexOf("?");
				int excla=textlines[cntlines].LastIndexOf("!");
				int enter=textlines[cntlines].LastIndexOf("\r");
				int enter2=textlines[cntlines].LastIndexOf("\n");
				int len=textlines[cntlines].Length-1;
				string newline=textlines[cntlines];
				bool lltest=cntlines<textlines.Length-1;
				if(avoidlastline)
				{
					lltest=true;
				}
				// Each LastIndexOf being less than len means that character is not the last one;
				// an empty line has len -1 and is skipped.
				if(point<len && quest<len	&& excla<len && enter<len && enter2<len	)
				{
					if(lltest)
					{
						string[] words=textlines[cntlines].Split(' ');
						if(words.Length>1)
						{
							int round=0;
							int roundtest=100;
							while(true)
							{
								roundtest--;
								if(roundtest<=0)
								{
									break;
								}
								// Spaces go round-robin after every word but the last, e.g. with
								// three words after word 0, then 1, then 0 again.
								words[round]+=" "; 
								string testline=words[0];
								for(int i=1;i<words.Length;i++)
								{
									testline+=" "+words[i];
								}
								tm.text=news+testline;
								textSize=rend.bounds.size;
								if(textSize.x>=wrapwidth)
								{
									break;
								}
								newline=testline;
								round++;
								if(round>=words.Length-1)
								{
									round=0;
								}
							}
						}
					}
				}
				if(cntlines>=24)
				{
					if(cntlines==24 && textlines.Length>25)
					{
						string tempo=news+"\n";
						for(int i=cntlines+1;i<textlines.Length;i++)
						{
							tempo+=textlines[i]+"\n";
						}
						resetoriginaltext=tempo;
					}
					if(loopskip==0)
					{
						loopskip=3;
						tm.text=resetoriginaltext;
						yield return new WaitForSeconds(0.03f);
					}
					else
					{
						loopskip--;
					}
				}
				news= news + newline + "\n";
				cntlines++;
			}
			tm.text=news;
		}
		game_scrollstoryboardtext.gettextheight=false;
		wrapdone=true;
	}
	
	/// <summary>
	/// If the object has no wraptextmesh, its TextMesh text is set directly; otherwise the wrap
	/// starts on the component's next Update.
	/// </summary>
	public static void TryWrap(GameObject go, string text, bool multi=false)
	{
		wraptextmesh wm=go.GetComponent<wraptextmesh>();
		if(wm==null)
		{
			TextMesh tm=go.GetComponent<TextMesh>();
			if(tm!=null)
			{
				tm.text=text;
			}
		}
		else
		{
			wm._multi=multi;
			wm.mynewtext=text;
		}
	}

}
