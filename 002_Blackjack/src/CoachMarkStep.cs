/*
 * Plain data for one coach-mark step, read by CoachMark: the text and buttons shown, where the
 * character sits and hides, overlay and highlight options, and the callbacks for buttons and
 * screen taps.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Blackjack.Player;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Manifesto.Audio;
using UnityEngine.Events;
using Blackjack.Configuration;
using Blackjack.Menu.UI;
using Blackjack.Game.Tutorial;

public class CoachMarkStep
{
    public string DialogText;
    public string ConfirmButtonText;
    public string DenyButtonText;
    public Transform CustomPosition;
    /// <summary>
    /// Multiplied component-wise with the character's size to find its off-screen offset; down
    /// hides it one full height below its rest position.
    /// </summary>
    public Vector2 CustomCharacterHiddenDirection = Vector2.down;
    public bool HasButtonInput;
    public bool CharacterEnabled = true;
    public bool DarkBackgroundEnabled;
    public bool BlinkingConfirmTextEnabled;
    public bool FeaturedElementsRaycastEnabled = true;
    public Action ConfirmButtonClickAction;
    public Action DenyButtonClickAction;
    public Action ScreenClickAction;
    public RectTransform[] FeaturedElements = new RectTransform[] { };
}
