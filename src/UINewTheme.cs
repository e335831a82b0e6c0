/*
 * Offers a random background skin the player has neither used nor been offered, at most once per
 * install. It runs after a win, or at app start when timeInApp is at least 1800 and sessionId is
 * not 0. At least 120 minutes must pass between offers, timed from a stamp written just before
 * each display. "Later" closes the panel and stores a flag that stops all further offers.
 * "Preview" passes the skin, with the current card back and face, to UIPreview.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UINewTheme : MonoBehaviour
{
    private const string KEY_TIME = "UINewTheme.time";
    private const string KEY_SHOWN = "UINewTheme.shown";
    private const float WAIT_MINUTES = 120;

    [SerializeField] private Image imagePreview;
    [SerializeField] private Button buttonLater;
    [SerializeField] private Button buttonPreview;
    [SerializeField] private UIPreview uiPreview;

    [SerializeField] private SkinBackground[] skins;

    private IPresenter presenter;
    private SkinBackground skin;

    private void Show()
    {
        // Once "Later" has been pressed this flag is set, and every later call stops here.
        if (DataStorage.HasKey(KEY_SHOWN))
        {
            return;
        }

        var rnd = new System.Random();
        var arr = new List<SkinBackground>(skins);
        // Shuffles by a random key drawn once per skin, so the offered skin varies between calls
        // and every order is as likely.
        arr = arr.OrderBy(item => rnd.Next()).ToList();

        skin = arr.Find(item =>
        {
            // Each skin can be offered once, since it is marked as presented when shown. When none
            // are left, nothing shows.
            return !item.wasUsed && !item.wasPresented;
        });

        if (skin == null)
        {
            return;
        }

        // The stored time is written and read in the invariant culture, so a change of the device's
        // language or region does not break it; a time that still cannot be read does not hold the offer.
        if (DataStorage.HasKey(KEY_TIME))
        {
            var str = DataStorage.GetString(KEY_TIME, string.Empty);
            // For example, a stamp 90 minutes old stops the offer, while one 130 minutes old lets
            // it through and is overwritten.
            if (DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time) &&
                (DateTime.UtcNow - time).TotalMinutes < WAIT_MINUTES)
            {
                return;
            }
        }
        DataStorage.SetString(KEY_TIME, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
        DataStorage.Save();
        imagePreview.overrideSprite = skin.sprite;
        skin.wasPresented = true;
        gameObject.SetActive(true);
        (presenter = presenter ?? GetComponent<IPresenter>()).Show();
    }

    private void Hide()
    {
        (presenter = presenter ?? GetComponent<IPresenter>()).Hide(() =>
        {
            gameObject.SetActive(false);
            DataStorage.SetInt(KEY_SHOWN, 1);
            DataStorage.Save();
            RegisterForNotifications();
        });
    }

    private void OnClickPreview()
    {
        uiPreview.Show(skin, ProfileStorage.skinBack, ProfileStorage.skinFace, () => {
            // After a preview, "Done" only deactivates this panel and does not set the shown flag,
            // so a later call can offer another skin.
            gameObject.SetActive(false);
        }, RegisterForNotifications);
    }

    private void RegisterForNotifications()
    {
    }

    private void OnApplicationStarted()
    {
        if (GaltaNo.ApplicationValues.timeInApp < 1800)
        {
            return;
        }
        if (GaltaNo.ApplicationValues.sessionId != 0)
        {
            Show();
        }
    }

    private void OnGameWin(GameplayValues values)
    {
        Show();
    }

    private void Awake()
    {
        buttonLater.onClick.AddListener(Hide);
        buttonPreview.onClick.AddListener(OnClickPreview);
        ApplicationRoot.instance.eventApplicationStarted += OnApplicationStarted;
        ApplicationRoot.instance.eventGameWin += OnGameWin;
        gameObject.SetActive(false);
    }
}
