/*
 * Holds three values of any types in the public fields a, b and c.
 */
using System;

namespace MelsaTor
{
    [Serializable]
    public class Triple<A, B, C>
    {
        public A a;
        public B b;
        public C c;

        public Triple() { }
        public Triple(A a, B b, C c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }
    }
}
