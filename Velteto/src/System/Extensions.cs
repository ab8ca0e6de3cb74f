/*
 * Checks a property accessor against the AccessForbiddenAttribute markings on its property, then
 * throws or returns false when the object's type is barred from that access.
 */
using System;
using System.Reflection;

namespace System
{
    public static class Extensions
    {
        public static bool IsPropertyAccessible(this Object obj, MethodBase property, bool throwOnError = true)
        {
            // For an accessor such as "set_Gain", "Gain" names the property and "set" names the
            // action. Access is barred only when obj's exact runtime type equals ForbiddenType and
            // "set" occurs, ignoring case, in the Forbidden text. A name with no matching property
            // allows access.
            string propName = property.Name.Substring(4);
            string actionName = property.Name.Substring(0, 3);

            var prop = property.DeclaringType.GetProperty(propName);

            if (prop != null) 
            {
                object[] attribs = prop.GetCustomAttributes(typeof(Velteto.BodeAnalyzer.BodeCommon.Attributes.AccessForbiddenAttribute), false);

                foreach (Velteto.BodeAnalyzer.BodeCommon.Attributes.AccessForbiddenAttribute a in attribs)
                    if (obj.GetType().Equals(a.ForbiddenType) && (a.Forbidden.ToString().ToLower().IndexOf(actionName.ToLower()) > -1))
                        if (throwOnError)
                            throw new Exception("Access violation! " + propName + " cannot be accessed in a " + obj.GetType().ToString() + " object");
                        else
                            return false;
            }
            return true;
        }
    }
}
