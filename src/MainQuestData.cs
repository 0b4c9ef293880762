/*
 * Serializable list of main-quest statuses, each pairing a quest kind with the index of its
 * current target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MainQuestData
{
    public List<SMainQuestStatus> listMainQuestStatus;
}

[Serializable]
public struct SMainQuestStatus
{
    public EMainQuest eMainQuest;
    private int currentTargetIndex;

    public int CurrentTargetIndex    {
        get { return currentTargetIndex; }
        set { currentTargetIndex = value; }
    }
}
