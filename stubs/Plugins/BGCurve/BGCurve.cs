// Stand-in of the BG Curve plug-in (BansheeGz): a curve is the polyline through its points, in world
// space; BGCurveBaseMath finds the position at a fraction of its length.
using System.Collections.Generic;
using UnityEngine;

namespace BansheeGz.BGSpline.Curve
{
    public class BGCurve : MonoBehaviour
    {
        public List<Vector3> Points = new List<Vector3>();
    }

    public class BGCurveBaseMath
    {
        private readonly List<Vector3> m_points;
        private readonly float m_length;

        /// <summary>
        /// The tangent and section-count arguments are ignored here, and the length is the sum of
        /// straight segments, not of the spline that BG Curve samples.
        /// </summary>
        public BGCurveBaseMath(BGCurve curve, bool calculateTangents, int sectionsCount, bool usePointPositionsToCalcTangents)
        {
            m_points = new List<Vector3>(curve.Points);
            for (int i = 1; i < m_points.Count; i++)
            {
                m_length += Vector3.Distance(m_points[i - 1], m_points[i]);
            }
        }

        public Vector3 CalcPositionByDistanceRatio(float distanceRatio, bool calculateTangent)
        {
            if (m_points.Count == 0)
            {
                return Vector3.zero;
            }
            float distance = Mathf.Clamp01(distanceRatio) * m_length;
            for (int i = 1; i < m_points.Count; i++)
            {
                float section = Vector3.Distance(m_points[i - 1], m_points[i]);
                if (distance <= section && section > 0f)
                {
                    return Vector3.Lerp(m_points[i - 1], m_points[i], distance / section);
                }
                distance -= section;
            }
            return m_points[m_points.Count - 1];
        }
    }
}
