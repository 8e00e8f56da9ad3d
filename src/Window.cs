using UnityEngine;

/// <summary>
/// Base of the popup windows.
/// </summary>
public abstract class Window : MonoBehaviour
{
    public abstract void CloseWindow();
}
