/*
 * A base class that acts as its own ICustomTypeDescriptor, so a property grid sees each public
 * property wrapped in a GlobalizedPropertyDescriptor. The wrapped collection is built once per
 * instance, cached, and ordered by each descriptor's Order unless the object implements ISortable.
 * The language setting is static and shared by all instances, and together with the per-instance
 * table name it forms ResourceTable. ToString walks the same cached descriptors to print values
 * grouped under category headings. CopyPoperties copies writable properties between objects by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Velteto.BodeAnalyzer.UI.Attributes;
using System.Security.Policy;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Velteto.BodeAnalyzer.UI.Globalization
{
    [Serializable]
    public class GlobalizedObject : ICustomTypeDescriptor
    {
        [NonSerialized]
        string resourceTableName="";
        [NonSerialized()]
        static string m_CurrentLanguage="";
        [NonSerialized()]
        PropertyDescriptorCollection	globalizedProps;
        [NonSerialized]
        private object dataOwner;

        /// <summary>
        /// Maps a source property to the name of the target property it should be copied into;
        /// returning null or an empty string skips it.
        /// </summary>
        public delegate string FilterProperiesDelegate(System.Reflection.PropertyInfo propInfo);

        public GlobalizedObject(object owner, string resourceTable)
        {
            resourceTableName = resourceTable;
            dataOwner = owner;
        }

        public override string ToString()
        {
            // Relies on GetProperties returning GlobalizedPropertyDescriptor items, because the
            // foreach casts each one and throws on any other descriptor type.
            PropertyDescriptorCollection pdc = GetProperties();
            string toString = "";

            List<String> categories = new List<string>();
            bool categoryContains;
            // The first pass gathers each distinct category once.
            foreach (GlobalizedPropertyDescriptor prop in pdc)
            {
                categoryContains = false;
                foreach(string cat in categories)
                {
                    // Optimized Code. Take advantage of sorted Property lists
                    // alfabetical comparison
                    if(prop.Category.CompareTo(cat) == 0)
                        categoryContains = true;    // category already in list
                    else if (categoryContains == true) 
                        break;      // break early because we know there are no more of this category
                }
                if(categoryContains==false)
                {
                    categories.Add(prop.Category);
                }
                
            }
            // Categories print alphabetically, whatever the descriptor order.
            categories.Sort();

            foreach (string cat in categories)
            {
                if (toString.Length == 0)
                {                    
                    toString = cat;
                }
                else
                {
                    toString = toString + "\n" + cat;
                }
                
                // Within a category, properties appear in descriptor order. A nested
                // GlobalizedObject appends its name and then its own ToString. Arrays print their
                // elements separated by ';', and any other value prints as name, tab, value.
                foreach (GlobalizedPropertyDescriptor prop in pdc)
                {
                    if (cat == prop.Category)
                    {
                        if (prop.GetValue(this) is GlobalizedObject)
                        {
                            toString = toString + "\n" + prop.DisplayName ;
                            toString = toString + (prop.GetValue(this) as GlobalizedObject).ToString();
                        }
                        else if (prop.GetValue(this) is System.Array)
                        {
                            
                                toString = toString + "\n" + prop.DisplayName + ":\t";
                            
                            System.Array arr = (System.Array)prop.GetValue(this);
                            for (int i = 0; i < arr.Length; i++)
                            {
                                toString = toString + arr.GetValue(i) + ";";
                            }
                            // Drops the separator after the last element; an empty array leaves
                            // just the name and tab.
                            toString = toString.TrimEnd(';');
                        }
                        else
                        {
                            
                            toString = toString + "\n" + prop.DisplayName + ":\t" + prop.GetValue(this);
                        }
                    }
                }

            }
            return toString;
        }

        #region copy properties

        public void CopyPoperties(object copyFrom, object copyTo, bool allowDifferentObjectTypes = false)
        {
            // The default filter keeps each property's own name, so values copy into same-named
            // target properties.
            this.CopyPoperties(copyFrom, copyTo, (System.Reflection.PropertyInfo propInfo) => propInfo.Name, allowDifferentObjectTypes);
        }
        //Copy all public writable Properties from one object to another. Both objects must be of the same type unless allowDifferentObjectTypes is set.
        //NotCloning, because then all members, also the non writable would be copied.
        public void CopyPoperties(object copyFrom, object copyTo, FilterProperiesDelegate propFilter, bool allowDifferentObjectTypes=false)
        {
            try
            {
                // If either side is null, or the types differ and allowDifferentObjectTypes is
                // false, it returns without copying anything.
                if (copyFrom == null || copyTo == null) { return; }
                if(!allowDifferentObjectTypes) 
                {
                    if (!copyTo.GetType().Equals(copyFrom.GetType()))
                    {
                        return;
                    }
                    
                }
                System.Reflection.PropertyInfo[] props = copyFrom.GetType().GetProperties();
                var props2 = copyTo.GetType().GetProperties();


                foreach (System.Reflection.PropertyInfo pi in props)
                {
                    if (pi != null)
                    {
                        // The target is looked up by the filtered name and must exist and be
                        // writable; source properties without a match are skipped. Exceptions from
                        // getters or setters reach the caller.
                        string propName= propFilter(pi);
                        if (propName != null && !propName.Equals((string)string.Empty))
                        {
                            System.Reflection.PropertyInfo pi2 = GetPropertyInfo(propName, copyTo);
                            if (pi2 != null && pi2.CanWrite)
                            {
                                pi2.SetValue(copyTo, pi.GetValue(copyFrom, null), null);
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region implementation of ICustomTypeDescriptor
        [Browsable(false)]
        public string ResourceTable { 
            get 
            {
                // Language "de" and the empty language use the base table name. Any other language
                // is appended, e.g. base X and language en give X.en.
                if(Language == "de" || Language.Length == 0)
                    return resourceTableName;
                return resourceTableName +"." +Language;
            } 
        }

        [Browsable(false)]
        public object Owner
        {
            get 
            {
                return dataOwner;
            }
            set 
            {
                dataOwner = value;
            }
        }

        [Browsable(false)]
        public string Language
        {
            get
            {
                return m_CurrentLanguage;
            }
            set
            {
                m_CurrentLanguage = value;
            }
        }

        public string GetClassName()
        {
            // Each pass-through call here passes true to bypass this object's own
            // ICustomTypeDescriptor. Without it TypeDescriptor would call back into these methods
            // and recurse.
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetCustomAttributes(bool inherit)
        {
            // Converts the reflected type-level attributes into an AttributeCollection.
            object[] o = GetType().GetCustomAttributes(inherit);
            Attribute[] a = null;
            if (o != null)
            {
                a = new Attribute[o.GetLength(0)];
                for (int i = 0; i < o.GetLength(0); i++)
                    a[i] = (Attribute)o[i];

                return new AttributeCollection(a);
            }
            return null;
        }

        public AttributeCollection GetAttributes()
        {
            return System.ComponentModel.TypeDescriptor.GetAttributes(this.GetType());
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attributes filter applies only while the cache is empty. After that the cached
            // collection is returned, whatever filter is passed.
            if (globalizedProps != (PropertyDescriptorCollection)null)
                return globalizedProps;

            PropertyDescriptorCollection orcProperties = TypeDescriptor.GetProperties(this, attributes, true);
            globalizedProps = new PropertyDescriptorCollection((PropertyDescriptor[])null);
            foreach (PropertyDescriptor property in orcProperties)
            {
                globalizedProps.Add((PropertyDescriptor)new GlobalizedPropertyDescriptor(property, this));
            }
            
            // Sorting replaces the cache with a new collection, so later calls see the sorted
            // order.
            globalizedProps = TryToSortProperties(globalizedProps);
            return globalizedProps;
        }

        public virtual PropertyDescriptorCollection GetProperties()
        {
            if (globalizedProps != (PropertyDescriptorCollection)null)
                return globalizedProps;

            PropertyDescriptorCollection orcProperties = TypeDescriptor.GetProperties(this, true);
            globalizedProps = new PropertyDescriptorCollection((PropertyDescriptor[])null);
            foreach (PropertyDescriptor property in orcProperties)
            {
                globalizedProps.Add((PropertyDescriptor)new GlobalizedPropertyDescriptor(property, this));
            }
            globalizedProps = TryToSortProperties(globalizedProps);
            return globalizedProps;
        }

        /// <summary>
        /// ISortable implementations choose their own order. Otherwise a bubble sort by Order runs
        /// until a full pass swaps nothing, and equal Order values keep their relative position,
        /// e.g. Orders 4, 5, 0, 2, 3 end as 0, 2, 3, 4, 5. It reads globalizedProps rather than p,
        /// which is the same collection for both callers.
        /// </summary>
        private PropertyDescriptorCollection TryToSortProperties(PropertyDescriptorCollection p)
        {
            if (this is ISortable)
                return (this as ISortable).SortProperties(globalizedProps);

            System.Array sortProps = System.Array.CreateInstance(typeof(System.ComponentModel.PropertyDescriptor), globalizedProps.Count);
            p.CopyTo(sortProps, 0);

            bool comp = true;
            while (comp)
            {
                comp = false;
                for (int i = 0; i < p.Count - 1; i++)
                {
                    if ((sortProps.GetValue(i) as GlobalizedPropertyDescriptor).Order > (sortProps.GetValue(i + 1) as GlobalizedPropertyDescriptor).Order)
                    {
                        comp = true;
                        PropertyDescriptor t = sortProps.GetValue(i) as PropertyDescriptor;
                        sortProps.SetValue(sortProps.GetValue(i + 1), i);
                        sortProps.SetValue(t, i + 1);
                    }
                }
            }
            p = new PropertyDescriptorCollection((PropertyDescriptor[])null);
            foreach (PropertyDescriptor prop in sortProps)
            {
                p.Add(prop);
            }
            return p;
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Property values are read and written on this object itself.
            return this;
        }
        #endregion

        /// <summary>
        /// Collects attributes of the given types from the named public property, inherited ones
        /// included. Only types whose direct base type is Attribute are queried, so attribute types
        /// derived from another attribute class are skipped. An unknown property gives an empty
        /// array, and any exception gives null.
        /// </summary>
        public object[] GetPropertyAttributes(string propertyName, params Type[] attributeTypes)
        {
            try
            {
                string sctrPropName = propertyName;
                System.Reflection.PropertyInfo pi = this.GetType().GetProperty(sctrPropName);
                List<object> o = new List<object>(10);
                if (pi != (System.Reflection.PropertyInfo)null)
                {
                    for (int j = 0; j < attributeTypes.Length; j++)
                    {
                        
                        if (attributeTypes[j].BaseType == typeof(System.Attribute))
                        {
                            object[] att = pi.GetCustomAttributes(attributeTypes[j], true);
                            if (att != null)
                                o.AddRange(att);
                            else
                                o.Add(null);
                        }
                    }
                }
                return o.ToArray();
            }
            catch
            {
                return null;
            }
            
        }

        #region Prop stuff
        private System.Reflection.PropertyInfo GetPropertyInfo(string propName, object obj)
        {
            // A linear, case-sensitive search by name over the public properties, returning null
            // when none matches.
            System.Reflection.PropertyInfo[] props=obj.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pi in props)
            {
                if (pi.Name.Equals(propName))
                {
                    return pi;
                }
            }
            return null;
        }
        #endregion

    }
}
