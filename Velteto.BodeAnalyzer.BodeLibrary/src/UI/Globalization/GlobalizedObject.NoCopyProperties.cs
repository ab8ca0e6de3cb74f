/*
 * Presents an object's properties through ICustomTypeDescriptor, wrapping each one in a
 * GlobalizedPropertyDescriptor that points back to this instance. GetProperties builds that
 * collection once, sorts it by each descriptor's Order unless the object implements ISortable, and
 * caches it for all later calls. ToString walks the same collection to print the values grouped by
 * sorted category, descending into nested GlobalizedObject values. The language used to choose the
 * resource table is held in a static field, so it is shared by every instance.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using Velteto.BodeAnalyzer.UI.Globalization;


namespace Velteto.BodeAnalyzer.UI.Globalization
{
    /// <summary>
    /// Zusammenfassung für GlobalizedObject
    /// </summary>
    [Serializable]
    public class GlobalizedObject: ICustomTypeDescriptor 
    {
        public GlobalizedObject( object owner, string resourceTable )
        {
            resourceTableName = resourceTable;
            dataOwner = owner;
        }

        /// <summary>
        /// ToString Methode, die alle Properties nach Kategorien geordnet als Text ausgibt
        /// </summary>
        /// <returns>Rueckgabestring</returns>
        public override string ToString()
        {
            // All categories are gathered first and sorted, and then the properties are printed
            // under each one in collection order.
            PropertyDescriptorCollection propDescriptorCollection = GetProperties();

            string str = "";
            List<string> catRow = new List<string>();
            foreach( GlobalizedPropertyDescriptor gpd in propDescriptorCollection )
            {
                // Marks the category as already seen; it is added only if no entry matches, so
                // each category appears once in catRow.
                bool isdob = false;
                foreach( string cat in catRow )
                {
                    if( gpd.Category.CompareTo(cat) == 0 )
                    {
                        isdob = true;
                    }
                    else
                    {
                        if( isdob == true ) break;
                    }
                }

                if( isdob == false )
                {
                    catRow.Add(gpd.Category);
                }
            }
            // Sorting makes the output order follow category names, not the order of the
            // properties.
            catRow.Sort();
            foreach( string category in catRow )
            {
                if( str.Length == 0 )
                {
                    str = category;
                }
                else
                {
                    str = str + "\n" + category;
                }
                foreach( GlobalizedPropertyDescriptor gpd in propDescriptorCollection )
                {
                    if( category == gpd.Category )
                    {
                        // A nested object's display name goes on its own line, and its complete
                        // ToString text is appended right after it, beginning with its first
                        // category name.
                        if( gpd.GetValue(this) is GlobalizedObject )
                        {
                            str = str + "\n" + gpd.DisplayName;
                            str += ( gpd.GetValue(this) as GlobalizedObject ).ToString();
                        }
                        else
                        {
                            // Arrays print as "Name:\t1;2;3", and TrimEnd removes the trailing
                            // separator; an empty array prints as "Name:\t".
                            if( gpd.GetValue(this) is System.Array )
                            {
                                str = str + "\n" + gpd.DisplayName + ":\t";
                                Array arr = (Array)gpd.GetValue(this);
                                for( int i=0; i<arr.Length; i++ )
                                {
                                    str = str + arr.GetValue(i) + ";";  
                                }
                                str = str.TrimEnd(';');
                            }
                            else
                            {
                                str = str + "\n" + gpd.DisplayName + ":\t" + gpd.GetValue(this);
                            }
                        }

                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Property, die die verwendete Resourcentabelle liefert
        /// </summary>
        [Browsable(false)]
        public string ResourceTable
        {
            get
            {
                // German or an empty language uses the base table name; any other code is
                // appended, so base table "T" with language "en" gives "T.en".
                if( this.Language == "de" || this.Language.Length == 0 )
                {
                    return resourceTableName;
                }
                else
                {
                    return resourceTableName + "." + this.Language;
                }
            }
        }

        /// <summary>
        /// Property, die Zugriff auf das Besitzerobjekt liefert
        /// </summary>
        [Browsable(false)]
        public Object Owner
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
        /// <summary>
        /// Language
        /// </summary>
        [Browsable(false)]
        public string Language
        {
            get
            {
                return m_CurrentLanguage;
            }
            set
            {
				// The backing field is static, so setting Language on any instance changes
				// ResourceTable for all of them.
				m_CurrentLanguage = value;
            }
        }


        #region ICustomTypeDescriptor Members

        /// <summary>
        /// Gibt den Namen der Klasse zurueck
        /// </summary>
        public string GetClassName()
        {
			return TypeDescriptor.GetClassName( this, true );
        }

        /// <summary>
        /// Gibt die Attribute der Klasse zurueck
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            // Attributes are read from the type, not from this instance.
            AttributeCollection attributeColl = TypeDescriptor.GetAttributes( this.GetType() );
            return attributeColl;
        }

        /// <summary>
        /// Gibt den Namen der Komponente zurueck
        /// </summary>
        public string GetComponentName()
        {
			return TypeDescriptor.GetComponentName( this, true );
        }

        /// <summary>
        /// Gibt einen Konverter zurueck
        /// </summary>
        public TypeConverter GetConverter()
        {
			return TypeDescriptor.GetConverter( this, true );
        }

        /// <summary>
        /// Gibt die default Events der Klasse zurueck
        /// </summary>
        public EventDescriptor GetDefaultEvent()
        {
			return TypeDescriptor.GetDefaultEvent( this, true );
        }

        /// <summary>
        /// Gibt die default Properties der Klasse zurueck
        /// </summary>
        public PropertyDescriptor GetDefaultProperty()
        {
			return TypeDescriptor.GetDefaultProperty( this, true );
        }

        /// <summary>
        /// Gibt einen Editor zurueck
        /// </summary>
        public object GetEditor(Type editorBaseType)
        {
			return TypeDescriptor.GetEditor( this, editorBaseType, true );
        }

        /// <summary>
        /// Gibt die Events zurueck
        /// </summary>
        public EventDescriptorCollection GetEvents( Attribute[] attributes )
        {
			return TypeDescriptor.GetEvents( this, attributes, true );
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents( this, true );
        }

        /// <summary>
        /// Gibt eine Kollektion von PropertyDescriptor zurueck, die die globalisierten Property-Informationen
        /// enthalten
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The cache is shared with the parameterless overload, and once it is built it is
            // returned whatever attributes are passed.
            if( globalizedProps != null )
            {
                return globalizedProps;
            }

            // Passing true makes TypeDescriptor skip this object's own ICustomTypeDescriptor
            // implementation, so reading the raw properties does not call back into this method.
            PropertyDescriptorCollection origProperties = TypeDescriptor.GetProperties( this, attributes, true );

            globalizedProps = new PropertyDescriptorCollection( null );
            foreach( PropertyDescriptor origDescriptor in origProperties )
            {
                globalizedProps.Add( new GlobalizedPropertyDescriptor( origDescriptor, this ) );
            }

            // The sorted collection replaces the unsorted one in the cache.
            globalizedProps = TryToSortProperties(globalizedProps);
            return globalizedProps;
        }

        private PropertyDescriptorCollection TryToSortProperties( PropertyDescriptorCollection p )
        {
            // A class implementing ISortable supplies its own order and skips the default sort.
            if( this is ISortable)
            {
                return (this as ISortable).SortProperties( globalizedProps );
            }
            Array items = Array.CreateInstance( typeof(PropertyDescriptor), globalizedProps.Count );
            p.CopyTo(items, 0);

            // Bubble sort by ascending Order that stops after a pass without swaps: orders 2, 0, 1
            // become 0, 1, 2 in the first pass, and the second pass confirms it. Equal orders are
            // never swapped, so they keep their reflection order.
            bool repeat=true;
            while( repeat )
            {
                repeat = false;
                for( int i=0; i<p.Count-1; i++ )
                {
                    if( (items.GetValue(i) as GlobalizedPropertyDescriptor).Order > (items.GetValue(i+1) as GlobalizedPropertyDescriptor).Order )
                    {
                        repeat = true;
                        PropertyDescriptor temp = (items.GetValue(i) as GlobalizedPropertyDescriptor);
                        items.SetValue(items.GetValue(i+1), i);
                        items.SetValue(temp, i+1);
                    }
                }
            }
            p = new System.ComponentModel.PropertyDescriptorCollection(null);
            foreach(PropertyDescriptor i in items )
            {
                p.Add(i);
            }
            return p;
        }

        public virtual PropertyDescriptorCollection GetProperties()
        {
            if( globalizedProps != null )
            {
                return globalizedProps;
            }

            // Same construction as the filtered overload; whichever overload runs first fills the
            // cache for both.
            PropertyDescriptorCollection origProperties = TypeDescriptor.GetProperties( this, true );

            globalizedProps = new PropertyDescriptorCollection( null );
            foreach (PropertyDescriptor origDescriptor in origProperties)
            {
                globalizedProps.Add(new GlobalizedPropertyDescriptor(origDescriptor, this)); 
            }

            globalizedProps = TryToSortProperties(globalizedProps);
            return globalizedProps;
        }

        /// <summary>
        /// Every descriptor's owner is this object, so property reads and writes through this
        /// descriptor target it directly.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        #endregion



        /// <summary>
        /// Not serialized, so after deserialization the field is null and the next GetProperties
        /// call rebuilds the collection.
        /// </summary>
        [NonSerialized]
        private PropertyDescriptorCollection globalizedProps;

        /// <summary>
        /// Static, so there is one language for the whole process rather than one per object.
        /// </summary>
        [NonSerialized]
		private static string m_CurrentLanguage ="";


        [NonSerialized]
        private System.Object dataOwner;

        [NonSerialized]
        private string resourceTableName = "";

    }
}
