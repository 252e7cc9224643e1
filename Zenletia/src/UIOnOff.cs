using System;
using UnityEngine;

/// <summary>
/// An on/off button: a tap asks checkTurnOnOff for the other state (false refuses it), switches,
/// shows the "on" or "off" object and then raises statusChanged. While disabled a tap does nothing
/// and the "disabled" object shows.
/// </summary>
public class UIOnOff : MonoBehaviour
{
    public GameObject onObject;
    public GameObject offObject;
    public GameObject disabledObject;

    /// <summary>
    /// Called with the state asked for; false keeps the current state.
    /// </summary>
    public Func<bool, bool> checkTurnOnOff;

    /// <summary>
    /// Raised with the new state after each change.
    /// </summary>
    public Action<bool> statusChanged;

    private bool isOn;
    private bool isEnabled = true;

    public bool IsOn
    {
        get { return isOn; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
    }

    public void SetEnabled(bool enabled)
    {
        isEnabled = enabled;
        Refresh();
    }

    private void OnClick()
    {
        if (!isEnabled)
        {
            return;
        }
        bool next = !isOn;
        if (checkTurnOnOff != null && !checkTurnOnOff(next))
        {
            return;
        }
        isOn = next;
        Refresh();
        if (statusChanged != null)
        {
            statusChanged(isOn);
        }
    }

    private void Refresh()
    {
        if (onObject != null)
        {
            onObject.SetActive(isEnabled && isOn);
        }
        if (offObject != null)
        {
            offObject.SetActive(isEnabled && !isOn);
        }
        if (disabledObject != null)
        {
            disabledObject.SetActive(!isEnabled);
        }
    }
}
