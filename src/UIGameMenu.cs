/*
 * Keeps the in-game toolbar (play, options, hint and undo buttons) in step with the game's state,
 * taking every signal from events on ApplicationRoot.instance. When auto-complete or the win
 * animation starts, all four buttons are greyed and made inert. A restart or a new game enables
 * them all again. When the win itself is reported, only play and options come back, so a new game
 * can be chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGameMenu : MonoBehaviour
{

    [SerializeField] private UIMenuPlay menuPlay;
    [SerializeField] private UIMenuOptions menuOptions;
    [SerializeField] private Button buttonOptions;
    [SerializeField] private Button buttonPlay;
    [SerializeField] private Button buttonHint;
    [SerializeField] private Button buttonUndo;

    private void OnClickPlay()
    {
        ApplicationRoot.instance.InterruptAllHints();
        menuPlay.Show();
    }

    private void OnClickOptions()
    {
        menuOptions.Show();
    }

    private void Awake()
    {
        buttonOptions.onClick.AddListener(OnClickOptions);
        buttonPlay.onClick.AddListener(OnClickPlay);
        // Hint and undo go straight to the root's handlers, with no local step in between.
        buttonHint.onClick.AddListener(ApplicationRoot.instance.HintRequested);
        buttonUndo.onClick.AddListener(ApplicationRoot.instance.UndoRequested);
        ApplicationRoot.instance.eventAutoCompleteRequested += OnGameWin;
        ApplicationRoot.instance.eventWinAnimationStarted += OnGameWin;
        ApplicationRoot.instance.eventGameRestart += OnGameStart;
        ApplicationRoot.instance.eventGameStartRandom += OnGameStart;
        ApplicationRoot.instance.eventGameStartWinning += OnGameStart;
        // The win payload is ignored. Hint and undo stay disabled until the next game starts.
        ApplicationRoot.instance.eventGameWin += (values) =>
        {
            SetButtonState(buttonPlay, true);
            SetButtonState(buttonOptions, true);
        };
    }

    private void OnGameWin()
    {
        SetButtonState(buttonUndo, false);
        SetButtonState(buttonHint, false);

        SetButtonState(buttonPlay, false);
        SetButtonState(buttonOptions, false);
    }

    private void OnGameStart()
    {
        SetButtonState(buttonUndo, true);
        SetButtonState(buttonHint, true);

        SetButtonState(buttonPlay, true);
        SetButtonState(buttonOptions, true);
    }

    /// <summary>
    /// The button's own Image is among the graphics found by GetComponentsInChildren, so it is
    /// tinted white or gray and then set to clear. The labels and icons keep the tint. Raycasts on
    /// that Image are switched off with interactable, so a disabled button cannot take taps.
    /// </summary>
    private void SetButtonState(Button btn, bool state)
    {
        btn.interactable = state;
        Array.ForEach(btn.GetComponentsInChildren<Graphic>(), g =>
        {
            g.color = state ? Color.white : Color.gray;
        });
        var image = btn.GetComponent<Image>();
        image.raycastTarget = state;
        image.color = Color.clear;
    }
}
