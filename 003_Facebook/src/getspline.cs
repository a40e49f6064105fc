/*
 * Converts each listed Resources text asset into a semicolon-separated point file under
 * StreamingAssets. Each file gets a size header line, then one line per "bc(x,y)" entry with y
 * flipped against a height of 1766.
 */
using UnityEngine;
using System;
using System.IO;
using Igor;
using MiniJSON;

public class getspline : MonoBehaviour {

    string[] convertnames = { "ChallengeMap_1", "ChallengeMap_2", "ChallengeMap_3", "ChallengeMap_4", "ChallengeMap_5", "ChallengeMap_6", "ChallengeMap_7", "ChallengeMap_8", "ChallengeMap_9" };

	void Start () {

        float mxsize = 1766f;
        float mysize = 1766f;
        string delim = ";";

        foreach (string s in convertnames) {

            string buffer = mxsize + delim + mxsize + "\n"; 

            Debug.Log("Trying : " + s);
            string dat = ((TextAsset)Resources.Load(s)).text;
            string[] spn = dat.Split('\n');
            foreach (string it in spn) {
                if (it.StartsWith("bc(")) {
                    string proc = it.Replace("bc(", string.Empty);
                    proc = proc.Replace(")", string.Empty);

                    string[] nodef = proc.Split(',');
                    float fy;
                    // If y fails to parse it becomes 0, so it is written as 1766 after the flip.
                    // For example, bc(10,266) gives "10;1500".
                    float.TryParse(nodef[1], out fy);

                    fy = mysize - fy;

                    buffer += nodef[0] + delim + fy + "\n";
                }
            }
         
            string mpath = Application.streamingAssetsPath + "/" + s + ".txt";
            File.WriteAllText(mpath, buffer);
            
        }


        Debug.Log("DONE");

    }
	
	
}
