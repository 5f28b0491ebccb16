/*
 * Click listener obtained through the base Get; on every pointer click it raises onClick with the
 * clicked object and pointer data, then onClickNull with no arguments.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

using Object = UnityEngine.Object;


namespace BranoLio
{
    
    public class ClickListener : EventTriggerListenerBase<ClickListener>, IPointerClickHandler
    {
        
        public event Action<GameObject, PointerEventData> onClick;
        
        public event Action onClickNull;

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick?.Invoke(gameObject, eventData);
            onClickNull?.Invoke();
        }
        
    }

}
