using UnityEngine;

public class togglescriptTest_Welberex : buttonswap {
    public TextMesh[] toggles;
    int selectedValue;
    bool refreshTime;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	    if (refreshTime) {
            //set all text ob black
            //set the selected text to white
            for (int i = 0; i < toggles.Length;i++ ) {
                if (i == selectedValue) {
                    toggles[i].color = Color.white;

                    if (i==0) { // downloaded games
                        bufferme.SetInt("filter_downloadonly", 1);
                        bufferme.SetInt("filter_mostpopular", 0);
                    }

                    if (i == 1) { // most played games
                        bufferme.SetInt("filter_downloadonly", 0);
                        bufferme.SetInt("filter_mostpopular", 1);
                    }

                } else {
                    toggles[i].color = Color.black;
                }
            }
            refreshTime = false;
            bufferme.SetInt("refreshpopulation", 1);
        }
        this._Update();
    }

    public override void ButtonPressed() {
        base.ButtonPressed();

        selectedValue++;
        if (selectedValue > toggles.Length - 1)
            selectedValue = 0;

        refreshTime = true;

    }
}
