/*
 * Singleton that, once Initialize registers its listener, applies each UI_UPDATE_CUTOUT event's
 * sprite to statuImage and its color to cutoutImage.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 负责处理可能会造成方形padding的地方
/// </summary>
public class CutoutImage : BaseMonoSingleton<CutoutImage>
{
	[SerializeField]
	private StatuImage statuImage;

	[SerializeField]
	private Image cutoutImage;


	public CutoutImage()
    {

    }

	public override void Initialize()
	{
		Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_UPDATE_CUTOUT, OnUpdateCutout);
	}

	private void OnUpdateCutout(HUIEvent hUIEvent)
	{
		statuImage.SetSprite(hUIEvent.m_eventParams.cutoutConfig_param1.imgCutout);
		cutoutImage.color = hUIEvent.m_eventParams.cutoutConfig_param1.colorForCutout;
	}
}
