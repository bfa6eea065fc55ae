// The main scene, written as code (no Unity scene or prefab files): its objects and components, and the links
// that the scene loader's fill rule cannot know.
using TMPro;
using UnityEngine;

public static class MainScene
{
    public static void Build(SceneBuilder scene)
    {
        scene.Add("Managers", typeof(GlobalConfig), typeof(WindowsManager), typeof(GlobalAudioSource));
        scene.Add("UI/DebugLog", typeof(TextMeshProUGUI), typeof(DebugLogToScreen));
    }
}
