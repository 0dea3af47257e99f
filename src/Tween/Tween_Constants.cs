using System;
using UnityEngine;
using UnityEngine.UI;

namespace Tween
{
    /// <summary>
    /// PingPong alternates forward and backward playback on each cycle.
    /// </summary>
    public enum PlayStyle
    {
        Once,
        Loop,
        PingPong
    }

    /// <summary>
    /// When should a tween start
    /// </summary>
    public enum TriggerType
    {
        OnOpen,
        OnTrigger,
        OnClick
    }

    /// <summary>
    /// Playing forward then backwards returns the target to its fromValue state.
    /// </summary>
    public interface ITween
    {
        /// <summary>
        /// The target is to be state described by the inspector.
        /// </summary>
        void PlayForward(Action onComplete = null);

       

        /// <summary>
        /// The target is to be the state described by the fromValue
        /// </summary>
        void PlayBackwards(Action onComplete = null);
    }
}
