namespace Game
{
    using System;
    using System.Collections;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    //****************************************************************************
    // Summary:
    //  Compares two strings, and is able to determine if the value in a string
    //  formatted like a number is larger than the value in another string
    //  formatted as a number.  In addition, to a string comparison, this comparer
    //  can also sort the ImageListItem based on the provided ImageIndex in that item.
    //************************************************************************

    public class ImageTextComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Holds the number-aware type rather than the IComparer interface, so the Compare call on
        /// it reaches the hiding method below.
        /// </summary>
        private NumberCaseInsensitiveComparer ObjectCompare;

        public ImageTextComparer()
        {
            this.ObjectCompare = new NumberCaseInsensitiveComparer();
        }

        /// <summary>
        /// Sorts by ImageIndex first and uses the text only to break ties. Both arguments must be
        /// ListViewItems: any other type throws InvalidCastException, and null throws
        /// NullReferenceException at the ImageIndex read.
        /// </summary>
        public int Compare(object x, object y)
        {
            //  Compares the values of two strings, and returns an int value indicating
            //  their relative value, unless the ImageIndex values are different

            //********************************
            //  Step 1:  Declare local variables
            //********************************
		
            int iX;
            int iY;
			
            ListViewItem ItemX = (ListViewItem) x;
            iX = ItemX.ImageIndex;

            ListViewItem ItemY = (ListViewItem) y;
            iY = ItemY.ImageIndex;

            if (iX < iY)
            {
                return -1;
            }
            else if(iX == iY) 
            {
                // Same image index, so the order falls to the text, compared as numbers when both
                // texts are digits only.
                return this.ObjectCompare.Compare(ItemX.Text, ItemY.Text);
            }
            else 
            {
                return 1;
            }
		 
        }

               
    }

    //**********************************************************************
    // Summary:
    //  Helps sort strings formatted as text and numbers by comparing the value
    //  as a number, if you are sorting by number
    //**********************************************************************
    public class NumberCaseInsensitiveComparer : System.Collections.CaseInsensitiveComparer
    {
       
        public NumberCaseInsensitiveComparer() 
        {
        }

                   
        /// <summary>
        /// The base Compare is not virtual, so this method hides it. Only calls made through a
        /// NumberCaseInsensitiveComparer reference reach it, and calls through IComparer go to the
        /// base version.
        /// </summary>
        public int Compare(object x, object y) 
        {
            //  Compares the values of two strings, and returns an int value indicating
            //  their relative value.  This value returned is primarily based on the 
            //  value in the string as it is formatted, but if the strings are formatted
            //  as a number then it compares the values of those numbers instead.

            //***********************************************************
            //  Step 1
            //  Determine if both strings are formatted as a number.  If so,
            //  convert the strings to a number, and compare their values.
            //  Otherwise, just string compare.
            //***********************************************************
         
            if (x is System.String && this.IsWholeNumber((string)x) && y is System.String && this.IsWholeNumber((string)y))
            {
                // Numeric order puts "9" before "10", which a text comparison would reverse. A
                // digits-only string above int.MaxValue makes Convert.ToInt32 throw
                // OverflowException.
                return (base.Compare(Convert.ToInt32((string)x), Convert.ToInt32((string)y)));
            }
            else 
            {
                // Used when either value is not a string or holds any non-digit. The base class
                // then compares them case-insensitively.
                return (base.Compare(x, y));
            }
        }

        //***********************************************************
        // Summary:
        //  Determines if a given string is formatted as a whole number,
        //  with no additional characters or decimals, other than whole
        //  numbers.
        //
        // Parameters:
        //  strNumber
        //    This is the string to be validated.
        //
        // Return Value:
        //  A true/false, indicating if the string is properly formatted
        //  as a number.
        //***********************************************************
        private bool IsWholeNumber(string strNumber) 
        {
            // Any character outside 0-9 counts as not whole, so "-5", "+5", "5.0" and " 5" are all
            // compared as text.
            Regex objNotWholePattern = new Regex(@"[^0-9]");
            return (strNumber.Length > 0 && !objNotWholePattern.IsMatch(strNumber));
        }
    }
}
