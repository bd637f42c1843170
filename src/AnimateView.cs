using System.Collections;
using Pelvavik;
using UnityEngine;

/// <summary>
/// A view animated by the Animator on its object, with the states "OnEnter", "OnExit", "OnPause"
/// and "OnResume". OnExitAnimateEnd is called once the exit state has played.
/// </summary>
public class AnimateView : BaseView
{
    protected Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        PlayAnimation("OnEnter", -1, 0f);
    }

    public override void OnPause(BaseContext context)
    {
        PlayAnimation("OnPause", -1, 0f);
    }

    public override void OnResume(BaseContext context)
    {
        PlayAnimation("OnResume", -1, 0f);
    }

    public override void OnExit(BaseContext context)
    {
        PlayAnimation("OnExit", -1, 0f);
        float length = GetAnimationStateLenght("OnExit");
        // A state without length ends at once, so a view popped and pushed again in one frame is
        // hidden before it is shown.
        if (length > 0f)
        {
            StartCoroutine(exitAnimateEnd(context, length));
        }
        else
        {
            OnExitAnimateEnd(context);
        }
    }

    private IEnumerator exitAnimateEnd(BaseContext context, float length)
    {
        yield return new WaitForSecondsRealtime(length);
        OnExitAnimateEnd(context);
    }

    protected virtual void OnExitAnimateEnd(BaseContext context)
    {
    }

    public void PlayAnimation(string stateName, int layer, float normalizedTime)
    {
        animator.Play(stateName, layer, normalizedTime);
    }

    /// <summary>
    /// Length in seconds of the clip named like the state; 0 when the Animator has no such clip.
    /// </summary>
    public float GetAnimationStateLenght(string stateName)
    {
        RuntimeAnimatorController controller = animator.runtimeAnimatorController;
        if (controller != null)
        {
            foreach (AnimationClip clip in controller.animationClips)
            {
                if (clip.name == stateName)
                {
                    return clip.length;
                }
            }
        }
        return 0f;
    }

    /// <summary>
    /// Plays the fly-out sound after the delay, unless this view is destroyed first.
    /// </summary>
    public void PlayFlyOutAudioDelay(float delay)
    {
        Timer.Register(delay, () => AudioManager.PlayOneShot(eAudioId.fly_out), null, false, false, this);
    }
}
