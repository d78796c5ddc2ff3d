/*
 * Invokes the assigned UnityEvent whenever this component or its GameObject gets disabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnGameobjectDisabled : MonoBehaviour
{
    public UnityEvent OnDisabledEvent;

    private void OnDisable()
    {
        OnDisabledEvent?.Invoke();
    }
}
