/*
 * Holds the text and kind of one menu entry, either given directly as an enum value or parsed from
 * a type name string, and hands the kind back as an enum or as its name.
 */
using System;

namespace Velteto.BodeAnalyzer.Controls
{
    public class MenueItem
    {
        #region internal types
        public enum MenueEntryType
        {
            Label,
            Button,
            Undefined
        };
        #endregion

        private String mMenueText;
        public String MenueText
        {
            get 
            { 
                return mMenueText; 
            }
            set
            {
                mMenueText = value;
            }
        }

        private MenueEntryType mMenueType;
        public MenueEntryType MenueType
        {
            get 
            { 
                return mMenueType; 
            }
            set
            {
                mMenueType = value;
            }
        }
        /// <summary>
        /// Returns the enum member name, for example "Button", which the string constructor maps
        /// back to the same value; "Undefined" also round-trips.
        /// </summary>
        public String MenueTypeName
        {
            get 
            { 
                return mMenueType.ToString();
            }
        }


        /// <summary>
        /// Leaves the text null and the type Label, the enum's zero value.
        /// </summary>
        public MenueItem()
            :
            base()
        {
        }

        public MenueItem(String menueText, MenueEntryType menueType)
            :
            base()
        {
            mMenueText = menueText;
            mMenueType = menueType;
        }

        public MenueItem(String menueText, String menueTypeName)
            :
            base()
        {
            mMenueText = menueText;
            // Matching is exact and case-sensitive, so "button" or null fall to default and become
            // Undefined.
            switch (menueTypeName)
            {
                case "Button":
                    mMenueType = MenueItem.MenueEntryType.Button;
                    break;
                case "Label":
                    mMenueType = MenueItem.MenueEntryType.Label;
                    break;
                default:
                    mMenueType = MenueItem.MenueEntryType.Undefined;
                    break;
            }
        }

    }
}
