/*
 * Colors a Text from a day or night table keyed by colorKey, reapplying on enable and on each
 * SkinManager skin change until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
[RequireComponent(typeof(Text))]
public class SkinTextColor : MonoBehaviour
{
	public static Dictionary<string, Color> normalColors = new Dictionary<string, Color>();
	public static Dictionary<string, Color> nightColors = new Dictionary<string, Color>();

	private Text mText;
	public string colorKey;

	static SkinTextColor()
	{
		// Four keys are defined, each present in both tables, and night mode maps all four to the
		// same color. Any other colorKey throws KeyNotFoundException in UpdateColor.
		normalColors = new Dictionary<string, Color>()
		{
			{"normal_text", ColorUtil.HexToColor("474B4FFF")},
			{"shop_text",ColorUtil.HexToColor("4D4040FF") },
			{"level_text",ColorUtil.HexToColor("474B4FFF") },
			{"deviceid_text",ColorUtil.HexToColor("4F4F4FFF") },
		};

		nightColors = new Dictionary<string, Color>()
		{
			{"normal_text", ColorUtil.HexToColor("ffffffff")},
			{"shop_text",ColorUtil.HexToColor("ffffffff") },
			{"level_text",ColorUtil.HexToColor("ffffffff") },
			{"deviceid_text",ColorUtil.HexToColor("ffffffff") },
		};
	}

	public Text MText
	{
		get
		{
			// Re-fetches the Text whenever the cached reference is missing or destroyed, using
			// Unity's object truthiness.
			if (!mText) { mText = GetComponent<Text>(); }
			return mText;
		}
	}

	void Awake()
	{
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

			MText.color = normalColors[colorKey];
		}
		else
		{
			MText.color = nightColors[colorKey];
		}
	}

	void Instance_onSkinChangedEvent()
	{
		UpdateColor();
	}
}
