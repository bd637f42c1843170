/*
 * Asset pairing the sprite shown in normal mode with the one shown in night mode.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Tools/Skins/Create Multi Font Config")]
public class SkinImageConfig : ScriptableObject
{
	public Sprite mormalImage;
	public Sprite nightImage;
}
