/*
 * Gives the animator names used here a single integer id each, computed once when the class is
 * first used, so that calls such as StickmanState's anim.SetTrigger(HashAnim.runHashAnim) pass an
 * int instead of hashing a string every time. A name whose hash has no matching parameter or state
 * in the animator finds nothing, so these strings must match the animator's names exactly.
 */
using UnityEngine;

/// <summary>
/// Animator parameter and state hashes, each the hash of the name it is called by (atk1HashAnim is
/// "Atk1"). showCanvas is the name of MenuCanvas.ShowCanvas, which the canvases Invoke by name.
/// </summary>
public static class HashAnim
{
    /// <summary>
    /// The hash below is computed from this constant, so changing the string changes hashShowCanvas
    /// too.
    /// </summary>
    public const string showCanvas = "ShowCanvas";
    public static readonly int hashShowCanvas = Animator.StringToHash(showCanvas);
    public static readonly int hashHideCanvas = Animator.StringToHash("HideCanvas");
    public static readonly int appearHashAnim = Animator.StringToHash("Appear");
    public static readonly int atk1HashAnim = Animator.StringToHash("Atk1");
    public static readonly int atk2HashAnim = Animator.StringToHash("Atk2");
    public static readonly int atk3HashAnim = Animator.StringToHash("Atk3");
    public static readonly int atkHashAnim = Animator.StringToHash("Atk");
    public static readonly int die2HashAnim = Animator.StringToHash("Die2");
    public static readonly int dieHashAnim = Animator.StringToHash("Die");
    public static readonly int fadeInHashAnim = Animator.StringToHash("FadeIn");
    public static readonly int fadeOutHashAnim = Animator.StringToHash("FadeOut");
    /// <summary>
    /// StickmanState sets this trigger when entering the fall state and resets it when an attack is
    /// pressed while falling, so both calls must use this one id.
    /// </summary>
    public static readonly int fallHashAnim = Animator.StringToHash("Fall");
    public static readonly int flashAtkHashAnim = Animator.StringToHash("FlashAtk");
    public static readonly int flyHashAnim = Animator.StringToHash("Fly");
    public static readonly int groundedHashAnim = Animator.StringToHash("Grounded");
    public static readonly int hitHashAnim = Animator.StringToHash("Hit");
    public static readonly int idleHashAnim = Animator.StringToHash("Idle");
    /// <summary>
    /// ToJump1State and ToJump2State fire these two triggers, each together with its own setting of
    /// the jump flags.
    /// </summary>
    public static readonly int jump1HashAnim = Animator.StringToHash("Jump1");
    public static readonly int jump2HashAnim = Animator.StringToHash("Jump2");
    public static readonly int jumpAtk1HashAnim = Animator.StringToHash("JumpAtk1");
    public static readonly int jumpAtk2HashAnim = Animator.StringToHash("JumpAtk2");
    public static readonly int jumpAtkHashAnim = Animator.StringToHash("JumpAtk");
    public static readonly int jumpHashAnim = Animator.StringToHash("Jump");
    public static readonly int rebornHashAnim = Animator.StringToHash("Reborn");
    public static readonly int runHashAnim = Animator.StringToHash("Run");
    public static readonly int skill1HashAnim = Animator.StringToHash("Skill1");
    public static readonly int skill2HashAnim = Animator.StringToHash("Skill2");
    public static readonly int startHashAnim = Animator.StringToHash("Start");
    public static readonly int throwHashAnim = Animator.StringToHash("Throw");
    public static readonly int velocityYHashAnim = Animator.StringToHash("VelocityY");
}
