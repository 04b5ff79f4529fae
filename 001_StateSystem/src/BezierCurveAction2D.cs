using UnityEngine;
using System;
using System.Xml.Serialization;

/// <summary>
/// 2D Bezier Curves using Quadratic and Cubic Factorials.
/// Currently 2D... figured out 3D use... 3D is a lot like 2D because we just ignore Z (which Unity does already for us since were working in 3D... but ignore a third dimention, which is nice!!)
/// 
/// How to...
/// USING AS A SCRIPTED BEHAVIOUR:
/// Attach script. Set public variables and go!
/// 
/// USING AS A STATIC CLASS:
/// Call the static function :-/
/// </summary>

public class BezierCurveAction2D : MonoBehaviour
{
    /// <summary>
    /// Selects how the lambda is bent before the Bernstein sum. Only the first two values change
    /// the curve; smooth start and end leaves lambda as it is.
    /// </summary>
    public enum MovementStyle
    {
        MS_SMOOTH_END = 0,
        MS_SMOOTH_START = 1,
        MS_SMOOTH_START_AND_END = 2,
    }

    #region local variable(s)
    private Vector2[] m_Points;                         // The points we are going to evaluate (i.e. the bezier sudo points)
    private Vector2 m_NewPosition;                      // The new position to move our object to (2D... no Z ??)
    private float m_fDuration;                          // The time to move our object between our starting and ending points
    private MovementStyle m_eMoveStyle;                 // The movement style

    /// <summary>
    /// Used as a divisor once lambda reaches the smoothing window. Zero gives infinities or NaN in
    /// the adjusted lambda, so keep it above zero.
    /// </summary>
    private float m_fPercentSmooth;                     // The smoothness of the beginning and ending of our curves         (typically between 0 and 0.5f [0 to 50 percent])
    private float m_fLambda;                            // Our "time" variable                                       (float should go between 0 and 1 at the end of the action.. then it reverts to zero... then back to 1... then... you get the picture!!)
    private float m_fElapsedTime;                       // How much time has elapsed :D
	#endregion

    // Initialise our bezier curve :p
    public void InitBezierCurve(Vector2[] Points, float fDuration, MovementStyle eStyle, float fPercentSmooth)  // If you hardcode the points.. I dont know why I have made this public!
    {
        // The new array is replaced straight away by the caller's array, so later changes to the
        // caller's points show up in the curve.
        m_Points = new Vector2[Points.Length];
        m_Points = Points;             // Populate with our points
        m_fDuration = fDuration;         // Populate our duration

        m_eMoveStyle = eStyle;         // Populate our movement style
        m_fPercentSmooth = fPercentSmooth; // Populate our smoothing percent??

        // Puts elapsed time and lambda back to zero, so calling this again restarts the motion
        // from the first point.
        Reset();                       // Reset all variables in our routine
    }

    // Reset all variables in our current routine
    void Reset()
    {
        // Reset our position
        m_NewPosition.x = 0.0f;
        m_NewPosition.y = 0.0f;

        // Reseet our lambda and time variables
        m_fLambda = 0.0f;
        m_fElapsedTime = 0.0f;
    }

