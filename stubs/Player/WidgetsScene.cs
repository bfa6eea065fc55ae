// The second scene of the player (`./start.sh --scene widgets`): the samples and UI-pack widgets that the main scene
// does not hold, each with what it needs. Every other serialized field is filled by the scene loader's rule.
// The widgets of each pack are kept in the other WidgetsScene.*.cs files.
using UnityEngine;

public static partial class WidgetsScene
{
    public static void Build(SceneBuilder scene)
    {
        // The metadata sample: a path or file:// URL typed into its fields, then LoadFromDisk / LoadFromURL.
        scene.Add("ExampleProject", typeof(ExampleProject));
        MenuStrip(scene);
        Muip(scene);
        Calendar(scene);
        Samples(scene);
    }

    static partial void MenuStrip(SceneBuilder scene);
    static partial void Muip(SceneBuilder scene);
    static partial void Calendar(SceneBuilder scene);
    static partial void Samples(SceneBuilder scene);
}
