/*
 * Swaps the Image's sprite between the normal and night sprites of its SkinImageConfig on enable
 * and whenever SkinManager signals a skin change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SkinImage : MonoBehaviour
{
	public SkinImageConfig image;

	private Image mImage;
	public Image MImage
	{
		get
		{
			if (!mImage) { mImage = GetComponent<Image>(); }
			return mImage;
		}
	}

	void Awake()
	{
		// Registered from Awake until OnDestroy, so a disabled object still receives the event and
		// updates its sprite.
		SkinManager.RegisterEvent(Instance_onSkinChangedEvent);
	}

	void OnDestroy()
	{
		SkinManager.UnRegisterEvent(Instance_onSkinChangedEvent);
	}

	void OnEnable()
	{
		UpdateColor();
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
	void UpdateColor()
	{
		bool isNightMode = SkinManager.isNightMode();
		if (!isNightMode)
		{
			MImage.sprite = image.mormalImage;
		}
		else
		{
			MImage.sprite = image.nightImage;
		}
	}

	void Instance_onSkinChangedEvent()
	{
		UpdateColor();
	}
}
