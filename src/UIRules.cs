using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rules panel closed by its done button.
/// </summary>
public class UIRules : MonoBehaviour
{

    [SerializeField] private Button buttonDone;

    private IPresenter presenter;

    public void Show()
    {
        // Awake is called here in case Show runs before the object was ever active; its guard makes
        // the setup run once.
        Awake();
        gameObject.SetActive(true);
        presenter.Show();
    }

    public void Hide()
    {
        presenter.Hide(() =>
        {
            gameObject.SetActive(false);
        });
    }

    private void Awake()
    {
        if (presenter != null)
            return;

        presenter = GetComponent<IPresenter>();
        buttonDone.onClick.AddListener(Hide);
    }
}