    // Bezier Curves ONLY// for some reason only lerps when want isnt right method.
    public Vector2 UpdatePosition(float fTimeSlice)
    {
        m_fElapsedTime += fTimeSlice;
        // Lambda is elapsed time over duration, clamped to 1 below. With a 2 second duration and
        // 0.5 seconds elapsed it is 0.25. A zero duration gives infinity, which the clamp turns
        // into 1.
        m_fLambda = m_fElapsedTime / m_fDuration;

        if (m_fLambda > 1.0f)
        {
            m_fLambda = 1.0f;
        }

        m_NewPosition.x = 0.0f;
        m_NewPosition.y = 0.0f;

        float fAdjustedLambda = m_fLambda;

        // This is the curve degree. With four points n is 3, the cubic case.
        int n = m_Points.Length - 1;
        if (m_Points.Length > 0)                 // If there are points in our array
        {
            for (int i = 0; i <= n; i++)         // For all control points
            {
                // Adjust our lambda according to which curve we are doing
                // FALSE BEZIER CURVE...
                if (m_eMoveStyle == MovementStyle.MS_SMOOTH_END) // Smooth the end of our curve    : GOOD
                {
                    // This test sits inside the point loop; the adjusted lambda is worked out from
                    // lambda again on every pass, so each control point gets the same value.
                    if (m_fLambda >= (1.0f - m_fPercentSmooth))
                    {
                        // The mirror of the smooth start: it slows into the last point and ends on
                        // it. With smooth 0.2 and lambda 0.9 it gives 1 - 0.01 / 0.2 = 0.95.
                        fAdjustedLambda = 1.0f - (1.0f - m_fLambda) * ((1.0f - m_fLambda) / m_fPercentSmooth);
                    }
                }
                else if (m_eMoveStyle == MovementStyle.MS_SMOOTH_START) // Smooth the start of our curve   : GOOD
                {
                    if (m_fLambda <= m_fPercentSmooth)
                    {
                        // The factor is lambda over smooth. With smooth 0.5 and lambda 0.25, the
                        // first pass gives 0.25 * 0.5 = 0.125, and so does every later point.
                        fAdjustedLambda = m_fLambda * (m_fLambda / m_fPercentSmooth);
                    }
                }
                else if (m_eMoveStyle == MovementStyle.MS_SMOOTH_START_AND_END) // Smooth both... effectively near-linear :-/
                {
                }
                // Work out bezier curve position using Factorials! (i.e. curve equation)

                int nBinomialCoefficient = BinomialCoefficient(n, i);
                float fRaiseToPower_1 = RaiseToPower((1.0f - fAdjustedLambda), (n - i));
                float fRaiseToPower_2 = RaiseToPower(fAdjustedLambda, i);
                // This is the Bernstein term C(n,i) * (1-t)^(n-i) * t^i applied to point i. Summed
                // over all points, the terms give the curve position.
                m_NewPosition = m_NewPosition + (m_Points[i] * nBinomialCoefficient * fRaiseToPower_1 * fRaiseToPower_2);
                
            }
        }
        else
        {
            Debug.LogError("\nNot enough points to form a Bezier Curve (or even a line)!\nSetting Object to (x, y): (0, 0)\n");
        }

        // This exact comparison works because lambda is clamped to exactly 1.0 above. Once
        // disabled, Update-driven callers stop, but a direct call still computes.
        if(m_fLambda == 1.0f) // Stop our routine when at 100% of our position
        {
            enabled = false; // Disable our script..
        }

        return m_NewPosition;
    }

    // Very simply raises a floating point to a power
    float RaiseToPower(float fRaiseThis, int iToThisPower)
    {
        float fNumber = 1.0f;
        // A power of zero returns 1, which matches the end terms of the Bernstein sum. A negative
        // power also returns 1.
        for (int i = 0; i < iToThisPower; i++)
        {
            fNumber *= fRaiseThis;
        }
        return fNumber;
    }

    int BinomialCoefficient(int n, int i)
    {
        // These early returns keep Factorial away from 0, which would recurse without end because
        // Factorial only stops at 1.
        if (i == 0 || n == i)
        {
            return 1;
        }

        // Int factorials overflow beyond 12!, so curves with more than 13 points get wrong
        // coefficients.
        return (Factorial(n) / (Factorial(i) * Factorial((n - i))));
    }

    int Factorial(int iNumber)
    {
        // Only 1 ends the recursion. An argument of 0 or a negative number never terminates and
        // overflows the stack.
        if (iNumber == 1)
        {
            return 1;
        }

        return iNumber * Factorial((iNumber - 1));
    }




