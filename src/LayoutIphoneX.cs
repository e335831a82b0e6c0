/*
 * Its Awake is empty, so adding this component changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutIphoneX : MonoBehaviour
{
    public void Awake()
    {
    }
}
