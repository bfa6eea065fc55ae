// Stand-in for the Michsky Modern UI Pack's IconLibrary asset, written from what its caller uses (IconManager): the
// icons by title, each in four sizes, and how often the icon managers refresh. Loaded from Resources as
// "Icon Library" (src/Resources/Icon Library.json holds its fields).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Michsky.MUIP
{
    public class IconLibrary : ScriptableObject
    {
        public List<IconItem> icons = new List<IconItem>();
        public bool alwaysUpdate;
        public bool optimizeUpdates;

        [Serializable]
        public class IconItem
        {
            public string iconTitle;
            public Sprite iconSprite32;
            public Sprite iconSprite64;
            public Sprite iconSprite128;
            public Sprite iconSprite256;
        }
    }
}
