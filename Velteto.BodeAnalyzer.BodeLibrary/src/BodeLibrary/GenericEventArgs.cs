using System;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
    /// <summary>
    /// Generic object event arguments
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class GenericEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Generic target object
        /// </summary>
        T mTargetObject;

        /// <summary>
        /// Constructor s
        /// </summary>
        /// <param name="target">Target type argument</param>
        public GenericEventArgs(T target)
        {
            mTargetObject = target;
        }
        /// <summary>
        /// property to get or set the generic object
        /// </summary>
        public T TargetObject
        {
            get
            {
                return mTargetObject;
            }
            // A handler can replace the carried value. The raiser sees the change only if it reads
            // TargetObject back from the same args instance.
            set
            {
                mTargetObject = value;
            }
        }
    }


}
