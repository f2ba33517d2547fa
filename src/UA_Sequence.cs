/*
 * Returns 2D Halton points in 0..1, with base 3 for x and base 2 for y.
 */
using UnityEngine;

// シーケンスを返す
// 主にTemporal Anti-Aliasingで利用

public static class UA_Sequence
{
    /// <summary>
    /// Mirrors the base-b digits of i behind the point: i=3, b=2 is 11 in binary, giving 0.11 in
    /// binary, which is 0.75. i=0 gives 0.
    /// </summary>
    private static float Halton(int i, int b)
    {
        float Result = 0.0f;
        float Divisor = 1.0f / b;

        while( true )
        {
            int A = i % b;
            Result += A * Divisor;
            i = i-A;
            i /= b;
            Divisor /= b;
            if(i==0)
            {
                break;
            }
        }
        return Result;
    }

    public static Vector2 HaltonSequence(int i, int N)
    {
        Vector2 Result = Vector2.zero;
        Result.x = Halton(i,3);
        Result.y = Halton(i,2);
        return Result;

    }
}
