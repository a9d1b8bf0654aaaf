using UnityEngine;

namespace TriLib
{
    /// <summary>
    /// Callback called when an animation clip is created.
    /// </summary>
    public delegate void AnimationClipCreatedHandle(uint animationClipIndex, AnimationClip animationClip);
}
