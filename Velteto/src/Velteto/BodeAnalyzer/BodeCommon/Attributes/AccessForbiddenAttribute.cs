using System;

namespace Velteto.BodeAnalyzer.BodeCommon.Attributes
{
    /// <summary>
    /// Forbids reading and writing a property while the object's test is of the given type (see System.Extensions.IsPropertyAccessible).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class AccessForbiddenAttribute : Attribute
    {
        [Flags]
        public enum Access
        {
            Get = 1,
            Set = 2
        }

        /// <summary>
        /// The kind of test that the forbidding is meant for.
        /// </summary>
        public enum ForbiddenFor
        {
            AllTests,
            BodeSweepTest
        }

        public Type ForbiddenType { get; private set; }

        public Access Forbidden { get; set; }

        public ForbiddenFor For { get; private set; }

        public AccessForbiddenAttribute(Type forbiddenType)
            : this(forbiddenType, ForbiddenFor.AllTests)
        {
        }

        public AccessForbiddenAttribute(Type forbiddenType, ForbiddenFor forbiddenFor)
        {
            ForbiddenType = forbiddenType;
            For = forbiddenFor;
            Forbidden = Access.Get | Access.Set;
        }
    }
}
