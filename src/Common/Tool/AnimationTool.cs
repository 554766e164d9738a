using UnityEngine;

namespace Common.Tool
{
    /// <summary>
    /// Reads clip lengths from an Animator, so callers can wait for an animation to end.
    /// </summary>
    public class AnimationTool
    {
        private static AnimationTool instance;

        public static AnimationTool GetInstance()
        {
            if (instance == null)
            {
                instance = new AnimationTool();
            }
            return instance;
        }

        /// <summary>
        /// Length in seconds of the clip with this name, or 0 when the animator has no such clip.
        /// </summary>
        public float GetAnimationTime(Animator animator, string name)
        {
            AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                if (clips[i].name == name)
                {
                    return clips[i].length;
                }
            }
            return 0;
        }
    }
}
