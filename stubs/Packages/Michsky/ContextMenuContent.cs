// Stand-in for the Michsky Modern UI Pack's ContextMenuContent, written from what its caller uses
// (ContextMenuSubMenu): the entries of a context menu, each with the items of its sub-menu (a button with a text,
// an icon and its click action, or a separator).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Michsky.MUIP
{
    public class ContextMenuContent : MonoBehaviour
    {
        public enum ContextItemType { Button, Separator }

        public List<ContextItem> contexItems = new List<ContextItem>();

        [Serializable]
        public class ContextItem
        {
            public List<SubMenuItem> subMenuItems = new List<SubMenuItem>();
        }

        [Serializable]
        public class SubMenuItem
        {
            public ContextItemType contextItemType = ContextItemType.Button;
            public string itemText;
            public Sprite itemIcon;
            public UnityEvent onClick = new UnityEvent();
        }
    }
}
