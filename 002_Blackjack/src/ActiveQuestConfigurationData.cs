/*
 * Inclusive difficulty range from which one daily quest slot draws its level.
 */
using System;
using UnityEngine;

[Serializable]
public class ActiveQuestConfigurationData
{
    public int MinimumRandomLevel;
    public int MaximumRandomLevel;
}
