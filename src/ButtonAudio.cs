/*
 * Plays audioId's sound on each click of the attached Button unless the object also has a
 * ButtonAudioIgnore component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonAudio : MonoBehaviour {
	public eAudioId audioId;
	private Button button;

	public UnityEngine.EventSystems.EventTriggerType eventTriggerType = UnityEngine.EventSystems.EventTriggerType.PointerClick;

	private void Awake() {
		button = base.GetComponent<Button>();
	}

	/// <summary>
	/// Removed again in OnDisable, so repeated enabling never stacks listeners.
	/// </summary>
	private void OnEnable() {
		button.onClick.AddListener(PlayOneShot);
	}

	private void OnDisable() {
		button.onClick.RemoveListener(PlayOneShot);
	}

	void PlayOneShot() {
		if(base.GetComponent<ButtonAudioIgnore>()==null)
			AudioManager.PlayOneShot(audioId);
	}
}
