/*
 * Runs the "play" menu: cancel, random deal, winning deal, restart and auto-complete. Each game
 * choice hides the menu first and then asks ApplicationRoot to act. The winning-deal button
 * appears only when the internet is reachable and the scoring is not Vegas. The auto-complete
 * button is shown only through the root's eventAutoCompleteEnable, which also pops the menu open.
 * It is hidden again whenever a game starts or restarts, or once it is used. The menu starts
 * inactive, and its LayoutIphoneX children are re-run on every show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuPlay : MonoBehaviour
{
    [SerializeField] private Button buttonCancel;
    [SerializeField] private Button buttonRandom;
    [SerializeField] private Button buttonWinning;
    [SerializeField] private Button buttonRestart;
    [SerializeField] private Button buttonAutoComplete;

    private IPresenter presenter;

    public static event Action onShow;
    public static event Action onHidden;

    public void Show()
    {
        // A tap during a running transition is dropped, so the show and hide animations cannot
        // overlap.
        if (presenter.inProgress)
        {
            return;
        }
        gameObject.SetActive(true);

        var layoutX = GetComponentsInChildren<LayoutIphoneX>();
        foreach (var layout in layoutX)
        {
            layout.Awake();
        }
        
        // The internet check is applied first, and Vegas scoring can then only switch the button
        // off. For example, online with Vegas leaves it hidden.
        buttonWinning.gameObject.SetActive(GaltaNo.ApplicationValues.internetAvailable);
        var profile = Assets.Scripts.PlayerProfile.instance;
        profile.actualScoring.Get((scoringType) =>
        {
            if ((scoringType & Assets.Scripts.ScoringFlags.IsVegas) == Assets.Scripts.ScoringFlags.IsVegas)
            {
                buttonWinning.gameObject.SetActive(false);
            }
        });
        
        presenter.Show();
        UIMenuPlay.onShow.InvokeSafe();
    }

    public void Hide()
    {
        presenter.Hide(() =>
        {
            gameObject.SetActive(false);
            UIMenuPlay.onHidden.InvokeSafe();
        });
    }

    private void OnAutoCompleteEnable(bool enable)
    {
        // When the button is already visible, a repeat enable neither reopens the menu nor shows
        // it twice.
        if (enable && buttonAutoComplete.gameObject.activeSelf)
        {
            return;
        }
        if (!enable)
        {
            // Disabling removes only the button and leaves the menu open if it is showing.
            AutoCompleteHide();
        }
        else
        {
            // If a transition is running, Show returns early, but the button is still activated
            // for the next time the menu is seen.
            Show();
            buttonAutoComplete.gameObject.SetActive(true);
        }
    }

    private void AutoCompleteHide()
    {
        buttonAutoComplete.gameObject.SetActive(false);
    }

    private void OnClickCancel()
    {
        Hide();
    }

    private void OnClickRandom()
    {
        Hide();
        // Picking a game counts as finishing the tutorial, and the flag is written only once.
        if (!ProfileStorage.tutorialCompleted)
        {
            ProfileStorage.TutorialComplete();
        }
        ApplicationRoot.instance.GameStartRandom();
    }

    private void OnClickRestart()
    {
        Hide();
        ApplicationRoot.instance.GameRestart();
    }

    private void OnClickWinning()
    {
        Hide();
        if (!ProfileStorage.tutorialCompleted)
        {
            ProfileStorage.TutorialComplete();
        }
        ApplicationRoot.instance.GameStartWinning();
    }

    private void OnClickAutoComplete()
    {
        Hide();
        ApplicationRoot.instance.AutoCompleteRequested();
        // The button is removed after the request, so each enable gives one auto-complete.
        AutoCompleteHide();
    }

    private void Awake()
    {
        var layoutX = GetComponentsInChildren<LayoutIphoneX>();
        foreach (var layout in layoutX)
        {
            layout.Awake();
        }
        presenter = GetComponent<IPresenter>();
        buttonCancel.onClick.AddListener(OnClickCancel);
        buttonRandom.onClick.AddListener(OnClickRandom);
        buttonWinning.onClick.AddListener(OnClickWinning);
        buttonRestart.onClick.AddListener(OnClickRestart);
        buttonAutoComplete.onClick.AddListener(OnClickAutoComplete);
        ApplicationRoot.instance.eventAutoCompleteEnable += OnAutoCompleteEnable;
        ApplicationRoot.instance.eventGameRestart += AutoCompleteHide;
        ApplicationRoot.instance.eventGameStartRandom += AutoCompleteHide;
        ApplicationRoot.instance.eventGameStartWinning += AutoCompleteHide;
        Assets.Scripts.PlayerProfile.instance.actualScoring.Get((type) =>
        {
            buttonWinning.gameObject.SetActive((type & Assets.Scripts.ScoringFlags.IsVegas) == 0);
        });
    }

    private void Start()
    {
        // Start runs after Awake has bound the listeners, then hides the menu until Show is
        // called.
        gameObject.SetActive(false);
        AutoCompleteHide();
    }
}
