/*
 * Samples a quadratic Bezier curve defined by a start, control and end point into a point array,
 * and measures a path as the sum of its straight segments.
 */
using DG.Tweening;
using UnityEngine;


namespace BranoLio
{
    public class BezierUtils
    {
        //贝塞尔曲线计算公式
        private static Vector3 CalculateQuadraticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            return (1 - t) * (1 - t) * p0 + 2 * (1 - t) * t * p1 + t * t * p2;
        }

        //计算贝塞尔曲线列表
        public static Vector3[] GetBeizerList(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint, int segmentNum)
        {
            Vector3[] path = new Vector3[segmentNum];
            for (int i = 1; i <= segmentNum; i++)
            {
                // t runs i/segmentNum from i = 1, so the start point is left out: segmentNum 4
                // gives t = 0.25, 0.5, 0.75 and 1, the last point being endPoint.
                path[i - 1] = CalculateQuadraticBezierPoint(i/(float)segmentNum, startPoint, controlPoint, endPoint);
            }
            return path;
        }

        public static float GetBeizerPathDistance(Vector3[] path)
        {
            //根据给定的 Vector3 数组表示的路径，计算并返回该路径的总长度
            float dis = 0;
            // A path with fewer than two points has length 0.
            for(int i = 0; i < (path.Length - 1); i++)
            {
                 dis += (path[i + 1]-path[i]).magnitude;
            }
            return dis;
        }
    }
}
