/*
 * A Graphic whose Rebuild does nothing, so it builds no mesh but still counts as a Graphic for UI
 * raycasts.
 */
using UnityEngine;
using UnityEngine.UI;


namespace BranoLio
{
    public class EventGraphic : Graphic
    {

        public override void Rebuild(CanvasUpdate update)
        {
        }
    }
}
