// The second scene of the player (`./start.sh --scene widgets`): the samples and UI-pack widgets that the main scene
// does not hold, each with what it needs. Every other serialized field is filled by the scene loader's rule.
using UnityEngine;

public static class WidgetsScene
{
    public static void Build(SceneBuilder scene)
    {
        // The metadata sample: a path or file:// URL typed into its fields, then LoadFromDisk / LoadFromURL.
        scene.Add("ExampleProject", typeof(ExampleProject));
    }
}
