/*
 * Sets the button's interactable flag and shows spriteOn on its Image when enabled, spriteOff when
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSwitchSprite : MonoBehaviour {
    public Sprite spriteOn;
    public Sprite spriteOff;

    public void SetButtonEnable(bool enable) {
        Button button = GetComponent<Button>();
        if (button == null) {
            return;
        }
        button.interactable = enable;
        Image image = button.gameObject.GetComponent<Image>();
        // Without an Image the interactable flag is still applied; only the sprite swap is
        // skipped.
        if (image == null) {
            return;
        }
        if (enable) {
            image.sprite = spriteOn;
        } else {
            image.sprite = spriteOff;
        }
    }
}
