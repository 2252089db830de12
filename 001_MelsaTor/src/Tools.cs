using System;
using System.Collections.Generic;
using System.IO;

namespace MelsaTor
{
    public class Tools
    {
        /// <summary>
        /// A single shared instance. Calls from several threads need outside locking, since
        /// System.Random is not thread-safe.
        /// </summary>
        public static Random Random = new Random();

        /// <summary>
        /// Swaps the values of a and b
        /// </summary>
        public static void Swap<T>(ref T a, ref T b)
        {
            T swap = a;
            a = b;
            b = swap;
        }

        /// <summary>
        /// min is applied last, so when min &gt; max the result is min. For example, Clamp(5, 0, 3)
        /// returns 3.
        /// </summary>
        public static double Clamp(double v, double min, double max)
        {
            return Math.Max(Math.Min(v, max), min);
        }

        /// <summary>
        /// Gives solutions to ax^2 + bx + c = 0
        /// </summary>
        /// <returns>
        /// The solutions to ax^2 + bx + c = 0 (or, empty if ax^2 + bx + c = 0 has no real solutions)
        /// </returns>
        public static List<double> RealQuadraticRoots(double a, double b, double c)
        {
            List<double> roots = new List<double>();

            // a must be nonzero; with a zero, the divisions below give infinity or NaN.
            double inner = b * b - 4 * a * c;
            if (inner < 0)
            {
                //no real roots -- there are only imaginary roots
                return roots;
            }

            // This is an exact comparison, so a discriminant that is only near zero gives two
            // nearly equal roots. For example, a=1, b=-3, c=2 gives a discriminant of 1 and roots
            // 2 and 1, in that order.
            if (inner == 0)
            {
                //One real root => x = -b+-0 / 2a
                roots.Add(-b / (2.0 * a));
                return roots;
            }

            //We have 2 real roots => Either +-
            roots.Add((-b + Math.Sqrt(inner)) / (2.0 * a));
            roots.Add((-b - Math.Sqrt(inner)) / (2.0 * a));
            return roots;
        }

        /// <summary>
        /// Whether the bytes in a and b are the same
        /// </summary>
        public static bool SameBytes(byte[] A, byte[] B)
        {
            // Null arrays throw. Two empty arrays compare equal.
            if (A.Length != B.Length)
            {
                return false;
            }

            for (int it = 0; it < A.Length; it++)
            {
                if (A[it] != B[it])
                {
                    return false;
                }
            }

            return true;
        }

        public static string ReadEntireFile(string filename)
        {
            // StreamReader detects the encoding from a byte order mark and otherwise reads UTF-8.
            // A missing file throws.
            TextReader reader = new StreamReader(filename);
            String res = reader.ReadToEnd();
            reader.Close();
            return res;
        }
    }
}
