// The second scene of the player (`./start.sh --scene widgets`): the samples and UI-pack widgets that the main scene
// does not hold, each with what it needs. Every other serialized field is filled by the scene loader's rule.
// The widgets of each pack are kept in the other WidgetsScene.*.cs files.
using UnityEngine;

public static partial class WidgetsScene
{
    public static void Build(SceneBuilder scene)
    {
        // The metadata sample: a path or URL typed into its fields, then its LoadFromDisk / LoadFromURL buttons.
        var example = scene.Add("ExampleProject", typeof(ExampleProject)).GetComponent<ExampleProject>();
        OnClick(scene, "UI/LoadFromDisk", example.LoadFromDisk);
        OnClick(scene, "UI/LoadFromURL", example.LoadFromURL);
        MenuStrip(scene);
        Muip(scene);
        Calendar(scene);
        Samples(scene);
        Utilities(scene);
    }

    /// <summary>A button (made if missing) whose click calls the action, as a scene binds it.</summary>
    static void OnClick(SceneBuilder scene, string path, UnityEngine.Events.UnityAction action) =>
        scene.Add(path, typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(action);

    static partial void MenuStrip(SceneBuilder scene);
    static partial void Muip(SceneBuilder scene);
    static partial void Calendar(SceneBuilder scene);
    static partial void Samples(SceneBuilder scene);
    static partial void Utilities(SceneBuilder scene);
}
