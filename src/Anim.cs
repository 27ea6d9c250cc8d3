/*
 * Animation helpers.
 */
using UnityEngine;

public static class Anim
{
    /// <summary>
    /// Plays the object's animation clip backwards from its end and returns the clip's length, or
    /// 0 when there is nothing to play.
    /// </summary>
    public static float Reverse(GameObject go)
    {
        Animation animation = go.animation;
        if (animation == null || animation.clip == null)
        {
            return 0f;
        }

        AnimationState state = animation[animation.clip.name];
        state.speed = -1f;
        state.time = state.length;
        animation.Play(animation.clip.name);
        return state.length;
    }
}
