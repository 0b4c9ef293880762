/*
 * Swaps the Spine skeleton data on a SkeletonAnimator and can replace its Animator controller. It
 * then clears the listed triggers and rebuilds the renderer so the new character shows at once.
 * The public overloads lead into one routine, and the reload step resets the atlases before the
 * skeleton data and reinitializes last.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class PlayerAnimationLoader {
  /// <summary>
  /// Keeps the controller; the triggers are reset on the Animator that drives the SkeletonAnimator.
  /// </summary>
  public static void LoadCharacterAnimation(SkeletonAnimator skeletonAnimator, SkeletonDataAsset skeletonDataAsset, string[] triggersToReset) {
    // Passing a null controller makes the full overload keep the Animator's current controller.
    LoadCharacterAnimation(skeletonAnimator.GetComponent<Animator>(), skeletonAnimator, null, skeletonDataAsset, triggersToReset);
  }

  public static void LoadCharacterAnimation(Animator animator, SkeletonAnimator skeletonAnimator, RuntimeAnimatorController runtimeAnimatorController, SkeletonDataAsset skeletonDataAsset, string[] triggersToReset) {
    skeletonAnimator.skeletonDataAsset = skeletonDataAsset;
    if (runtimeAnimatorController != null)
      animator.runtimeAnimatorController = runtimeAnimatorController;

    // Clearing triggers stops a trigger set for the old character from firing on the new one.
    ResetAllTriggers(animator, triggersToReset);

    ReloadSkeletonRenderer(skeletonAnimator);
  }

  private static void ResetAllTriggers(Animator animator, string[] triggersToReset) {
    if(triggersToReset == null)
      return;

    for(int i = 0; i < triggersToReset.Length; ++i) {
      // A null trigger array is treated as nothing to reset.
      animator.ResetTrigger(triggersToReset[i]);
    }
  }

  /// <summary>Reload renderers so it is useable at new scene. Needed for spine</summary>
  /// <param name="skeletonrenderer">Spine component</param>
  private static void ReloadSkeletonRenderer(SkeletonRenderer skeletonrenderer) {
    if (skeletonrenderer.skeletonDataAsset != null) {
      // Null entries in the atlas list are skipped. Atlases are reset before the skeleton data
      // that depends on them.
      foreach (AtlasAsset atlasAsset in skeletonrenderer.skeletonDataAsset.atlasAssets) {
        if (atlasAsset != null)
          atlasAsset.Reset();
      }
      skeletonrenderer.skeletonDataAsset.Reset();
    }
    // Initialize(true) forces a rebuild even when the renderer was already set up. It runs even if
    // no skeleton data is assigned.
    skeletonrenderer.Initialize(true);

  }

}
