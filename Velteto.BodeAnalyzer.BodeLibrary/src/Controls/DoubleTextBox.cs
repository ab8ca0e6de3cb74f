using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.Controls
{
   /// <summary>
   /// TextBox für die Eingabe und Anzeige von Doubles
   /// </summary>
   public class DoubleTextBox : TextBox
   {
      #region Fields
      //Grenzen den Wertebereichs festlegen
      public double Min;
      public double Max;
      //Der Wert
      public double Value;
      //Die darzustellende Einheit
      public string Unit;
      //Entscheidet ob beim druecken vom Enter es beim KeyPress Bubbeln soll
      private bool mThrowOnEnterPressed;

      //Entscheidet ob beim druecken vom Enter ein SelectAll() ausgefuehrt werden soll
      private bool mSelectAllOnEnterPressed;

      //Der Konverter, mit welchem umgewandelt wird
      private SpecialDoubleConverter mConverter;

      #endregion

      #region Constructors
      /// <summary>
      /// With this constructor, Enter-handling flags stay false and Min, Max stay 0 until
      /// Initialize is called, so every clamp yields 0 until then.
      /// </summary>
      public DoubleTextBox()
         : base()
      {
      }

      public bool ThrowOnEnterPressed
      {
         get
         {
            return this.mThrowOnEnterPressed;
         }

         set
         {
            this.mThrowOnEnterPressed = value;
         }
      }

      public bool SelectAllOnEnterPressed
      {
         get
         {
            return this.mSelectAllOnEnterPressed;
         }

         set
         {
            this.mSelectAllOnEnterPressed = value;
         }
      }

      /// <summary>
      /// Takes the place of an existing TextBox. replace must already sit in a parent, and it is
      /// removed before this box is added to the same parent.
      /// </summary>
      public DoubleTextBox(TextBox replace)
         : base()
      {
         // set my position and index
         this.Location = replace.Location;
         this.Size = replace.Size;
         this.TabIndex = replace.TabIndex;

         // add me to this container
         Control parent = replace.Parent;
         parent.Controls.Remove(replace);
         parent.Controls.Add(this);

         this.mThrowOnEnterPressed = false;
         this.mSelectAllOnEnterPressed = true;
      }
      #endregion

      /// <summary>
      /// Setzt die Grenzen des darstellbaren Wertebereichs..
      /// </summary>
      /// <param name="Min">Minimum</param>
      /// <param name="Max">Maximum</param>
      /// <param name="Unit">Einheit</param>
      public void Initialize(double Min, double Max, string Unit)
      {
         // Min and Max are sorted, so swapped bounds still give Min <= Max. Example:
         // Initialize(10, -5, "V") gives Min -5, Max 10.
         this.Min = Math.Min(Min, Max);
         this.Max = Math.Max(Min, Max);
         this.Unit = Unit;
      }

      /// <summary>
      /// Setzt die Grenzen des darstellbaren Wertebereichs..
      /// </summary>
      /// <param name="Min">Minimum</param>
      /// <param name="Max">Maximum</param>
      /// <param name="Converter">Der SpecialDoubleConverter fuer die Konvertierung</param>
      public void Initialize(double Min, double Max, SpecialDoubleConverter Converter)
      {
         // Unit is taken from the converter so the stored unit matches what the converter shows.
         this.Unit = Converter.Unit;
         this.mConverter = Converter;
         this.Min = Math.Min(Min, Max);
         this.Max = Math.Max(Min, Max);
      }

      /// <summary>
      /// Gibt den Wert der Textbox als Double wieder.
      /// </summary>
      public double DoubleValue
      {
         get { return Value; }
         set { this.Value = value; }
      }

      /// <summary>
      /// Gibt den in die Grenzen korrigierten Wert der Textbox als Double wieder.
      /// </summary>
      public double DoubleValueCorrectRange
      {
         get
         {
            // Returns a clamped copy; Value itself is not changed. NaN fails both comparisons and
            // is returned as is.
            if (Value > Max)
            {
               return Max;
            }
            else if (Value < Min)
            {
               return Min;
            }
            else
            {
               return Value;
            }
         }
      }


      /// <summary>
      /// Gibt den Wert der Textbox als Double wieder,
      /// der im Textfeld eingegeben wurde.
      /// </summary>
      public double DoubleValueText
      {
         // Parses the current text without clamping; any exception yields NaN.
         get
         {
            try
            {
               SpecialDoubleConverter Converter = this.Converter;
               return (double)(Converter.ConvertFromString(this.Text));
            }
            catch
            {
               return double.NaN;
            }
         }
      }

      protected SpecialDoubleConverter Converter
      {
         get
         {
            // Without a converter set, a new default one is built from Unit on every access.
            if (mConverter == null)
            {
               return new SpecialDoubleConverter("0.00 ", Unit, true, true);
            }

            return mConverter;
         }
      }

      /// <summary>
      /// Aktualisiert den im Textfeld angezeigten Wert im Bezug zur Eigenschaft .Value
      /// </summary>
      public void UpdateValue()
      {
         SpecialDoubleConverter Converter = this.Converter;
         this.Text = Converter.ConvertToString(this.Value);
         this.Update();
         // Raises Validated with a null EventArgs, so handlers must not rely on e.
         OnValidated(null);
      }

      /// <summary>
      /// Aktualisiert sowohl den Wert der TextBox als auch den angezeigten Wert.
      /// </summary>
      /// <param name="doubleValue">Der neue Wert der TextBox</param>
      /// <param name="corrRange">Ob korrigiert werden soll</param>
      public void UpdateValue(double doubleValue, bool corrRange = true)
      {
         double d = doubleValue;
         if (corrRange)
         {
            d = CorrectRange(d);
         }
         DoubleValue = d;
         UpdateValue();
      }


      /// <summary>
      /// Gibt den Wert der Textbox als Double wieder.
      /// </summary>
      public double TextValue
      {
         get
         {
            double value = 0;
            SpecialDoubleConverter Converter = this.Converter;
            // Only FormatException is caught here; other conversion exceptions reach the caller.
            // Parsed values are clamped to Min..Max.
            try
            {
               value = (double)(Converter.ConvertFromString(this.Text));

               // value may not exceed the min and max
               if (value > Max)
               {
                  value = Max;
               }
               if (value < Min)
               {
                  value = Min;
               }
            }
            catch (FormatException)
            { value = double.NaN; }

            return value;
         }
      }

      /// <summary>
      /// Reaktion auf das Verlassen der TextBox.
      /// Der Wert wird auf Gültigkeit überprüft.
      /// </summary>
      protected override void OnLeave(EventArgs e)
      {
         // A read-only box only redraws Value and returns, so base.OnLeave and the Leave event are
         // skipped.
         if (this.ReadOnly)
         {
            UpdateValue();
            return;
         }

         SpecialDoubleConverter Converter = this.Converter;
         try
         {
            this.Value = (double)(Converter.ConvertFromString(this.Text));

            // value may not exceed the min and max
            if (this.Value > Max)
            {
               this.Value = Max;
            }
            if (this.Value < Min)
            {
               this.Value = Min;
            }

            // This event MUST be raised AFTER (!!) the value is set.
            // Because OnValidated will read the Value-Property,
            // thats means, if OnValudated is called BEFORE Value is
            // set, OnValidated will answer with the old value.
            base.OnLeave(e);

         }
         catch (FormatException)
         {
            // Kleine Strategie, falls ein ungültiger Eintrag
            // im Eingabefeld steht.
            // Also quasi erst mal gar nix machen.
            // Dummerweise wird so aber "Ic" auch nicht zugelassen
            // für Strom!! :-)
         }

         // Runs on success and on FormatException. Unparsable text is therefore replaced by the
         // last valid Value, and base.OnLeave was not called.
         UpdateValue();
      }

      /// <summary>
      /// Übernimmt beim Drücken von Enter den eingegebenen Wert.
      /// </summary>
      protected override void OnKeyPress(KeyPressEventArgs e)
      {
         bool asIs = false;
         // Holding Shift while pressing Enter stores the parsed value without clamping to
         // Min..Max.
         if ((ModifierKeys & Keys.Shift) == Keys.Shift)
         {
            asIs = true;
         }

         // Enter arrives in KeyPress as the carriage-return character.
         if (!this.ReadOnly && e.KeyChar == '\r') // "Enter" gedrückt
         {
            SpecialDoubleConverter Converter = this.Converter;
            try
            {
               this.Value = (double)(Converter.ConvertFromString(this.Text));

               // value may not exceed the min and max
               if (!asIs)
               {
                  if (this.Value > Max)
                  {
                     this.Value = Max;
                  }
                  if (this.Value < Min)
                  {
                     this.Value = Min;
                  }
               }
               // On FormatException this and SelectAll are skipped, so unlike OnLeave the invalid
               // text stays in the box.
               UpdateValue();

               if (SelectAllOnEnterPressed)
               {
                  this.SelectAll();
               }
            }
            catch (FormatException)
            {
               // Kleine Strategie, falls ein ungültiger Eintrag
               // im Eingabefeld steht.
               // Also quasi erst mal gar nix machen.
               // Dummerweise wird so aber "Ic" auch nicht zugelassen
               // für Strom!! :-)
            }

            // Marks Enter as handled in every case; KeyPress subscribers see it only if
            // ThrowOnEnterPressed is set.
            e.Handled = true;
            if (ThrowOnEnterPressed)
            {
               base.OnKeyPress(e);
            }
         }
         else
         {
            base.OnKeyPress(e);
         }
      }

      /// <summary>
      /// Korrektur des Bemusters bezueglich der Undo/CtrlZ Funktionalitaet (von .NET unterbunden)
      /// </summary>
      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
         // Escape undoes the last edit and clears the undo buffer. A second Escape finds CanUndo
         // false and goes on to the base handling.
         if ((keyData == Keys.Escape) && (this.CanUndo))
         {
            Undo();
            ClearUndo();
            return true;
         }

         // Ctrl+A is handled here and returns true, so the key is not processed further.
         if (keyData == (Keys.A | Keys.Control))
         {
            this.SelectAll();
            return true;
         }

         return base.ProcessCmdKey(ref msg, keyData);
      }


      #region helper
      /// <summary>
      /// Korrigiert den eingegebenen Bereich
      /// </summary>
      /// <param name="value">Der zu korrigierende Wert</param>
      /// <returns>korrigierter Wert</returns>
      private double CorrectRange(double value)
      {
         // NaN fails both comparisons and passes through unchanged.
         if (value > Max)
         {
            return Max;
         }
         if (value < Min)
         {
            return Min;
         }
         return value;
      }
      #endregion

   }
}
