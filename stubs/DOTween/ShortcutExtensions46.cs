// Stand-in for the tween library (DG.Tweening): ShortcutExtensions46, fades of UI graphics (Image, Text)
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
