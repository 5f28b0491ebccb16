/*
 * Grows the object to 1.2 times unit scale over 0.3 s when the pointer enters its collider, and
 * tweens it back to unit scale when the pointer leaves.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 按钮鼠标移上事件
/// </summary>
public class WidgetZoomOutAndIn : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnMouseEnter()
    {
        transform.DOScale(Vector3.one * 1.2f, .3f);
    }

    public void OnMouseExit()
    {
        transform.DOScale(Vector3.one, .3f);
    }
}
