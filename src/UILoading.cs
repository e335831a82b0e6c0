/*
 * Shows and hides the loading overlay when the root's loading events fire, using the attached
 * presenter's transitions.
 */
using System;
using UnityEngine;

public class UILoading : MonoBehaviour
{
    private IPresenter presenter;

    private void Show(Action callback)
    {
        gameObject.SetActive(true);
        presenter.Show(callback);
    }

    private void Hide()
    {
        // The object is deactivated only after the hide transition has finished.
        presenter.Hide(() => { gameObject.SetActive(false); });
    }

    private void Awake()
    {
        presenter = GetComponent<IPresenter>();
        gameObject.SetActive(false);
        ApplicationRoot.instance.eventLoadingShow += Show;
        ApplicationRoot.instance.eventLoadingHide += Hide;
    }
}
