/*
 * Holds two values of any types in the public fields a and b.
 */
using System;

namespace MelsaTor
{
    [Serializable]
    public class Pair<A, B>
    {
        public A a;
        public B b;

        public Pair() { }
        public Pair(A a, B b)
        {
            this.a = a;
            this.b = b;
        }
    }
}
