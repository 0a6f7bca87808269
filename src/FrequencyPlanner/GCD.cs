namespace FrequencyPlanner
{
    /// <summary>
    /// This class provides a mechanism to compute the Greatest Common Divisor (GCD) of two numbers.
    /// Euclid's algorithm:
    /// GCD(A,0) = A; GCD(0,B) = B;
    /// GCD(A,B) = GCD(B,A mod B);
    /// </summary>
    public class GCD
    {
        /// <summary>
        /// Recursively computes the GCD of two numbers A and B.
        /// </summary>
        /// <param name="A">Number A</param>
        /// <param name="B">Number B</param>
        /// <returns>The GCD of A and B</returns>
        public static int ComputeGCD(int A, int B)
        {
            // This is the GCD(A,0) = A base case; (0,0) gives 0. For example, (48,18) steps to
            // (18,12), (12,6), (6,0) and returns 6. With C# %, (4,-6) returns -2.
            if (B == 0) return A;
            return ComputeGCD(B, A % B);
        }

        /// <summary>
        /// Iteratively computes the GCD of two numbers A and B.
        /// </summary>
        /// <param name="A">Number A</param>
        /// <param name="B">Number B</param>
        /// <returns>The GCD of A and B</returns>
        public static int ComputeGCD_Iterative(int A, int B)
        {
            int temp;
            // These are the same steps as ComputeGCD but without recursion, so the stack does not
            // grow.
            while (B != 0)
            {
                temp = B;
                B = A % B;
                A = temp;
            }
            return A;
        }

        /// <summary>
        /// Iteratively computes the GCD of two numbers A and B.
        /// </summary>
        /// <param name="A">Number A</param>
        /// <param name="B">Number B</param>
        /// <returns>The GCD of A and B</returns>
        public static long ComputeGCD_Iterative(long A, long B)
        {
            long temp;
            // This is the long overload for values beyond int range, and its sign behaviour is the
            // same as the int version.
            while (B != 0)
            {
                temp = B;
                B = A % B;
                A = temp;
            }
            return A;
        }

    }
}
