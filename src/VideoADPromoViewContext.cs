/*
 * Parameterless context that opens the video-ad promotion view.
 */
using UnityEngine;
using Pelvavik;

public class VideoADPromoViewContext : BaseContext
{
	public VideoADPromoViewContext():base(UIType.VideoADPromoView)
	{
	}
}
