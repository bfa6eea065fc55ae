// Stand-in for the Crosstales Common package's Crosstales.Common.Util.Singleton<T> (asset store, not served), written
// from what the callers use: the static Instance (FileBrowser.Instance, Singleton<FileBrowser>.Instance,
// OnlineCheck.Instance). Like a scene singleton: the scene's object of that type, or a new GameObject named after the
// type holding it, created on first use; none is created once the program is quitting (Instance is then null).
using UnityEngine;

namespace Crosstales.Common.Util
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>(true);
                    if (instance == null && !Engine.QuitRequested)
                    {
                        var go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null) instance = (T)this;
            else if (instance != this) Destroy(gameObject);
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(instance, this)) instance = null;
        }
    }
}
