using System;

namespace VM
{
    /// <summary>
    /// A pair whose items can be set after it is made.
    /// </summary>
    [Serializable]
    public class VMTuple<T1, T2>
    {
        public T1 Item1;
        public T2 Item2;

        public VMTuple(T1 item1, T2 item2)
        {
            this.Item1 = item1;
            this.Item2 = item2;
        }
    }
}
