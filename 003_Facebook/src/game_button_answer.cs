/*
 * Stores the index of the pressed answer button in the buffer key "button_answer", at most once
 * per challenge and only while the challenge has no saved answer.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using System;

public class game_button_answer : buttonswap
{
    
    public int buttonid;


    void Reset () 
    {
        // ボタンの名前から、IDを検索する
        // "buttonanswer1"については、 ID=0
        buttonid = Int32.Parse(this.name.Substring(this.name.Length - 1)) - 1;
    }
    
    void Awake () 
    {
        _Awake();
    }
    public override void ButtonPressed () 
	{
		base.ButtonPressed();
        
        
        // 多重クリック防止
        if (bufferme.HasKey("button_answer"))
        {
            return;
        }

        // We want the answer only one time:
        if (trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr", 0)) == "-1")
        {
            bufferme.SetInt("button_answer", buttonid); // クリック！
        }
    }
    
    
}
