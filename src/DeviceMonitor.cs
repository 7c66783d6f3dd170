using UnityEngine;

/// <summary>
/// Kept across scenes by MenuManager and GameManager; has no members, so adding it to an object has
/// no effect of its own.
/// </summary>
public class DeviceMonitor : MonoBehaviour
{
}
