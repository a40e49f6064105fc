/*
 * Switches to a configured scene through OpenScene instead of OpenNextScene, skipping the switch
 * when that scene is already loaded.
 */
using UnityEngine;

public class button_jumptoscene_nostack : buttonswap
{
	public string scenetojump;

	private void Awake()
	{
		this._Awake();
		this.overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}

	public override void ButtonPressed()
	{
		base.ButtonPressed();
		if (this.scenetojump != overallinterface.loadedLevelname())
		{
			this.overall.OpenScene(this.scenetojump);
		}
	}
}
