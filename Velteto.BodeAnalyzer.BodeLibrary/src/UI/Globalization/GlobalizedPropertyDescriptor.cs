/*
 * Wraps an existing PropertyDescriptor so that a property grid shows a name, description and
 * category looked up in the owning GlobalizedObject's resource table, while value access, name and
 * types pass straight through to the wrapped descriptor. Localized text is loaded lazily: every
 * text getter first calls CheckForNewLanguage, which rebuilds the ResourceManager when the owner's
 * ResourceTable name has changed and then reloads all five strings. Whether the property is
 * browsable or read-only is asked of the owner when it implements IChangable, otherwise of the
 * wrapped descriptor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Velteto.BodeAnalyzer.UI.Attributes;

namespace Velteto.BodeAnalyzer.UI.Globalization
{
   public class GlobalizedPropertyDescriptor : PropertyDescriptor
   {
      #region Private Fields
      private PropertyDescriptor basePropertyDescriptor;
      private GlobalizedObject   propertyOwner;
      private System.Resources.ResourceManager rm;
      private string          localizedName = "";
      private string          localizedDescription = "";
      private string          localizedCategory = "";
      private string          localizedName2 = "";
      private string          localizedDescription2 = "";
      /// <summary>
      /// Stays -1 when the property carries no OrderAttribute; exposed unchanged through Order.
      /// </summary>
      private int             localizedOrder = -1;
      #endregion

      #region Constructor
      public GlobalizedPropertyDescriptor(PropertyDescriptor basePropertyDescriptor, GlobalizedObject propertyOwner) : base (basePropertyDescriptor)
      {
         this.basePropertyDescriptor = basePropertyDescriptor;
         this.propertyOwner = propertyOwner;
         // The BaseName of this manager is what CheckForNewLanguage compares with the owner's
         // ResourceTable to notice a language switch.
         this.rm = new ResourceManager(this.propertyOwner.ResourceTable, this.propertyOwner.GetType().Assembly);

         localizedName = "";
         localizedDescription = "";
         localizedCategory = "";
         localizedName2 = "";
         localizedDescription2 = "";

         // Attributes here are the ones the base constructor took over from the wrapped
         // descriptor; only the first OrderAttribute found is used.
         foreach (System.Attribute attr in Attributes)
         {
            if (attr is OrderAttribute)
            {
               this.localizedOrder = (int) ((OrderAttribute)attr).Order;
               break;
            }
         }
      }
      #endregion

      #region Abstract Base Class Implementation
      public override bool CanResetValue(object component)
      {
         return this.basePropertyDescriptor.CanResetValue(component);
      }

      public override object GetValue(object component)
      {
         return this.basePropertyDescriptor.GetValue(component);
      }

      public override void ResetValue(object component)
      {
         this.basePropertyDescriptor.ResetValue(component);
      }

      public override bool ShouldSerializeValue(object component)
      {
         return this.basePropertyDescriptor.ShouldSerializeValue(component);
      }

      public override void SetValue(object component, object value)
      {
         this.basePropertyDescriptor.SetValue(component, value);
      }
      #endregion


      private void CheckForNewLanguage()
      {
         bool isNewLanguage = false;
         // A switch is noticed only by a differing table name, so setting the same ResourceTable
         // again does not reload anything.
         if (this.rm.BaseName != this.propertyOwner.ResourceTable)
         {
            this.rm = new ResourceManager(propertyOwner.ResourceTable, this.basePropertyDescriptor.ComponentType.Assembly);

            // A converter that implements ILocalizable is switched to the owner's Language at the
            // same moment, so its texts follow the new table.
            if (this.Converter is ILocalizable)
            {
               ((ILocalizable)this.Converter).SetLanguage(propertyOwner.Language);
            }

            isNewLanguage = true;
         }

         // An empty localizedName marks the strings as not yet loaded, so the first getter call
         // fills all of them.
         if (this.localizedName == "" || isNewLanguage)
         {
            // Keys are built from the property name, e.g. for a property named Gain: "Gain",
            // "GainDescription", "GainCategory", "GainAdvanced" and "GainAdvancedDescription".
            string s = rm.GetString(this.basePropertyDescriptor.Name);
            // A missing name falls back to the wrapped descriptor's DisplayName, while a missing
            // description or category becomes empty.
            localizedName = (s != null ? s : this.basePropertyDescriptor.DisplayName);

            s= rm.GetString(this.basePropertyDescriptor.Name + "Description");
            localizedDescription = (s != null ? s : "");

            s =rm.GetString(this.basePropertyDescriptor.Name + "Category");
            localizedCategory = (s != null ? s : "");

            s = rm.GetString(this.basePropertyDescriptor.Name + "Advanced");
            // Must run after localizedName is set, because a missing advanced name falls back to
            // the localized name just loaded.
            localizedName2 = (s != null ? s : this.localizedName);

            s = rm.GetString(this.basePropertyDescriptor.Name + "AdvancedDescription");
            localizedDescription2 = (s != null ? s : "");
         }

      }

      #region Additional Public Properties
      public object PropertyOwner
      {
         get { return this.propertyOwner; }
      }

      public int Order
      {
         get { return localizedOrder; }
      }
      #endregion

      #region PropertyDescriptor Property Implementation
      public override Type ComponentType
      {
         get
         {
            return this.basePropertyDescriptor.ComponentType;
         }
      }

      public override string DisplayName
      {
         get
         {
            this.CheckForNewLanguage();
            return localizedName;
         }
      }

      public override string Description
      {
         get
         {
            CheckForNewLanguage();
            return localizedDescription;
         }
      }

      /// <summary>
      /// Second, advanced text for the same property, served from the "Advanced" resource keys.
      /// </summary>
      public string DisplayName2
      {
         get
         {
            this.CheckForNewLanguage();
            return localizedName2;
         }
      }

      public string Description2
      {
         get
         {
            CheckForNewLanguage();
            return localizedDescription2;
         }
      }

      public override string Category
      {
         get
         {
            this.CheckForNewLanguage();
            return localizedCategory;
         }
      }

      public override bool IsBrowsable
      {
         get
         {
            // The owner receives this descriptor, so it can decide per property and change the
            // answer at run time.
            if ( this.propertyOwner is IChangable )
            {
               return ((IChangable)this.propertyOwner).IsBrowsable(this);
            }
            else
            {
               // delegate to base
               return basePropertyDescriptor.IsBrowsable;
            }
         }
      }

      public override bool IsReadOnly
      {
         get
         {
            if ( this.propertyOwner is IChangable )
            {
               return ((IChangable)this.propertyOwner).IsReadOnly(this);
            }
            else
            {
               // delegate to base
               return basePropertyDescriptor.IsReadOnly;
            }
         }
      }

      public override string Name
      {
         get
         {
            return this.basePropertyDescriptor.Name;
         }
      }

      public override Type PropertyType
      {
         get
         {
            return this.basePropertyDescriptor.PropertyType;
         }
      }
      #endregion
   }
}
