/*
 * Editor context-menu helper that rebuilds a GroupOfGold's offsets from the local positions of
 * every SpriteRenderer under this object, including its own, then calls MarkDirty on the group.
 */
#region

using UnityEngine;

#endregion

public class GroupGoldCreater : MonoBehaviour {
    public GroupOfGold groupOfGold;

    [ContextMenu("Create Group")]
    private void CreateGroupOfGold() {
        groupOfGold.ListGoldPosition.Clear();

        SpriteRenderer[] listGold = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < listGold.Length; i++) {
            groupOfGold.ListGoldPosition.Add(listGold[i].transform.localPosition);
        }

        groupOfGold.MarkDirty();
    }
}
