using UnityEngine;

using DG.Tweening;

public class LevelSettlementRewardPanel : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	public void onBoxOpen()
	{
	}

    /// <summary>
    /// Called by the reward panel's animation to play the box sound.
    /// </summary>
    public void onBoxFly() {
        AudioManager.PlayOneShot(eAudioId.levelUp_box);
    }


}
