/*
 * Shows score, elapsed time and move count in localized text as the root's events report them. It
 * hides the score field when the profile's scoring has no ScoringEnabled flag. One frame after
 * start, it reserves banner space of a fixed physical height.
 */
using GaltaNo.Localization;

using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

public class UIHud : MonoBehaviour
{
    [SerializeField] private Text textFieldScore;
    [SerializeField] private Text textFieldTime;
    [SerializeField] private Text textFieldMoves;

    [SerializeField] private LayoutElement bannerPlace;
    [SerializeField] private BannerLayoutHelper bannerLayoutHelper;

    private void OnScoreChanged(int score)
    {
        textFieldScore.text = string.Format(Localizer.Get("SCORE"), score);
    }

    private void OnTimeChanged(int time)
    {
        var timeSpan = TimeSpan.FromSeconds(time);
        // Minutes are not wrapped into hours. For example, 3725 seconds gives TotalMinutes 62.08,
        // then 62, with Seconds 5, so the text is "62:05".
        var timeStr = string.Format("{0}:{1:D2}", Mathf.FloorToInt((float) timeSpan.TotalMinutes), timeSpan.Seconds);

        textFieldTime.text = string.Format(Localizer.Get("TIME"), timeStr);
    }

    private void OnMovesChanged(int moves)
    {
        textFieldMoves.text = string.Format(Localizer.Get("MOVES"), moves);
    }

    private void Awake()
    {
        ApplicationRoot.instance.eventScoreChanged += OnScoreChanged;
        ApplicationRoot.instance.eventMovesChanged += OnMovesChanged;
        ApplicationRoot.instance.eventTimeChanged += OnTimeChanged;

        PlayerProfile.instance.actualScoring.Get((type) =>
        {
            // The mask test is true only when the ScoringEnabled bit is set, whatever other flags
            // come with it.
            textFieldScore.gameObject.SetActive((type & ScoringFlags.ScoringEnabled) == ScoringFlags.ScoringEnabled);
        });
    }

    IEnumerator Start()
    {
        yield return null;
        // Unity reports a dpi of 0 when it cannot tell the screen density, and then the banner
        // place keeps its layout height.
        if (Screen.dpi == 0)
        {
            yield break;
        }
        var myCanvas = GetComponentInParent<CanvasScaler>();
        // This is 0.3 inch in screen pixels, turned into canvas units. For example, 320 dpi gives
        // 96 pixels, which is 48 units at scale 2.
        bannerPlace.minHeight = Screen.dpi * 0.3f / myCanvas.transform.localScale.x;
        bannerLayoutHelper.SetOffset(bannerPlace.minHeight);
    }
}
