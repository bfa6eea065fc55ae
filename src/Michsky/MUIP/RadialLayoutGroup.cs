/*
 * Arranges the active child RectTransforms of a UI object along a circle or spiral as a Unity UI
 * layout group. On each horizontal or vertical layout pass, CalculateRadial collects the children
 * that take part in layout and calls CalculateDeltas to turn the angle and radius ranges into
 * per-child steps. It then passes each child's angle and radius to PlaceChild, which positions it
 * and locks its anchors, pivot and rotation through m_Tracker. The serialized ref* fields hold all
 * settings, and every property and Get/Set method below reads or writes one of them. Writes go
 * through SetProperty, so changes mark the layout for rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.MUIP
{
    /// <summary>
    /// Only positions children; the two CalculateLayoutInput overrides are empty, so this group
    /// reports no preferred or minimum size of its own.
    /// </summary>
    [AddComponentMenu("Modern UI Pack/Layout Group/Radial Layout Group")]
    public class RadialLayoutGroup : LayoutGroup
    {
        // Settings
        [SerializeField] LayoutDirection refLayoutDir = LayoutDirection.Clockwise;
        /// <summary>
        /// Radius of the first child, in the parent's local units; later children step outward from
        /// it by RadiusDelta.
        /// </summary>
        [SerializeField] float refRadiusStart = 200;
        /// <summary>
        /// Per-child radius step; CalculateRadiusDelta recomputes it from refRadiusRange on every
        /// layout pass, so a value set here does not last.
        /// </summary>
        [SerializeField] float refRadiusDelta;
        [SerializeField] float refRadiusRange;
        /// <summary>
        /// Per-child angle step in degrees, recomputed from refAngleRange on every layout pass like
        /// refRadiusDelta.
        /// </summary>
        [SerializeField] float refAngleDelta;
        /// <summary>
        /// Angle of the first child, in degrees; in Bidirectional mode it is recomputed from
        /// refAngleCenter on every pass.
        /// </summary>
        [SerializeField] float refAngleStart;
        /// <summary>
        /// Total sweep in degrees between the first and last child.
        /// </summary>
        [SerializeField] float refAngleRange = 200;
        /// <summary>
        /// Middle of the sweep; read only in Bidirectional mode.
        /// </summary>
        [SerializeField] float refAngleCenter;
        [SerializeField] bool refChildRotate = false;

        /// <summary>
        /// Anchor and pivot value assigned to every placed child, so each child's centre sits on
        /// the computed point.
        /// </summary>
        static readonly Vector2 m_PivotCenter = new Vector2(0.5f, 0.5f);
        public enum DistributionMode { Interval, Range }
        public enum LayoutDirection { Clockwise, Counterclockwise, Bidirectional }
        List<RectTransform> childList = new List<RectTransform>();
        /// <summary>
        /// Reused for each child's ILayoutIgnorer lookup inside CalculateRadial.
        /// </summary>
        List<ILayoutIgnorer> ignoreList = new List<ILayoutIgnorer>();

        /// <summary>
        /// Both axis passes run the full radial placement, because a child's x and y come from the
        /// same angle and radius.
        /// </summary>
        public override void SetLayoutVertical() { CalculateRadial(); }
        public override void SetLayoutHorizontal() { CalculateRadial(); }
        public override void CalculateLayoutInputVertical() { }
        public override void CalculateLayoutInputHorizontal() { }

        public LayoutDirection Direction { get { return refLayoutDir; } set { SetProperty(ref refLayoutDir, value); } }

        public float GetRadiusRange()
        {
            return refRadiusRange;
        }

        public void SetAngleRange(float value)
        {
            SetProperty(ref refAngleRange, value);
        }

        public void SetRadiusRange(float value)
        {
            SetProperty(ref refRadiusRange, value);
        }

        public float GetAngleCenterValue()
        {
            return refAngleCenter;
        }

        public void SetRadiusStep(float value)
        {
            SetProperty(ref refRadiusDelta, value);
        }

        public void SetLayoutFlow(LayoutDirection value)
        {
            SetProperty(ref refLayoutDir, value);
        }

        /// <summary>
        /// Releases all driven properties, then rebuilds the child list and places each child, so
        /// children that dropped out of layout are no longer locked.
        /// </summary>
        private void CalculateRadial()
        {
            m_Tracker.Clear();
            childList.Clear();

            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i) as RectTransform;

                // Tests activeSelf, so a child that is active itself is placed even if the parent
                // hierarchy is inactive.
                if (child.gameObject.activeSelf)
                {
                    ignoreList.Clear();
                    child.GetComponents(ignoreList);

                    // A child with no ILayoutIgnorer is included; one with ignorers is included if
                    // at least one of them has ignoreLayout false.
                    if (ignoreList.Count == 0)
                    {
                        childList.Add(child);
                        continue;
                    }

                    for (int j = 0; j < ignoreList.Count; j++)
                    {
                        if (!ignoreList[j].ignoreLayout)
                        {
                            childList.Add(child);
                            break;
                        }
                    }

                    ignoreList.Clear();
                }
            }

            // Must run before the loop, because the loop reads AngleDelta, RadiusDelta and, for
            // Bidirectional, the AngleStart written here.
            CalculateDeltas(childList.Count);

            for (int j = 0; j < childList.Count; j++)
            {
                var rect = childList[j];
                float offset = j * AngleDelta;
                // Only Clockwise subtracts; Counterclockwise and Bidirectional both add the
                // offset. For example, with 5 children, AngleRange 200 and AngleStart 0, Clockwise
                // gives 0, -50, -100, -150 and -200 degrees.
                float angle = Direction == LayoutDirection.Clockwise ? (AngleStart - offset) : (AngleStart + offset);
                // For example, with RadiusStart 200, RadiusRange 100 and 5 children, RadiusDelta
                // is 25, giving radii 200, 225, 250, 275 and 300.
                float radius = RadiusStart + j * RadiusDelta;

                PlaceChild(rect, angle, radius);
            }

            childList.Clear();
        }

        private void PlaceChild(RectTransform rect, float angle, float radius)
        {
            // Angle 0 points along local +x, and growing angles turn toward +y, because this is
            // the unit circle in the parent's plane.
            var direction = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle), 0);
            rect.localPosition = direction * radius;

            const DrivenTransformProperties drivenProperties = DrivenTransformProperties.AnchoredPosition | DrivenTransformProperties.Rotation | DrivenTransformProperties.AnchorMinX | DrivenTransformProperties.AnchorMinY | DrivenTransformProperties.AnchorMaxX | DrivenTransformProperties.AnchorMaxY | DrivenTransformProperties.PivotX | DrivenTransformProperties.PivotY;

            // Registers the properties as driven by this group; the Clear at the start of
            // CalculateRadial releases them again.
            m_Tracker.Add(this, rect, drivenProperties);

            rect.anchorMin = rect.anchorMax = rect.pivot = m_PivotCenter;

            // With rotation on, the child's local x axis points outward along its radius;
            // otherwise any earlier rotation is reset to zero.
            if (ChildRotate) rect.localEulerAngles = new Vector3(0, 0, angle);
            else rect.localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Spreads AngleRange over the gaps between children, so the first and last child are
        /// AngleRange apart. A single child, or none, gives intervals of 0 or -1 and a step of 0,
        /// which avoids division by zero.
        /// </summary>
        private void CalculateAngleDelta(int childCount)
        {
            int intervals = childCount - 1;

            switch (Direction)
            {
                case LayoutDirection.Clockwise:
                    if (intervals <= 0)
                    {
                        AngleDelta = 0;
                        return;
                    }

                    AngleDelta = AngleRange / intervals;
                    return;

                case LayoutDirection.Counterclockwise:
                    if (intervals <= 0)
                    {
                        AngleDelta = 0;
                        return;
                    }

                    AngleDelta = AngleRange / intervals;
                    return;

                case LayoutDirection.Bidirectional:
                    if (intervals <= 0) AngleDelta = 0;
                    else AngleDelta = AngleRange / intervals;

                    // Centres the sweep on AngleCenter. For example, with center 90, range 200 and
                    // 5 children, start becomes -10 and the angles are -10, 40, 90, 140 and 190.
                    AngleStart = AngleCenter - (AngleRange * 0.5f);

                    return;

                default:
                    return;
            }
        }

        /// <summary>
        /// Uses the same gap count as the angle step, so RadiusRange is the radius difference
        /// between the first and last child. Every direction mode computes the step the same way.
        /// </summary>
        private void CalculateRadiusDelta(int childCount)
        {
            int intervals = childCount - 1;

            switch (Direction)
            {
                case LayoutDirection.Clockwise:
                case LayoutDirection.Counterclockwise:
                    if (intervals <= 0)
                    {
                        RadiusDelta = 0;
                        return;
                    }

                    RadiusDelta = RadiusRange / intervals;
                    return;

                case LayoutDirection.Bidirectional:
                    if (intervals <= 0)
                    {
                        RadiusDelta = 0;
                        return;
                    }

                    RadiusDelta = RadiusRange / intervals;
                    return;

                default:
                    return;
            }
        }

        /// <summary>
        /// Both results are written through SetProperty into the serialized fields, replacing any
        /// values set beforehand.
        /// </summary>
        private void CalculateDeltas(int childCount)
        {
            CalculateAngleDelta(childCount);
            CalculateRadiusDelta(childCount);
        }

        public float GetRadiusStep()
        {
            return refRadiusDelta;
        }

        /// <summary>
        /// This and the other refAngleDelta setters have effect only until the next layout pass
        /// recomputes the step.
        /// </summary>
        public void SetAngleDeltaSpan(float value)
        {
            SetProperty(ref refAngleDelta, value);
        }

        public void SetAngleDeltaAmount(float value)
        {
            SetProperty(ref refAngleDelta, value);
        }

        public float GetAngleRange()
        {
            return refAngleRange;
        }

        /// <summary>
        /// SetAngleSpan, SetAngleRangeValue, SetAngleWidth, SetAngleRange and the AngleRange
        /// property all write the same sweep field.
        /// </summary>
        public void SetAngleSpan(float value)
        {
            SetProperty(ref refAngleRange, value);
        }

        public void SetAngleRangeValue(float value)
        {
            SetProperty(ref refAngleRange, value);
        }

        /// <summary>
        /// In Bidirectional mode this start angle is replaced by AngleCenter minus half of
        /// AngleRange on the next pass.
        /// </summary>
        public void SetAngleOffset(float value)
        {
            SetProperty(ref refAngleStart, value);
        }

        public float GetRadiusStart()
        {
            return refRadiusStart;
        }

        public float RadiusRange { get { return refRadiusRange; } set { SetProperty(ref refRadiusRange, value); } }

        public void SetAngleDeltaStep(float value)
        {
            SetProperty(ref refAngleDelta, value);
        }

        /// <summary>
        /// Affects placement only while Direction is Bidirectional.
        /// </summary>
        public void SetAngleMiddle(float value)
        {
            SetProperty(ref refAngleCenter, value);
        }

        /// <summary>
        /// All of the LayoutDirection setters write refLayoutDir and differ only in name.
        /// </summary>
        public void SetArrangement(LayoutDirection value)
        {
            SetProperty(ref refLayoutDir, value);
        }

        public void SetDirectionMode(LayoutDirection value)
        {
            SetProperty(ref refLayoutDir, value);
        }

        public void SetAngleStart(float value)
        {
            SetProperty(ref refAngleStart, value);
        }

        public void SetAngleCenter(float value)
        {
            SetProperty(ref refAngleCenter, value);
        }

        public void SetAngleWidth(float value)
        {
            SetProperty(ref refAngleRange, value);
        }

        /// <summary>
        /// Changes the first child's radius directly, without being recomputed, so unlike the step
        /// setters it persists across layout passes.
        /// </summary>
        public void SetRadiusStart(float value)
        {
            SetProperty(ref refRadiusStart, value);
        }

        public float AngleCenter { get { return refAngleCenter; } set { SetProperty(ref refAngleCenter, value); } }

        public bool ChildRotate { get { return refChildRotate; } set { SetProperty(ref refChildRotate, value); } }

        public float RadiusStart { get { return refRadiusStart; } set { SetProperty(ref refRadiusStart, value); } }

        public float RadiusDelta { get { return refRadiusDelta; } set { SetProperty(ref refRadiusDelta, value); } }

        public float AngleDelta { get { return refAngleDelta; } set { SetProperty(ref refAngleDelta, value); } }

        public float AngleStart { get { return refAngleStart; } set { SetProperty(ref refAngleStart, value); } }

        public float AngleRange { get { return refAngleRange; } set { SetProperty(ref refAngleRange, value); } }

        public void SetAngleDelta(float value)
        {
            SetProperty(ref refAngleDelta, value);
        }

        public void SetAngleDeltaValue(float value)
        {
            SetProperty(ref refAngleDelta, value);
        }

        public float GetAngleDelta()
        {
            return refAngleDelta;
        }

        public float GetAngleDeltaValue()
        {
            return refAngleDelta;
        }

        public float GetAngleStart()
        {
            return refAngleStart;
        }

        public float GetAngleStartOffset()
        {
            return refAngleStart;
        }

        public float GetAngleStartValue()
        {
            return refAngleStart;
        }

        public float GetAngleCenter()
        {
            return refAngleCenter;
        }

        public float GetAngleCenterOffset()
        {
            return refAngleCenter;
        }

        public float GetRadiusDelta()
        {
            return refRadiusDelta;
        }

        /// <summary>
        /// SetRadiusDelta, SetRadiusOffset, SetRadiusAmount and SetRadiusStep all write
        /// refRadiusDelta, which CalculateRadiusDelta overwrites on the next pass.
        /// </summary>
        public void SetRadiusDelta(float value)
        {
            SetProperty(ref refRadiusDelta, value);
        }

        public void SetRadiusOffset(float value)
        {
            SetProperty(ref refRadiusDelta, value);
        }

        public void SetRadiusAmount(float value)
        {
            SetProperty(ref refRadiusDelta, value);
        }

        public float GetRadiusRangeValue()
        {
            return refRadiusRange;
        }

        public float GetRadiusSpan()
        {
            return refRadiusRange;
        }

        /// <summary>
        /// Writes the same field as SetRadiusStart and the RadiusStart property.
        /// </summary>
        public void SetRadiusBase(float value)
        {
            SetProperty(ref refRadiusStart, value);
        }

        public bool GetChildRotateFlag()
        {
            return refChildRotate;
        }

        public bool GetChildRotateState()
        {
            return refChildRotate;
        }

        /// <summary>
        /// Returns the flag that PlaceChild checks to decide between rotating each child to its
        /// angle and resetting its rotation to zero.
        /// </summary>
        public bool IsChildRotating()
        {
            return refChildRotate;
        }

        public void SetLayoutDirection(LayoutDirection value)
        {
            SetProperty(ref refLayoutDir, value);
        }

        public void SetLayoutOrder(LayoutDirection value)
        {
            SetProperty(ref refLayoutDir, value);
        }

        public void SetFlowDirection(LayoutDirection value)
        {
            SetProperty(ref refLayoutDir, value);
        }

        public void SetPlacement(LayoutDirection value)
        {
            SetProperty(ref refLayoutDir, value);
        }

        /// <summary>
        /// All of the LayoutDirection getters return refLayoutDir, the same value as the Direction
        /// property.
        /// </summary>
        public LayoutDirection GetLayoutDirection()
        {
            return refLayoutDir;
        }

        public LayoutDirection GetDirectionValue()
        {
            return refLayoutDir;
        }

        public LayoutDirection GetDirection()
        {
            return refLayoutDir;
        }

        public LayoutDirection GetLayoutOrder()
        {
            return refLayoutDir;
        }

        public LayoutDirection GetArrangement()
        {
            return refLayoutDir;
        }

        public LayoutDirection GetFlowDirection()
        {
            return refLayoutDir;
        }

        public LayoutDirection GetPlacement()
        {
            return refLayoutDir;
        }
    }
}
