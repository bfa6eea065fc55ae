// The widgets scene's samples: the TMP counter (SimpleScript adds its own text), the TMP vertex colour cycler on a
// text, and the EZThread demo (its circles and result label come from the scene loader's rule).
using DigitalRuby.Threading;
using TMPro;
using TMPro.Examples;
using UnityEngine;

public static partial class WidgetsScene
{
    static partial void Samples(SceneBuilder scene)
    {
        scene.Add("SimpleScript", typeof(SimpleScript));
        scene.Add("UI/VertexColorCycler", typeof(TextMeshProUGUI), typeof(VertexColorCycler)).GetComponent<TextMeshProUGUI>().text = "Vertex colours";
        scene.Add("EZThreadDemo", typeof(EZThreadDemoScript));
    }
}
