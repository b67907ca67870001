using System;

namespace AnimationOrTween
{
    [Serializable]// Direction animation/tween can play in
    public enum Direction
    {
        /// <summary>
        /// Reverse = -1, Toggle = 0 and Forward = 1, so the value works as a play sign.
        /// </summary>
        Reverse = -1,
        Toggle,
        Forward,
    }

    [Serializable]// Conditions under which an animation/tween may become disabled
    public enum DisableCondition
    {
        /// <summary>
        /// This follows the same signs as Direction: 1 after forward, -1 after reverse, 0 never.
        /// </summary>
        DisableAfterForward = 1,
        DoNotDisable = 0,
        DisableAfterReverse = -1,
    }

    [Serializable]// What to do if the animation/tween is disabled when it receives a play command
    public enum EnableCondition
    {
        /// <summary>
        /// The later members are implicitly 1 and 2.
        /// </summary>
        DoNothing = 0,
        EnableThenPlay,
        IgnoreDisabledState,
    }

    [Serializable]// Condition required to activate the animation/tween
    public enum Trigger
    {
        /// <summary>
        /// The later members number up from 0 implicitly. Inserting one shifts every later value in
        /// saved data.
        /// </summary>
        OnClick = 0,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}
