/*
 * Relays pointer down and up on this object as one Pressed event, carrying the component and true
 * for down or false for up.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace VallaTra.Utils
{
    public class EventTriggerCallbacks : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public event Action<EventTriggerCallbacks, bool> Pressed;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (Pressed != null) Pressed(this, true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (Pressed != null) Pressed(this, false);
        }
    }
}
