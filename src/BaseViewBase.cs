using UnityEngine;

/// <summary>
/// Non-generic base of BaseView&lt;T&gt;, so views of any data type share one component type.
/// </summary>
public abstract class BaseView : MonoBehaviour
{
}