    // Calculates the BezierCurve according to our input (tangible... not a statement ^^)
    public static Vector2 BezierCurveCalculator(Vector2[] Points, float fLambda, MovementStyle eStyle, float fPercentSmooth)
    {
        // Only the upper bound is clamped. A negative lambda is passed through to the powers
        // unchanged.
        if (fLambda > 1.0f)
        {
            fLambda = 1.0f;
        }

        Vector2 NewPosition = Vector2.zero;
        float fAdjustedLambda = fLambda;

        // A null array throws here. An empty one gives n = -1, so the loop is skipped and the
        // error is logged.
        int n = Points.Length - 1;
        if (Points.Length > 0)                 // If there are points in our array
        {
            for (int i = 0; i <= n; i++)         // For all control points
            {
                // Adjust our lambda according to which curve we are doing
				// FALSE BEZIER CURVE...
                if (eStyle == MovementStyle.MS_SMOOTH_END) // Smooth the end of our curve    : GOOD
                {
                    if (fLambda >= (1.0f - fPercentSmooth))
                    {
                        fAdjustedLambda = 1.0f - (1.0f - fLambda) * ((1.0f - fLambda) / fPercentSmooth);
                    }
                }
                else if (eStyle == MovementStyle.MS_SMOOTH_START) // Smooth the start of our curve   : GOOD
                {
                    if (fLambda <= fPercentSmooth)
                    {
                        fAdjustedLambda = fLambda * (fLambda / fPercentSmooth);
                    }
                }
                else if (eStyle == MovementStyle.MS_SMOOTH_START_AND_END) // Smooth both... effectively linear :-/
                {

                }
				
                // Work out bezier curve position using Factorials! (i.e. curve equation)

                int nBinomialCoefficient = CalculateBinomialCoefficient(n, i);
                float fRaiseToPower_1 = CalculateRaiseToPower((1.0f - fAdjustedLambda), (n - i));
                float fRaiseToPower_2 = CalculateRaiseToPower(fAdjustedLambda, i);
                NewPosition = NewPosition + (Points[i] * nBinomialCoefficient * fRaiseToPower_1 * fRaiseToPower_2);
                
                // This logs once per control point on every call, which can flood the log when
                // called each frame.
                Debug.Log("Outputting new position: " + NewPosition);
            }
        }
        else
        {
            Debug.LogError("\nNot enough points to form a Bezier Curve (or even a line)!\nSetting Object to (x, y): (0, 0)\n");
        }

        return NewPosition;
    }

    // Calculates an middle point on the curve defined by the passed in points
    public static Vector2 CalculateBezier(Vector2[] CurvePoints, float fLambda)
    {
        Vector2 NewPosition = Vector2.zero;
        int n = CurvePoints.Length - 1;

        if (CurvePoints.Length > 0)                 // If there are points in our array
        {
            for (int i = 0; i <= n; i++)         // For all control points
            {
                // Work out bezier curve position using Factorials! (i.e. curve equation)

                int nBinomialCoefficient = CalculateBinomialCoefficient(n, i);
                // Mathf.Pow returns 1 for 0^0, so the end points come out exactly at lambda 0 and
                // lambda 1.
                float fRaiseToPower_1 = Mathf.Pow((1.0f - fLambda), (n - i));
                float fRaiseToPower_2 = Mathf.Pow(fLambda, i);
                NewPosition = NewPosition + (CurvePoints[i] * nBinomialCoefficient * fRaiseToPower_1 * fRaiseToPower_2);
            }
        }

        return NewPosition;
    }

    // Very simply raises a floating point to a power
    static float CalculateRaiseToPower(float fRaiseThis, int iToThisPower)
    {
        float fNumber = 1.0f;
        for (int i = 0; i < iToThisPower; i++)
        {
            fNumber *= fRaiseThis;
        }
        return fNumber;
    }

    static int CalculateBinomialCoefficient(int n, int i)
    {
        if (i == 0 || n == i)
        {
            return 1;
        }

        return (CalculateFactorial(n) / (CalculateFactorial(i) * CalculateFactorial((n - i))));
    }

    static int CalculateFactorial(int iNumber)
    {
        if (iNumber == 1)
        {
            return 1;
        }

        return iNumber * CalculateFactorial((iNumber - 1));
    }
}
