/*
 * Unity component holding serialized references to debug UI controls; it deactivates its own
 * GameObject when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugKeyChain : MonoBehaviour
{
    [SerializeField] private Button showHideBtn;
    [SerializeField] private GameObject elementsContainer;
    [SerializeField] private InputField id;
    [SerializeField] private Button saveBtn;
    [SerializeField] private Button loadBtn;
    [SerializeField] private Text savedID;

    void Start()
    {
        // Deactivating hides this object and all its children until something reactivates it.
        gameObject.SetActive(false);
    }
}
