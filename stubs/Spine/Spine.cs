// Stand-in for the Spine runtime (not its maker's code): skeleton and animation state only (the skin); nothing is drawn or animated.
using System;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        /// <summary>The name of the skin the skeleton wears.</summary>
        public string Skin { get; private set; }

        public void SetSkin(string skinName)
        {
            Skin = skinName;
        }

        /// <summary>Puts the slots back to their setup attachments; there is nothing to draw here.</summary>
        public void SetSlotsToSetupPose()
        {
        }
    }

    /// <summary>Plays animations on tracks; there is nothing to animate here.</summary>
    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
        }

        /// <summary>Poses the skeleton from the current animations; there is nothing to pose here.</summary>
        public void Apply(Skeleton skeleton)
        {
        }
    }
}

namespace Spine.Unity
{
    /// <summary>Marks a string field as the name of an animation.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
    }

    /// <summary>A skeleton and its animation state, made on first use (runtime state: a clone makes its own).</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        public bool loop;
        private Skeleton _skeleton;
        private Spine.AnimationState _state;

        public Skeleton Skeleton => _skeleton ?? (_skeleton = new Skeleton());
        public Skeleton skeleton => Skeleton;
        public Spine.AnimationState AnimationState => _state ?? (_state = new Spine.AnimationState());
        public Spine.AnimationState state => AnimationState;

        /// <summary>Setting it plays that animation on track 0 with the current loop value.</summary>
        public string AnimationName
        {
            set { AnimationState.SetAnimation(0, value, loop); }
        }
    }

    /// <summary>The UI form of a skeleton; only its animation state is kept.</summary>
    public class SkeletonGraphic : MonoBehaviour
    {
        private Spine.AnimationState _state;

        public Spine.AnimationState AnimationState => _state ?? (_state = new Spine.AnimationState());
    }
}
