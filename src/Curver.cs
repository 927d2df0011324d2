/*
 * Draws, as editor gizmos, a Bézier curve whose control points are the positions of the first five
 * objs transforms, optionally joined back to the first one. MakeSmoothCurve samples it by
 * repeatedly interpolating a fresh copy of the control points for each parameter value.
 */
using UnityEngine;
using System.Collections.Generic;

public class Curver : MonoBehaviour {

    public Transform[] objs;
    public bool isCircular;
    Vector3[] pointsm = new Vector3[5];

	void Awake () {
	}
	
    public static Vector3[] MakeSmoothCurve(Vector3[] arrayToCurve, float smoothness) {
        List<Vector3> points;
        List<Vector3> curvedPoints;
        int pointsLength = 0;
        int curvedLength = 0;

        if (smoothness < 1.0f) 
            smoothness = 1.0f;

        pointsLength = arrayToCurve.Length;

        // Five points at smoothness 10 give curvedLength 49, so the loop below yields 50 samples
        // at t = i/49.
        curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
        curvedPoints = new List<Vector3>(curvedLength);

        float t = 0.0f;
        for(int i = 0; i < curvedLength+1; i++) {
            t = Mathf.InverseLerp(0, curvedLength, i);

            points = new List<Vector3>(arrayToCurve);

            // Each pass blends neighbours and shrinks the range by one, leaving the point for t in
            // points[0].
            for(int j = pointsLength - 1; j > 0; j--) {
                for(int k = 0; k < j; k++) {
                    points[k] = (1 - t) * points[k] + t * points[k+1];
                }
            }

            curvedPoints.Add(points[0]);
        }

        return(curvedPoints.ToArray()); 
    }

    void OnDrawGizmos() {
        // objs needs at least five entries.
        for(int j = 0; j < pointsm.Length; j++) {
            pointsm[j] = objs[j].position;
        }

        Vector3[] smoothCurve = MakeSmoothCurve(pointsm, 10);

        bool drawLine = false;
        Vector3 lastCurvePoint = Vector3.zero;
        foreach(Vector3 curvePoint in smoothCurve) {
            if(drawLine) {
                Gizmos.color = new Color(0, 0, 1, 0.5f); 
                Gizmos.DrawLine(lastCurvePoint, curvePoint);
            }

            lastCurvePoint = curvePoint;
            drawLine = true;
        }

        if(isCircular) Gizmos.DrawLine(lastCurvePoint, pointsm[0]);
    }
}
