using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads the one-draw and three-draw winning deal lists once per launch, hands each one that
/// arrives to DealsContainer and then destroys itself. It outlives the Preloader scene.
/// </summary>
public class WinningDealsLoader : MonoBehaviour
{
    private const string URL = "https://deals.example/winningDeals.txt";
    private const string URL_3DRAW = "https://deals.example/winningDeals3Draw.txt";

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private IEnumerator Start()
    {
        var www = new WWW(URL);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
            DealsContainer.Update(www.text);

        var www3Draw = new WWW(URL_3DRAW);
        yield return www3Draw;
        if (string.IsNullOrEmpty(www3Draw.error))
            DealsContainer.Update3Draw(www3Draw.text);

        Destroy(gameObject);
    }
}
