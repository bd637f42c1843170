/*
 * Stores a night-mode flag in HPrefs, defaulting to true when unset, and notifies subscribers
 * registered through the singleton instance whenever changeNightMode writes it.
 */
using UnityEngine;

public class SkinManager : MonoSingleton<SkinManager> {
	public event System.Action OnSkinChangedEvent;
	
	public static bool isNightMode() {
		return HPrefs.GetValue<bool>("KEY_NIGHT_MODE", true);
	}

	public void changeNightMode(bool isNightMode) {
		HPrefs.SetValue<bool>("KEY_NIGHT_MODE", isNightMode);
		// Subscribers are notified on every call, even when the stored value did not change.
		onChangeNightMode();
	}

	public static void RegisterEvent(System.Action action) {
		// Once isQuit is set, the call returns without reaching Instance.
		if( isQuit ) {
			return;
		}

		Instance.OnSkinChangedEvent += action;
	}

	public static void UnRegisterEvent(System.Action action) {
		if( isQuit ) {
			return;
		}

		Instance.OnSkinChangedEvent -= action;
	}

	void onChangeNightMode() {
		if(OnSkinChangedEvent != null) {
			OnSkinChangedEvent();
		}
	}

}
