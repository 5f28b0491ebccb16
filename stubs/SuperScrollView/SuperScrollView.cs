// Stand-in for the SuperScrollView asset's lists and its ClickEventListener helper. A list makes every
// item through the game's callback (no virtualisation): NewListViewItem clones the item prefab named
// in the call (the list's child of that name, as set up in the editor) under the list's
// "Viewport/Content" (or the list itself) and shows it. ClickEventListener takes pointer clicks.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SuperScrollView
{
    public class LoopListViewItem2 : MonoBehaviour
    {
    }

    public class LoopGridViewItem : MonoBehaviour
    {
    }

    internal static class ListItems
    {
        internal static T New<T>(Component list, string itemPrefabName) where T : Component
        {
            var prefab = FindTemplate(list.transform, itemPrefabName)
                ?? throw new ArgumentException("No item prefab " + itemPrefabName + " in " + list.name);
            var content = list.transform.Find("Viewport/Content") ?? list.transform;
            var item = UnityEngine.Object.Instantiate(prefab.gameObject, content, false);
            item.SetActive(true);
            return item.GetComponent<T>() ?? item.AddComponent<T>();
        }

        private static Transform FindTemplate(Transform t, string name)
        {
            foreach (Transform child in t)
            {
                if (child.name == name) return child;
                var found = FindTemplate(child, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class LoopListView2 : MonoBehaviour
    {
        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex)
        {
            for (int i = 0; i < itemTotalCount; i++) onGetItemByIndex(this, i);
        }

        public LoopListViewItem2 NewListViewItem(string itemPrefabName) => ListItems.New<LoopListViewItem2>(this, itemPrefabName);
    }

    public class LoopGridView : MonoBehaviour
    {
        // The game's callback reads only the index; row and column are given as for a single column.
        public void InitGridView(int itemTotalCount, Func<LoopGridView, int, int, int, LoopGridViewItem> onGetItemByRowColumn)
        {
            for (int i = 0; i < itemTotalCount; i++) onGetItemByRowColumn(this, i, i, 0);
        }

        public LoopGridViewItem NewListViewItem(string itemPrefabName) => ListItems.New<LoopGridViewItem>(this, itemPrefabName);

        // Every item is made, so scrolling to one changes nothing that the game reads.
        public void MovePanelToItemByIndex(int itemIndex) { }
    }

    public class ClickEventListener : MonoBehaviour, IPointerClickHandler
    {
        private Action<GameObject> mClickedHandler;

        public static ClickEventListener Get(GameObject obj) => obj.GetComponent<ClickEventListener>() ?? obj.AddComponent<ClickEventListener>();

        public void SetClickEventHandler(Action<GameObject> handler) => mClickedHandler = handler;
        // No event system here sends pointer presses to the UI, so these handlers are never called.
        public void SetPointerDownHandler(Action<GameObject> handler) { }
        public void SetPointerUpHandler(Action<GameObject> handler) { }

        public void OnPointerClick(PointerEventData eventData) => mClickedHandler?.Invoke(gameObject);
    }
}
