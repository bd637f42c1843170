/*
 * Tints an Image from a day or night color table keyed by colorKey, refreshing on enable and on
 * each SkinManager skin change while the component exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Image))]
public class SkinImageColor : MonoBehaviour
{
	public static Dictionary<string, Color> normalColors = new Dictionary<string, Color>();
	public static Dictionary<string, Color> nightColors = new Dictionary<string, Color>();

	private Image mImage;
	public string colorKey;

	static SkinImageColor()
	{
		// Both tables define BIG_BG and SELECTAREA_BG; a colorKey missing from the active table
		// throws KeyNotFoundException in UpdateColor.
		normalColors = new Dictionary<string, Color>()
		{
			{"BIG_BG", ColorUtil.HexToColor("F6F6F6FF")},
			{"SELECTAREA_BG",ColorUtil.HexToColor("FFFFFFFF")},
		};

		nightColors = new Dictionary<string, Color>()
		{
			{"BIG_BG", ColorUtil.HexToColor("26304bff")},
			{"SELECTAREA_BG",ColorUtil.HexToColor("44506fFF")},
		};
	}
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
		// The subscription lasts until OnDestroy, so the color also updates while the object is
		// disabled.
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
		bool isNightColor = SkinManager.isNightMode();
		if (!isNightColor)
		{

			MImage.color = normalColors[colorKey];
		}
		else
		{
			MImage.color = nightColors[colorKey];
		}
	}

	void Instance_onSkinChangedEvent()
	{
		UpdateColor();
	}
}
