/*
 * Builds a ring-shaped pie chart as a UI mesh and keeps its legend entries in step with the same
 * data list. OnPopulateMesh walks the ring in fixed angular steps and sums the node values once.
 * It switches to the next node's colour whenever a step passes that node's share of the circle.
 * UpdateIndicators, run from Awake, writes each node's colour and label into its legend Image and
 * text, then starts a delayed layout rebuild of the legend. ChangeValue and SetData trigger a mesh
 * rebuild but leave the legend untouched, so new values appear there only after UpdateIndicators
 * runs again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Michsky.MUIP
{
    public class PieChart : MaskableGraphic
    {
        [SerializeField] public List<PieChartDataNode> chartData = new List<PieChartDataNode>();
        [Range(-75, 150)] public float borderThickness = 5f;
        [SerializeField] Color borderColor = new Color32(255, 255, 255, 255);
        public Transform indicatorParent;
        public string valuePrefix = "(";
        public string valueSuffix = ")";
        public bool addValueToIndicator = true;
        public bool enableBorderColor;
        /// <summary>
        /// fillAmount and resolution are set only here, so every rebuild draws the full ring in 720
        /// half-degree steps.
        /// </summary>
        float fillAmount = 1f;
        int resolution = 720;

        [System.Serializable]
        public class PieChartDataNode
        {
            public Image indicatorImage;
            public TextMeshProUGUI indicatorText;
            public string name = "Chart Item";
            public float value = 10;
            public Color32 color = new Color32(255, 255, 255, 255);
        }

        protected override void Awake()
        {
            base.Awake();
            UpdateIndicators();
        }

        IEnumerator RebuildIndicatorLayout()
        {
            yield return new WaitForSeconds(0.1f);

            // This runs 0.1 seconds after UpdateIndicators starts the coroutine. It rebuilds the
            // first RectTransform found on the indicator parent or its ancestors.
            LayoutRebuilder.ForceRebuildLayoutImmediate(indicatorParent.GetComponentInParent<RectTransform>());
        }

        public void ChangeValue(int index, float newValue)
        {
            chartData[index].value = newValue;
            // Turning the component off and on marks the Graphic dirty, so the mesh is rebuilt
            // with the new value. Indicator text keeps the old value.
            enabled = false; enabled = true;
        }

        public void AddNewItem()
        {
            PieChartDataNode newData = new PieChartDataNode();

            if (indicatorParent.childCount != 0)
            {
                // With three legend children, child 2 is cloned, the clone is named "Item 2
                // Indicator" and the node "Chart Item 2". With no children, the node keeps its
                // defaults (value 10, white) and has no indicator references. Nothing here redraws
                // the mesh.
                int newChildInt = indicatorParent.childCount - 1;
                GameObject newChild = Instantiate(indicatorParent.GetChild(newChildInt).gameObject, new Vector3(0, 0, 0), Quaternion.identity);
                newChild.transform.SetParent(indicatorParent, false);
                newChild.name = "Item " + newChildInt.ToString() + " Indicator";

                newData.indicatorImage = newChild.GetComponentInChildren<Image>();
                newData.indicatorText = newChild.GetComponentInChildren<TextMeshProUGUI>();
                newData.name = "Chart Item " + newChildInt.ToString();
            }

            chartData.Add(newData);
        }

        public void SetData(List<PieChartDataNode> _value)
        {
            chartData = _value;
            SetVerticesDirty();
        }

        void Update()
        {
            // The upper bound follows the rect width. A width of 200 allows a thickness of about
            // 60.
            borderThickness = Mathf.Clamp(borderThickness, (float)-75, rectTransform.rect.width / (3.333f));
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            float total = 0;
            if (chartData.Count == 0)
            {
                return;
            }
            // The radii come out negative when pivot x is above zero. Pivot 0.5, width 200 and
            // border 5 give outer -100, outer border -95, inner -60 and inner border -55.
            float outerRadius = -rectTransform.pivot.x * rectTransform.rect.width;
            float outerBorderRadius = (-rectTransform.pivot.x * rectTransform.rect.width) + borderThickness;
            float innerRadius = (-rectTransform.pivot.x * rectTransform.rect.width) * 0.6f;
            float innerBorderRadius = ((-rectTransform.pivot.x * rectTransform.rect.width) * 0.6f) + borderThickness;
            vh.Clear();
            Vector2 prevOuter = Vector2.zero;
            Vector2 prevBorder = Vector2.zero;
            Vector2 uv0 = new Vector2(0, 0);
            Vector2 uv1 = new Vector2(0, 1);
            Vector2 uv2 = new Vector2(1, 1);
            Vector2 uv3 = new Vector2(1, 0);
            Vector2 pos0;
            Vector2 pos1;
            Vector2 pos2;
            Vector2 pos3;
            float fill = fillAmount;
            float degreesPerStep = 360.0f / resolution;
            // With fill 1, this gives 721 steps from 0 to 360 degrees, so the last quad closes the
            // ring.
            int steps = (int)((resolution + 1) * fill);
            int dataIndex = 0;
            // threshold holds the summed value of every node up to dataIndex.
            float threshold = chartData[0].value;
            chartData.ForEach(node =>
            {
                total += node.value;
            });
            Color32 sliceColor = chartData[0].color;
            for (int i = 0; i < steps; i++)
            {
                // 0.017453292 is the degrees-to-radians factor.
                float rad = 0.017453292f * ((float)i * degreesPerStep);
                float cos = Mathf.Cos(rad);
                float sin = Mathf.Sin(rad);
                uv0 = new Vector2(0, 1);
                uv1 = new Vector2(1, 1);
                uv2 = new Vector2(1, 0);
                uv3 = new Vector2(0, 0);

                // Each quad joins the previous step's outer and border points to the current ones.
                // On the first step, the previous points are the origin.
                pos0 = prevOuter;
                pos1 = new Vector2(outerRadius * cos, outerRadius * sin);
                pos2 = new Vector2(outerBorderRadius * cos, outerBorderRadius * sin);
                pos3 = prevBorder;

                // For values 10 and 30, the total is 40 and the first limit is 10/40*720 = 180.
                // Step 181 switches to the second colour and raises threshold to 40, which gives a
                // limit of 720. The index advances at most once per step and never past the last
                // node.
                if ((float)i > ((threshold / total) * resolution) && dataIndex < chartData.Count - 1)
                {
                    dataIndex++;
                    threshold += chartData[dataIndex].value;
                    sliceColor = chartData[dataIndex].color;
                }

                // Scaling pos2 and pos3 by innerBorderRadius/outerBorderRadius puts them on the
                // inner border radius. The slice therefore spans from the outer radius inward,
                // including the outer border band.
                vh.AddUIVertexQuad(BuildVerticesSize4C(new Vector2[] { pos0, pos1, (pos2 * innerBorderRadius) / outerBorderRadius, (pos3 * innerBorderRadius) / outerBorderRadius }, new Vector2[] { uv0, uv1, uv2, uv3 }, sliceColor));

                if (enableBorderColor == true)
                {
                    // The border quads are added after the slice, so they draw over it. One covers
                    // outer radius to outer border radius, and the other covers inner radius to
                    // inner border radius.
                    vh.AddUIVertexQuad(BuildVerticesSize4C(new Vector2[] { pos0, pos1, pos2, pos3 }, new Vector2[] { uv0, uv1, uv2, uv3 }, borderColor));
                    vh.AddUIVertexQuad(BuildVerticesSize4C(new Vector2[] { (pos0 * innerRadius) / outerRadius, (pos1 * innerRadius) / outerRadius, (pos2 * innerBorderRadius) / outerBorderRadius, (pos3 * innerBorderRadius) / outerBorderRadius }, new Vector2[] { uv0, uv1, uv2, uv3 }, borderColor));
                }
                prevOuter = pos1; prevBorder = pos2;
            }
        }

        public void UpdateIndicators()
        {
            for (int i = 0; i < chartData.Count; ++i)
            {
                if (chartData[i].indicatorImage != null) { chartData[i].indicatorImage.color = chartData[i].color; }

                // A node named "Sales" with value 10 and the default prefix and suffix reads
                // "Sales(10)".
                if (chartData[i].indicatorText != null && addValueToIndicator == true)
                    chartData[i].indicatorText.text = chartData[i].name + valuePrefix + chartData[i].value.ToString() + valueSuffix;
                else if (chartData[i].indicatorText != null && addValueToIndicator == false)
                    chartData[i].indicatorText.text = chartData[i].name;
            }

            if (indicatorParent != null)
                StartCoroutine("RebuildIndicatorLayout");
        }

        protected UnityEngine.UIVertex[] BuildVerticesSize4C(Vector2[] verts, Vector2[] uv, Color32 color32)
        {
            // The array is fixed at four entries. Each vertex copies simpleVert, then takes one
            // shared colour and its own position and uv0.
            UnityEngine.UIVertex[] vbo = new UnityEngine.UIVertex[4];
            for (int i = 0; i < verts.Length; i++)
            {
                var vert = UIVertex.simpleVert;
                vert.color = color32;
                vert.position = verts[i];
                vert.uv0 = uv[i];
                vbo[i] = vert;
            }
            return vbo;
        }
    }
}
